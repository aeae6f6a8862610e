/*
 * Calls PopEnemyAt with index 0 every two seconds while on screen; t starts at 1, so the first
 * comes after one second.
 */
using DG.Tweening;

public class EarthIdo : SpawnBase
{
	private float t;
	private EarthIdo() : base(50)
	{
	}
	void Start()
	{
		t = 1;
	}
	void Update()
	{
		if (Player.CheckScreenOut(this.transform.position)) return;
		t += UnityEngine.Time.deltaTime;
		if (t > 2.0f)
		{
			t = 0;
			Player.instance.PopEnemyAt(transform.position, 0);
		}
		UpdateJob();
	}
}
