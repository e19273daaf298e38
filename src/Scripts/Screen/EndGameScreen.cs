/*
 * Runs the end-of-run screen: while enabled it keeps a static instance, picks a background by game
 * type and device quality, and on Show fills in the score and the gas caps earned alongside the
 * scoreboard.
 */
using UnityEngine;

public class EndGameScreen : UIScreen
{	
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable. When it is null, the accessor searches the scene
	/// and logs if nothing is found, returning null.
	/// </summary>
	private static EndGameScreen s_Instance = null;
	public static EndGameScreen i {
		get {
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(EndGameScreen)) as EndGameScreen;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one EndGameScreen in the scene.");
			}
			return s_Instance;
		}
	}
	
	
	public Renderer screenshotRenderer;
	public Renderer playerIconRenderer;
	public TextMesh scoreTextMesh;
	public TextMesh gasCapsText;
    public GameObject background;
	
	public override void OnDisable(){
		s_Instance = null;
	}
	
	public override void OnEnable(){
		s_Instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		if(DeviceManager.i.IsiPad())
			transform.localScale = Vector3.one * 0.92f;
		
		// An iPad or a quality level of at least 1 loads the "-High" texture; level 0 on other
		// devices loads "-Low".
		string quality = (DeviceManager.i.IsiPad() || QualitySettings.GetQualityLevel() >= 1) ? "High" : "Low";
		
		if (SingletonScript<GameManager>.i.GameType == GameType.Arcade)
		{
			// Assigning through sharedMaterial changes the texture for every renderer that uses
			// this material.
			background.renderer.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Arcade-" + quality) as Texture2D;
		}
		else if (SingletonScript<GameManager>.i.GameType == GameType.Fugitive)
		{
			background.renderer.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Fugitive-" + quality) as Texture2D;
		}
        
		
		Texture2D iconTexture = CharacterManager.i.IconTexture(CharacterManager.i.SelectedCharacterID);
		// The existing icon texture stays when the manager returns none.
		if(iconTexture != null) playerIconRenderer.material.mainTexture = iconTexture;
	}
	
	public override void Show()
	{
		base.Show();
		if (SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.Fugitive)
		{
			// turn on saving and twittering photos
			GameObject savePhotoButton = GameObject.Find("Save Photo Button");
			GameObject tweetPhotoButton = GameObject.Find("Tweet Photo Button");
			screenshotRenderer.enabled = true;
			if(savePhotoButton)
			{
				savePhotoButton.SetActiveRecursively(true);
			}
			if(tweetPhotoButton)
			{
				tweetPhotoButton.SetActiveRecursively(true);
			}
		}
		
		Scoreboard.i.Show();
		// Singular only for exactly 1: 1 gives "1 Close Call", 0 gives "0 Close Calls".
		scoreTextMesh.text = SingletonScript<GameManager>.i.Player.Score.ToString("n0") + (SingletonScript<GameManager>.i.Player.Score != 1 ? " Close Calls" : " Close Call");
		gasCapsText.text = SingletonScript<GameManager>.i.EarnedGasCaps.ToString("n0");
	}
	
	public override void Hide()
	{
		base.Hide();
		
		Scoreboard.i.Hide();
	}
}
