/*
 * Enemy worth 10 points that, once a second while on screen, fires at the player and calls
 * PopEnemyAt.
 */
using UnityEngine;

public class Spawn0 : SpawnBase {
	
	float t;

	Spawn0() : base( 10 ) {}

	void Start () {
		t = 0;
	}

	void Update () {
		t += Time.deltaTime;
		if ( t > 1 ) {
			t = 0;
			if ( Player.CheckScreenOut(transform.position) ) return;
			ShotToPlayer();
			Player.instance.PopEnemyAt(transform.position, 0);
		}

		UpdateJob();
	}
}
