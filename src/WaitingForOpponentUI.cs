/*
 * Shows or hides the background and text renderers together. Awake hides both, so the panel starts
 * invisible.
 */
using UnityEngine;

public class WaitingForOpponentUI : SingletonScript<WaitingForOpponentUI> {
	
	public Renderer background;
	public TextMesh text;
	
	void Awake () {
		Hide();
	}
	
	public void Show() {
		background.renderer.enabled = true;
		text.renderer.enabled = true;
	}
	
	public void Hide() {
		background.renderer.enabled = false;
		text.renderer.enabled = false;
	}
}
