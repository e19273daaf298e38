/*
 * Shows two multiplayer tutorial messages on a text mesh and then destroys itself, or destroys
 * itself at once in a single-player game. Start remembers the text's resting position, waits one
 * frame, and then steps through the messages. Each message slides in from below and back out
 * through the BerpIn coroutine, and Start waits on each slide before going on.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerTutorial : SingletonScript<MultiplayerTutorial>
{
	/// <summary>
	/// Static, so other code can read it without a reference; true from Start until the tutorial
	/// ends.
	/// </summary>
	public static bool visible = false;

	public TextMesh textMesh;
	public Transform textTransform;

	private Vector3 centerPos;
	
	private IEnumerator Start()
	{
		visible = true;
		centerPos = textTransform.position;
		
		// Waits one frame before reading GameManager.i.MultiplayerGame.
		yield return null;
		
		if (!GameManager.i.MultiplayerGame)
		{
			visible = false;
			Destroy(gameObject);
		}
		
		// Holds the text 7 units right during the one-second wait; the first BerpIn then sets it
		// 0.6 below centerPos and slides it up.
		textTransform.position = centerPos + Vector3.right * 7;

		yield return new WaitForSeconds(1f);
		textMesh.text = "Touch on the LEFT to brake RIGHT to accelerate";
		yield return StartCoroutine(BerpIn(centerPos + Vector3.up * -0.6f, centerPos, 0.5f));
		yield return new WaitForSeconds(4f);
		yield return StartCoroutine(BerpIn(centerPos, centerPos + Vector3.up * -0.6f, 0.5f));
		
		// The n0 format adds digit grouping, so 1500 shows as 1,500 in a comma-grouping culture.
		textMesh.text = "First to " + GameManager.i.MultiplayerTargetScore.ToString("n0") + " close calls without crashing wins";
		yield return StartCoroutine(BerpIn(centerPos + Vector3.up * -0.6f, centerPos, 0.5f));
		yield return new WaitForSeconds(4f);
		yield return StartCoroutine(BerpIn(centerPos, centerPos + Vector3.up * -0.6f, 0.5f));

		visible = false;
		Destroy(gameObject);
	}
	
	private IEnumerator BerpIn(Vector3 startPos, Vector3 endPos, float length)
	{
		float timer = 0;
		
		while (timer < length)
		{
			// timer / length runs from 0 toward 1 but stays below 1 inside the loop, which is why
			// the line after the loop snaps to endPos.
			textTransform.position = Vector3x.Berp(startPos, endPos, timer / length);

			timer += Time.deltaTime;
			yield return null;
		}
		
		textTransform.position = endPos;
	}
}
