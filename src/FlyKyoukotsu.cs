/*
 * An enemy that eases into place, then lunges at the player every three seconds while wobbling,
 * and scatters shots when it dies. Steering only starts once the entry tween has cleared
 * isNotReady.
 */
using DG.Tweening;
using UnityEngine;

public class FlyKyoukotsu : EnemyBase
{
	private FlyKyoukotsu() : base(1, 75, false, false, false) { }

	private float tm;
	private Rigidbody2D rb2d;
	private int turnCounter;
	private float nextTime;
	private void Start()
	{
		Vector3 pos;
		Player.PositionToZ0(this.transform.position, out pos);
		this.tm = 0f;
		this.turnCounter = 0;
		this.nextTime = 0f;
		this.transform.DOMove(pos, 0.5f, false).OnComplete(delegate()
		{
			this.isNotReady = false;
		});
		this.rb2d = base.GetComponent<Rigidbody2D>();
	}
	private void Update()
	{
		if (this.isNotReady)
		{
			base.UpdateJob();
		}
		else
		{
			this.tm += Time.deltaTime;
			// nextTime starts at 0, so the first lunge is immediate. After ten lunges the last
			// velocity is kept.
			if (this.tm > this.nextTime && this.turnCounter < 10)
			{
				this.turnCounter++;
				this.nextTime += 3f;
				this.rb2d.velocity = (Player.instance.transform.position - this.transform.position).normalized * 8f;
			}
			this.transform.rotation = Quaternion.Euler(Mathf.Sin(this.tm * 17f) * 16f, Mathf.Cos(this.tm * 23f) * 16f, Mathf.Sin(this.tm * 31f) * 8f);
			base.UpdateJob();
			return;
		}
	}

	public override void Death()
	{
		// Eight shots go along the axes and diagonals, but they are skipped while the player's
		// isBomber is set. base.Death runs either way.
		if (!Player.instance.isBomber)
		{
			this.Shot(Vector2.up);
			this.Shot(Vector2.down);
			this.Shot(Vector2.left);
			this.Shot(Vector2.right);
			this.Shot(new Vector2(-1f, -1f));
			this.Shot(new Vector2(1f, -1f));
			this.Shot(new Vector2(1f, 1f));
			this.Shot(new Vector2(-1f, 1f));
		}
		base.Death();
	}
}
