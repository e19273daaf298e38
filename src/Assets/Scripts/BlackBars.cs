/*
 * Draws black letterbox bars across the top and bottom of the screen, each slid in by the fraction
 * in shown. ShowImmediately puts them fully in. Hide slides them out over a given time. Each call
 * stops any hide still running.
 */
using UnityEngine;
using System.Collections;

public class BlackBars : SingletonScript<BlackBars> {
	public Texture2D whiteTexture;
	
	// Height of each bar as a part of the screen height.
	const float BarHeight = 0.12f;
	
	float shown;
	
	public void ShowImmediately() {
		StopAllCoroutines();
		shown = 1f;
	}
	
	public void Hide(float length) {
		StopAllCoroutines();
		StartCoroutine(HideHelper(length));
	}
	
	IEnumerator HideHelper(float length) {
		float timer = 0f;
		float start = shown;
		
		while (timer < length) {
			shown = Mathfx.Hermite(start, 0f, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		shown = 0f;
	}
	
	void OnGUI() {
		if (shown > 0.01f) {
			float height = Screen.height * BarHeight;
			GUI.matrix = Matrix4x4.identity;
			GUI.color = Color.black;
			// At shown 0.5 on a 1000-pixel-high screen, each bar is 120 high; the top one starts
			// at y -60, so half of it shows, and the bottom one starts at 940.
			GUI.DrawTexture(new Rect(0, height * (shown - 1f), Screen.width, height), whiteTexture);
			GUI.DrawTexture(new Rect(0, Screen.height - height * shown, Screen.width, height), whiteTexture);
		}
	}
}
