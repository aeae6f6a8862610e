/*
 * Launched upward at a random speed, it spins two turns a second while its own gravity of 25
 * units/s² pulls it back, peaking after about 0.48 to 0.64 s.
 */
using DG.Tweening;

public class FlyArei : EnemyBase
{
	private UnityEngine.Rigidbody2D rb2d;
	private float tm;
	private FlyArei() : base(6, 50)
	{
	}
	// Start is called before the first frame update
	void Start()
	{
		tm = 0.0f;
		rb2d = GetComponent<UnityEngine.Rigidbody2D>();
		rb2d.velocity = new UnityEngine.Vector2(UnityEngine.Random.Range(-12.0f, 12.0f), UnityEngine.Random.Range(12.0f, 16.0f));
	}

	// Update is called once per frame
	void Update()
	{
		tm += UnityEngine.Time.deltaTime;
		transform.localRotation = UnityEngine.Quaternion.Euler(0, 0, tm * 720);

		UnityEngine.Vector2 v = rb2d.velocity;
		v.y -= 25.0f * UnityEngine.Time.deltaTime;
		rb2d.velocity = v;
		UpdateJob();
	}
}
