/*
 * Pause overlay that starts hidden. On Show it refreshes the gas cap count and then makes itself
 * and its child buttons visible.
 */
using UnityEngine;

public class PauseScreen : SingletonScript<PauseScreen>
{
	public TextMesh gasCapCount;
	public Transform buttonsTransform;

	void Start()
	{
		Hide();
	}
	
	public void Show()
	{
		gasCapCount.text = CharacterManager.i.GasCaps.ToString("n0");
		Utilityx.SetVisibility(transform, true);
		UIButton.ShowRecursively(transform, true);
	}
	
	public void Hide()
	{
		Utilityx.SetVisibility(transform, false);
		UIButton.ShowRecursively(transform, false);
	}
}
