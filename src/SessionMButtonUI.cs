/*
 * A UIButton subclass that tracks a static instance and stays invisible. Start and Hide disable
 * every child Renderer, and Show does nothing. OnEnable sets s_Instance and OnDisable clears it.
 * The i getter falls back to FindObjectOfType and logs a message when no instance is found.
 */
using UnityEngine;
using System.Collections;

public class SessionMButtonUI : UIButton {
	public TextMesh achievemntCountText;
	public Renderer notificationRenderer;
	
	private Vector3 startUpScale;
	
	private static SessionMButtonUI s_Instance = null;
	public static SessionMButtonUI i {
		get {
	        if(s_Instance == null) {
	            s_Instance = (SessionMButtonUI) FindObjectOfType(typeof(SessionMButtonUI));
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one " + "SessionMButtonUI" + " in the scene.");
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
	
	void Awake() {
		// Clears the count text in Awake, before any Start runs.
		achievemntCountText.text = string.Empty;
	}
	
	void Start () {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers) {
			renderer.enabled = false;
		}
		
		// Saved as the final size that BerpIn grows back to.
		startUpScale = transform.localScale;
	}
	
	public override void Show() {
	
	}
	
	public override void Hide(bool immediately) {
		// Always passes true to the base class, whatever value immediately holds.
		base.Hide(true);
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers) {
			renderer.enabled = false;
		}
		
		notificationRenderer.enabled = false;
		achievemntCountText.GetComponent<Renderer>().enabled = false;
	}
	
	override public void InputDown () {
		base.InputDown();
	}

	override public void InputUp (bool finished) {
		base.InputUp(finished);
	}
	
	override public void SetAcceptsInput(bool accept) {
		base.SetAcceptsInput(accept);
		// Every input toggle also refreshes the achievement count, though that method's body is
		// empty.
		SetUnclaimedAchievementCount();
	}
	
	public void SetUnclaimedAchievementCount() {
	}
	
	/// <summary>
	/// Scales up from 1% to startUpScale over 0.5 s, then sets the exact final scale, because the
	/// last loop frame uses t just below 1.
	/// </summary>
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
}
