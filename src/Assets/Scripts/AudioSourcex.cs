/*
 * Plays a clip from a new object at a given place, then destroys that object once the clip ends at
 * the given pitch.
 */
using UnityEngine;

public static class AudioSourcex {
	public static AudioSource PlayClipAtPosition(AudioClip clip, Vector3 position, float volume, float pitch) {
		GameObject go = new GameObject("One Shot Audio");
		go.transform.position = position;
		
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		
		// The lifetime shrinks as the pitch rises: a 4-second clip played at pitch 2 ends after 4
		// / 2 = 2 seconds.
		Object.Destroy(go, clip.length / pitch);
		return source;
	}
}
