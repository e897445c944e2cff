// Stand-in for Unity's built-in components and assets that the scripts use: audio, animation,
// renderer, sphere colliders and rigidbodies with a tiny physics step, cameras, GUITexture/GUIText
// and textures. Nothing is rendered or heard; what plays is recorded for the host (StandIn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class GUISkin : Object { }

	public class Material
	{
		public Vector2 mainTextureOffset;
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		bool playing;

		/// <summary>
		/// Stays true from Play until Stop, even after the clip's length has passed; in Unity it
		/// turns false when the clip ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			StandIn.sounds.Add(clip.name + "@" + volume.ToString("0.##"));
		}

		public void Stop() { playing = false; }

		// The clip plays from a new object of its own, which goes when the clip has played.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			StandIn.DestroyAt(go, Time.time + clip.length);
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			StandIn.sounds.Add(clip.name + "@" + (volume * volumeScale).ToString("0.##"));
		}
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class Animation : Behaviour
	{
		Dictionary<string, float> clips = new Dictionary<string, float>();
		string current;
		float endTime;

		public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip.length; }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			if (!clips.TryGetValue(animation, out float length)) return false;
			current = animation;
			endTime = Time.time + length;
			StandIn.sounds.Add("animation " + animation);
			return true;
		}

		public bool isPlaying { get { return current != null && Time.time < endTime; } }

		public bool IsPlaying(string name) { return isPlaying && current == name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[NonSerialized] Material mat;

		/// <summary>
		/// In this stub it is true whenever the renderer is on and its object is active; Unity's
		/// isVisible is true only while some camera renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material { get { return mat ?? (mat = new Material()); } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public sealed class Rigidbody : Component
	{
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		[NonSerialized] Vector3 force, torque;

		public void AddForce(Vector3 f) { force = force + f; }
		public void AddRelativeForce(Vector3 f) { force = force + transform.rotation * f; }
		public void AddTorque(Vector3 t) { torque = torque + t; }
		public void AddRelativeTorque(Vector3 t) { torque = torque + transform.rotation * t; }

		// mass 1, no gravity
		internal void Integrate(float dt)
		{
			velocity = (velocity + force * dt) * Math.Max(0, 1 - drag * dt);
			angularVelocity = (angularVelocity + torque * dt) * Math.Max(0, 1 - angularDrag * dt);
			force = torque = Vector3.zero;
			transform.position = transform.position + velocity * dt;
			float degrees = angularVelocity.magnitude * dt * 180 / (float)Math.PI;
			if (degrees > 0) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity) * transform.rotation;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public Transform transform;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform;
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			if (d.magnitude == 0) return false;
			float best = float.PositiveInfinity;
			foreach (SphereCollider c in StandIn.ActiveColliders())
			{
				Vector3 oc = origin - c.transform.position;
				float c2 = Vector3.Dot(oc, oc) - c.radius * c.radius;
				if (c2 <= 0) continue; // the ray starts inside this collider
				float b = Vector3.Dot(oc, d), disc = b * b - c2;
				if (disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t < 0 || t > distance || t >= best) continue;
				best = t;
				hitInfo = new RaycastHit { collider = c, transform = c.transform, point = origin + d * t, distance = t };
			}
			return hitInfo.collider != null;
		}
	}

	public sealed class Camera : Behaviour
	{
		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}
}
