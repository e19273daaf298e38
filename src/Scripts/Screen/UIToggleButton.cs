/*
 * A UIButton whose renderers turn gray or back to white on each finished press, before the base
 * class sends its message.
 */
using UnityEngine;

public class UIToggleButton : UIButton
{
	private bool off;
	
	public void Toggle()
	{
		off = !off;
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.material.color = off ? Color.gray : Color.white;
		}
	}
	
	public override void InputUp(bool finished)
	{
		if (finished)
		{
			Toggle();
		}
		base.InputUp(finished);
	}
}
