/*
 * While on screen it spins ever faster about its vertical axis, and after 2.5 seconds fires a ring
 * of bullets one at a time, then restarts the cycle. The shooting flag stops Update from starting
 * a second coroutine while one runs.
 */
using DG.Tweening;

public class EarthMedjed : SpawnBase
{
	private float t;
	private bool shooting;
	private EarthMedjed() : base(80)
	{
	}
	void Start()
	{
		t = 0;
		shooting = false;
	}
	void Update()
	{
		if (Player.CheckScreenOut(this.transform.position)) return;
		t += UnityEngine.Time.deltaTime;
		transform.localRotation = UnityEngine.Quaternion.Euler(0, -t * t * 120, 0);

		if (t > 2.5f && !shooting)
		{
			shooting = true;
			StartCoroutine("Baramaki");
		}

		UpdateJob();
	}
	System.Collections.IEnumerator Baramaki()
	{
		const float v = 360.0f * UnityEngine.Mathf.Deg2Rad / 32.0f;
		// Angles step by 2π/32 from straight down, so roughly 32 shots at 0.1 s each take about
		// 3.2 s while t keeps growing.
		for (float i = -UnityEngine.Mathf.PI / 2; i < UnityEngine.Mathf.PI * 3 / 2; i += v)
		{
			Shot(new UnityEngine.Vector2(UnityEngine.Mathf.Cos(i), UnityEngine.Mathf.Sin(i)));
			yield return new UnityEngine.WaitForSeconds(0.1f);
		}
		t = 0;
		shooting = false;
	}
}
