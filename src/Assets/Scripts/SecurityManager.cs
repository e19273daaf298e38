using UnityEngine;
using System;
using System.Security.Cryptography;

// Keeps a list of trusted hosts and can check an address against it
public class SecurityManager : MonoBehaviour {
	public string[] allowed = {
		"http://studio.example",
		"http://www.studio.example",
		"http://studiogames.example",
		"http://www.studiogames.example",
		"http://roadgame.example",
		"http://www.roadgame.example"
	};

	void Start() {
		if(Application.isEditor)
			return;
	}
	
	static bool StringBeginsWithAny(string str, string[] arr) {
		// make sure we lowercase the string to avoid false emmisions
		str = str.ToLower();

		// check to see if it is on any of our trusted hosts list
		foreach (string item in arr)
			if (str.StartsWith(item))
				return true;

		// must not be registered on any of the trusted hosts
		return false;
	}
}
