/*
 * On start, puts the renderer of this object's particle system on the serialized sorting layer,
 * which is Default unless set.
 */
using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour
{
	[SerializeField]
	private string _sortingLayerName = "Default";

	private void Start()
	{
		base.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = this._sortingLayerName;
	}
}
