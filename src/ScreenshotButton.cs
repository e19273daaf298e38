/*
 * Animates a screenshot thumbnail back and forth between its own scene pose and the pose of
 * enlargeTransform, switching direction on each ScreenshotPressed call. Start records the starting
 * position, rotation and scale, and both coroutines interpolate to or from them, so Start must run
 * before any press. Enlarging turns off the Jitter component and shows the save, tweet and escape
 * buttons. Shrinking hides those buttons again and turns Jitter back on once the thumbnail is back
 * in place.
 */
using UnityEngine;
using System.Collections;

public class ScreenshotButton : SingletonScript<ScreenshotButton> {
	public Transform enlargeTransform;
	public Transform shadowTransform;
	public TextMesh noteTextMesh;
	public AudioCrumb viewCrumb;
	
	/// <summary>
	/// Captions that UpdateNote chooses from at random.
	/// </summary>
	private string[] notes = new string[] { "No Hands!", "Good Form!", "Highway Cowboy", "Before My Coma", "Accidents Happen", "Not My Fault", "Roadkill", "Ooops!", "Break A Leg"};
	
	/// <summary>
	/// Set to true only when EnlargeHelper's loop ends, and to false only when ShrinkHelper's loop
	/// ends; ScreenshotPressed reads it to pick a direction.
	/// </summary>
	private bool enlarged;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private Vector3 startScale;
	
	void Start () {
		// Only the Arcade and Fugitive game types keep this object. Destroy takes effect at the
		// end of the frame, so the rest of Start still runs.
		if( !(GameManager.i.GameType == GameType.Arcade || GameManager.i.GameType == GameType.Fugitive ) ) {
			Destroy(gameObject);
		}

		// Captured once, before any animation, as the rest pose that both helpers use.
		startPosition = transform.position;
		startRotation = transform.rotation;
		startScale = transform.localScale;
		
		//remove the button if no twitter account is attached
		if(!TwitterBinding.isTweetSheetSupported() || !TwitterBinding.canUserTweet()) {
			Destroy(GameObject.Find("Tweet Photo Button"));
		}
	}
	
	public void UpdateNote() {
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to 8
		// and always fits the nine notes.
		noteTextMesh.text = notes[Random.Range(0, notes.Length)];
	}
	
	void OnEnable() {
	}
	
	void OnDisable() {
	}
	
	/// <summary>
	/// Despite its name, this hides the three photo buttons. Each button is looked up by name and
	/// skipped if it isn't in the scene.
	/// </summary>
	public void Show() {
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
		if(GameObject.Find("Tweet Photo Button"))
			(GameObject.Find("Tweet Photo Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
	}
	
	void ScreenshotPressed() {
		if(!enlarged) {
			StartCoroutine(EnlargeHelper());
		} else {
			StartCoroutine(ShrinkHelper());
		}
	}
	
	IEnumerator EnlargeHelper() {
		float timer = 0.0f;
		// Each frame t = timer / length; at timer 0.175 the pose is halfway, t = 0.5.
		float length = 0.35f;
		
		viewCrumb.Play();
		
		(GetComponent(typeof (Jitter)) as Jitter).enabled = false;
		
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof (UIButton)) as UIButton).Show();
		if(GameObject.Find("Tweet Photo Button"))
			(GameObject.Find("Tweet Photo Button").GetComponent(typeof (UIButton)) as UIButton).Show();
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof (UIButton)) as UIButton).Show();
		
		while(timer < length) {
			// enlargeTransform is read on every frame, so the animation follows that target even
			// if it moves.
			transform.position = Vector3x.Berp(startPosition, enlargeTransform.position, timer / length);
			transform.rotation = Quaternion.Slerp(startRotation, enlargeTransform.rotation, timer / length);
			// Grows to 4.8 times the start scale, e.g. (1,1,1) becomes (4.8,4.8,4.8).
			transform.localScale = Vector3x.Berp(startScale, startScale*4.8f, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		enlarged = true;
	}
	
	IEnumerator ShrinkHelper() {
		float timer = 0.0f;
		float length = 0.35f;
		
		viewCrumb.Play();
		
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
		if(GameObject.Find("Tweet Photo Button"))
			(GameObject.Find("Tweet Photo Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof (UIButton)) as UIButton).Hide(true);
		
		while(timer < length) {
			// Mirrors EnlargeHelper: same 0.35 s timing, with start and end swapped.
			transform.position = Vector3x.Berp(enlargeTransform.position, startPosition, timer / length);
			transform.rotation = Quaternion.Slerp(enlargeTransform.rotation, startRotation, timer / length);
			transform.localScale = Vector3x.Berp(startScale*4.8f, startScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		(GetComponent(typeof (Jitter)) as Jitter).enabled = true;
		
		enlarged = false;
	}
}
