/*
 * Tests single gameplay components, each in a scene emptied by Frames.Empty and then driven by
 * Frames.Run, one frame of 1/60 s per step, with keys or mouse buttons held. Objects are built in
 * code, and small helpers add the pieces that several tests share. Clicks come from the held
 * "Mouse0" button together with the mouse position that MainCamera sets. One test changes a static
 * volume on Player and restores it in a finally block, so later tests see the value it had before.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using VoxelImporter;
using Xunit;

public class ComponentTests
{
	[Fact]
	public void IsSameOrSubclassOfChecksTheComponentsType()
	{
		Frames.Empty();
		var g = new GameObject();
		// A component derived from MonoBehaviour passes, while the Transform that every GameObject
		// carries does not.
		Assert.True(g.AddComponent<Player>().IsSameOrSubclassOf<MonoBehaviour>());
		Assert.False(g.transform.IsSameOrSubclassOf<MonoBehaviour>());
	}

	// A sphere collider at the point.
	static GameObject Ball(float x, float y, float z)
	{
		var g = new GameObject("Ball");
		g.transform.position = new Vector3(x, y, z);
		g.AddComponent<Collider>();
		return g;
	}

	static Rigidbody Kinematic(GameObject g)
	{
		var b = g.AddComponent<Rigidbody>();
		b.isKinematic = true;
		return b;
	}

	// The main camera at (0,0,-10), with the mouse on the ray straight ahead.
	static GameObject MainCamera()
	{
		var g = new GameObject("Camera") { tag = "MainCamera" };
		g.AddComponent<Camera>();
		g.transform.position = new Vector3(0, 0, -10);
		Input.mousePosition = new Vector3(400, 300, 0);
		return g;
	}

	[Fact]
	public void CameraControllerFollowsTargetOnXAndZKeepingItsHeight()
	{
		Frames.Empty();
		var target = new GameObject("Target");
		var cam = new GameObject("Camera");
		cam.transform.position = new Vector3(0, 5, -10);
		cam.AddComponent<CameraController>().transformLookAt = target.transform;
		// The first frame runs with the target at the origin, so the camera sits 0 and -10 from it
		// on x and z. Moving the target to (3, 2, 4) should then give (3 + 0, 5, 4 - 10) = (3, 5,
		// -6). The camera keeps its height of 5 and does not follow the target's y of 2.
		Frames.Run(1);
		target.transform.position = new Vector3(3, 2, 4);
		Frames.Run(1);
		Assert.Equal(new Vector3(3, 5, -6), cam.transform.position);
	}

	[Fact]
	public void RigidbodyDisableMakesBodiesKinematicWithMassFromMeshVolumeThenGoes()
	{
		Frames.Empty();
		var root = new GameObject("Root");
		var child = new GameObject("Child");
		child.transform.parent = root.transform;
		var bodies = new[] { root.AddComponent<Rigidbody>(), child.AddComponent<Rigidbody>() };
		root.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 1, 1)) };
		child.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.one, new Vector3(1, 2, 3)) };
		var script = root.AddComponent<RigidbodyDisable>();
		// Mass is expected to be the mesh bounds volume times massRate: 2·1·1·0.5 = 1 for the root
		// and 1·2·3·0.5 = 3 for the child. This means the script also reaches the body on the
		// child object.
		script.massRate = 0.5f;
		Frames.Run(1);
		Assert.All(bodies, b => Assert.True(b.isKinematic));
		Assert.Equal(1f, bodies[0].mass, 4);
		Assert.Equal(3f, bodies[1].mass, 4);
		// Comparing with == null goes through the engine's overloaded equality, which treats a
		// destroyed component as null. The script is expected to be gone after that one frame.
		Assert.True(script == null);
	}

	[Fact]
	public void RigidbodyEnableTurnsBodyDynamicAtFirstCollisionAndGoesWithoutBody()
	{
		Frames.Empty();
		var still = Ball(0, 0, 0);
		var body = Kinematic(still);
		still.AddComponent<RigidbodyEnable>();
		Ball(2.2f, 0, 0).AddComponent<Rigidbody>().velocity = new Vector3(-30, 0, 0);
		var bare = new GameObject("Bare").AddComponent<RigidbodyEnable>();
		// At -30 units a second the moving ball covers 0.5 per frame. The centres are 1.2 apart
		// after two frames, when the body is still expected to be kinematic, and 0.7 apart after
		// the third, when contact has turned it dynamic.
		Frames.Run(2);
		Assert.True(body.isKinematic);
		Assert.True(bare == null);
		Frames.Run(1);
		Assert.False(body.isKinematic);
	}

	[Fact]
	public void TouchRigidbodyExplosionClickFreesAndPushesBodiesWithinRadiusOnly()
	{
		Frames.Empty();
		MainCamera().AddComponent<TouchRigidbodyExplosion>().radius = 5;
		Rigidbody hit = Kinematic(Ball(0, 0, 0)), near = Kinematic(Ball(2, 0, 0)), far = Kinematic(Ball(20, 0, 0));
		// The click's ray hits the ball at the origin. That ball should move away from the camera
		// (+z), and the one 2 units to its right should be pushed toward +x. The ball at x = 20,
		// outside radius 5, stays kinematic and still.
		Frames.Run(1, "Mouse0");
		Assert.False(hit.isKinematic || near.isKinematic);
		Assert.True(hit.velocity.z > 0 && near.velocity.x > 0);
		Assert.True(far.isKinematic);
		Assert.Equal(Vector3.zero, far.velocity);
	}

	[Fact]
	public void TouchVoxelExplosionExplodesHeldObjectThenRestoresOrDestroysIt()
	{
		Frames.Empty();
		var touch = MainCamera().AddComponent<TouchVoxelExplosion>();
		touch.lifeTime = 0.5f;
		var voxel = Ball(0, 0, 2);
		var body = voxel.AddComponent<Rigidbody>();
		var animator = voxel.AddComponent<Animator>();
		var boom = voxel.AddComponent<VoxelSkinnedAnimationObjectExplosion>();
		// The tuple is: explosion playing, body kinematic, collider enabled, animator enabled.
		var state = () => (boom.enabled, body.isKinematic, voxel.GetComponent<Collider>().enabled, animator.enabled);
		Frames.Run(1, "Mouse0");
		Assert.Equal((true, true, false, false), state());
		Assert.Equal(new Vector3(0, 0, -0.5f), boom.explosionCenter);
		// With rebirth on, the object is still exploding 46 frames (about 0.77 s) after the click.
		// By 76 frames (about 1.27 s) it is restored, which takes longer than the single lifeTime
		// of 0.5 s.
		Frames.Run(45);
		Assert.Equal((true, true, false, false), state());
		Frames.Run(30);
		Assert.Equal((false, false, true, true), state());
		touch.rebirth = touch.realTimeBake = false;
		Frames.Run(1, "Mouse0");
		// With rebirth and realTimeBake off, the animator is expected to stay enabled. Within 40
		// frames (about 0.67 s) the object should be destroyed rather than restored.
		Assert.Equal((true, true, false, true), state());
		Frames.Run(40);
		Assert.True(voxel == null);
	}

	[Fact]
	public void ParticleSortingLayerSetsRendererSortingLayerAtStart()
	{
		Frames.Empty();
		var g = new GameObject("Particles");
		g.AddComponent<ParticleSystem>();
		var renderer = g.AddComponent<Renderer>();
		var script = g.AddComponent<ParticleSortingLayer>();
		// The field is private, so it is set by reflection. The renderer keeps "Default" until the
		// script's Start runs in the first frame.
		typeof(ParticleSortingLayer).GetField("_sortingLayerName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(script, "Effect");
		Assert.Equal("Default", renderer.sortingLayerName);
		Frames.Run(1);
		Assert.Equal("Effect", renderer.sortingLayerName);
	}

	[Fact]
	public void SEPlayerPlaysRoundRobinAtSeVolumeAndLaserStopFadesTheLaserSource()
	{
		Frames.Empty();
		var g = new GameObject("SE");
		var src = new[] { g.AddComponent<AudioSource>(), g.AddComponent<AudioSource>(), g.AddComponent<AudioSource>() };
		var se = g.AddComponent<SEPlayer>();
		se.seClip = Enumerable.Range(0, 7).Select(_ => new AudioClip()).ToArray();
		float old = Player.seVolume;
		Player.seVolume = 0.4f;
		try
		{
			Frames.Run(1);
			se.Play(0); se.Play(6); se.Play(1);
			// Expected: clip 0 plays on the second source, clip 6 on the third, and clip 1 on the
			// first. The third source is the one LaserStop fades to 0 within 31 frames, while the
			// other two keep the 0.4 volume.
			Assert.Equal(new[] { se.seClip[1], se.seClip[0], se.seClip[6] }, src.Select(s => s.lastStarted));
			Assert.All(src, s => Assert.Equal(0.4f, s.volume));
			se.LaserStop();
			Frames.Run(31);
			Assert.Equal(new[] { 0.4f, 0.4f, 0f }, src.Select(s => s.volume));
		}
		finally { Player.seVolume = old; }
	}
}
