// Stand-in for the Unity engine (UnityEngine): Input, Time, Random, Screen, settings, PlayerPrefs, Application, Resources and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Escape = 27, Space = 32, E = 101, Q = 113
	}

	public sealed class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static bool mouse, mousePressed, mouseReleased, mouseDownNow;
		static Vector3 mousePos;
		internal static bool mouseUpNow;
		internal static Vector3 pressPosition, releasePosition, accel;
		internal static string typed = "";
		static string text = "";

		internal static void SetKey(KeyCode key, bool down) {
			if (!down)
				held.Remove(key);
			else
				held.Add(key);
		}
		internal static void SetMouse(Vector3 position, bool down) {
			mousePos = position;
			if (down && !mouse) {
				mousePressed = true;
				pressPosition = position;
			} else if (!down && mouse) {
				mouseReleased = true;
				releasePosition = position;
			}
			mouse = down;
		}
		internal static void NewFrame() {
			mouseDownNow = mousePressed;
			mouseUpNow = mouseReleased;
			mousePressed = mouseReleased = false;
			text = typed;
			typed = "";
		}
		internal static void Reset() {
			held.Clear();
			mouse = mousePressed = mouseReleased = mouseDownNow = mouseUpNow = false;
			mousePos = pressPosition = releasePosition = accel = Vector3.zero;
			typed = text = "";
		}

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKey(string name) {
			// Only "escape" is read here; Unity reads every named key.
			return name == "escape" && GetKey(KeyCode.Escape);
		}
		/// <summary>
		/// Only the left button (0) exists here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDownNow; }
		public static Vector3 mousePosition { get { return mousePos; } }
		public static Vector3 acceleration { get { return accel; } }
		public static string inputString { get { return text; } }
	}

	public sealed class Time {
		internal static double now, fixedNow, realNow, levelStart;
		internal static bool inFixed;
		static float frameDelta;
		static int frames;

		internal static void Advance(float dt) {
			frames++;
			frameDelta = dt * timeScale;
			now += frameDelta;
			realNow += dt;
		}
		internal static void Reset() {
			now = fixedNow = realNow = levelStart = 0;
			frameDelta = 0f;
			frames = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float timeSinceLevelLoad { get { return (float)((inFixed ? fixedNow : now) - levelStart); } }
		/// <summary>
		/// No smoothing here, unlike Unity, which averages the delta over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get { return frames; } }
	}

	public sealed class Random {
		static System.Random generator = new System.Random();
		static int seedValue;

		public static int seed {
			get { return seedValue; }
			set {
				seedValue = value;
				// System.Random is used, so the same seed gives other numbers than in Unity.
				generator = new System.Random(value);
			}
		}
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
		public static int Range(int min, int max) {
			if (max > min)
				return min + generator.Next(max - min);
			return max < min ? max + 1 + generator.Next(min - max) : min;
		}
		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}

	public sealed class Screen {
		static int w = 480, h = 320;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
		public static void SetResolution(int width, int height, bool fullscreen) {
			w = width;
			h = height;
			fullScreen = fullscreen;
		}
	}

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public sealed class QualitySettings {
		// The game tells two tiers apart: 0 (low) and 1 or more (high); the stand-in is the high one.
		public static int GetQualityLevel() { return 1; }
	}

	public sealed class SystemInfo {
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	// Kept in memory and written to prefs.txt in Host.DataPath on every change: one "key<TAB>type<TAB>value" line each.
	public sealed class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		static Dictionary<string, object> Values {
			get {
				if (!loaded)
					Load();
				return values;
			}
		}
		static string FilePath { get { return Path.Combine(Host.DataPath, "prefs.txt"); } }

		internal static void Clear() {
			values.Clear();
			loaded = true;
		}
		internal static void Load() {
			Clear();
			if (!File.Exists(FilePath))
				return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] f = line.Split('\t');
				if (f.Length != 3)
					continue;
				string key = Unescape(f[0]), v = Unescape(f[2]);
				if (f[1] == "int")
					values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[1] == "float")
					values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else
					values[key] = v;
			}
		}
		static void Write() {
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in values) {
				string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
				string v = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(p.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
		static void Set(string key, object value) {
			object old;
			if (Values.TryGetValue(key, out old) && old.Equals(value))
				return;
			values[key] = value;
			Write();
		}
		static T Get<T>(string key, T defaultValue) {
			object v;
			return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
	}

	public sealed class Application {
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(Host.DataPath);
				return Host.DataPath;
			}
		}
		public static int targetFrameRate { get; set; } = -1;
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		/// <summary>
		/// Only printed here; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { Host.Print("Open URL: " + url); }
		public static void Quit() {
			Host.Print("Quit");
			Host.QuitRequested = true;
		}
	}

	public sealed class Resources {
		public static Object Load(string path) {
			Object o;
			return Host.resources.TryGetValue(path, out o) && o ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance) {
			Object o = Load(path);
			if (o == null || systemTypeInstance.IsInstanceOfType(o))
				return o;
			if (o is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance))
				return ((GameObject)o).GetComponent(systemTypeInstance);
			return o is Component && systemTypeInstance == typeof(GameObject) ? ((Component)o).gameObject : null;
		}
		/// <summary>
		/// Does nothing here; Unity frees assets no longer referenced.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public sealed class Debug {
		/// <summary>
		/// Always false here; Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
	}
}
