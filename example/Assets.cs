// The assets the game loads (riders, voice banks, textures, music, gas-cap packs, leaderboards) and the configured
// managers the scenes share. Art is blank and sound is silent.
using UnityEngine;

/// <summary>
/// Register must run before any Add* helper here, because AddCharacterManager and AddMusicManager
/// read Characters, titleMusic and riderMusic. Until the build handed to Host.Build has run, those
/// fields are still null.
/// </summary>
public static class Assets
{
	// The layer of UI things: only the UI camera (tagged UICamera) shows it.
	public const int UILayer = 5;

	/// <summary>
	/// Set inside Register's build. Its order fixes the index order of riderMusic and of the
	/// MusicManager tracks, so index i names the same rider in all three.
	/// </summary>
	public static Character[] Characters;
	static AudioClip titleMusic;
	/// <summary>
	/// Parallel to Characters: riderMusic[i] is the 120-second track for Characters[i].
	/// </summary>
	static AudioClip[] riderMusic;

	public static void Register()
	{
		Host.Build(() => {
			Characters = new Character[] {
				Rider(1000, "Rusty", 0),
				Rider(1001, "Dixie", 500),
				Rider(1002, "Duke", 20000),
			};
			titleMusic = Clip("Title Music", 120);
			// Sized from Characters so the loop below fills each slot once and the indices line
			// up.
			riderMusic = new AudioClip[Characters.Length];
			for (int i = 0; i < Characters.Length; i++) {
				Character c = Characters[i];
				riderMusic[i] = Clip(c.id + " Music", 120);
				// Voice banks and icons are keyed by the numeric id, e.g. "Characters/Audio/1000".
				// The icon texture itself is named by the rider's name, e.g. "Rusty".
				Host.RegisterResource("Characters/Audio/" + c.id, VoiceBank(c.id));
				Host.RegisterResource("Characters/Icons/" + c.id, Texture(c.name));
				// Skins and outfits are keyed by the texture names Rider built, e.g.
				// "Characters/Skins/1000 Bike A".
				foreach (string skin in c.bikeTextures)
					Host.RegisterResource("Characters/Skins/" + skin, Texture(skin));
				foreach (string outfit in c.bodyTextures)
					Host.RegisterResource("Characters/Outfits/" + outfit, Texture(outfit));
			}
			foreach (string name in new string[] { "Whats New Background-High", "Whats New Background-Low", "End Game Arcade-High", "End Game Arcade-Low", "End Game Fugitive-High", "End Game Fugitive-Low" })
				Host.RegisterResource("Textures/" + name, Texture(name));
			// Runs last in the build, after every rider and its resources are registered.
			Riders.Register();
		});
	}

	static Character Rider(int id, string name, int cost)
	{
		Character c = new Character();
		c.name = name;
		c.id = id;
		c.cost = cost;
		// Each rider gets two skins and two outfits named from its id: rider 1001 gets "1001 Bike
		// A", "1001 Bike B", "1001 Outfit A" and "1001 Outfit B".
		c.bikeTextures = new string[] { id + " Bike A", id + " Bike B" };
		c.bodyTextures = new string[] { id + " Outfit A", id + " Outfit B" };
		return c;
	}

	static CharacterVO VoiceBank(int id)
	{
		// The bank sits on a GameObject handed to Host.Prefab. It gets one single-clip collection
		// per entry of CollectionPaths. Each clip is named by the id and that path with trailing
		// slashes trimmed, so a path "P/" gives "1000 P".
		CharacterVO vo = Host.Prefab(new GameObject(id + " VO")).AddComponent<CharacterVO>();
		vo.id = id;
		for (int i = 0; i < CharacterVO.CollectionPaths.Length; i++)
			vo.SetAudio(i, new AudioClip[] { Clip(id + " " + CharacterVO.CollectionPaths[i].TrimEnd('/'), 1) });
		vo.letsRideCrumbs = new AudioClip[] { Clip(id + " Menu_Lets_Ride", 1) };
		vo.customizeCrumbs = new AudioClip[] { Clip(id + " Menu_Customize", 1) };
		return vo;
	}

	public static AudioClip Clip(string name, float length)
	{
		return new AudioClip(name, length);
	}

	/// <summary>
	/// Wraps a fresh clip; the length defaults to one second.
	/// </summary>
	public static AudioCrumb Crumb(string name, float length = 1)
	{
		AudioCrumb crumb = new AudioCrumb();
		crumb.clip = Clip(name, length);
		return crumb;
	}

	/// <summary>
	/// A 1x1 texture whose only distinguishing data is its name.
	/// </summary>
	public static Texture2D Texture(string name)
	{
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}

