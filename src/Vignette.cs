/*
 * Fades the renderer's material alpha, between zero and 0.5 over half a second, in response to
 * Show and Hide. Visible and Animating expose its state. Both Show and Hide do nothing at quality
 * level 0 on an iPad, or when useLowQuality is set.
 */
using UnityEngine;
using System.Collections;

public class Vignette : SingletonScript<Vignette> {
	
	private bool animating;
	private bool useLowQuality;
	
	public bool Visible {
		get { return renderer.enabled; }
	}
	
	public bool Animating {
		get { return animating; }
	}
	
	void Start () {
		renderer.enabled = false;
		// Alpha starts at 0, so the first Show fades in from fully transparent.
		renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	public void Show() {
		
		if(QualitySettings.GetQualityLevel() == 0 && DeviceManager.i.IsiPad()) {
			return;
		}
		
		if(useLowQuality) {
			return;
		}
		
		renderer.enabled = true;
		// Fading from the current alpha means a Show that interrupts a fade-out continues smoothly
		// from where that fade had reached.
		Fade(renderer.material.color.a, 0.5f, 0.5f);
	}
	
	public void Hide(bool immediately = true) {
		
		if(QualitySettings.GetQualityLevel() == 0 && DeviceManager.i.IsiPad()) {
			return;
		}

		if(useLowQuality) {
			return;
		}
		
		if(!immediately) {
			Fade(renderer.material.color.a, 0.0f, 0.5f);
		} else {
			renderer.enabled = false;
			StopAllCoroutines();
			animating = false;
		}
	}
	
	void Fade(float startOpacity, float targetOpacity, float length) {
		StopAllCoroutines();
		// The string overload of StartCoroutine takes a single argument, so start, target and
		// length are packed into x, y and z. StopAllCoroutines first ends any fade already
		// running.
		StartCoroutine("FadeHelper", new Vector3(startOpacity, targetOpacity, length));
	}
	
	IEnumerator FadeHelper(Vector3 args) {
		
		float timer = 0.0f;
		float startOpacity = args.x;
		float targetOpacity = args.y;
		float length = args.z;
		
		animating = true;
		renderer.enabled = true;
		
		while(timer < length) {
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, Mathfx.Hermite(startOpacity, targetOpacity, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		
		animating = false;
		
		renderer.material.color = new Color(1.0f, 1.0f, 1.0f, targetOpacity);
		
		// The renderer is turned off only after a fade to near zero; a fade to 0.5 leaves it
		// enabled.
		if(targetOpacity < 0.001f) {
			renderer.enabled = false;
		}
	}
}
