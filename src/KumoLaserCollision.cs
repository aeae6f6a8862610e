/*
 * Forwards particle hits on objects tagged Player to the Hit method of the linked BossJyorougumo.
 */
using UnityEngine;

public class KumoLaserCollision : MonoBehaviour
{
	public BossJyorougumo Jyorougumo;
	private void OnParticleCollision(GameObject other)
	{
		if (other.gameObject.tag == "Player")
		{
			this.Jyorougumo.Hit();
		}
	}
}
