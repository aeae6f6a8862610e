/*
 * An enemy that eases into place, then twice flies to a jittered screen corner and fires a
 * four-shot burst, then leaves off-screen. When Start's tween completes it clears isNotReady and
 * calls Setting. The first two Setting calls end by starting machingun, which calls Setting again
 * after its burst, so the third call takes the exit branch and the chain stops.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FlyKarakasa : EnemyBase
{
	private FlyKarakasa() : base(1, 20, false, true, false) { }

	private float tm;
	private int turn;

	private void Start()
	{
		Vector3 pos;
		Player.PositionToZ0(this.transform.position, out pos);
		this.transform.DOMove(pos, 0.5f, false).OnComplete(delegate()
		{
			this.isNotReady = false;
			this.Setting();
		});
		this.tm = 0f;
		this.turn = 0;
	}

	private void Setting()
	{
		this.turn++;
		int corner = UnityEngine.Random.Range(0, 4);
		Vector3 pos = default(Vector3);
		// turn counts Setting calls: calls 1 and 2 attack, and call 3 exits.
		if (this.turn < 3)
		{
			// Each corner sits near (±10.5, ±7.5), and each axis is jittered by up to 1. For
			// example, corner 1 with d = 0.3 gives x = 10.8.
			float d = UnityEngine.Random.Range(-1f, 1f);
			float d2 = UnityEngine.Random.Range(-1f, 1f);
			switch (corner)
			{
			case 0:
				pos.x = -10.5f + d;
				pos.y = -7.5f + d2;
				break;
			case 1:
				pos.x = 10.5f + d;
				pos.y = -7.5f + d2;
				break;
			case 2:
				pos.x = -10.5f + d;
				pos.y = 7.5f + d2;
				break;
			default:
				pos.x = 10.5f + d;
				pos.y = 7.5f + d2;
				break;
			}
			this.transform.DOMove(pos, 3f, false).OnComplete(delegate()
			{
				base.StartCoroutine("machingun");
			});
		}
		else
		{
			// The exit heads to (±13, ±10) on the side of the enemy's current quadrant and
			// schedules nothing further.
			if (this.transform.position.x < 0f)
			{
				pos.x = -13f;
			}
			else
			{
				pos.x = 13f;
			}
			if (this.transform.position.y < 0f)
			{
				pos.y = -10f;
			}
			else
			{
				pos.y = 10f;
			}
			this.transform.DOMove(pos, 2f, false);
		}
	}

	private IEnumerator machingun()
	{
		for (int i = 0; i < 4; i++)
		{
			this.ShotToPlayer();
			yield return new WaitForSeconds(0.5f);
		}
		this.Setting();
		yield break;
	}

	private void Update()
	{
		this.tm += Time.deltaTime;
		if (!this.isNotReady)
		{
			this.transform.localRotation = Quaternion.Euler(0f, this.tm * 360f, 0f);
		}
		else
		{
			// Until it is ready, the body tilts back 45 degrees and sways up to 25 degrees; after
			// that it spins once per second.
			this.transform.rotation = Quaternion.Euler(-45f, 0f, 0f) * Quaternion.Euler(0f, Mathf.Sin(this.tm * 24f) * 25f, 0f);
		}
		base.UpdateJob();
	}
}
