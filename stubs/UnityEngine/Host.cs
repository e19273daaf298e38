// Stand-in for the Unity engine (UnityEngine): Host, the stand-in's own entry points (scenes, resources, frames, input, listing) and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<Action> posted = new List<Action>();
		internal static readonly List<KeyValuePair<string, Rect>> guiButtons = new List<KeyValuePair<string, Rect>>();
		static int deferDepth;
		static double fixedAccumulator;
		internal static string pendingLevel;
		static string dataPath = Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".motorcycle-game");

		public static string DataPath {
			get { return dataPath; }
			set {
				dataPath = value;
				PlayerPrefs.Load();
			}
		}

		public static event Action<string> Output;
		public static void Print(string line) {
			Action<string> output = Output;
			if (output != null)
				output(line);
			else
				Console.WriteLine(line);
		}
		internal static void PrintException(Exception e) { Print("Exception: " + e.Message + "\n" + e.StackTrace); }

		public static bool QuitRequested { get; internal set; }
		public static List<string> GuiLog { get; } = new List<string>();
		public static IEnumerable<GameObject> SceneObjects { get { return objects.FindAll(g => !g.isAsset && !g.destroyed); } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

		public static void Build(Action build) {
			BeginDefer();
			try {
				build();
			} finally {
				EndDefer();
			}
		}
		internal static void BeginDefer() { deferDepth++; }
		internal static void EndDefer() {
			if (--deferDepth > 0)
				return;
			MonoBehaviour[] list = deferred.ToArray();
			deferred.Clear();
			foreach (MonoBehaviour b in list)
				b.pending = false;
			foreach (MonoBehaviour b in list)
				Refresh(b);
		}

		public static T Prefab<T>(T root) where T : Object {
			(root as GameObject ?? (root as Component).gameObject).asset = true;
			return root;
		}

		public static void LoadScene(string name) { Load(name); }

		public static void Post(Action action) {
			lock (posted)
				posted.Add(action);
		}

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetMouse(Vector3 position, bool down) { Input.SetMouse(position, down); }
		public static void SetAcceleration(Vector3 acceleration) { Input.accel = acceleration; }
		public static void TypeText(string text) { Input.typed += text; }

		public static bool TryFindGuiButton(string text, out Vector2 center) {
			foreach (KeyValuePair<string, Rect> b in guiButtons)
				if (b.Key == text) {
					center = new Vector2(b.Value.x + b.Value.width / 2f, b.Value.y + b.Value.height / 2f);
					return true;
				}
			center = Vector2.zero;
			return false;
		}

		public static void Reset() {
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.isAsset && g.transform.parentT == null)
					DestroyNow(g);
			objects.RemoveAll(g => !g.isAsset);
			behaviours.Clear();
			components.Clear();
			routines.Clear();
			destroyQueue.Clear();
			deferred.Clear();
			deferDepth = 0;
			fixedAccumulator = 0;
			lock (posted)
				posted.Clear();
			pendingLevel = null;
			Application.loadedLevelName = "";
			QuitRequested = false;
			PlayerPrefs.Clear();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			GuiLog.Clear();
			guiButtons.Clear();
			Physics.Reset();
			AudioListener.volume = 1f;
		}

		public static void Frame(float deltaTime) {
			Action[] actions;
			lock (posted) {
				actions = posted.ToArray();
				posted.Clear();
			}
			foreach (Action a in actions)
				try {
					a();
				} catch (Exception e) {
					PrintException(e);
				}
			Time.Advance(deltaTime);
			Input.NewFrame();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started)
					StartNow(b);
			fixedAccumulator += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixed = true;
				try {
					Pass("FixedUpdate", true);
					Physics.Step(Time.fixedDeltaTime);
				} finally {
					Time.inFixed = false;
				}
			}
			Pass("Update", true);
			RunCoroutines();
			Pass("LateUpdate", false);
			GuiLog.Clear();
			guiButtons.Clear();
			// OnGUI runs exactly once per frame in this stub, whereas Unity calls it several times
			// per frame, once for each GUI event such as layout, repaint and input.
			Pass("OnGUI", false);
			for (int i; (i = destroyQueue.FindIndex(p => p.Value <= Time.now)) >= 0;) {
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i);
				DestroyNow(o);
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		static void StartNow(MonoBehaviour b) {
			b.started = true;
			Message.Send(b, "Start");
		}

		static void Pass(string message, bool start) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.live || (!b.started && !start))
					continue;
				if (!b.started) {
					StartNow(b);
					if (!b.live)
						continue;
				}
				Message m = Message.Find(b.GetType(), message);
				if (m == null)
					continue;
				if (message == "OnGUI")
					GUI.Reset();
				m.Call(b, null);
			}
		}

		static void Load(string name) {
			Action build;
			if (!scenes.TryGetValue(name, out build)) {
				Print("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.isAsset && !g.keep && g.transform.parentT == null)
					DestroyNow(g);
			destroyQueue.RemoveAll(p => p.Key.destroyed);
			Application.loadedLevelName = name;
			Time.levelStart = Time.now;
			Build(build);
		}

		// Lifecycle: Awake when first active, OnEnable/OnDisable when (enabled && active) changes; an inactive object's coroutines stop.
		internal static void Added(Component c) {
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null)
				return;
			behaviours.Add(b);
			if (deferDepth > 0) {
				b.pending = true;
				deferred.Add(b);
			} else
				Refresh(b);
		}

		internal static void Refresh(MonoBehaviour b) {
			if (b.pending || b.destroyed || b.gameObject.isAsset)
				return;
			if (!b.awoken && b.gameObject.activeInHierarchy) {
				b.awoken = true;
				Message.Send(b, "Awake");
			}
			bool active = b.gameObject.activeInHierarchy;
			if (b.enabled && active && !b.destroyed && b.awoken) {
				if (!b.live) {
					b.live = true;
					Message.Send(b, "OnEnable");
				}
			} else if (b.live) {
				b.live = false;
				Message.Send(b, "OnDisable");
			}
			if (!active)
				StopRoutines(b, null);
		}

		internal static void RefreshTree(GameObject g) {
			foreach (Transform t in GameObject.Tree(g.transform, true))
				foreach (Component c in t.gameObject.comps.ToArray())
					if (c is MonoBehaviour)
						Refresh((MonoBehaviour)c);
		}

		internal static bool SendTo(GameObject g, string name, object value) {
			bool found = false;
			if (g.InScene())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour && !c.destroyed)
						found |= Message.Send((MonoBehaviour)c, name, value);
			return found;
		}

		internal static void DestroyNow(Object o) {
			if (o.destroyed)
				return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g == null && comp == null) {
				o.destroyed = true;
				return;
			}
			// Destroying a Transform is silently ignored in this stub, whereas Unity logs an error
			// and leaves the Transform in place.
			if (comp is Transform)
				return;
			var list = new List<Component>();
			if (g != null)
				foreach (Transform t in GameObject.Tree(g.transform, true))
					list.AddRange(t.gameObject.comps);
			else
				list.Add(comp);
			foreach (Component c in list) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.live) {
					b.live = false;
					Message.Send(b, "OnDisable");
				}
			}
			foreach (Component c in list)
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
					Message.Send((MonoBehaviour)c, "OnDestroy");
			foreach (Component c in list) {
				c.destroyed = true;
				components.Remove(c);
				if (c is MonoBehaviour) {
					behaviours.Remove((MonoBehaviour)c);
					StopRoutines((MonoBehaviour)c, null);
				}
			}
			if (g == null) {
				comp.gameObject.comps.Remove(comp);
				return;
			}
			foreach (Transform t in GameObject.Tree(g.transform, true)) {
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (g.transform.parentT != null)
				g.transform.parentT.children.Remove(g.transform);
		}

		// Coroutines: run to the first yield at once, then resumed after Update when what they wait for is over.
		internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator routine, string name) {
			if (routine == null)
				return null;
			if (!b || !b.gameObject.InScene()) {
				Print("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = b;
			c.routine = routine;
			c.name = name;
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c) {
			bool more;
			try {
				more = c.routine.MoveNext();
			} catch (Exception e) {
				PrintException(e);
				more = false;
			}
			if (c.done)
				return;
			if (!more) {
				c.done = true;
				foreach (Coroutine r in routines.ToArray())
					if (r.wait == c && !r.done && r.Ready && r.owner.gameObject.InScene())
						Step(r);
				return;
			}
			object y = c.routine.Current;
			c.frame = Time.frameCount;
			c.wait = y is IEnumerator ? StartRoutine(c.owner, (IEnumerator)y, null) : y;
			if (y is WaitForSeconds)
				c.until = Time.now + ((WaitForSeconds)y).seconds;
		}

		static void RunCoroutines() {
			foreach (Coroutine c in routines.ToArray()) {
				if (c.done)
					continue;
				if (!c.owner || !c.owner.gameObject.InScene())
					c.done = true;
				else if (c.Ready)
					Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour b, string name) {
			foreach (Coroutine c in routines)
				if (ReferenceEquals(c.owner, b) && (name == null || c.name == name))
					c.done = true;
		}
	}
}
