/*
 * Shows up to five HUD text lines that slide and fade in one after another, hold for five seconds,
 * then slide back out. ShowLine sets one line's text and restarts the whole sequence; per-line
 * coroutines write offset and opacity arrays that OnGUI reads every frame.
 */
using UnityEngine;
using System.Collections;

public class LineHUDManager : MonoBehaviour
{
	public Font font;
	public Color fontColor;
	private GUIStyle textStyle;
	private float[]lineOffsets = new float[5];
	private float[]lineOpacities = new float[5];
	private string[]scoreLines = new string[5];

	// Singleton-ness
	private static LineHUDManager s_Instance = null;
	/// <summary>
	/// Falls back to a scene search when no enabled instance has registered itself.
	/// </summary>
	public static LineHUDManager instance
	{
		get {
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(LineHUDManager)) as LineHUDManager;
				if (s_Instance == null)
				{
					Debug.Log("Error: There needs to be exactly one LineHUDManager in the scene.");
				}
			}
			return s_Instance;
		}
	}
	void OnDisable()
	{
		s_Instance = null;
	}
	void OnEnable()
	{
		s_Instance = this;
	}
	// end singleton-ness

	// Use this for initialization
	void Start()
	{
		textStyle = new GUIStyle();
		textStyle.font = font;
		textStyle.normal.textColor = fontColor;
		textStyle.alignment = TextAnchor.UpperRight;
	}

	public void ShowLine(int index, string line)
	{
		scoreLines[index] = line;

		// Stopping everything also halts running LineHelpers, so a restart replays every line from
		// its hidden start values.
		StopAllCoroutines();
		StartCoroutine("ScoreHelper");
	}

	IEnumerator ScoreHelper()
	{
		// Lines start 0.1 s apart, each sliding from -100 to 0 and fading in over one second.
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(LineHelper(i, 0, 1, -100, 0));
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(5.0f);
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(LineHelper(i, 1, 0, 0, -100));
			yield return new WaitForSeconds(0.1f);
		}
	}
	IEnumerator LineHelper(int i, float startOpacity, float endOpacity, float startOffset, float endOffset)
	{
		float timer = 0;
		float length = 1.0f;
		while (timer < length)
		{
			lineOpacities[i] = Mathfx.Berp(startOpacity, endOpacity, timer / length);
			lineOffsets[i] = Mathfx.Berp(startOffset, endOffset, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		lineOpacities[i] = endOpacity;
		lineOffsets[i] = endOffset;
	}

	void OnGUI()
	{
		// Scales GUI so layout units map to a screen 320 units tall.
		float scale = Screen.height / 320f;
		GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one * scale);

		// Drawing is skipped unless the first or last line is still visible.
		if (lineOpacities[0] > 0.001f || lineOpacities[4] > 0.001f)
		{
			for (int i = 0; i < 5; i++)
			{
				GUI.color = new Color(1, 1, 1, lineOpacities[i]);
				GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one * scale) * Matrix4x4x.Translate(Vector3.right * lineOffsets[i]);
				GUI.Label(new Rect(-36, 240 - i * 32, 480, 32), scoreLines[i], textStyle);
			}
			GUI.color = Color.white;
		}

		GUI.matrix = Matrix4x4x.ScaleAtOrigin(Vector3.zero, Vector3.one * scale);
	}
}
