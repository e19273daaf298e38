// The typed commands of the start, and the frames they run. Tests drive the game through the same calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	public const float FrameTime = 1f / 30f;
	public static bool RealTime;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	public static void Step()
	{
		if (RealTime) {
			double wait = nextFrame - clock.Elapsed.TotalSeconds;
			if (wait > 0)
				System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds - FrameTime) + FrameTime;
		}
		Host.Frame(FrameTime);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds && !Host.QuitRequested; t += FrameTime)
			Step();
	}

	public static void Run(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		try {
			Run(words, line.Trim().Substring(words[0].Length).Trim());
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Host.Print(Usage);
		}
	}

	const string Usage = "Commands: wait S, tap NAME, tap X Y, hold KEY S, tilt Y, type TEXT, screen, prefs, quit";

	static void Run(string[] words, string rest)
	{
		float x, y;
		switch (words[0]) {
		case "wait":
			Wait(Number(words[1]));
			break;
		case "tap":
			if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				TapScreen(new Vector3(x, y, 0));
			else if (!Tap(rest))
				Host.Print("Nothing named \"" + rest + "\" is on screen");
			break;
		case "hold":
			Hold(words[1], Number(words[2]));
			break;
		case "tilt":
			Host.SetAcceleration(new Vector3(0, Number(words[1]), 0));
			break;
		case "type":
			TypeText(rest);
			break;
		case "screen":
			foreach (string l in Screen())
				Host.Print(l);
			break;
		case "prefs":
			string file = Path.Combine(Host.DataPath, "prefs.txt");
			Host.Print(File.Exists(file) ? File.ReadAllText(file).TrimEnd() : "(no prefs)");
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Host.Print(Usage);
			break;
		}
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// The camera that shows an object: the one buttons are pressed through, the camera it hangs under,
	// else the UI camera when its culling mask holds the object's layer, else the main camera.
	public static Camera CameraFor(GameObject go)
	{
		if (go.GetComponent<UIButton>() || go.GetComponent<UIEditableText>())
			return UIButton.UICamera();
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.gameObject.camera)
				return t.gameObject.camera;
		GameObject ui = GameObject.FindWithTag("UICamera");
		if (ui && ui.camera && (ui.camera.cullingMask & (1 << go.layer)) != 0)
			return ui.camera;
		return Camera.main;
	}

	public static bool OnScreen(GameObject go, out Vector3 point)
	{
		point = Vector3.zero;
		Camera cam = CameraFor(go);
		if (cam == null || (cam.cullingMask & (1 << go.layer)) == 0)
			return false;
		Vector3 world = go.collider ? go.collider.bounds.center : go.transform.position;
		point = cam.WorldToScreenPoint(world);
		return point.z > 0 && point.x >= 0 && point.y >= 0 && point.x <= UnityEngine.Screen.width && point.y <= UnityEngine.Screen.height;
	}

	// Press and release where the named object is on screen, so the game's own raycasts find it; else on the GUI button with that text.
	public static bool Tap(string name)
	{
		GameObject go = Visible().FirstOrDefault(g => g.name == name) ?? GameObject.Find(name);
		Vector3 point;
		if (go == null || !OnScreen(go, out point))
			return TapGui(name);
		TapScreen(point);
		return true;
	}

	public static void TapScreen(Vector3 point)
	{
		Host.SetMouse(point, true);
		Step();
		Step();
		Host.SetMouse(point, false);
		Step();
	}

	// Taps a GUI button of the last frame by its text.
	public static bool TapGui(string text)
	{
		Vector2 center;
		if (!Host.TryFindGuiButton(text, out center))
			return false;
		TapScreen(new Vector3(center.x, UnityEngine.Screen.height - center.y, 0));
		return true;
	}

	public static void Hold(string key, float seconds)
	{
		if (key == "left" || key == "right") {
			Host.SetMouse(new Vector3(UnityEngine.Screen.width * (key == "left" ? .25f : .75f), UnityEngine.Screen.height * .5f, 0), true);
			Wait(seconds);
			Host.SetMouse(Input.mousePosition, false);
			Step();
			return;
		}
		KeyCode code = (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
		Host.SetKey(code, true);
		Wait(seconds);
		Host.SetKey(code, false);
		Step();
	}

	public static void TypeText(string text)
	{
		Host.TypeText(text + "\n");
		Step();
	}

	// Active objects whose renderer is on.
	static IEnumerable<GameObject> Visible()
	{
		return Host.SceneObjects.Where(g => ActiveInHierarchy(g) && g.renderer && g.renderer.enabled);
	}

	public static bool ActiveInHierarchy(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
			if (!t.gameObject.active)
				return false;
		return true;
	}

	// What a person would see: the scene, the texts, menu words and buttons on screen (a button with the texts on it),
	// an open dialog, the GUI of the last frame, and what is heard.
	public static List<string> Screen()
	{
		var lines = new List<string> { "Scene: " + Application.loadedLevelName + " (" + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + (UnityEngine.Screen.fullScreen ? ", fullscreen)" : ", windowed)") };
		Vector3 point;
		foreach (GameObject go in Visible()) {
			if (!OnScreen(go, out point) || Above<UIButton>(go.transform.parent))
				continue;
			TextMesh text = go.GetComponent<TextMesh>();
			if (go.GetComponent<MenuText>())
				lines.Add("Menu: " + (text ? text.text : go.name));
			else if (go.GetComponent<UIButton>())
				lines.Add("Button: " + go.name + Label(go) + Picture(go));
			else if (text && !string.IsNullOrEmpty(text.text))
				lines.Add((Above<Dialog>(go.transform) ? "Dialog: " : "Text: ") + text.text.Replace("\n", " / "));
		}
		foreach (string gui in Host.GuiLog)
			if (!gui.StartsWith("Texture"))
				lines.Add("GUI: " + gui);
		string[] heard = Host.SceneObjects.Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<AudioSource>()).Where(a => a.isPlaying).Select(a => a.clip.name).Distinct().ToArray();
		if (heard.Length > 0)
			lines.Add("Playing: " + string.Join(", ", heard));
		return lines;
	}

	static bool Above<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<T>())
				return true;
		return false;
	}

	// The visible texts on a button and its children, quoted.
	static string Label(GameObject button)
	{
		string[] texts = button.GetComponentsInChildren<TextMesh>().Where(t => t.renderer && t.renderer.enabled && t.text != "").Select(t => "\"" + t.text.Replace("\n", " / ") + "\"").ToArray();
		return texts.Length > 0 ? " " + string.Join(" ", texts) : "";
	}

	// The name of the picture a button shows, if it has one.
	static string Picture(GameObject button)
	{
		Material m = button.renderer.sharedMaterial;
		return m != null && m.mainTexture != null && m.mainTexture.name != "" ? " [" + m.mainTexture.name + "]" : "";
	}
}
