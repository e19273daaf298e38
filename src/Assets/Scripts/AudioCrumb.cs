/*
 * Plays one clip from the main camera's position at the crumb's volume, either at normal pitch or
 * at a pitch equal to Time.timeScale; an unset clip plays nothing.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumb {
	public AudioClip clip;
	public float volume = 1f;
	
	public void Play() {
		Play(1f);
	}
	
	public void PlayWithPitchAdjustment() {
		Play(Time.timeScale);
	}
	
	public static void PlayWithPitchAdjustment(AudioClip clip) {
		new AudioCrumb() { clip = clip }.PlayWithPitchAdjustment();
	}
	
	void Play(float pitch) {
		if (clip == null)
			return;
		AudioSourcex.PlayClipAtPosition(clip, Camera.main.transform.position, volume, pitch);
	}
}
