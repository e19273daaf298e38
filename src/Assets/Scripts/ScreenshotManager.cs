using UnityEngine;
using System.Collections;

public class ScreenshotManager : SingletonScript<ScreenshotManager> {
	public Camera screenshotCamera;
	public LayerMask cullingMask;

	RenderTexture renderTexture;
	Texture2D texture;

	int originalCameraMask;

	bool takingScreenshot, screenshotTaken, processedScreenshot;

	public bool ScreenshotTaken { get { return screenshotTaken; } }

	public bool ProcessedScreenshot { get { return processedScreenshot; } }
	
	void Start() {
		// destroy ourselves if we are in a multiplayer game
		if(GameManager.i.MultiplayerGame)
			Destroy(gameObject);

		int width = Screen.width, height = Screen.height;

		if(DeviceManager.i.IsiPad()) {
			width = 1024;
			height = 768;
		}

		// create a new render texture and to write out to
		renderTexture = new RenderTexture(width, height, 24);
		// create a new texture to write out to
		texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		renderTexture.Create();
	}

	// Take a screenshot in x number of seconds
	public void TakeScreenshotInSeconds(float time) {
		StartCoroutine("ScreenshotHelper", time);
	}

	IEnumerator ScreenshotHelper(float timeUntilScreenshot) {
		yield return new WaitForSeconds(timeUntilScreenshot);

		// return if the game is not active
		if(!GameManager.i.GameActive)
			yield break;

		TakeScreenshot();
	}

	// Flag a screenshot to be taken at the end of the frame
	public void TakeScreenshot() {
		takingScreenshot = true;
	}
	
	void LateUpdate() {
		if(!takingScreenshot)
			return;

		// set our cullingMask
		originalCameraMask = screenshotCamera.cullingMask;
		screenshotCamera.cullingMask = cullingMask;
		
		// render the scene and capture our frame for the screenshot
		screenshotCamera.targetTexture = renderTexture;
		screenshotCamera.Render();
		RenderTexture.active = renderTexture;
		texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);

		// reset the target texture of the camera, and the active render texture
		screenshotCamera.targetTexture = null;
		RenderTexture.active = null;

		takingScreenshot = false;
		screenshotTaken = true;

		// reset the camera's culling mask for the next time we render
		screenshotCamera.cullingMask = originalCameraMask;

		Debugx.DevelopmentLog("screenshot taken");

		StartCoroutine(ApplyPixelsHelper(screenshotCamera));
	}
	
	IEnumerator ApplyPixelsHelper(Camera screenshotCamera) {
		while(GameManager.i.GameActive)
			yield return null;

		// apply the pixels onto the texture so we can attach it
		texture.Apply();
		
		// attach the screenshot to the end game screen
		EndGameScreen.i.screenshotRenderer.sharedMaterial.mainTexture = texture;
		
		processedScreenshot = true;

		Debugx.DevelopmentLog("screenshot processed");
	}

	void SavePhotoButtonPressed() {
		// Encode texture into PNG
		byte[] bytes = texture.EncodeToPNG();
		string filename = Application.persistentDataPath + "/crashphoto.png";
		System.Globalization.DateTimeFormatInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US").DateTimeFormat;

		// set our date/time format for the file
		culture.DateSeparator = "-";
		culture.ShortDatePattern = "yyyy/MM/dd";

		// save the file using the current date
		filename = Application.persistentDataPath + "/crashphoto " + System.DateTime.Now.ToString("d", culture) + ".png";

		System.IO.File.WriteAllBytes(filename, bytes);

		VOManager.i.Play(VOManager.Type.CloseCall);

		// Hide the social buttons, since we can't take another screenshot
		GameObject.Find("Save Photo Button").SetActiveRecursively(false);
	}

	void TweetPhotoButtonPressed() {
		// encode our pixels and store it as a png
		byte[] bytes = texture.EncodeToPNG();

		string filename = Application.persistentDataPath + "/crashphoto.png";
		System.IO.File.WriteAllBytes(filename, bytes);

		VOManager.i.Play(VOManager.Type.CloseCall);

		// Hide the social buttons, since we can't take another screenshot
		GameObject.Find("Tweet Photo Button").SetActiveRecursively(false);
	}

	public void Reset() {
		StopCoroutine("ScreenshotHelper");

		screenshotTaken = false;
		processedScreenshot = false;
	}
}
