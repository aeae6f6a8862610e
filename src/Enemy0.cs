/*
 * Drops from a random x at the top, then at a random moment veers upward toward the player's side
 * and fires once, and after a short random delay falls straight down again.
 */
using DG.Tweening;

public class Enemy0 : EnemyBase
{
	private float tm;
	private bool first;
	public Enemy0() : base(1, 10)
	{
	}
	// Start is called before the first frame update
	void Start()
	{
		// The first turn comes 0.5 to 2.5 seconds after spawning.
		tm = UnityEngine.Random.Range(0.0f, 2.0f) + 0.5f;

		first = true;
		transform.position = new UnityEngine.Vector3(UnityEngine.Random.Range(-12.0f,12.0f), 11, 0.0f);
		GetComponent<UnityEngine.Rigidbody2D>().velocity = new UnityEngine.Vector2(0.0f, -8.0f);
	}

	// Update is called once per frame
	void Update()
	{
		// tm counts down; once it drops below zero after the second phase, it stays negative and
		// the velocity no longer changes.
		if (tm > 0)
		{
			tm -= UnityEngine.Time.deltaTime;
			if (tm < 0)
			{
				if (first)
				{
					GetComponent<UnityEngine.Rigidbody2D>().velocity = new UnityEngine.Vector2(transform.position.x < Player.instance.transform.position.x ? 12.0f : -12.0f, 6.0f);
					ShotToPlayer();
					first = false;
					tm = 0.25f + UnityEngine.Random.Range(0.0f, 0.5f);
				}
				else
				{
					GetComponent<UnityEngine.Rigidbody2D>().velocity = new UnityEngine.Vector2(0.0f, -8.0f);
				}
			}
		}

		UpdateJob();
	}
}
