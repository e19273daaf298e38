using UnityEngine;

public static class Mathfx {
	// Eases in and out.
	public static float Hermite(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		// Smoothstep: value 0.5 gives the midpoint, and the slope is zero at both ends.
		return Mathf.Lerp(start, end, value * value * (3f - 2f * value));
	}
	
	// Overshoots the end a little, then settles back on it.
	public static float Berp(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		// At value 1 the sine term is multiplied by 0 and the last factor is 1, so the result
		// lands exactly on end.
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}
	
	// Goes from start to end and back again as value goes from 0 to 1.
	public static float Sin(float start, float end, float value) {
		return Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(value) * Mathf.PI));
	}
	
	public static float PingPong(float start, float end, float value) {
		return Mathf.Lerp(start, end, Mathf.PingPong(value, 1f));
	}
	
	public static int Repeat(int value, int length) {
		// Wraps negatives too: Repeat(-1, 4) is 3. A length of 0 throws on the modulo.
		return ((value % length) + length) % length;
	}
}
