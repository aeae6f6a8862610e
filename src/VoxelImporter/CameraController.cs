/*
 * Follows a target on x and z at the offset taken in Awake, keeping the camera's own height.
 */
using UnityEngine;

namespace VoxelImporter {
	public class CameraController : MonoBehaviour {

		public Transform transformLookAt;
		protected Vector3 defaultPosition;

		public Transform transformCache { get; protected set; }
		void Awake()
		{
			transformCache = transform;
			defaultPosition = transformCache.position - transformLookAt.position;
		}

		void Update () {
			Vector3 pos = transformLookAt.position + defaultPosition;
			// For example, with an offset of (0,5,-10), a target at (3,2,0) puts the camera at (3,
			// current y, -10).
			transformCache.position = new Vector3(pos.x, transformCache.position.y, pos.z);
		}
	}
}
