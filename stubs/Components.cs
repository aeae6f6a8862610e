// Stand-in for the engine's components and services (UnityEngine and its UI, scene and event
// namespaces): camera, 2D and 3D physics, renderers, audio, UI, scenes. Nothing is drawn or heard:
// renderers and audio sources hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, aspect = 4f / 3;
		public Color backgroundColor;
		const float width = 800, height = 600;
		public static Camera main => Host.Scene<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
		float Tan => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(l.x / (l.z * Tan * aspect) / 2 + 0.5f, l.y / (l.z * Tan) / 2 + 0.5f, l.z);
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position,
			transform.rotation * new Vector3((p.x / width * 2 - 1) * Tan * aspect, (p.y / height * 2 - 1) * Tan, 1));
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
	}

	// A circle of radius around its object or, with a local end point, the capsule from the object
	// to that point (a beam).
	public class Collider2D : Behaviour
	{
		public float radius = 0.5f;
		/// <summary>Host-facing: the local end point of a beam.</summary>
		public Vector3? end;
	}

	static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Step()
		{
			foreach (var b in Host.Scene<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy))
			{
				b.transform.position += (Vector3)(b.velocity * Time.deltaTime);
				b.transform.rotation = Quaternion.Euler(0, 0, b.angularVelocity * Time.deltaTime) * b.transform.rotation;
			}
			var cs = Host.Scene<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
					if (cs[i].gameObject != cs[j].gameObject && Overlap(cs[i], cs[j])) now.Add((cs[i], cs[j]));
			var was = touching;
			touching = now;
			foreach (var (a, b) in now)
			{
				string message = was.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				foreach (var (x, y) in new[] { (a, b), (b, a) })
				{
					if (x.Dead || y.Dead) continue;
					Host.Send(x.gameObject, message, y);
					if (x.GetComponent<ParticleSystem>()) Host.Send(x.gameObject, "OnParticleCollision", y.gameObject);
				}
			}
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 a0 = a.transform.position, a1 = a.end.HasValue ? a.transform.TransformPoint(a.end.Value) : a.transform.position;
			Vector2 b0 = b.transform.position, b1 = b.end.HasValue ? b.transform.TransformPoint(b.end.Value) : b.transform.position;
			float Side(Vector2 o, Vector2 p, Vector2 q) => (p.x - o.x) * (q.y - o.y) - (p.y - o.y) * (q.x - o.x);
			if (Side(a0, a1, b0) * Side(a0, a1, b1) < 0 && Side(b0, b1, a0) * Side(b0, b1, a1) < 0) return true;
			float d = new[] { Dist(a0, b0, b1), Dist(a1, b0, b1), Dist(b0, a0, a1), Dist(b1, a0, a1) }.Min();
			return d < a.radius + b.radius;
		}

		static float Dist(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float l = ab.x * ab.x + ab.y * ab.y;
			float t = l == 0 ? 0 : Mathf.Clamp(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / l, 0, 1);
			return (a + ab * t - p).magnitude;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public float mass = 1;
		public Vector3 velocity;

		// Pushes away from the point, weaker with distance, not at all beyond the radius.
		public void AddExplosionForce(float force, Vector3 position, float radius)
		{
			Vector3 d = transform.position - position;
			if (d.magnitude > radius) return;
			velocity += d.normalized * (force * (1 - d.magnitude / radius) / mass);
		}
	}

	// A sphere of radius around its object.
	public class Collider : Behaviour
	{
		public float radius = 0.5f;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Collider[] Live => Host.Scene<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToArray();

		internal static void Step()
		{
			foreach (var b in Host.Scene<Rigidbody>().Where(b => !b.isKinematic && b.gameObject.activeInHierarchy))
				b.transform.position += b.velocity * Time.deltaTime;
			var cs = Live;
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
					if (cs[i].gameObject != cs[j].gameObject && (cs[i].transform.position - cs[j].transform.position).magnitude < cs[i].radius + cs[j].radius)
						now.Add((cs[i], cs[j]));
			foreach (var (a, b) in now.Except(touching).ToList())
				if (new[] { a, b }.Any(c => c.GetComponent<Rigidbody>() is Rigidbody r && !r.isKinematic))
				{
					Host.Send(a.gameObject, "OnCollisionEnter", null);
					Host.Send(b.gameObject, "OnCollisionEnter", null);
				}
			touching = now;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = default;
			float best = maxDistance;
			foreach (var c in Live)
			{
				Vector3 oc = ray.origin - c.transform.position;
				float b = Vector3.Dot(oc, ray.direction), disc = b * b - oc.sqrMagnitude + c.radius * c.radius;
				if (disc < 0) continue;
				float t = -b - MathF.Sqrt(disc);
				if (t < 0) t = -b + MathF.Sqrt(disc);
				if (t < 0 || t > best) continue;
				best = t;
				hit = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Live.Where(c => (c.transform.position - position).magnitude <= radius + c.radius).ToArray();
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1);
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string property, Color value) => colors[property] = value;
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public string sortingLayerName = "Default";
		public Material sharedMaterial;
		public Material material { get => sharedMaterial; set => sharedMaterial = value; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Color color = new Color(1, 1, 1);
	}
	public class ParticleSystem : Component { }
	public class Animator : Behaviour { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;
		/// <summary>Host-facing: the clip last started, by Play or PlayOneShot.</summary>
		public AudioClip lastStarted;
		public void Play() { isPlaying = true; lastStarted = clip; }
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
		public void PlayOneShot(AudioClip c) => lastStarted = c;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static void Quit() => Host.quit = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The scene changes at the end of the frame.
		public static void LoadScene(string name) => Host.pendingScene = name;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current => Host.Scene<EventSystem>().FirstOrDefault();
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Color color = new Color(1, 1, 1);
	}

	public class Slider : Behaviour
	{
		float _value;
		/// <summary>Host-facing: called when the value changes.</summary>
		public Action onValueChanged;
		public float value
		{
			get => _value;
			set { if (_value == value) return; _value = value; onValueChanged?.Invoke(); }
		}
	}

	/// <summary>Host-facing: a button the host presses, calling onClick.</summary>
	public class Button : Behaviour
	{
		public Action onClick;
	}
}
