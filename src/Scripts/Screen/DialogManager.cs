using UnityEngine;

public static class DialogManager
{
	public static bool visible
	{
		// Searches the scene on every read; true while any Dialog exists.
		get { return Object.FindObjectOfType(typeof(Dialog)) != null; }
	}
	
	public static Dialog ShowTwoButtonDialog(string title, string body, string button1, string button2)
	{
		Dialog dialog = CreateDialog(title, body);
		float width = HalfWidth();
		// At plus or minus half of HalfWidth, each button is centred in its half of the screen.
		// The collider at 0.9 * HalfWidth leaves a gap between them. Example: at 1024x768,
		// HalfWidth is 5.33, buttons sit at ±2.67 and are 4.8 wide.
		CreateButton(dialog, "Button 1", button1, new Vector3(-width * 0.5f, -2.2f, 0));
		CreateButton(dialog, "Cancel Button", button2, new Vector3(width * 0.5f, -2.2f, 0));
		return dialog;
	}
	
	public static Dialog ShowFourButtonDialog(string title, string button1, string button2, string button3, string button4)
	{
		// No body text, so the upper row of buttons at y -0.2 takes its place.
		Dialog dialog = CreateDialog(title, string.Empty);
		float width = HalfWidth();
		CreateButton(dialog, "Button 1", button1, new Vector3(-width * 0.5f, -0.2f, 0));
		CreateButton(dialog, "Button 2", button2, new Vector3(width * 0.5f, -0.2f, 0));
		CreateButton(dialog, "Button 3", button3, new Vector3(-width * 0.5f, -2.2f, 0));
		CreateButton(dialog, "Cancel Button", button4, new Vector3(width * 0.5f, -2.2f, 0));
		return dialog;
	}
	
	// the dialog rides one unit in front of the UI camera, scaled so that its local space shows 8 units from the bottom of the screen to the top
	static Dialog CreateDialog(string title, string body)
	{
		Camera uiCamera = UIButton.UICamera();
		float halfAngle = uiCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
		
		GameObject dialogObject = new GameObject("Dialog");
		dialogObject.layer = uiCamera.gameObject.layer; // on the UI camera's layer, as its other UI
		dialogObject.transform.parent = uiCamera.transform;
		dialogObject.transform.localPosition = Vector3.forward;
		dialogObject.transform.localRotation = Quaternion.identity;
		// At distance 1, tan(halfAngle) is half the screen height, so dividing by 4 makes 8 local
		// units span it. Example: field of view 60 gives tan 30° ≈ 0.577 and a scale of about
		// 0.144.
		dialogObject.transform.localScale = Vector3.one * (Mathf.Sin(halfAngle) / Mathf.Cos(halfAngle) / 4.0f);
		
		Dialog dialog = dialogObject.AddComponent<Dialog>();
		CreateText(dialog, "Title", title, new Vector3(0, 2.8f, 0));
		dialog.bodyText = CreateText(dialog, "Body", body, new Vector3(0, 1.4f, 0));
		dialog.bodyText.gameObject.AddComponent<TextMeshWrapper>().WrapText();
		return dialog;
	}
	
	static TextMesh CreateText(Dialog dialog, string name, string text, Vector3 position)
	{
		GameObject textObject = new GameObject(name);
		textObject.layer = dialog.gameObject.layer;
		textObject.transform.parent = dialog.transform;
		textObject.transform.localPosition = position;
		textObject.transform.localRotation = Quaternion.identity;
		textObject.transform.localScale = Vector3.one;
		
		TextMesh textMesh = textObject.AddComponent<TextMesh>();
		textMesh.text = text;
		// The TextMesh draws only once a MeshRenderer is present.
		textObject.AddComponent<MeshRenderer>();
		return textMesh;
	}
	
	static void CreateButton(Dialog dialog, string name, string label, Vector3 position)
	{
		TextMesh labelText = CreateText(dialog, name, label, position);
		
		BoxCollider box = labelText.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(HalfWidth() * 0.9f, 1.2f, 0.2f);
		
		UIButton button = labelText.gameObject.AddComponent<UIButton>();
		button.target = dialog.gameObject;
		button.message = "ButtonPressed";
	}
	
	static float HalfWidth()
	{
		// Half the screen width in dialog units, since the height is 8. Multiplying by 4.0f first
		// makes the division floating point; 1024x768 gives 5.33.
		return 4.0f * Screen.width / Screen.height;
	}
}
