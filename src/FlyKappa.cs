/*
 * Enters from the top on the side away from the player and falls while firing sideways toward the
 * centre once a second, then near the bottom climbs inward, aiming at the player every two
 * seconds.
 */
using DG.Tweening;

public class FlyKappa : EnemyBase
{
	private float tm;
	/// <summary>
	/// Absolute time of the next shot; the first sideways shot comes at 0.25 s.
	/// </summary>
	private float nexttime;
	private bool mode;
	private FlyKappa() : base(1, 30)
	{
	}
	// Start is called before the first frame update
	void Start()
	{
		float d;
		if (Player.instance.transform.position.x < 0)
		{
			d = 11.0f;
		}
		else
		{
			d = -11.0f;
		}

		tm = 0;
		nexttime = tm + 0.25f;
		mode = false;
		transform.position = new UnityEngine.Vector3(d, 10, 0.0f);
		GetComponent<UnityEngine.Rigidbody2D>().velocity = new UnityEngine.Vector2(0.0f, -8.0f);
	}

	// Update is called once per frame
	void Update()
	{
		tm += UnityEngine.Time.deltaTime;
		transform.localRotation = UnityEngine.Quaternion.Euler(-10.0f, UnityEngine.Mathf.Sin(tm * 10) * 30, UnityEngine.Mathf.Cos(tm * 7) * 12);
		if (!mode)
		{
			if (nexttime < tm)
			{
				nexttime += 1;
				// A negative x shoots right, toward the centre.
				if (transform.position.x < 0)
				{
					Shot(UnityEngine.Vector2.right);
				}
				else
				{
					Shot(UnityEngine.Vector2.left);
				}
			}
			if (transform.position.y < -8.7f)
			{
				// nexttime is left as is, so the first aimed shot follows within one second of the
				// last sideways one.
				mode = true;
				GetComponent<UnityEngine.Rigidbody2D>().velocity = new UnityEngine.Vector2(transform.position.x < 0 ? 4 : -4, 8);
			}
		}
		else
		{
			if (nexttime < tm)
			{
				nexttime += 2;
				ShotToPlayer();
			}
		}

		UpdateJob();
	}
}
