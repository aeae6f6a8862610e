/*
 * Makes every Rigidbody on the object and its children kinematic at load, optionally sets mass
 * from mesh size, then removes itself.
 */
using UnityEngine;

namespace VoxelImporter {
	// 接触するまでRigidbodyをIsKinematicにするスクリプト
	public class RigidbodyDisable : MonoBehaviour {
		public bool massSet = true;
		public float massRate = 0.1f;

		void Awake()
		{
			System.Action<Rigidbody> rigidbodyInitialize = (rb) => {
				rb.isKinematic = true;
				
				if( massSet ) {
					MeshFilter mf = rb.GetComponent<MeshFilter>();
					if( mf != null && mf.mesh ) {
						// Mass is the bounding-box volume times massRate: bounds of 2×1×1 with a
						// rate of 0.1 give 0.2.
						float volume = mf.mesh.bounds.size.x *  mf.mesh.bounds.size.y *  mf.mesh.bounds.size.z;
						rb.mass = volume * massRate;
					}
				}
			};

			Rigidbody rigidbody = GetComponent<Rigidbody>();
			if( rigidbody != null ) {
				rigidbodyInitialize( rigidbody );
			}

			Rigidbody[] rigidbodies = GetComponentsInChildren<Rigidbody>();
			for( int i = 0; i < rigidbodies.Length; i++ ) {
				rigidbodyInitialize( rigidbodies[i] );
			}

			// Setup runs once, and the script is not needed afterwards.
			Destroy( this );
		}
	}
}
