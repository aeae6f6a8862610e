/*
 * While on screen, calls PopEnemyAt with index 1 every half second; off screen the timer pauses
 * and UpdateJob is skipped.
 */
using DG.Tweening;

public class EarthHattori : SpawnBase
{
	private float t;
	private EarthHattori() : base(30)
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
		if (t > 0.5f)
		{
			t = 0;
			Player.instance.PopEnemyAt(transform.position, 1);
		}
		UpdateJob();
	}
}
