// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, attributes and Instantiate's copy of serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	public class Object {
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object x, Object y) {
			if ((object)y == null)
				return !Alive(x);
			if ((object)x == null)
				return !Alive(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public override bool Equals(object other) { return other == null ? destroyed : ReferenceEquals(this, other); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (obj)
				Host.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}
		public static void DestroyImmediate(Object obj) {
			if (obj)
				Host.DestroyNow(obj);
		}
		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (g)
				g.transform.Root().gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type) {
			foreach (GameObject g in Host.objects) {
				if (!g.InScene())
					continue;
				if (type.IsInstanceOfType(g))
					return g;
				foreach (Component c in g.comps)
					if (type.IsInstanceOfType(c))
						return c;
			}
			return null;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null) {
				// A non-scene object is copied here by a shallow member copy, so reference fields
				// such as lists stay shared with the original; Unity's Instantiate copies the
				// serialized data into new values instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			Host.BeginDefer();
			try {
				GameObject root = CloneTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.position = place ? position : src.transform.position;
				root.transform.rotation = place ? rotation : src.transform.rotation;
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform))
						CopyComponent((Component)pair.Key, (Component)pair.Value, map);
			} finally {
				Host.EndDefer();
			}
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelf = src.activeSelf;
			Transform t = g.transform, st = src.transform;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = g;
			map[st] = t;
			foreach (Component c in src.comps.ToArray())
				if (!(c is Transform))
					map[c] = g.AddComponent(c.GetType());
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.gameObject, t, map);
			return g;
		}

		// Engine components copy all their state; scripts copy what Unity's serializer keeps.
		static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				if (t == typeof(MonoBehaviour))
					continue;
				bool engine = t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engine)
						f.SetValue(to, f.GetValue(from));
					else if (IsSerialized(f))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
			to.AfterClone();
		}

		static bool IsSerialized(FieldInfo f) {
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.IsArray)
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.Namespace == "UnityEngine")
				return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v == null)
				return null;
			Object o = v as Object;
			if ((object)o != null) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.Namespace == "UnityEngine")
				return v;
			if (v is IList) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v)
					n.Add(CopyValue(x, map));
				return n;
			}
			object c = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f))
						f.SetValue(c, CopyValue(f.GetValue(v), map));
			return c;
		}
	}

	public class ScriptableObject : Object { }

	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool activeSelf = true, asset, keep;

		// An asset (prefab) is outside the scene with all that is under it.
		internal bool isAsset {
			get {
				for (Transform t = transform; t != null; t = t.parentT)
					if (t.gameObject.asset)
						return true;
				return false;
			}
		}

		public GameObject(string name) {
			this.name = name;
			Host.objects.Add(this);
			AddComponent(typeof(Transform));
		}

		/// <summary>
		/// Any string is accepted as a tag in this stub; Unity throws when a tag is set that is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		internal bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parentT)
					if (!t.gameObject.activeSelf)
						return false;
				return true;
			}
		}
		internal bool InScene() { return !destroyed && !isAsset && activeInHierarchy; }

		public bool active {
			get { return activeSelf; }
			set {
				activeSelf = value;
				Host.RefreshTree(this);
			}
		}
		public void SetActiveRecursively(bool state) {
			foreach (Transform t in Tree(transform, true))
				t.gameObject.activeSelf = state;
			Host.RefreshTree(this);
		}

		internal static List<Transform> Tree(Transform root, bool includeInactive) {
			var list = new List<Transform>();
			AddTree(root, includeInactive, list);
			return list;
		}
		static void AddTree(Transform t, bool includeInactive, List<Transform> list) {
			if (!includeInactive && !t.gameObject.activeSelf)
				return;
			list.Add(t);
			foreach (Transform c in t.children)
				AddTree(c, includeInactive, list);
		}

		public Component AddComponent(Type componentType) {
			// Any component type is added here, even a second Rigidbody; Unity refuses such a
			// duplicate and returns null.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			comps.Add(c);
			Host.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponentInChildren(Type type) {
			if (!activeInHierarchy)
				return null;
			foreach (Transform t in Tree(transform, false)) {
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			var list = new List<Component>();
			if (includeInactive || activeInHierarchy)
				foreach (Transform t in Tree(transform, includeInactive))
					foreach (Component c in t.gameObject.comps)
						if (type.IsInstanceOfType(c))
							list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!Host.SendTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Host.Print("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool found = false;
			foreach (Transform t in Tree(transform, false))
				found |= Host.SendTo(t.gameObject, methodName, parameter);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Host.Print("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			bool rooted = name.StartsWith("/");
			foreach (GameObject g in Host.objects) {
				if (!g.InScene() || g.name != path[path.Length - 1])
					continue;
				Transform t = g.transform;
				int i = path.Length - 2;
				for (; i >= (rooted ? 1 : 0) && t.parentT != null && t.parentT.name == path[i]; i--)
					t = t.parentT;
				if (i < (rooted ? 1 : 0) && (!rooted || t.parentT == null))
					return g;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject g in Host.objects)
				if (g.InScene() && g.tag == tag)
					return g;
			return null;
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }

		internal virtual void AfterClone() { }
	}

	public class Behaviour : Component {
		bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				if (this is MonoBehaviour)
					Host.Refresh((MonoBehaviour)this);
			}
		}
	}
}
