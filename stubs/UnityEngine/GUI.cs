// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI; calls are recorded in Host.GuiLog and buttons answer the host's clicks.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public class GUI {
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; }

		internal static void Reset() {
			color = Color.white;
			matrix = Matrix4x4.identity;
			skin = null;
		}

		// True in the frame the mouse went up, when both the press and the release were inside the rect (GUI coordinates, y down, through GUI.matrix).
		public static bool Button(Rect position, string text, GUIStyle style) {
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(position.xMin, position.yMin, 0f)), b = matrix.MultiplyPoint3x4(new Vector3(position.xMax, position.yMax, 0f));
			Rect screen = new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
			Host.GuiLog.Add(string.Format(CultureInfo.InvariantCulture, "Button \"{0}\" at {1},{2} {3}x{4}", text,
				Mathf.RoundToInt(screen.x), Mathf.RoundToInt(screen.y), Mathf.RoundToInt(screen.width), Mathf.RoundToInt(screen.height)));
			Host.guiButtons.Add(new KeyValuePair<string, Rect>(text, screen));
			if (!Input.mouseUpNow)
				return false;
			Matrix4x4 inverse = matrix.inverse;
			return position.Contains(inverse.MultiplyPoint3x4(new Vector3(Input.pressPosition.x, Screen.height - Input.pressPosition.y, 0f)))
				&& position.Contains(inverse.MultiplyPoint3x4(new Vector3(Input.releasePosition.x, Screen.height - Input.releasePosition.y, 0f)));
		}
		public static void Label(Rect position, string text, GUIStyle style) { Host.GuiLog.Add("Label \"" + text + "\""); }
		public static void DrawTexture(Rect position, Texture image) { Host.GuiLog.Add("Texture"); }
	}

	public sealed class GUIStyleState {
		public Color textColor { get; set; }
	}

	public sealed class GUIStyle {
		public GUIStyle() { normal = new GUIStyleState(); }
		public string name { get; set; } = "";
		public TextAnchor alignment { get; set; }
		public Font font { get; set; }
		public GUIStyleState normal { get; private set; }
		public static implicit operator GUIStyle(string str) { return new GUIStyle { name = str }; }
	}

	public sealed class GUISkin : ScriptableObject { }
}
