/*
 * A scene-wide button that scales into view over half a second whenever it is shown. Start records
 * the authored scale as the target size, so the animation relies on Start having run first. Show
 * stops both scale coroutines before starting BerpIn, so repeated calls restart the animation
 * instead of stacking. BerpOut shrinks toward a tiny scale, then restores full scale and hides.
 */
using UnityEngine;
using System.Collections;

public class TwitterButtonUI : UIButton {
	
	private Vector3 startUpScale;
	
	private static TwitterButtonUI s_Instance = null;
	public static TwitterButtonUI i {
		get {
	        if(s_Instance == null) {
	            s_Instance = (TwitterButtonUI) FindObjectOfType(typeof(TwitterButtonUI));
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one " + "TwitterButtonUI" + " in the scene.");
			}
	        return s_Instance;
	    }
	}
	
	void OnDisable() {
		s_Instance = null;
	}
	
	void OnEnable() {
		s_Instance = this;
	}
	
	void Start () {
		startUpScale = transform.localScale;
	}
	
	public override void Show() {
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		
		base.Show();
		
		StartCoroutine("BerpIn");
	}
	
	public override void Hide(bool immediately = true) {
		// Always hides at once, whatever value immediately has.
		base.Hide(true);
	}
	
	override public void InputDown () {
		base.InputDown();
	}

	override public void InputUp (bool finished) {
		base.InputUp(finished);
	}
	
	IEnumerator BerpIn() {
		float timer = 0.0f;
		float length = 0.5f;
		
		Vector3 startScale = Vector3.one * 0.01f;
		
		while(timer < length) {
			
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = startUpScale;
	}
	
	IEnumerator BerpOut() {
		float timer = 0.0f;
		float length = 0.5f;
		
		Vector3 targetScale = Vector3.one * 0.01f;
		
		while(timer < length) {
			
			transform.localScale = Vector3.Lerp(startUpScale, targetScale, timer/length);
			
			timer += Time.deltaTime;
			yield return null;
		}

		transform.localScale = startUpScale;
		Hide();
	}
}
