/*
 * While on screen, calls PopEnemyAt with index 2 each second; off screen the timer pauses and
 * UpdateJob is skipped.
 */
using DG.Tweening;

public class EarthKasaparuto : SpawnBase
{
	private float t;
	private EarthKasaparuto() : base(20)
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
		if (t > 1)
		{
			t = 0;
			Player.instance.PopEnemyAt(transform.position, 2);
		}
		UpdateJob();
	}
}
