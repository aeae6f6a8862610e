/*
 * Lets a Rigidbody start simulating from its first collision, and removes itself if there is no
 * Rigidbody.
 */
using UnityEngine;

namespace VoxelImporter {
	public class RigidbodyEnable : MonoBehaviour {
		protected Rigidbody rb;

		void Awake()
		{
			rb = GetComponent<Rigidbody>();
			if( rb == null ) {
				Destroy( this );
			}
		}

		void OnCollisionEnter()
		{
			rb.isKinematic = false;
		}
	}
}
