/*
 * While on screen, shoots at the player every interval seconds and runs the shared per-frame
 * checks; off screen the timer pauses.
 */
using DG.Tweening;

public class EarthBlank : SpawnBase
{
	private float t;
	public float interval = 1;
	private EarthBlank() : base(10)
	{
	}
	void Start()
	{
		t = 0;
	}
	void Update()
	{
		if (Player.CheckScreenOut(this.transform.position)) return;
		t += UnityEngine.Time.deltaTime;
		if (t > interval)
		{
			t = 0;
			ShotToPlayer();
		}
		UpdateJob();
	}
}
