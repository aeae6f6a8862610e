/*
 * An enemy that spawns in the corner away from the player, then dashes to random points, stopping
 * two seconds at each. Setting tx to -1 marks that a new target is needed. Update then picks the
 * target and halts, dashes once stopTimer runs out, and on arrival resets the marker and the
 * timer.
 */
using System;
using UnityEngine;

public class FlyKumo : EnemyBase
{
	private FlyKumo() : base(5, 30, false, false, false) { }

	private float tx;
	private float ty;
	private float stopTimer;
	private bool moveStart;
	private Rigidbody2D rb2d;
	private Vector3 target;
	private void Start()
	{
		this.tx = -1f;
		this.ty = -1f;
		float x;
		Vector3 position = Player.instance.transform.position;
		if (position.x > 0f)
		{
			x = -13f;
		}
		else
		{
			x = 13f;
		}
		float y;
		if (position.y > 0f)
		{
			y = -10f;
		}
		else
		{
			y = 8f;
		}
		this.transform.position = new Vector3(x, y, 0f);
		this.rb2d = base.GetComponent<Rigidbody2D>();
		this.stopTimer = 0f;
		this.moveStart = false;
	}

	private void Update()
	{
		this.stopTimer -= Time.deltaTime;
		if (this.tx == -1f)
		{
			this.tx = UnityEngine.Random.Range(-11.8f, 11.8f);
			this.ty = UnityEngine.Random.Range(-8.8f, 8.8f);
			this.target = new Vector3(this.tx, this.ty, 0f);
			this.rb2d.velocity = Vector2.zero;
			this.moveStart = false;
		}
		// stopTimer starts at 0, so the first dash begins on the first frame. moveStart limits
		// each target to one dash and one shot.
		if (this.stopTimer <= 0f && !this.moveStart)
		{
			this.moveStart = true;
			this.transform.rotation = Quaternion.FromToRotation(Vector3.forward, this.transform.position - this.target);
			this.rb2d.velocity = (target - this.transform.position).normalized * 12f;
			this.ShotToPlayer();
		}
		// The enemy counts as arrived within about 0.45 units, the square root of 0.2.
		if ((this.transform.position - this.target).sqrMagnitude < 0.2f)
		{
			this.tx = -1f;
			this.stopTimer = 2f;
		}
		base.UpdateJob();
	}
}
