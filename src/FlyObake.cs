/*
 * An enemy that falls from a random top point at 4 units per second while swaying sideways. It
 * fires at the player every 1.5 seconds, starting at 0.75 seconds.
 */
using System;
using UnityEngine;

public class FlyObake : EnemyBase
{
	private FlyObake() : base(1, 10, false, false, false) { }

	private float tm;
	private float nexttm;
	private float spd;
	private Rigidbody2D rb2d;

	private void Start()
	{
		this.tm = 0f;
		this.nexttm = 0.75f;
		float x = UnityEngine.Random.Range(-8.4f, 8.4f);
		this.transform.position = new Vector3(x, 11f, 0f);
		// The sway starts toward the centre, because a spawn at x > 0 gets a negative amplitude.
		if (x > 0f)
		{
			this.spd = -12f;
		}
		else
		{
			this.spd = 12f;
		}
		this.rb2d = base.GetComponent<Rigidbody2D>();
	}

	private void Update()
	{
		this.tm += Time.deltaTime;
		if (this.tm > this.nexttm)
		{
			this.nexttm += 1.5f;
			this.ShotToPlayer();
		}
		this.rb2d.velocity = new Vector2(Mathf.Sin(this.tm * 3f) * this.spd, -4f);
		base.UpdateJob();
	}
}
