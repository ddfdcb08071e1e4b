// Stand-in for the Unity engine (UnityEngine): colliders and sphere casts, the camera, and the rendering, sound,
// animation and particle components, which keep their state only (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Unlike Unity, whose bounds enclose the rotated box, this box keeps the world axes:
		/// rotation moves its center but never widens or turns it.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
			}
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
			=> Engine.SphereCast(origin, radius, direction, distance, layerMask);
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance, int layerMask)
			=> Engine.SphereCast(ray.origin, radius, ray.direction, distance, layerMask);
	}

	/// <summary>An orthographic camera looking along +z: a screen point maps to the world around the camera's position.</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's default size is 5; here it is 320, and the camera ignores its rotation and is
		/// always orthographic.
		/// </summary>
		public float orthographicSize = 320;
		public Color backgroundColor;
		/// <summary>
		/// A disabled Camera component still counts here; Unity's main camera must be enabled.
		/// </summary>
		public static Camera main => Engine.Live().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
		float UnitsPerPixel => 2 * orthographicSize / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { }
		public Material(Material m) { color = m.color; mainTexture = m.mainTexture; }
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material materialField;
		public Material material { get => materialField ??= new Material(); set => materialField = value; }
		/// <summary>Where the host set no size, a renderer spans a unit square at its object.</summary>
		public Vector3 size = Vector3.one;
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
	}
	public class MeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		public float length = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public AudioClip lastPlayed { get; private set; }
		public void Play() => lastPlayed = clip;
		/// <summary>
		/// volumeScale is ignored here; Unity scales the shot's volume by it.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) => lastPlayed = c;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool enableEmission = true;
		/// <summary>Particles are not simulated: none outlives its emission.</summary>
		public int particleCount => 0;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		public bool enabled = true;
		public int particleCount { get; private set; }
		public void Emit() { particleCount++; }
	}
}
