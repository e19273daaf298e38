/*
 * Turns presses on the button's collider into messages. A press starts only in the frame input
 * begins over a visible, input-accepting button that is not behind a dialog; on release InputUp
 * learns whether input was still over the button. A finished press sends target, or the button's
 * own object, either message or the name without spaces plus "Pressed", with the button as
 * argument. Show and Hide switch every child renderer and the collider together.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public GameObject target;
	public string message;
	
	private bool acceptsInput = true;
	private bool pressed;
	
	public bool AcceptsInput
	{
		get { return acceptsInput; }
		set { SetAcceptsInput(value); }
	}
	
	public static UIButton Find(string path)
	{
		GameObject buttonObject = GameObject.Find(path);
		// Null when no object has that path or it has no UIButton.
		return buttonObject ? buttonObject.GetComponent<UIButton>() : null;
	}
	
	public static void Hide(string path)
	{
		// A path that finds no button makes this throw.
		Find(path).Hide(true);
	}
	
	public static void ShowRecursively(Transform root, bool show)
	{
		foreach (UIButton button in root.GetComponentsInChildren<UIButton>())
		{
			if (show)
			{
				button.Show();
			}
			else
			{
				button.Hide(true);
			}
		}
	}
	
	public static Camera UICamera()
	{
		GameObject cameraObject = GameObject.FindWithTag("UICamera");
		return cameraObject ? cameraObject.camera : Camera.main;
	}
	
	public virtual void Show()
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.enabled = true;
		}
		collider.enabled = true;
	}
	
	public virtual void Hide(bool immediately)
	{
		foreach (Renderer rend in GetComponentsInChildren<Renderer>())
		{
			rend.enabled = false;
		}
		collider.enabled = false;
	}
	
	public virtual void SetAcceptsInput(bool accept)
	{
		acceptsInput = accept;
	}
	
	public virtual void InputDown()
	{
	}
	
	public virtual void InputUp(bool finished)
	{
		// A button named "Play Again" with no message sends "PlayAgainPressed".
		if (finished)
		{
			(target ? target : gameObject).SendMessage(string.IsNullOrEmpty(message) ? name.Replace(" ", "") + "Pressed" : message, this);
		}
	}
	
	void Update()
	{
		if (!pressed)
		{
			// Only a press that begins on the button counts; input that starts elsewhere and
			// slides over it starts nothing.
			if (Inputx.InputDownStart() && acceptsInput && IsVisible() && !BehindDialog() && IsUnderInput())
			{
				pressed = true;
				InputDown();
			}
		}
		else if (!Inputx.InputDown())
		{
			pressed = false;
			// Releasing off the button gives InputUp(false), so dragging away cancels the press.
			InputUp(IsUnderInput());
		}
	}
	
	bool IsUnderInput()
	{
		RaycastHit hit;
		// Casts only against this button's collider, through the UI camera at the current input
		// position.
		return collider.Raycast(UICamera().ScreenPointToRay(Inputx.InputPosition()), out hit, Mathf.Infinity);
	}
	
	// a button whose renderers are all off is hidden; one without renderers is a bare touch area
	bool IsVisible()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
		{
			if (rend.enabled)
			{
				return true;
			}
		}
		return renderers.Length == 0;
	}
	
	// an open dialog takes all presses
	bool BehindDialog()
	{
		if (!DialogManager.visible)
		{
			return false;
		}
		// While DialogManager.visible is set, a button under any Dialog in its parent chain stays
		// usable; every other button counts as behind it.
		for (Transform t = transform; t; t = t.parent)
		{
			if (t.GetComponent<Dialog>())
			{
				return false;
			}
		}
		return true;
	}
}
