using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	public float afterSeconds;
	public Material iPhoneMaterial;
	public Material webMaterial;
	public Material desktopMaterial;
	public string playAnimation = string.Empty;
	
	IEnumerator Start () {
		// If a web material is set, use an alternative material instead.
		if (webMaterial != null) {
			renderer.material = iPhoneMaterial;
		}
		
		// Kill this object in a multiplayer game, if this isn't the first run of the session or if we didn't specify an animation.
		renderer.enabled = false;
		// Stays hidden while one frame passes before GameManager state is read.
		yield return null;
		if (SingletonScript<GameManager>.i.MultiplayerGame || playAnimation == string.Empty ||
			!SingletonScript<GameManager>.i.FirstRunOfSession)
		{
				Destroy(gameObject);
		}

		// Play out the animation
		yield return new WaitForSeconds (afterSeconds);
		renderer.enabled = true;
		// Needs an Animation component holding a clip named playAnimation.
		animation.Play (playAnimation);
		
		// Once the animation is done, kill the object.
		while (animation.isPlaying) {
			yield return null;
		}
		Destroy(gameObject);
	}
}
