/*
 * Drives the boost HUD: it mirrors the boost count and tank fill from the BoostManager singleton,
 * and slides, scales and shakes itself on request. Awake copies the current values, and Update
 * copies them again only when they change. Show and Hide slide the widget sideways and switch its
 * parts on or off. ScaleUp and ScaleDown share the scaledUp flag, so a new ScaleUp can cancel a
 * shrink that is still running.
 */
using UnityEngine;
using System.Collections;

public class BoostsUI : SingletonScript<BoostsUI> {
	public TextMesh boostText;
	public GameObject boostBar;
	public GameObject straps, background;
	public TextMesh xText;
	public GameObject tank;
	
	/// <summary>
	/// Cached copies of the manager's values, so the text and texture are touched only when
	/// something changes.
	/// </summary>
	float size = 0f;
	int boosts = 0;
	Vector3 startScale;
	Jitter tankJitter;
	bool scaledUp = false;
	
	void Awake () {
		boosts = SingletonScript<BoostManager>.i.Boosts;
		
		boostText.text = boosts.ToString("n0");
		startScale = transform.localScale;
		tankJitter = tank.GetComponent<Jitter>();
		size = SingletonScript<BoostManager>.i.CurrentBoostTankAmount;
		
		// Maps the tank fill to the alpha texture's x offset: 0 gives 0.42, 1 gives -0.28, and 0.5
		// gives 0.07.
		boostBar.renderer.material.SetTextureOffset("_AlphaTex", new Vector2(Mathf.Lerp(0.42f, -0.28f, size), 0f));
	}
	
	void Start () {
	
	}
	
	void Update () {
		if (boosts != SingletonScript<BoostManager>.i.Boosts) {
			boosts = SingletonScript<BoostManager>.i.Boosts;
			boostText.text = SingletonScript<BoostManager>.i.Boosts.ToString("n0");
		}
		
		if (size != SingletonScript<BoostManager>.i.CurrentBoostTankAmount) {
			size = SingletonScript<BoostManager>.i.CurrentBoostTankAmount;
			boostBar.renderer.material.SetTextureOffset("_AlphaTex", new Vector2(Mathf.Lerp(0.42f, -0.28f, size), 0f));
		}
	}
	/// <summary>
	/// Moves x from the current position plus inOffset to the current position plus outOffset over
	/// one second, then snaps to the end value. Show (2 to 0) jumps two units right and slides
	/// back; Hide (0 to 2) slides two units right.
	/// </summary>
	IEnumerator Animate (float inOffset, float outOffset) {
		float timer = 0f;
		float length = 1f;
		Vector3 startPos = transform.position;
		
		while (timer < length) {
			transform.position = new Vector3(Mathfx.Berp(startPos.x + inOffset, startPos.x + outOffset, timer/length), startPos.y, startPos.z);
			timer += Time.deltaTime;
			yield return null;
		}
		transform.position = new Vector3(startPos.x + outOffset, startPos.y, startPos.z);
	}

	public void Show () {
		StartCoroutine(Animate(2f, 0f));
		boostText.gameObject.SetActiveRecursively(true);
		xText.gameObject.SetActiveRecursively(true);
		boostBar.gameObject.SetActiveRecursively(true);
		background.gameObject.SetActiveRecursively(true);
		straps.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// The animated path only slides the widget away and leaves its parts active, while the
	/// immediate path only deactivates them.
	/// </summary>
	public void Hide (bool hideImmediately) {
		if (!hideImmediately) {
			StartCoroutine(Animate(0f, 2f));
		}
		else {
			boostText.gameObject.SetActiveRecursively(false);
			xText.gameObject.SetActiveRecursively(false);
			boostBar.gameObject.SetActiveRecursively(false);
			background.gameObject.SetActiveRecursively(false);
			straps.SetActiveRecursively(false);
		}
	}

	public void ScaleUp () {
		transform.localScale = new Vector3(startScale.x * 1.2f,
			startScale.y * 1.2f, startScale.z);
			
		scaledUp = true;
		tankJitter.enabled = true;
	}
	
	public void ScaleDown () {
		StartCoroutine("ScaleDownHelper");
	}
	
	/// <summary>
	/// Eases the scale from 1.2 back to 1 over 0.2 seconds, keeping z at its start value.
	/// </summary>
	IEnumerator ScaleDownHelper () {
		float timer = 0f;
		float length = 0.2f;
		
		scaledUp = false;
		tankJitter.enabled = false;
		while (timer < length) {
			// Give up once we try to scale up again.
			if (scaledUp) {
				yield break;
			}
	
			float scale = Mathfx.Berp(1.2f, 1f, timer/length);
			transform.localScale = new Vector3(startScale.x * scale,
			startScale.y * scale, startScale.z);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		// A ScaleUp during the final frame leaves the enlarged scale in place.
		if (!scaledUp) {
			transform.localScale = startScale;
			tankJitter.enabled = false;
		}
	}
	
	public void QuickJitter () {
		StartCoroutine("QuickJitterHelper");
	}
	
	/// <summary>
	/// Shakes the tank for 0.4 seconds. It is started by name, so it can be stopped by name.
	/// </summary>
	IEnumerator QuickJitterHelper () {
		tankJitter.enabled = true;
		yield return new WaitForSeconds(0.4f);
		tankJitter.enabled = false;
	}
}
