using UnityEngine;
using System.Collections.Generic;

public class Dialog : MonoBehaviour
{
	public TextMesh bodyText;
	
	private Dictionary<string, KeyValuePair<GameObject, string>> events = new Dictionary<string, KeyValuePair<GameObject, string>>();
	
	public void SetEvent(string buttonName, GameObject target, string message)
	{
		events[buttonName] = new KeyValuePair<GameObject, string>(target, message);
	}
	
	public void Close()
	{
		gameObject.SetActiveRecursively(false);
		Destroy(gameObject);
	}
	
	// every button of the dialog sends this; it forwards the button's event with the dialog
	void ButtonPressed(UIButton button)
	{
		KeyValuePair<GameObject, string> buttonEvent;
		if (events.TryGetValue(button.name, out buttonEvent))
		{
			buttonEvent.Key.SendMessage(buttonEvent.Value, this);
		}
	}
}
