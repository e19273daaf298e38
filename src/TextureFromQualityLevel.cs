using UnityEngine;

[System.Serializable]
public class QualitySetting {
	public int minimumLevel;
	public string textureName;
}

// Sets a material texture based on the selected quality level

public class TextureFromQualityLevel : MonoBehaviour {
	public QualitySetting[] settings;
	public Renderer rend;
	
	void Awake () {
		QualitySetting setting = null;
		for (int i = 0; i < settings.Length; i++) {
			if (settings[i].minimumLevel <= QualitySettings.GetQualityLevel()) {
				setting = settings[i];
			}
		}
		
		if (setting != null) {
			rend.material.mainTexture = Resources.Load(setting.textureName) as Texture2D;
		}
		Destroy(this); //No need to check again.
	}
}
