// Stand-in for the Voxel Importer asset's explosion components (VoxelImporter): a play is the
// component enabled for lifeTime seconds, after which it disables itself and calls done.
using System;
using UnityEngine;

namespace VoxelImporter
{
	public class VoxelBaseExplosion : MonoBehaviour
	{
		public Vector3 explosionCenter;
		float left;
		Action done;

		public VoxelBaseExplosion() { enabled = false; }

		public void SetExplosionCenter(Vector3 center) => explosionCenter = center;
		public void ExplosionPlay(float lifeTime, Action done) { enabled = true; left = lifeTime; this.done = done; }
		public void ExplosionReversePlay(float lifeTime, Action done) => ExplosionPlay(lifeTime, done);

		void Update()
		{
			if ((left -= Time.deltaTime) > 0) return;
			enabled = false;
			var d = done;
			done = null;
			d?.Invoke();
		}
	}

	public class VoxelSkinnedAnimationObjectExplosion : VoxelBaseExplosion
	{
		public void BakeExplosionPlay(float lifeTime, Action done) => ExplosionPlay(lifeTime, done);
	}
}
