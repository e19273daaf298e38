// Stand-in for the Unity engine (UnityEngine): Camera, renderers, materials, text meshes, animation and audio; they hold state and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public int cullingMask { get; set; } = -1;
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }
		public void Render() { }

		public static Camera main {
			get {
				foreach (GameObject g in Host.objects)
					if (g.tag == "MainCamera" && g.InScene()) {
						Camera c = g.camera;
						if (c != null && c.enabled)
							return c;
					}
				return null;
			}
		}

		// Perspective through the camera's transform (looking along its +Z), vertical field of view, screen origin bottom-left.
		public Ray ScreenPointToRay(Vector3 position) {
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			Vector3 d = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * Screen.width / Screen.height;
			return new Vector3((l.x / (l.z * w) + 1f) * 0.5f * Screen.width, (l.y / (l.z * h) + 1f) * 0.5f * Screen.height, l.z);
		}
	}

	public class Material : Object {
		internal Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material() { }
		public Material(Material source) {
			name = source.name + " (Instance)";
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			properties = new Dictionary<string, object>(source.properties);
		}
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public void SetColor(string propertyName, Color color) {
			if (propertyName == "_Color")
				this.color = color;
			properties[propertyName] = color;
		}
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) {
			if (propertyName == "_MainTex")
				mainTextureOffset = offset;
			properties[propertyName + "_Offset"] = offset;
		}
	}

	public class Renderer : Component {
		Material shared;
		bool instanced;
		public bool enabled { get; set; } = true;
		public Material sharedMaterial {
			get { return shared; }
			set {
				shared = value;
				instanced = false;
			}
		}
		// As in Unity, the first read makes this renderer's own copy of its shared material.
		public Material material {
			get {
				if (!instanced) {
					shared = shared != null ? new Material(shared) : new Material();
					instanced = true;
				}
				return shared;
			}
			set {
				shared = value;
				instanced = true;
			}
		}
		/// <summary>
		/// Only one material is held here, so this array always has one element and only the first
		/// assigned entry is kept; Unity keeps one material for each sub-mesh.
		/// </summary>
		public Material[] materials {
			get { return new[] { material }; }
			set { material = value.Length > 0 ? value[0] : null; }
		}
		internal override void AfterClone() { instanced = false; }
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer {
		internal Vector3[] positions = new Vector3[0];
		internal float startWidth = 1f, endWidth = 1f;
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetWidth(float start, float end) {
			startWidth = start;
			endWidth = end;
		}
		internal override void AfterClone() {
			base.AfterClone();
			positions = (Vector3[])positions.Clone();
		}
	}

	public sealed class TextMesh : Component {
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1f;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public sealed class Font : Object { }

	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;
	}

	public sealed class Gizmos {
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>
	/// Only Default and Loop exist here; Unity's WrapMode also has Once, PingPong and ClampForever.
	/// </summary>
	public enum WrapMode { Default = 0, Loop = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	public sealed class AnimationState {
		internal double start;
		internal bool playing;
		internal AnimationState(string name, float length) {
			this.name = name;
			this.length = length;
		}
		public string name { get; private set; }
		public float length { get; private set; }
		public AnimationBlendMode blendMode { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool enabled {
			get { return Playing; }
			set {
				if (value && !Playing)
					start = Time.now;
				playing = value;
			}
		}
		public float normalizedTime {
			get { return length > 0f ? (float)(Time.now - start) * speed / length : 0f; }
			set { start = Time.now - (speed != 0f ? value * length / speed : 0f); }
		}
		internal bool Playing { get { return playing && (wrapMode == WrapMode.Loop || (Time.now - start) * Mathf.Abs(speed) < length); } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public sealed class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// The stand-in's own: the host gives the animation its clips (name and length in seconds).
		public AnimationState AddClip(string name, float length) {
			return states[name] = new AnimationState(name, length);
		}

		public AnimationState this[string name] {
			get {
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}
		public bool isPlaying {
			get {
				foreach (AnimationState s in states.Values)
					if (s.Playing)
						return true;
				return false;
			}
		}
		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			return s != null && s.Playing;
		}
		public bool Play(string animation) {
			AnimationState s = this[animation];
			if (s == null)
				return false;
			foreach (AnimationState o in states.Values)
				if (o.layer == s.layer)
					o.playing = false;
			s.playing = true;
			s.weight = 1f;
			s.start = Time.now;
			return true;
		}
		public void Stop(string name) {
			AnimationState s = this[name];
			if (s != null)
				s.playing = false;
		}
		internal override void AfterClone() {
			var copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> p in states)
				copy[p.Key] = p.Value.Copy();
			states = copy;
		}
	}

	public sealed class AudioClip : Object {
		// The stand-in's own: a silent clip of the given length in seconds.
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
		public float length { get; private set; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioSource : Behaviour {
		bool playing;
		double start;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool isPlaying { get { return playing && clip != null && (loop || (Time.now - start) * Mathf.Abs(pitch) < clip.length); } }
		public void Play() {
			playing = true;
			start = Time.now;
		}
		public void Stop() { playing = false; }
	}

	public sealed class AudioListener : Behaviour {
		public static float volume { get; set; } = 1f;
	}
}
