/*
 * Moves a text marker sideways by the opponent's lead over the player, but only while its renderer
 * is on.
 */
using UnityEngine;

public class OpponentDistanceUI : SingletonScript<OpponentDistanceUI>
{
	public TextMesh textMesh;

	private void Awake()
	{
		Hide();
	}
	
	public void Update()
	{
		if (!renderer.enabled)
		{
			return;
		}
		
		Motorcycle player = GameManager.i.Player;
		Motorcycle opponent = GameManager.i.Opponent;

		// The horizontal gap is multiplied by 0.8 and clamped to ±1.5. A gap of 1 gives 0.8, and a
		// gap of 3 gives 2.4, which is clamped to 1.5.
		textMesh.transform.position = new Vector3(Mathf.Clamp((opponent.transform.position.x - player.transform.position.x) * 0.8f, -1.5f, 1.5f), textMesh.transform.position.y, textMesh.transform.position.z);
	}
	
	public void Show()
	{
		renderer.enabled = true;
	}
	
	public void Hide()
	{
		renderer.enabled = false;
	}
}
