/*
 * On a click or touch, casts a ray from the main camera up to 1000 units and pushes every
 * Rigidbody within radius of the hit point outward with an explosion force.
 */
using UnityEngine;

namespace VoxelImporter {
	// クリックした場所に立方体の吹き飛びエフェクトを発生させる
	public class TouchRigidbodyExplosion : MonoBehaviour {
		public float radius = 10f;
		public float power = 500f;

		void Update () {
			bool isTarget = false;
			Vector3 touchPoint = Vector3.zero;
			// A click counts only on the frame it is pressed, but a touch fires every frame it
			// lasts. When both happen, the touch position wins.
			if( Input.GetMouseButtonDown(0) ) {
				isTarget = true;
				touchPoint = Input.mousePosition;
			}
			if( 0 < Input.touchCount ) {
				isTarget = true;
				touchPoint = Input.GetTouch(0).position;
			}

			if( isTarget ) {
				Ray ray = Camera.main.ScreenPointToRay( touchPoint );
				RaycastHit hit;
				if( Physics.Raycast( ray, out hit, 1000f ) ) {
					Collider[] cols = Physics.OverlapSphere( hit.point, radius );
					for( int i = 0; i < cols.Length; i++ ) {
						Rigidbody rb = cols[i].GetComponent<Rigidbody>();
						if( rb == null ) continue;

						rb.isKinematic = false;
						rb.AddExplosionForce( power, hit.point, radius );
					}
				}
			}
		}
	}
}
