/*
 * Hides all child renderers and UIButtons on Awake and switches them together in Show and Hide;
 * subclasses override the virtual methods.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	public virtual void Awake()
	{
		SetVisibility(false);
	}
	
	public virtual void OnEnable()
	{
	}
	
	public virtual void OnDisable()
	{
	}
	
	public virtual void Show()
	{
		SetVisibility(true);
	}
	
	public virtual void Hide()
	{
		SetVisibility(false);
	}
	
	void SetVisibility(bool show)
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.enabled = show;
		}
		UIButton.ShowRecursively(transform, show);
	}
}
