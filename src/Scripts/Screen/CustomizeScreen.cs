/*
 * Runs a customization screen that pages through the character categories plus one extra
 * boost-tank page. For the current page it shows a grid of icons, and it links selection,
 * unlocking and purchases to CharacterManager, BoostManager, TitleManager and MusicManager. Show
 * takes the character on the title motorcycle, then SetCategory rebuilds the grid and calls
 * UpdateIcons and UpdateCheckmark. SetCharacter respawns the bike, switches music and records the
 * choice. Dialog buttons call back into this object through method-name strings passed to
 * SetEvent, so those handler names must keep matching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CustomizeScreen : SingletonScript<CustomizeScreen>
{	
	public Transform checkmarkTransform;
	
	public Transform[] playerIconTransforms;
	public Transform[] boostIconTransforms;
	
	public TextMesh groupText;
	public UIButton unlockNowButton;
	
	public Transform unlockCostTransform;
	public TextMesh unlockCostText;
	
	public TextMesh gasCapsText;
	public TextMesh boostTanksText;
	public Transform moreGasCapsTransform;
	public Transform boostsCountUITransform;
	
	public UIButton useButton;
	public UIButton[] customizeArrows;
	
	public Texture2D noIconTexture;
	public Texture2D[] boostTextures;
	public Texture2D[] gasCapTextures;
	
	public AudioCrumb clickCrumb;
	public AudioCrumb unlockCrumb;
	public AudioCrumb buyCrumb;
	public AudioClip iconStopClip;
	
	public GameObject unlockEffectPrefab;
	private UIScreen screen;
	/// <summary>
	/// Taken from the checkmark's local position in Awake and applied again after every
	/// reparenting, so the checkmark sits at the same spot on whichever icon it moves to.
	/// </summary>
	private Vector3 checkmarkOffset;
	/// <summary>
	/// Character being previewed, which can differ from CharacterManager's SelectedCharacterID
	/// while a locked character is shown; on the boost page IsSelectedItem compares it to a slot
	/// index instead.
	/// </summary>
	private int selectedObjectID;
	/// <summary>
	/// Ranges from 0 to characterDict.Count, where the last value is the boost page.
	/// </summary>
	private int currentCategoryNum;
	private string currentCategoryName;
	private Dictionary<string, List<Character>> characterDict;
	private bool viewingBoosts;
	/// <summary>
	/// Cached counters so LateUpdate rewrites the text only when the manager values change.
	/// </summary>
	private int gasCapsTextCount;
	private int boostTanksTextCount;
	private float gasCapsButtonYStartPos;
	/// <summary>
	/// Time of the last taunt, used to allow at most one taunt every 2 seconds while a locked
	/// character is shown.
	/// </summary>
	private float lastTauntTime=0f;
	
	void Awake()
	{
		screen = GetComponent<UIScreen>();
		
		// Awake runs before any reparenting in UpdateCheckmark, so this captures the authored
		// offset.
		checkmarkOffset = checkmarkTransform.localPosition;
		
	}

	void Start()
	{
		// init the default state
		characterDict = SingletonScript<CharacterManager>.i.GetCharacterCategoryDict();
		currentCategoryNum = 0;
		currentCategoryName = CategoryName(0);
		viewingBoosts = false;
		
		gasCapsTextCount = SingletonScript<CharacterManager>.i.GasCaps;
		// "n0" adds group separators and drops decimals, e.g. 12345 becomes "12,345" under an
		// English culture.
		gasCapsText.text = gasCapsTextCount.ToString("n0");
		
		boostTanksTextCount = SingletonScript<BoostManager>.i.Boosts;
		boostTanksText.text = boostTanksTextCount.ToString("n0");
	}

	/// <summary>
	/// Copies the keys into an array one slot longer and puts the boost label in the last slot, so
	/// n == Count names the boost page. With 3 categories the array has 4 entries and n = 3 returns
	/// "- Boost Tanks -". Order follows the dictionary's key enumeration, and n outside 0..Count
	/// throws.
	/// </summary>
	string CategoryName(int n)
	{
		string[] keys = new string[characterDict.Count+1];
		characterDict.Keys.CopyTo(keys, 0);
		keys[keys.Length-1] = "- Boost Tanks -";
		return keys[n];
	}
	
	public void Show()
	{
		screen.Show();

		selectedObjectID = SingletonScript<TitleManager>.i.AnimatedMotorcycle.GetComponent<Motorcycle>().characterID;
		
		// Each time the screen is shown it starts again from the first category.
		SetCategory(0);
		UpdateIcons(true);
		
		StartCoroutine( SlideInHelper() );
	}

	/// <summary>
	/// Starts the icon slide-in from inside a coroutine, then yields one frame before ending.
	/// </summary>
	IEnumerator SlideInHelper()
	{
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 1.3f, new Vector3(0, -4, 0), 0.16f);
		yield return null;
	}
	
	void SetCategory(int cat)
	{
		currentCategoryNum = cat;
		currentCategoryName = CategoryName(cat);
		// Matches the extra index that CategoryName adds for the boost label.
		viewingBoosts = currentCategoryNum == characterDict.Keys.Count;
		
		Screenx.SetVisibility(boostsCountUITransform, viewingBoosts);
		
		// turn on/off the right icons
		foreach(Transform playerIconTransform in playerIconTransforms)
		{
			Screenx.SetVisibility(playerIconTransform, !viewingBoosts);
		}
		
		foreach(Transform boostIconTransform in boostIconTransforms)
		{
			// Boost icons are switched on or off recursively as well as having their visibility
			// set.
			boostIconTransform.gameObject.SetActiveRecursively(viewingBoosts);
			Screenx.SetVisibility(boostIconTransform, viewingBoosts);
		}
		
		// When a locked character is being previewed, changing page goes back to the character
		// CharacterManager has selected, so a locked preview does not carry over.
		if(!SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			SetCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		}
		
		// reset all of the icons
		for(int i = 0; i < playerIconTransforms.Length; i++)
		{
			Pulse pulseScript = playerIconTransforms[i].GetComponent<Pulse>();
			Destroy(pulseScript);
		}
		
		
		if(!viewingBoosts)
		{
			for(int i = 0; i < playerIconTransforms.Length; i++)
			{
				// A category can have fewer characters than slots. With 4 slots and 2 characters,
				// slots 0 and 1 get textures and slots 2 and 3 are hidden and switched off below.
				if(i >= characterDict[currentCategoryName].Count)
				{
					break;
				}
				
				Texture2D iconTexture = SingletonScript<CharacterManager>.i.IconTexture(characterDict[currentCategoryName][i].id);
					
				playerIconTransforms[i].gameObject.active = true;
				playerIconTransforms[i].GetComponent<UIButton>().Show();
				// Falls back to noIconTexture when the manager has no icon for this character.
				playerIconTransforms[i].renderer.material.mainTexture = iconTexture ? iconTexture : noIconTexture;
			}
			if(characterDict[currentCategoryName].Count < playerIconTransforms.Length)
			{
				for(int i = characterDict[currentCategoryName].Count; i < playerIconTransforms.Length; i++)
				{
					playerIconTransforms[i].GetComponent<UIButton>().Hide(true);
					playerIconTransforms[i].gameObject.active = false;
				}
			}
		}
		else if(viewingBoosts)
		{
			for(int i = 0; i < playerIconTransforms.Length; i++)
			{
				playerIconTransforms[i].gameObject.active = false;
			}
		}
		
		groupText.text = currentCategoryName;
		// Passing false keeps the unlock-cost pop animation from replaying on every page change.
		UpdateIcons(false);
		
		// handle the checkmark
		UpdateCheckmark(false);
	}
	
	/// <summary>
	/// forceRefresh reruns the spawn, music and selection even when the ID has not changed;
	/// BuyCharacterDialogEvent needs that right after an unlock.
	/// </summary>
	void SetCharacter(int characterID, bool forceRefresh=false)
	{
		// if clicked on the same character, just return
		if(selectedObjectID == characterID && !forceRefresh)
		{
			return;
		}
	
		// here we will set the selected character in the manager
		selectedObjectID = characterID;
		SingletonScript<TitleManager>.i.SpawnCharacter(characterID);
		SingletonScript<MusicManager>.i.StopMusic();
		SingletonScript<MusicManager>.i.SetTrack(characterID);
		SingletonScript<MusicManager>.i.PlayMusic();
		
		// Checked before CharacterManager.SetCharacter so it shows whether the manager's selection
		// is about to change.
		bool isNewCharacter = characterID != SingletonScript<CharacterManager>.i.SelectedCharacterID;
		
		bool succeeded = SingletonScript<CharacterManager>.i.SetCharacter(selectedObjectID);
		
		// The checkmark moves and the click plays only when the manager's selection changed and
		// its SetCharacter reported success; otherwise the checkmark stays where it was.
		if(isNewCharacter && succeeded)
		{
			UpdateCheckmark(isNewCharacter);
			clickCrumb.Play();
		}
		UpdateIcons(true);
	}
	
	/// <summary>
	/// Follows CharacterManager's SelectedCharacterID rather than the previewed character. The
	/// checkmark stays hidden when that character is not on the current page or the boost page is
	/// open.
	/// </summary>
	void UpdateCheckmark(bool animateIn)
	{
		int selectedCharacterID = SingletonScript<CharacterManager>.i.SelectedCharacterID;
		
		checkmarkTransform.renderer.enabled = false;
		
		// don't change the checkmark is viewing boosts
		if(viewingBoosts)
		{
			return;
		}
		
		for(int i = 0; i < playerIconTransforms.Length; i++)
		{
			if(i >= characterDict[currentCategoryName].Count)
			{
				break;
			}
			
			if(characterDict[currentCategoryName][i].id == selectedCharacterID)
			{
				if(animateIn)
				{
					BerpIn berpInScript = checkmarkTransform.gameObject.GetComponent<BerpIn>();
					// Removing the old BerpIn before adding a new one restarts the pop: scale 1.1,
					// then startScale 2 over 0.5 seconds.
					Destroy(berpInScript);
					
					checkmarkTransform.localScale = Vector3.one * 1.1f;
					berpInScript = checkmarkTransform.gameObject.AddComponent<BerpIn>();
					berpInScript.startScale = 2.0f;
					berpInScript.length = 0.5f;
				}
					
				
				checkmarkTransform.renderer.enabled = true;
				checkmarkTransform.parent = playerIconTransforms[i];
				// Changing the parent keeps the world position, so the local offset has to be set
				// again afterwards.
				checkmarkTransform.localPosition = checkmarkOffset;
			}
		}
	}

	/// <summary>
	/// Polls the managers each frame and rewrites the counter text only on a change.
	/// </summary>
	void LateUpdate()
	{
		if(gasCapsTextCount != SingletonScript<CharacterManager>.i.GasCaps)
		{
			gasCapsTextCount = SingletonScript<CharacterManager>.i.GasCaps;
			gasCapsText.text = gasCapsTextCount.ToString("n0");
		}
		
		if(boostTanksTextCount != SingletonScript<BoostManager>.i.Boosts)
		{
			boostTanksTextCount = SingletonScript<BoostManager>.i.Boosts;
			boostTanksText.text = boostTanksTextCount.ToString("n0");
		}
	}
	
	/// <summary>
	/// selectionChanged controls whether the unlock-cost badge pops, scaling from 0.9 with
	/// startScale 1.1 over 0.3 seconds.
	/// </summary>
	void UpdateIcons(bool selectionChanged)
	{		
		// determine if the character is locked, and update it's cost if so
		if(SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			Screenx.SetVisibility(unlockCostTransform, false);
			unlockNowButton.Hide(true);
			
			unlockCostTransform.parent = null;
		}
		else
		{
			Screenx.SetVisibility(unlockCostTransform, true);
			unlockNowButton.Show();
			
			if(selectionChanged)
			{
				BerpIn berpInScript = unlockCostTransform.gameObject.GetComponent<BerpIn>();
				Destroy(berpInScript);
				
				unlockCostTransform.localScale = Vector3.one * 0.9f;
				berpInScript = unlockCostTransform.gameObject.AddComponent<BerpIn>();
				berpInScript.startScale = 1.1f;
				berpInScript.length = 0.3f;
			}
			
			// On the boost page the cost text is left as it was.
			if(!viewingBoosts)
			{
				Character c = SingletonScript<CharacterManager>.i.CharacterFromID(selectedObjectID);
				unlockCostText.text = c.cost.ToString("n0");
			}
		}
		
		// adjust the saturation of the ones that are not the currently selected item to 0
		for(int i = 0; i < playerIconTransforms.Length; i++)
		{
			Pulse pulseScript = playerIconTransforms[i].GetComponent<Pulse>();
			// DestroyImmediate removes the old Pulse at once, so the icon never carries two Pulse
			// components when one is added again in the same frame.
			DestroyImmediate(pulseScript);
			
			if(IsSelectedItem(i))
			{
				playerIconTransforms[i].renderer.material.SetFloat("_Saturation", 1.0f);
				
				Pulse p = playerIconTransforms[i].gameObject.AddComponent<Pulse>();
				p.maxScale = 1.12f;
				p.length = 1.4f;
			}
			else
			{
				playerIconTransforms[i].renderer.material.SetFloat("_Saturation", 0.0f);
			}
			
			// On the boost page every icon is shown at full saturation, overriding the choice
			// above.
			if(viewingBoosts)
			{
				playerIconTransforms[i].renderer.material.SetFloat("_Saturation", 1.0f);
			}
		}
		
		// The bike shows flames only while the boost page is open.
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.SetFlames(viewingBoosts);
	}
	
	/// <summary>
	/// On the boost page the slot index itself is compared with selectedObjectID.
	/// </summary>
	bool IsSelectedItem(int i)
	{
		if(!viewingBoosts)
		{
			if(i >= characterDict[currentCategoryName].Count)
			{
				return false;
			}
			return characterDict[currentCategoryName][i].id == selectedObjectID;
		}
		else
		{
			return i == selectedObjectID;
		}
	}
	
	void IconPressed(UIButton button)
	{
		string buttonName = button.name;
		// Only the last character of the button name is read: a name ending in "3" maps to index
		// 2. int.Parse throws if that character is not a digit.
		int id = int.Parse(buttonName.Substring(buttonName.Length-1, 1)) - 1;
			
		if(!viewingBoosts)
		{
			Character character = characterDict[currentCategoryName][id];
			if(selectedObjectID == character.id)
			{
				return;
			}
			SetCharacter(character.id);
		}
		else
		{
			// Slot 0 buys 10 boosts for 500 gas caps and any other slot buys 100 for 5000. The
			// check uses >=, so an exact balance is enough; the amounts must match those spent in
			// Buy10BoostsDialogEvent and Buy100BoostsDialogEvent.
			int boostCount = id == 0 ? 10 : 100;
			int cost = id == 0 ? 500 : 5000;
			
			if(SingletonScript<CharacterManager>.i.GasCaps >= cost)
			{
				ShowBuyBoostsDialog(boostCount, cost);
			}
			else
			{
				ShowNotEnoughGasCapsDialog("boosts", cost);
			}
		}
	}
	
	public void Hide()
	{
		screen.Hide();

		Screenx.SetVisibility(unlockCostTransform, false);
	}
	
	/// <summary>
	/// An unlocked character cycles the bike skin. A locked one taunts instead, with presses within
	/// 2 seconds of the last taunt ignored: a taunt at 10.0 blocks a press at 11.5 but not one at
	/// 12.1.
	/// </summary>
	void CustomizeBikePressed()
	{
		// don't customize if it is locked
		if(SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			NextBikeSkin();
		}
		else
		{
			if(Time.timeSinceLevelLoad - lastTauntTime <= 2.0f)
			{
				return;
			}
			else
			{
				SingletonScript<TitleManager>.i.AnimatedMotorcycle.TauntWithVO();
				lastTauntTime = Time.timeSinceLevelLoad;
			}
		}
	}
	
	void CustomizeBikerPressed()
	{
		if(SingletonScript<CharacterManager>.i.CharacterIsUnlocked(selectedObjectID))
		{
			NextBodySkin();
		}
		else
		{
			if(Time.timeSinceLevelLoad - lastTauntTime <= 2.0f)
			{
				return;
			}
			else
			{
				SingletonScript<TitleManager>.i.AnimatedMotorcycle.TauntWithVO();
				lastTauntTime = Time.timeSinceLevelLoad;
			}
		}
	}
	
	/// <summary>
	/// Asks the manager to move to the next body texture index, then applies the matching texture
	/// to the biker's material.
	/// </summary>
	public void NextBodySkin()
	{
		int newBodyID = SingletonScript<CharacterManager>.i.NextBodyTexture(selectedObjectID);
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.bikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(selectedObjectID, newBodyID);
	}
	
	public void NextBikeSkin()
	{
		int newBikeID = SingletonScript<CharacterManager>.i.NextBikeTexture(selectedObjectID); 
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.bikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(selectedObjectID, newBikeID);
	}

	void NextTypePressed()
	{
		// The range passed is Count+1 so the boost page counts as one of the pages cycled through.
		SetCategory(Mathfx.Repeat(currentCategoryNum+1, characterDict.Keys.Count+1));
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
		SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
	}
	
	void PreviousTypePressed()
	{
		SetCategory(Mathfx.Repeat(currentCategoryNum-1, characterDict.Keys.Count+1));
		SlideIn.SlideInChildren(playerIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
		SlideIn.SlideInChildren(boostIconTransforms[0].parent, 0.3f, new Vector3(0, 0.5f, 0), 0.2f);
	}
	
	void UnlockPressed()
	{
		if(selectedObjectID < 1000) return;
		
		if(SingletonScript<CharacterManager>.i.CanAffordCharacter(selectedObjectID))
		{
			Character character = SingletonScript<CharacterManager>.i.CharacterFromID(selectedObjectID);
			// Confirming calls BuyCharacterDialogEvent, which does the actual unlock.
			Dialog dialog = DialogManager.ShowTwoButtonDialog("Get Character", "Would you like to unlock this rider for " + character.cost.ToString("n0") + " gas caps?", "Unlock Rider", "No Thanks");
			dialog.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
			dialog.bodyText.GetComponent<TextMeshWrapper>().WrapText();
			dialog.bodyText.characterSize = 0.35f;
			dialog.SetEvent("Button 1", gameObject, "BuyCharacterDialogEvent");
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		}
		else
		{
			// The characters dialog does not show an amount, so 0 is passed.
			ShowNotEnoughGasCapsDialog("characters", 0);
		}
	}
	
	/// <summary>
	/// Button 1 gets a handler only for counts of 10 and 100, the two amounts IconPressed produces.
	/// </summary>
	void ShowBuyBoostsDialog(int boostCount, int cost)
	{
		Dialog dialog = DialogManager.ShowTwoButtonDialog("Get Boosts", "Would you like to get " + boostCount.ToString("n0") + " boosts for " + cost.ToString("n0") + " Gas Caps?", "Get " + boostCount.ToString("n0") + " Boosts", "No Thanks");
		
		if(boostCount == 10)
		{
			dialog.SetEvent("Button 1", gameObject, "Buy10BoostsDialogEvent");
		}
		else if(boostCount == 100)
		{
			dialog.SetEvent("Button 1", gameObject, "Buy100BoostsDialogEvent");
		}
		
		dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
	}
	
	/// <summary>
	/// Each pack button calls the PurchaseGasCaps handler with the matching name.
	/// </summary>
	void ShowBuyGasCapsDialog()
    {
		Dialog dialog = DialogManager.ShowFourButtonDialog("Buy Gas Caps", "1,000 Caps", "10,000 Caps", "100,000 Caps", "No Thanks");
		
		dialog.SetEvent("Button 1", gameObject, "PurchaseGasCaps1k");
		dialog.SetEvent("Button 2", gameObject, "PurchaseGasCaps10k");
		dialog.SetEvent("Button 3", gameObject, "PurchaseGasCaps100k");
		
		dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
    }
	
	/// <summary>
	/// Only "characters" and "boosts" open a dialog; any other value shows nothing.
	/// </summary>
	void ShowNotEnoughGasCapsDialog(string objectKind, int shortGasCaps)
    {
		// show this kind of dialog for characters or boosts
		if(objectKind == "characters")
		{
			Dialog dialog = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have enough gas caps for this character!", "Get Gas Caps", "Okay");
			dialog.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
			dialog.bodyText.GetComponent<TextMeshWrapper>().WrapText();
			dialog.bodyText.characterSize = 0.4f;
			
			dialog.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
			
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		}
		else if(objectKind == "boosts")
		{
			Dialog dialog = DialogManager.ShowTwoButtonDialog("Not Enough Gas Caps", "Sorry, you don't have the " + shortGasCaps.ToString("n0") + " gas caps for these boosts!", "Get Gas Caps", "Okay");
			dialog.bodyText.GetComponent<TextMeshWrapper>().lineLength = 28;
			dialog.bodyText.GetComponent<TextMeshWrapper>().WrapText();
			dialog.bodyText.characterSize = 0.4f;
			
			dialog.SetEvent("Button 1", gameObject, "ShowGasCapsEvent");
			
			dialog.SetEvent("Cancel Button", gameObject, "CloseDialogEvent");
		}
    }
	
	void BuyCharacterDialogEvent(Dialog dialog)
    {
		dialog.Close();
		buyCrumb.Play();
		
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.position, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.rotation);
		// Unlocks the character, then forces a refresh because the ID is unchanged, so spawn,
		// music, checkmark and icons update to the unlocked state.
		SingletonScript<CharacterManager>.i.UnlockCharacter(selectedObjectID);
		SetCharacter(selectedObjectID, true);
		
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.TauntWithVO();
    }
	
	void Buy10BoostsDialogEvent(Dialog dialog)
    {
		dialog.Close();
		buyCrumb.Play();
		
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.position, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.rotation);
		// Affordability was checked in IconPressed before the dialog opened, so this amount must
		// stay equal to the cost used there.
		SingletonScript<CharacterManager>.i.SpendCaps(500);
		SingletonScript<BoostManager>.i.PurchaseBoosts(10, false);
		
		SingletonScript<SessionMManager>.i.LogAction("Buy10Boosts");
		
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.TauntWithVO();
    }
	
	void Buy100BoostsDialogEvent(Dialog dialog)
    {
		dialog.Close();
		buyCrumb.Play();
		
		Instantiate(unlockEffectPrefab, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.position, SingletonScript<TitleManager>.i.AnimatedMotorcycle.transform.rotation);
		SingletonScript<CharacterManager>.i.SpendCaps(5000);
		SingletonScript<BoostManager>.i.PurchaseBoosts(100, false);
		
		SingletonScript<SessionMManager>.i.LogAction("Buy100Boosts");
		
		SingletonScript<TitleManager>.i.AnimatedMotorcycle.TauntWithVO();
    }

	void ShowGasCapsEvent(Dialog dialog)
    {
		dialog.Close();
		ShowBuyGasCapsDialog();
    }
	
	/// <summary>
	/// Only requests the pack; gas caps are credited in BoughtGasCaps1k, 10k and 100k.
	/// </summary>
	void PurchaseGasCaps1k(Dialog dialog)
    {
		SingletonScript<PackManager>.i.PurchasePack("1K_GAS_CAPS", 1);
		dialog.Close();
    }
	
	void PurchaseGasCaps10k(Dialog dialog)
    {
		SingletonScript<PackManager>.i.PurchasePack("10K_GAS_CAPS", 1);
		dialog.Close();
    }
	
	void PurchaseGasCaps100k(Dialog dialog)
    {
		SingletonScript<PackManager>.i.PurchasePack("100K_GAS_CAPS", 1);
		dialog.Close();
    }
	
	/// <summary>
	/// Credits the caps with sounds; LateUpdate then notices the new total and updates the counter.
	/// </summary>
	void BoughtGasCaps1k()
	{
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(1000);
	}
	
	void BoughtGasCaps10k()
	{
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(10000);
	}
	
	void BoughtGasCaps100k()
	{
		buyCrumb.Play();
		unlockCrumb.Play();
		SingletonScript<CharacterManager>.i.GiveGasCaps(100000);
	}
	
	void CloseDialogEvent(Dialog dialog)
    {
		dialog.Close();
    }
}
