/*
 * Runs a timed warning screen. Start spawns the selected character's ragdoll, then starts a skip
 * listener. After eight seconds it fades out and loads "Intro". If PocketChangeAndroidControl has
 * an instance, its reward is shown before leaving by either path.
 */
using UnityEngine;
using System.Collections;

public class WarningManager : MonoBehaviour {
	
	public Transform ragdollSpawnTransform;
	
	void Awake() {
	}
	
	IEnumerator Start() {
		
		Ragdoll ragdollPrefab = CharacterManager.i.CharacterRagdoll(CharacterManager.i.SelectedCharacterID);
		
		// A character with no ragdoll prefab just shows the screen without one.
		if (ragdollPrefab)
			Instantiate(ragdollPrefab, ragdollSpawnTransform.position, ragdollSpawnTransform.rotation);
		
		// Input is only watched from 0.1 seconds after the spawn.
		yield return new WaitForSeconds(0.1f);
		
		StartCoroutine(SkipHelper());
		yield return new WaitForSeconds(8f);
		yield return FadeManager.i.FadeToBlack(1f);
		if (PocketChangeAndroidControl.GetInstance())
		{
			PocketChangeAndroidControl.GetInstance().DisplayReward();
		}	
		Application.LoadLevel("Intro");
	}
	
	IEnumerator SkipHelper() {
		while (true) {
			if (Inputx.InputDown()) {
				if (PocketChangeAndroidControl.GetInstance())
				{
					PocketChangeAndroidControl.GetInstance().DisplayReward();
				}
				// Skipping goes to "Title", while the timed path ends at "Intro".
				Application.LoadLevel("Title");
			}
			
			yield return null;
		}
	}
}
