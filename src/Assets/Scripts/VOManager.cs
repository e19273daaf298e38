/*
 * Plays voice lines for the selected character. VOForCharacter keeps a small cache of CharacterVO
 * banks loaded from Resources by character id. Play picks a random clip of the requested type from
 * a bank, falling back to another clip set for some types, and plays it at the main camera's
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

public class VOManager : SingletonScript<VOManager> {
	public enum Type {
		CloseCall,
		Crashed,
		Gibberish,
		LevelStart,
		MenuIdle,
		MenuIdleFunny,
		PlayAgain,
		MenuLetsRide,
		MenuCustomize
	}
	
	/// <summary>
	/// Recently used banks; may hold null entries from failed loads.
	/// </summary>
	List<CharacterVO> characterVO;
	
	void Awake() {
		characterVO = new List<CharacterVO>();
	}
	
	void Start() {
		SetCharacter();
	}
	
	public void SetCharacter() {
		VOForCharacter(CharacterManager.i.SelectedCharacterID);
	}
	
	public CharacterVO VOForCharacter(int characterID) {
		foreach (CharacterVO vo in characterVO) {
			// Null entries are skipped, so a failed load is retried on each call.
			if (vo != null && characterID == vo.id)
				return vo;
		}
		
		// The asset path is the character id, for example "Characters/Audio/3"; "as" yields null
		// when nothing of that type loads.
		CharacterVO newVO = Resources.Load("Characters/Audio/" + characterID, typeof(CharacterVO)) as CharacterVO;
		characterVO.Add(newVO);
		Debug.Log("Loaded audio");
		
		// The new bank is last, so trimming from the front drops older banks first: with two
		// cached, adding a third removes the oldest and leaves two.
		while (characterVO.Count >= 3)
			characterVO.RemoveAt(0);
		
		return newVO;
	}
	
	public AudioSource Play(Type type) {
		return Play(type, VOForCharacter(CharacterManager.i.SelectedCharacterID));
	}
	
	public AudioSource Play(Type type, CharacterVO voBank) {
		AudioClip clip = null;
		float volume = 0.8f;
		// A missing bank plays nothing and returns null.
		if (voBank == null)
			return null;
		
		switch (type) {
		case Type.CloseCall:
			clip = voBank.closeCallCrumbs[Random.Range(0, voBank.closeCallCrumbs.Length)];
			break;
		case Type.Crashed:
			clip = voBank.crashedCrumbs[Random.Range(0, voBank.crashedCrumbs.Length)];
			break;
		case Type.Gibberish:
			// Banks without gibberish lines use a crash line instead.
			if (voBank.gibberishCrumbs.Length > 0)
				clip = voBank.gibberishCrumbs[Random.Range(0, voBank.gibberishCrumbs.Length)];
			else
				clip = voBank.crashedCrumbs[Random.Range(0, voBank.crashedCrumbs.Length)];
			break;
		case Type.LevelStart:
			clip = voBank.levelStartCrumbs[Random.Range(0, voBank.levelStartCrumbs.Length)];
			break;
		case Type.MenuIdle:
			clip = voBank.menuIdleCrumbs[Random.Range(0, voBank.menuIdleCrumbs.Length)];
			break;
		case Type.MenuIdleFunny:
			clip = voBank.menuIdleFunnyCrumbs[Random.Range(0, voBank.menuIdleFunnyCrumbs.Length)];
			break;
		case Type.PlayAgain:
			clip = voBank.playAgainCrumbs[Random.Range(0, voBank.playAgainCrumbs.Length)];
			break;
		case Type.MenuLetsRide:
			// Banks without "let's ride" lines use a close-call line instead.
			if (voBank.letsRideCrumbs.Length > 0)
				clip = voBank.letsRideCrumbs[Random.Range(0, voBank.letsRideCrumbs.Length)];
			else
				clip = voBank.closeCallCrumbs[Random.Range(0, voBank.closeCallCrumbs.Length)];
			break;
		case Type.MenuCustomize:
			// Customize reuses the close-call set.
			clip = voBank.closeCallCrumbs[Random.Range(0, voBank.closeCallCrumbs.Length)];
			break;
		}
		
		// Volume is fixed at 0.8 for every type.
		return AudioSourcex.PlayClipAtPosition(clip, GameObject.FindWithTag("MainCamera").transform.position, volume, 1);
	}
}
