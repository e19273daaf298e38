using UnityEngine;

public static class PlayerPrefsx {
	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}
	
	public static int GetInt(string key, int defaultValue) {
		return PlayerPrefs.GetInt(key, defaultValue);
	}
	
	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}
	
	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
	
	// Int arrays are kept as comma separated strings.
	public static int[] GetIntArray(string key) {
		string value = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(value))
			return new int[0];
		
		string[] parts = value.Split(',');
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			values[i] = int.Parse(parts[i]);
		return values;
	}
	
	public static void SetIntArray(string key, int[] value) {
		PlayerPrefs.SetString(key, string.Join(",", value));
	}
}
