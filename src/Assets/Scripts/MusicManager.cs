/*
 * Plays title music or a character's track on the attached AudioSource, honoring a saved mute
 * flag. PlayMusic looks up the selected character's track only when none is set, so PlayTitleMusic
 * clears it and SetTrack can preset another.
 */
using UnityEngine;

[System.Serializable]
public class CharacterTrack
{
    public AudioClip musicTrack;
	/// <summary>
	/// Matches the id CharacterManager selects when none is saved.
	/// </summary>
	public int characterID = 1000;
}

public class MusicManager : SingletonScript<MusicManager>
{
    public AudioClip titleClip;

	public CharacterTrack[] tracks;
    
	CharacterTrack currentTrack = null;

    bool muted;

    public bool Muted
    {
        get { return muted; }

        set
        {
            muted = value;

            // Saved as 1 or 0. This does not stop audio already playing; later play calls just
            // return early.
            PlayerPrefs.SetInt("MuteMusic", (muted) ? 1 : 0);
        }
    }

    void Awake()
    {
        muted = PlayerPrefs.GetInt("MuteMusic") == 1;
    }

	CharacterTrack TrackForID(int id)
	{
		foreach (CharacterTrack characterTrack in tracks)
		{
			if (characterTrack.characterID == id)
				return characterTrack;
		}

		return null;
	}

    public void PlayTitleMusic()
    {
        if (muted)
            return;

		// exect update will use the right track for the new character
		currentTrack = null;

        audio.clip = titleClip;
        audio.Play();
    }

    public void PlayMusic()
    {
        if (muted)
            return;

		if (currentTrack == null)
			currentTrack = TrackForID(SingletonScript<CharacterManager>.i.SelectedCharacterID);

        audio.clip = currentTrack.musicTrack;
        audio.Play();
    }

    public void StopMusic()
    {
        audio.Stop();
        // Resetting these keeps SetVolume and SetPitch changes from carrying into the next track.
        audio.volume = 1;
        audio.pitch = 1;
    }

    public void SetPitch(float p)
    {
        audio.pitch = p;
    }

    public void SetVolume(float v)
    {
        audio.volume = v;
    }

	public void SetTrack(int charID)
	{
		currentTrack = TrackForID(charID);
	}
}
