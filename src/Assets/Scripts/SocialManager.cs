using UnityEngine;

// This script handles opening the relevant links and social networks when the user presses the social buttons
public class SocialManager : SingletonScript<SocialManager> {
	public void TwitterButtonPressed() {
		Application.OpenURL("http://www.twitter.com/examplestudioapps");
	}

	public void FacebookButtonPressed() {
		Application.OpenURL("http://www.facebook.com/exampleroadgame");
	}
}
