// Stand-in for the Unity engine's built-in components and assets: Renderer/Material/Texture placeholders,
// AudioSource (prints the clip), Camera, Collider and Rigidbody with the least physics the scripts need
// (velocity, gravity, forces, trigger enter/exit), ParticleSystem, TextAsset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Component
	{
		// Per-frame work of a built-in component (animation advance).
		internal virtual void Advance() { }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name; color = source.color; mainTexture = source.mainTexture;
			offsets = new Dictionary<string, Vector2>(source.offsets);
			colors = new Dictionary<string, Color>(source.colors);
		}
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color v) ? v : Color.black;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared, own;
		public Material sharedMaterial { get => own ?? shared; set { shared = value; own = null; } }
		// Like Unity, the first use of material gives this renderer its own copy.
		public Material material
		{
			get => own ??= new Material(shared ?? new Material()) { name = (shared?.name ?? "Default") + " (Instance)" };
			set { shared = value; own = null; }
		}
		internal override void CopyTo(Component copy, Func<object, object> map)
		{
			Renderer r = (Renderer)copy;
			r.enabled = enabled;
			r.shared = sharedMaterial;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		/// <summary>
		/// Only prints the clip's name under the sound tag, where Unity would play the audio;
		/// PlayDelayed, PlayOneShot and Stop below likewise only print a line.
		/// </summary>
		public void Play() => Engine.Print("sound", clip?.name);
		public void PlayDelayed(float delay) => Engine.Print("sound", clip?.name + " after " + delay + " s");
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Print("sound", clip == null ? "(no clip)" : clip.name);
		public void Stop() => Engine.Print("sound", "stop " + clip?.name);
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;
		public float fov { get => fieldOfView; set => fieldOfView = value; }
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Only prints the object's name under the effect tag, where Unity would emit particles.
		/// </summary>
		public void Play() => Engine.Print("effect", name);
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Extents => Vector3.Scale(transform.lossyScale, Vector3.one) * 0.5f;
		internal virtual Vector3 Center => transform.position;
		public Bounds bounds => new Bounds(Center, Extents * 2);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents => Abs(Vector3.Scale(transform.lossyScale, size)) * 0.5f;
		internal override Vector3 Center => transform.TransformPoint(center);
		static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1;
		public bool useGravity = true, isKinematic;
		internal Vector3 force;
		internal Quaternion? moveRotation;
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void AddForce(Vector3 force) => this.force += force;
		public void MoveRotation(Quaternion rot) => moveRotation = rot;
	}

	internal static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Reset() => touching.Clear();

		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody rb in Engine.components.OfType<Rigidbody>().Where(r => Object.Alive(r) && r.gameObject.activeInHierarchy).ToList())
			{
				if (rb.moveRotation.HasValue) { rb.transform.rotation = rb.moveRotation.Value; rb.moveRotation = null; }
				if (rb.isKinematic) { rb.force = Vector3.zero; continue; }
				rb.velocity += rb.force / rb.mass * dt;
				rb.force = Vector3.zero;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 0) rb.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
			}
			// Only trigger overlaps are found here, and only enter and exit are sent. Solid
			// colliders never push bodies apart and never get OnCollision or OnTriggerStay
			// messages, unlike Unity's physics.
			List<Collider> cols = Engine.components.OfType<Collider>().Where(c => Object.Alive(c) && c.enabled && c.gameObject.activeInHierarchy).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if ((a.isTrigger || b.isTrigger) && (Body(a) || Body(b)) && Overlap(a, b)) now.Add((a, b));
				}
			foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Send(p, "OnTriggerEnter");
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Send(p, "OnTriggerExit");
			touching = now;
		}

		static bool Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) if (t.gameObject.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		/// <summary>
		/// Treats every collider as a box aligned with the world axes, ignoring rotation. Unity
		/// tests each collider's real shape as rotated by its transform.
		/// </summary>
		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = a.Center - b.Center, e = a.Extents + b.Extents;
			return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
		}

		static void Send((Collider a, Collider b) p, string message)
		{
			if (Object.Alive(p.a)) p.a.gameObject.SendMessage(message, p.b, SendMessageOptions.DontRequireReceiver);
			if (Object.Alive(p.b)) p.b.gameObject.SendMessage(message, p.a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
