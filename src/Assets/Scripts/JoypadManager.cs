/*
 * Stub joypad support: it hides the icon on Awake and reports no joypad, no analog input and no
 * button presses.
 */
using UnityEngine;

public class JoypadManager : SingletonScript<JoypadManager>
{
	public GameObject icon;

	void Awake()
	{
		icon.renderer.enabled = false;
	}

	public static bool IsActive()
	{
		return false;
	}

	public static Vector2 AnalogInput()
	{
		return Vector2.zero;
	}

	public static bool ButtonDown(int num)
	{
		return false;
	}
}
