/*
 * An enemy that drops from a random point above the screen at 6 units per second, tumbling
 * backwards 45 degrees per second about the x axis.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class FlyNurikabe : EnemyBase
{
	private FlyNurikabe() : base(32, 50, false, false, false) { }

	private float tm;
	private void Start()
	{
		this.tm = 0f;
		this.transform.position = new Vector3(UnityEngine.Random.Range(-8.4f, 8.4f), 11f, 0f);
		base.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, -6f);
	}

	private void Update()
	{
		this.tm += Time.deltaTime;
		this.transform.rotation = Quaternion.Euler(this.tm * -45f, 0f, 0f);
		base.UpdateJob();
	}
}
