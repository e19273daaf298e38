/*
 * Static hooks for game events such as starting each mode, buying gas-cap packs and opening more
 * games. Each one returns at once when DeviceManager.i reports a jailbroken device, and its body
 * holds no other statement.
 */
using UnityEngine;

public class Analytics : MonoBehaviour {

	public static void PlaySingleplayer() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void PlayMultiplayer() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void PlayArcadeGame() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void PlayPoliceOutrunGame() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void PlayMultiplayerGame() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void Buy1kGasCaps() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void Buy10kGasCaps() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void Buy100kGasCaps() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
	
	public static void ClickedMoreGames() {
		if (DeviceManager.i.IsJailbroken()) return;
	}
}
