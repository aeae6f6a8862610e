/*
 * An enemy that starts at a bottom corner on the side away from the player and bounces diagonally
 * inside a box of ±11 by ±8, firing at the player on each bounce.
 */
using UnityEngine;

public class FlyYashichi : EnemyBase
{
	private FlyYashichi() : base(6, 30, false, false, false) { }
	
	private float vx;
	private float vy;
	private int turn;
	private float tm;
	private void Start()
	{
		this.tm = 0f;
		this.turn = 0;
		float x;
		if (Player.instance.transform.position.x > 0f)
		{
			x = -11.9f;
			this.vx = 12f;
		}
		else
		{
			x = 11.9f;
			this.vx = -12f;
		}
		this.vy = 4f;
		this.transform.position = new Vector3(x, -8.9f, 0f);
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		Vector3 position = this.transform.position;
		position.x += this.vx * deltaTime;
		position.y += this.vy * deltaTime;
		// Each clamp counts as a turn, and x and y can both clamp in the same frame. Once turn
		// reaches 5 the box no longer holds the enemy, so it drifts off on its last velocity.
		if (this.turn < 5)
		{
			if (position.x > 11f)
			{
				position.x = 11f;
				this.vx = -this.vx;
				this.turn++;
				this.ShotToPlayer();
			}
			else if (position.x < -11f)
			{
				position.x = -11f;
				this.vx = -this.vx;
				this.turn++;
				this.ShotToPlayer();
			}
			if (position.y > 8f)
			{
				position.y = 8f;
				this.vy = -this.vy;
				this.turn++;
				this.ShotToPlayer();
			}
			else if (position.y < -8f)
			{
				position.y = -8f;
				this.vy = -this.vy;
				this.turn++;
				this.ShotToPlayer();
			}
		}
		this.transform.position = position;
		this.transform.localRotation = Quaternion.Euler(0f, 0f, this.tm * 120f);
		this.tm += deltaTime;
		base.UpdateJob();
	}
}
