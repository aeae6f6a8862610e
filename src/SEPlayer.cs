/*
 * Plays sound effects round-robin across the object's AudioSources, tracking which one got clip 6
 * so LaserStop can fade that one out.
 */
using UnityEngine;
using DG.Tweening;

public class SEPlayer : MonoBehaviour {

	private AudioSource[] asrc;

	public AudioClip[] seClip;

	int num, laserIndex;

	void Start () {
		asrc = GetComponents<AudioSource>();
		num = 0;
		laserIndex = -1;
	}

	public void Play( int seNum )
	{
		// The counter advances before use, so with three sources plays land on 1, 2, 0, 1.
		num ++;
		if ( num >= asrc.Length ) {
			num = 0;
		}
		if ( seNum == 6 ) {
			laserIndex = num;
		}
		asrc[num].volume = Player.seVolume;
		asrc[num].PlayOneShot( seClip[ seNum ] );
	}

	public void LaserStop()
	{
		if ( laserIndex != -1 ) {
			asrc[laserIndex].DOFade( 0f, 0.5f );
			laserIndex = -1;
		}
	}

}
