/*
 * While the mouse is held or a touch lasts, explodes voxel objects within one unit of the point
 * hit by a ray from the main camera. Each object's physics and collider are switched off while it
 * plays. Afterwards it is either played in reverse and restored, or destroyed, depending on
 * rebirth.
 */
using UnityEngine;

namespace VoxelImporter {
	// クリックした場所にVoxelの爆発エフェクトを発生させる
	public class TouchVoxelExplosion : MonoBehaviour {
		public float lifeTime = 1f;
		public bool realTimeBake = true;
		public bool rebirth = true;

		void Update () {
			bool isTarget = false;
			Vector3 touchPoint = Vector3.zero;
			// Unlike TouchRigidbodyExplosion, this checks the held button, so it runs every frame
			// the button is down.
			if( Input.GetMouseButton(0) ) {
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
					Collider[] cols = Physics.OverlapSphere( hit.point, 1f );
					for( int i = 0; i < cols.Length; i++ ) {
						VoxelSkinnedAnimationObjectExplosion skinnedVoxelExplosion = cols[i].GetComponent<VoxelSkinnedAnimationObjectExplosion>();
						// Skinned objects take the baked path only when realTimeBake is on;
						// otherwise they fall through and look for a VoxelBaseExplosion.
						if( skinnedVoxelExplosion != null && realTimeBake  ) {
							if( !skinnedVoxelExplosion.enabled ) {
								Rigidbody rigidbody = cols[i].GetComponent<Rigidbody>();	
								bool rigidbodyEnabled = false;
								if( rigidbody != null )  {
									// rigidbodyEnabled stores the previous isKinematic value,
									// which the reverse-play callback puts back.
									rigidbodyEnabled = rigidbody.isKinematic;
									rigidbody.isKinematic = true;
								}

								Collider collider = cols[i];
								// Disabling the collider also keeps later rays and overlap checks
								// from selecting this object until it is restored.
								collider.enabled = false;
								// The hit point is converted into the object's local space before
								// it becomes the explosion center.
								skinnedVoxelExplosion.SetExplosionCenter( skinnedVoxelExplosion.transform.worldToLocalMatrix.MultiplyPoint3x4( hit.point ) );

								Animator animator = collider.GetComponent<Animator>();
								bool animatorEnabled = false;
								if( animator != null ) {
									animatorEnabled = animator.enabled;
									animator.enabled = false;
								}

								// The lambdas capture this iteration's locals, so each object
								// restores its own animator, rigidbody and collider.
								skinnedVoxelExplosion.BakeExplosionPlay( lifeTime, () => {
									if( rebirth ) {
										skinnedVoxelExplosion.ExplosionReversePlay( lifeTime, () => {
											if( animator != null ) animator.enabled = animatorEnabled;
											if( rigidbody != null ) rigidbody.isKinematic = rigidbodyEnabled;
											collider.enabled = true;
										});
									} else {
										Destroy( skinnedVoxelExplosion.gameObject );
									}
								});
							}

						} else {
							VoxelBaseExplosion voxelExplosion = cols[i].GetComponent<VoxelBaseExplosion>();
							if( voxelExplosion == null ) continue;

							if( !voxelExplosion.enabled ) {
								Rigidbody rigidbody = cols[i].GetComponent<Rigidbody>();	
								bool rigidbodyEnabled = false;
								if( rigidbody != null )  {
									rigidbodyEnabled = rigidbody.isKinematic;
									rigidbody.isKinematic = true;
								}

								Collider collider = cols[i];
								collider.enabled = false;
								voxelExplosion.SetExplosionCenter( voxelExplosion.transform.worldToLocalMatrix.MultiplyPoint3x4( hit.point ) );
								voxelExplosion.ExplosionPlay( lifeTime, () => {
									if( rebirth ) {
										voxelExplosion.ExplosionReversePlay( lifeTime, () => {
											if( rigidbody != null ) rigidbody.isKinematic = rigidbodyEnabled;
											collider.enabled = true;
										});
									} else {
										Destroy( voxelExplosion.gameObject );
									}
								});
							}
						}
					}
				}
			}
		}
	}
}