	// Riders 1000 (free) and 1001 (cheap) on the street, 1002 (dear) among the legends.
	public static CharacterManager AddCharacterManager(GameObject go)
	{
		CharacterManager m = go.AddComponent<CharacterManager>();
		// Clone copies the array but not the Character objects, so the manager may reorder its
		// list without touching Characters, while both still share each rider.
		m.characters = (Character[])Characters.Clone();
		// Only rider 1000 is owned from the start.
		m.defaultCharacters = new int[] { 1000 };
		m.categories = new CharacterManager.Category[] { Category("Street", 1000, 1001), Category("Legends", 1002) };
		return m;
	}

	static CharacterManager.Category Category(string name, params int[] ids)
	{
		CharacterManager.Category category = new CharacterManager.Category();
		category.name = name;
		category.ids = ids;
		return category;
	}

	public static VOManager AddVOManager(GameObject go)
	{
		return go.AddComponent<VOManager>();
	}

	public static MusicManager AddMusicManager(GameObject go)
	{
		// The looping AudioSource is added before MusicManager, so it already exists when
		// MusicManager is added.
		go.AddComponent<AudioSource>().loop = true;
		MusicManager m = go.AddComponent<MusicManager>();
		m.titleClip = titleMusic;
		// One track per rider in Characters order, pairing each id with its riderMusic clip by the
		// same index.
		m.tracks = new CharacterTrack[Characters.Length];
		for (int i = 0; i < Characters.Length; i++) {
			m.tracks[i] = new CharacterTrack();
			m.tracks[i].characterID = Characters[i].id;
			m.tracks[i].musicTrack = riderMusic[i];
		}
		return m;
	}

	// The three gas-cap packs; a paid purchase sends BoughtGasCaps1k/10k/100k to the receiver (the customize screen), if any.
	public static PackManager AddPackManager(GameObject go, GameObject receiver = null)
	{
		PackManager m = go.AddComponent<PackManager>();
		m.purchaseCrumb = Crumb("Purchase");
		m.packs = new Pack[] { GasCaps("1K", "1k", receiver), GasCaps("10K", "10k", receiver), GasCaps("100K", "100k", receiver) };
		return m;
	}

	static Pack GasCaps(string id, string message, GameObject receiver)
	{
		Pack pack = new Pack();
		// For id "1K" this gives product "1K_GAS_CAPS" and message "BoughtGasCaps1k". A null
		// receiver leaves the pack with no callback object.
		pack.productIdentifier = id + "_GAS_CAPS";
		pack.purchaseCallbackObject = receiver;
		pack.purchaseMessage = "BoughtGasCaps" + message;
		return pack;
	}

	// The boards the game reports to and shows, with their Game Center ids.
	public static LeaderboardManager AddLeaderboardManager(GameObject go)
	{
		string[] names = { "CLOSE_CALLS", "CLOSE_CALLS_FUGITIVE", "TOTAL_MEDICAL_COSTS", "DISTANCE_TRAVELED", "TOTAL_ACCIDENTS" };
		LeaderboardManager m = go.AddComponent<LeaderboardManager>();
		m.leaderboards = new Leaderboard[names.Length];
		for (int i = 0; i < names.Length; i++) {
			m.leaderboards[i] = new Leaderboard();
			m.leaderboards[i].name = names[i];
			// The Game Center id is the board name lowercased under "motorcycle.", e.g.
			// "CLOSE_CALLS" becomes "motorcycle.close_calls".
			m.leaderboards[i].macName = "motorcycle." + names[i].ToLower();
		}
		return m;
	}

	// The sounds of a falling rider and the look of a broken bone.
	public static RagdollManager AddRagdollManager(GameObject go)
	{
		RagdollManager m = go.AddComponent<RagdollManager>();
		// Six generic hit clips, named "Hit 0" through "Hit 5".
		m.hitClips = new AudioClip[6];
		for (int i = 0; i < m.hitClips.Length; i++)
			m.hitClips[i] = Clip("Hit " + i, 1);
		m.carHitClips = new AudioClip[] { Clip("Car Hit", 1) };
		m.constructionHitClips = new AudioClip[] { Clip("Construction Hit", 1) };
		m.boneBreakClip = Clip("Bone Break", 1);
		m.slidingClip = Clip("Sliding", 1);
		m.boneMaterial = new Material();
		return m;
	}

	public static LocalHighScoreManager AddLocalHighScoreManager(GameObject go)
	{
		return go.AddComponent<LocalHighScoreManager>();
	}
}
