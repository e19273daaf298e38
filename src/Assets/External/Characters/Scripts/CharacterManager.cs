/*
 * Keeps the character roster, which characters the player owns and has chosen, and the gas-cap
 * balance, all backed by saved player preferences. Awake loads the chosen id and the balance,
 * builds the unlocked list and creates the caches, so it must run before any lookup or load call.
 * Every id lookup goes through CharacterFromID's linear scan of the characters array. Owned status
 * is checked against the cached unlockedCharacters array, which UnlockCharacter rebuilds after
 * each purchase. Prefabs, ragdolls and textures are loaded from Resources on first request and
 * kept in dictionaries until ClearUnusedCache empties them.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CharacterManager : SingletonScript<CharacterManager>
{
    public Character[] characters;
    /// <summary>
    /// Mirrored to the saved GasCaps value on every change.
    /// </summary>
    int gasCaps;

	[System.Serializable]
	public class Category {
		public string name;
		public int[] ids;
	}

	public Category[] categories;

    public int[] defaultCharacters;

    /// <summary>
    /// Built by GetUnlockedCharacters: defaults first, then purchased ones, with no nulls or
    /// duplicates.
    /// </summary>
    Character[] unlockedCharacters;

    int selectedCharacterID;
    Character selectedCharacter;
    /// <summary>
    /// Shared by the skin, outfit and icon loaders and keyed by the bare name, so a name cached
    /// from one folder is returned for the others too.
    /// </summary>
    Dictionary<string, Texture2D> textureDict;

    Dictionary<int, Motorcycle> motorcyclePrefabDict;
    Dictionary<int, Ragdoll> ragdollPrefabDict;

    public int GasCaps
    {
        get { return gasCaps; }
    }

	public Category[] Categories {
		get { return categories; }
	}
	
    public Character[] UnlockedCharacters
    {
        get { return unlockedCharacters; }
    }

    public Character SelectedCharacter
    {
        get { return selectedCharacter; }
    }

    public int CharacterCount
    {
        get { return characters.Length; }
    }

    void Awake()
    {
        // With nothing saved the id is 1000. If no character has it, the block below falls back to
        // the first default without saving that choice.
        selectedCharacterID = PlayerPrefsx.GetInt("SelectedCharacterID", 1000);

        gasCaps = PlayerPrefsx.GetInt("GasCaps", 0);

        selectedCharacter = CharacterFromID(selectedCharacterID);
        unlockedCharacters = GetUnlockedCharacters();

        if (selectedCharacter == null)
        {
            Debug.Log("Couldn't find character with ID: " + selectedCharacterID + " defaulting");
            selectedCharacter = CharacterFromID(defaultCharacters[0]);
            selectedCharacterID = defaultCharacters[0];
        }

        Debug.Log("Using character: " + selectedCharacterID);

        textureDict = new Dictionary<string, Texture2D>();

        motorcyclePrefabDict = new Dictionary<int, Motorcycle>();
        ragdollPrefabDict = new Dictionary<int, Ragdoll>();
    }

    Character[] GetUnlockedCharacters()
    {
        int[] unlockedIDs = PlayerPrefsx.GetIntArray("UnlockedCharacters");

        List<Character> unlocked = new List<Character>();

        // Defaults lead the list. Example: defaults [1000, 1001] and saved [1001, 1005] give 1000,
        // 1001, 1005 if all three exist, with 1001 added once.
        foreach (int characterID in defaultCharacters)
        {
            Character c = CharacterFromID(characterID);

            if (c != null)
                unlocked.Add(c);
        }

        foreach (int id in unlockedIDs)
        {
            Character c = CharacterFromID(id);

            if (c != null && !unlocked.Contains(CharacterFromID(id)))
                unlocked.Add(c);
        }

        return unlocked.ToArray();
    }

    public bool SetCharacter(int id)
    {
        // A refused id leaves both the selection and the saved value unchanged.
        if (!CharacterIsUnlocked(id))
            return false;

        PlayerPrefsx.SetInt("SelectedCharacterID", id);

        selectedCharacterID = id;
        selectedCharacter = CharacterFromID(id);


        // VOManager is told only after the fields hold the new id.
        SingletonScript<VOManager>.i.SetCharacter();

        return true;
    }

    public Character CharacterFromID(int id)
    {
        // Returns the first entry with a matching id, or null when none matches.
        foreach (Character c in characters)
        {
            if (c.id == id)
                return c;
        }

        Debugx.DevelopmentLog("Didn't find character with id: " + id);

        return null;
    }

    public int NextBodyTexture(int characterID)
    {
        Character c = CharacterFromID(characterID);

        // An unset key reads as 0. The next index is worked out from it and the texture count,
        // then saved so GetBodyIndex returns it.
        int tex = PlayerPrefs.GetInt("BodyTexture-" + characterID);
        int newTex = Mathfx.Repeat(tex + 1, c.bodyTextures.Length);

        PlayerPrefs.SetInt("BodyTexture-" + characterID, newTex);

        return newTex;
    }

    public int NextBikeTexture(int characterID)
    {
        Character c = CharacterFromID(characterID);

        int tex = PlayerPrefs.GetInt("BikeTexture-" + characterID);
        int newTex = Mathfx.Repeat(tex + 1, c.bikeTextures.Length);

        PlayerPrefs.SetInt("BikeTexture-" + characterID, newTex);

        return newTex;
    }

    public int SelectedCharacterID
    {
        get { return selectedCharacterID; }
    }

    public long ProfileBitMask()
    {
        // The selected id itself is returned, widened to long.
        return selectedCharacterID;
    }

    public int GetBodyIndex(int characterID)
    {
        return PlayerPrefs.GetInt("BodyTexture-" + characterID);
    }

    public int GetBikeIndex(int characterID)
    {
        return PlayerPrefs.GetInt("BikeTexture-" + characterID);
    }

    public Motorcycle PlayerMotorcyclePrefab()
    {
        return CharacterPrefab(selectedCharacterID);
    }

    public Motorcycle OpponentMotorcyclePrefab()
    {
        // The opponent's id comes from MultiplayerManager and uses the same prefab cache.
        return CharacterPrefab(SingletonScript<MultiplayerManager>.i.OpponentCharacterID);
    }

	public Dictionary<string, List<Character>> GetCharacterCategoryDict() {
		Dictionary<string, List<Character>> dict = new Dictionary<string, List<Character>>();
		
		foreach (Category category in categories) {
			// Each list follows the order of the characters array, not of the category's ids. Ids
			// with no character are dropped, and a repeated category name replaces the earlier
			// list.
			List<int> characterIDs = new List<int>(category.ids);
			List<Character> characters = new List<Character>();

			foreach (Character c in this.characters) {
				if (characterIDs.Contains(c.id)) {
					characters.Add(c);
				}
			}

			dict[category.name] = characters;
		}

		return dict;
	}
	
    public Motorcycle CharacterPrefab(int id)
    {
        if (motorcyclePrefabDict.ContainsKey(id))
            return motorcyclePrefabDict[id];

        // Example: id 1000 loads Characters/Prefabs/1000 Motorcycle. A failed load caches null,
        // which is returned until ClearUnusedCache runs.
        motorcyclePrefabDict[id] = Resources.Load("Characters/Prefabs/" + id + " Motorcycle", typeof(Motorcycle)) as Motorcycle;

        return motorcyclePrefabDict[id];
    }

    public Ragdoll CharacterRagdoll(int id)
    {
        if (ragdollPrefabDict.ContainsKey(id))
            return ragdollPrefabDict[id];

        // Same caching as CharacterPrefab, from Characters/Ragdolls with the Ragdoll suffix.
        ragdollPrefabDict[id] = Resources.Load("Characters/Ragdolls/" + id + " Ragdoll", typeof(Ragdoll)) as Ragdoll;

        return ragdollPrefabDict[id];
    }

    public Texture2D BikeTexture(int charID, int textureIndex)
    {
        Character c = CharacterFromID(charID);

        if (c == null)
        {
            Debug.Log("BikeTex Can't find character with ID: " + charID);
            return null;
        }

        // An index at or past the end logs and returns null instead of throwing.
        if (textureIndex >= c.bikeTextures.Length)
        {
            Debug.Log("textureIndex: " + textureIndex + " is >= then: " + c.bikeTextures.Length);
            return null;
        }

        return BikeTextureForName(c.bikeTextures[textureIndex]);
    }

    public Texture2D BodyTexture(int charID, int textureIndex)
    {
        Character c = CharacterFromID(charID);

        if (c == null)
        {
            Debug.Log("BodyTex Can't find character with ID: " + charID);
            return null;
        }

        if (textureIndex >= c.bodyTextures.Length)
        {
            Debug.Log("textureIndex: " + textureIndex + " is >= then: " + c.bodyTextures.Length);
            return null;
        }

        return BodyTextureForName(c.bodyTextures[textureIndex]);
    }

    public Texture2D IconTexture(int charID)
    {
        Character c = CharacterFromID(charID);

        if (c == null)
        {
            Debug.Log("Icon Can't find character with ID: " + charID);
            return null;
        }

        // The icon is named by the id, so id 1000 loads Characters/Icons/1000.
        return IconTextureForName(c.id.ToString());
    }

    Texture2D BikeTextureForName(string name)
    {
        if (textureDict.ContainsKey(name))
            return textureDict[name];

        // cache the texture
        textureDict[name] = Resources.Load("Characters/Skins/" + name, typeof(Texture2D)) as Texture2D;

        return textureDict[name];
    }

    Texture2D BodyTextureForName(string name)
    {
        if (textureDict.ContainsKey(name))
            return textureDict[name];

        // cache the texture
        textureDict[name] = Resources.Load("Characters/Outfits/" + name, typeof(Texture2D)) as Texture2D;

        return textureDict[name];
    }

    Texture2D IconTextureForName(string name)
    {
        if (textureDict.ContainsKey(name))
            return textureDict[name];

        // cache the texture
        textureDict[name] = Resources.Load("Characters/Icons/" + name, typeof(Texture2D)) as Texture2D;

        return textureDict[name];
    }

    public bool CharacterIsUnlocked(int characterID)
    {
        // An unknown id maps to null, which the unlocked array never holds, so the answer is
        // false.
        return new List<Character>(unlockedCharacters).Contains(CharacterFromID(characterID));
    }

    public bool CanAffordCharacter(int characterID)
    {
        Character c = CharacterFromID(characterID);

        return (gasCaps >= c.cost);
    }

    public void UnlockCharacter(int id)
    {
        int[] unlockedIDs = PlayerPrefsx.GetIntArray("UnlockedCharacters");

        List<int> unlocked = new List<int>(unlockedIDs);

        // The cost is deducted only when the id is not in the saved list yet, and the balance is
        // not checked here, so CanAffordCharacter is the separate test. The list is saved and the
        // unlocked array rebuilt either way.
        if (!unlocked.Contains(id))
        {
            Character c = CharacterFromID(id);
            SpendCaps(c.cost);

            unlocked.Add(id);
        }

        PlayerPrefsx.SetIntArray("UnlockedCharacters", unlocked.ToArray());

        unlockedCharacters = GetUnlockedCharacters();
    }

    public void GiveGasCaps(int caps)
    {
        // Each change is saved at once so the balance survives a restart.
        gasCaps += caps;
        PlayerPrefsx.SetInt("GasCaps", gasCaps);
    }

    public void SpendCaps(int caps)
    {
        gasCaps -= caps;
        PlayerPrefsx.SetInt("GasCaps", gasCaps);
    }

    public void ClearUnusedCache()
    {
        // The caches are emptied first because their references would otherwise keep the assets
        // loaded through UnloadUnusedAssets.
        textureDict.Clear();
        motorcyclePrefabDict.Clear();
        ragdollPrefabDict.Clear();
        Resources.UnloadUnusedAssets();
    }
}
