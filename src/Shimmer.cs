/*
 * Plays a nine-frame flip-book by stepping the material's mainTextureOffset across a 3x3 texture
 * grid. It runs once every interval seconds, and only while the renderer is enabled.
 */
using UnityEngine;
using System.Collections;

public class Shimmer : MonoBehaviour {
	
	public float initialDelay = 0.5f;
	public float interval = 6;
	
	private int frame;
	private float timer;
	
	void Start () {
		frame = 0;
		UpdateTextureOffsets();
		// Starting at interval minus initialDelay makes the first shimmer come after initialDelay.
		// With the defaults the timer starts at 5.5 and passes 6 after about 0.5 s.
		timer = interval - initialDelay;
	}
	
	void Update () {
		
		if(!renderer.enabled) {
			return;
		}
		
		timer += Time.deltaTime;
		
		if(timer > interval) {
			StartCoroutine(ShimmerHelper());
			timer = 0.0f;
		}
	}
	
	public IEnumerator ShimmerHelper() {
		// Frames 1 to 8 are shown 0.03 s apart, roughly 0.24 s in all, before the offset resets to
		// frame 0.
		while(frame < 8) {
			frame++;
			UpdateTextureOffsets();
			yield return new WaitForSeconds(0.03f);
		}
		
		frame = 0;
		UpdateTextureOffsets();
	}
	
	void UpdateTextureOffsets() {
		
		float offsetX = 0.0f;
		float offsetY = 0.0f;
		
		// Frame 0 is the top-left cell (0, 0.666666). Frames move left to right and then down a
		// row, ending at frame 8, the bottom-right cell. Any other frame value falls to (0, 0).
		switch (frame) {
		case 0:
			offsetX = 0.0f;
			offsetY = 0.666666f;
			break;
			
		case 1:
			offsetX = 0.333333f;
			offsetY = 0.666666f;
			break;
			
		case 2:
			offsetX = 0.666666f;
			offsetY = 0.666666f;
			break;
			
		case 3:
			offsetX = 0.0f;
			offsetY = 0.333333f;
			break;
			
		case 4:
			offsetX = 0.333333f;
			offsetY = 0.333333f;
			break;
			
		case 5:
			offsetX = 0.666666f;
			offsetY = 0.333333f;
			break;
			
		case 6:
			offsetX = 0.0f;
			offsetY = 0.0f;
			break;
			
		case 7:
			offsetX = 0.333333f;
			offsetY = 0.0f;
			break;
			
		case 8:
			offsetX = 0.666666f;
			offsetY = 0.0f;
			break;
		}
		
		renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
	}
}
