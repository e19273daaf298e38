/*
 * Shows a score on a spinning ring over a background, shrinking the digits for longer numbers and
 * pulsing the ring on each change. Show and Hide slide the object sideways through Animate.
 * shownOffset remembers how far the object sits from its resting x. Hiding immediately deactivates
 * the parts instead.
 */
using UnityEngine;
using System.Collections;

public class ScoreUI : MonoBehaviour
{
	public GameObject background;
	public Transform spinningText;
	public TextMesh scoreText;
	
	public Color singleplayerColor;
	public Color multiplayerMainColor;
	public Color multiplayerAltColor;
	public Texture2D[] multiplayerTexs;
	
	private float startScale;
	private Vector3 textScale;
	private float shownOffset;
		
	/// <summary>
	/// Reads the ring's x scale at once but the text scale three frames later; SetScore expects
	/// textScale to be set by then.
	/// </summary>
	private IEnumerator Start()
	{
		startScale = spinningText.localScale.x;
		
		yield return null;
		yield return null;
		yield return null;
		
		textScale = scoreText.transform.localScale;
	}
	
	public void SetColor(Color col)
	{
		background.renderer.material.SetColor("_Color", col);
	}
	
	private void Update()
	{
		// Turns 10 degrees about z per second of level time, so 36 seconds in it is at 360.
		spinningText.rotation = Quaternion.Euler(0f, 180f, Time.timeSinceLevelLoad * 10); 
	}
	
	public void SetScore(int score)
	{
		// 5 keeps full size, 42 and 420 use 0.75, and 1000 or more uses 0.5.
		if (score >= 1000)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.5f, textScale.y * 0.5f, textScale.z * 0.5f);
		}
		else if (score >= 100)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.75f);
		}
		else if (score >= 10)
		{
			scoreText.transform.localScale = new Vector3(textScale.x * 0.75f, textScale.y * 0.75f, textScale.z * 0.75f);
		}
		else
		{
			scoreText.transform.localScale = textScale;
		}

		scoreText.text = score.ToString();
		StartCoroutine(BerpHelper());
	}

	public void SetMPTexture(int num)
	{		
		// num indexes the array directly; a value out of range throws IndexOutOfRangeException.
		spinningText.renderer.material.mainTexture = multiplayerTexs[num];
	}
	
	public void Reset()
	{
		scoreText.text = "0";
	}
	
	private IEnumerator BerpHelper()
	{
		float timer = 0;
		float length = 0.5f;

		while (timer < length)
		{
			float scale = Mathfx.Berp(1.5f, 1f, timer / length);
			spinningText.localScale = Vector3.one * scale * startScale;

			timer += Time.deltaTime;
			yield return null;
		}
		
		spinningText.localScale = Vector3.one * startScale;
	}
	
	private IEnumerator Animate(float inOffset, float outOffset)
	{
		float timer = 0;
		float length = 0.9f;
		
		// After Hide(false, 5) the object is at base+5 with shownOffset 5, so Show(5) finds base
		// here and slides from base+5 back to base.
		Vector3 startPos = transform.position - Vector3.right * shownOffset;
		shownOffset = outOffset;
		
		while (timer < length)
		{
			transform.position = new Vector3(Mathfx.Berp(startPos.x + inOffset, startPos.x + outOffset, timer / length), startPos.y, startPos.z);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.position = new Vector3(startPos.x + outOffset, startPos.y, startPos.z);
	}
	
	public void Show(float offset)
	{
		StartCoroutine(Animate(offset, 0f));
		background.SetActiveRecursively(true);
		spinningText.gameObject.SetActiveRecursively(true);
		scoreText.gameObject.SetActiveRecursively(true);
	}
	
	public void ShowRing()
	{
		spinningText.gameObject.SetActiveRecursively(true);
	}
	
	public void Hide(bool hideImmediately, float offset)
	{
		if (!hideImmediately)
		{
			StartCoroutine(Animate(0f, offset));
		}
		else
		{
			background.SetActiveRecursively(false);
			spinningText.gameObject.SetActiveRecursively(false);
			scoreText.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void HideRing()
	{
		spinningText.gameObject.SetActiveRecursively(false);
	}
}
