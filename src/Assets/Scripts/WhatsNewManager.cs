/*
 * Shows a "What's New" screen for six seconds, then fades and loads "Intro". Any input loads
 * "Intro" at once. Awake sets the camera size and picks a background texture for the device.
 */
using UnityEngine;
using System.Collections;

public class WhatsNewManager : SingletonScript<WhatsNewManager> {
	
	public GameObject background;
	public AudioCrumb introCrumb;
	
	void Awake() {
		if (DeviceManager.i.IsiPad()) {
			// iPad gets a larger orthographic size than the scene's default.
			Camera.main.orthographicSize = 110;
		}

		// iPads always get the high-resolution texture; other devices get it only at quality level
		// 1 or above.
		if (DeviceManager.i.IsiPad() || QualitySettings.GetQualityLevel() >= 1) {
			background.renderer.material.mainTexture = Resources.Load("Textures/Whats New Background-High") as Texture2D;
		} else {
			background.renderer.material.mainTexture = Resources.Load("Textures/Whats New Background-Low") as Texture2D;
		}
	}
	
	IEnumerator Start() {
		StartCoroutine(SkipHelper());
		yield return new WaitForSeconds(3f);
		yield return new WaitForSeconds(3f);
		yield return FadeManager.i.FadeToBlack(1f);
		Application.LoadLevel("Intro");
	}
	
	IEnumerator SkipHelper() {
		while (true) {
			if (Inputx.InputDown()) {
				// Skipping jumps to "Intro" without the fade.
				Application.LoadLevel("Intro");
			}
			
			yield return null;
		}
	}
}
