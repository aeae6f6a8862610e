/*
 * Starts not ready, tweens to the origin in 0.25 s, then homes on the player at speed 8, resetting
 * its velocity every frame.
 */
using DG.Tweening;

public class EnemyE0 : EnemyBase
{
	public EnemyE0() : base(1, 20, false, true)
	{
	}
	void Start()
	{
		transform.DOMove(new UnityEngine.Vector3(0, 0, 0), 0.25f).OnComplete(() => isNotReady = false);
	}
	void Update()
	{
		if (isNotReady)
		{
			return;
		}

		UpdateJob();

		GetComponent<UnityEngine.Rigidbody2D>().velocity = (Player.instance.transform.position - transform.position).normalized * 8f;
	}
}
