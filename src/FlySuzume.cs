/*
 * An enemy that enters at the top on the side away from the player and fires straight down each
 * second, starting at 0.75 seconds. It leaves downward after 8 seconds or when the player dies.
 */
using UnityEngine;

public class FlySuzume : EnemyBase
{
	private FlySuzume() : base(5, 20, false, false, false) { }

	private float tm;
	private float nexttm;
	private bool leaving;
	private Rigidbody2D rb2d;

	private void Start()
	{
		this.tm = 0f;
		this.leaving = false;
		this.nexttm = 0.75f;
		float x;
		if (Player.instance.transform.position.x < 0f)
		{
			x = 13f;
		}
		else
		{
			x = -13f;
		}
		this.transform.position = new Vector3(x, 11f, 0f);
		this.rb2d = base.GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		bool fired = false;
		this.tm += Time.deltaTime;
		if (this.tm > this.nexttm)
		{
			this.nexttm += 1f;
			this.Shot(Vector2.down);
			fired = true;
		}
		if (Player.instance.isDeath || this.tm > 8f)
		{
			// Once set, leaving stays true, so velocity and rotation are forced every frame while
			// the shots continue.
			this.leaving = true;
			this.rb2d.velocity = new Vector2(0f, -8f);
			this.transform.localRotation = Quaternion.identity;
		}
		if (this.leaving)
		{
			base.UpdateJob();
		}
		else
		{
			this.transform.localRotation = Quaternion.Euler(0f, Mathf.Sin(this.tm * 10f) * 25f, 0f);
			if (fired)
			{
				Vector3 a = this.rb2d.velocity.normalized;
				// On each shot frame the new velocity is the current direction plus the direction
				// to the player, times 4. If the two are aligned the speed is 8; if they are
				// perpendicular it is about 5.7.
				this.rb2d.velocity = (a + (Player.instance.transform.position - this.transform.position).normalized) * 4f;
			}
			base.UpdateJob();
		}
	}
}
