/*
 * An enemy that falls at a fixed 12 units per second and curves toward the player's x position.
 */
using System;
using UnityEngine;

public class FlySara : EnemyBase
{
	private FlySara() : base(1, 0, false, false, true) { }

	private Rigidbody2D rb2d;
	private void Start()
	{
		this.transform.position = new Vector3(UnityEngine.Random.Range(-12f, 12f), 10f, 0f);
		this.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		this.rb2d = base.GetComponent<Rigidbody2D>();
		this.rb2d.velocity = new Vector2(0f, -12f);
	}

	private void Update()
	{
		// Horizontal speed builds up over time. For example, a 3-unit gap at 1/60 s per frame adds
		// 0.1 units per second each frame.
		float steer = (Player.instance.transform.position.x - this.transform.position.x) * Time.deltaTime * 2f;
		this.rb2d.velocity = new Vector2(this.rb2d.velocity.x + steer, -12f);
		base.UpdateJob();
	}
}
