/// <summary>
/// Nothing enforces min &lt;= max; callers keep that order.
/// </summary>
public struct Rangef {
	public float min;
	public float max;
	
	public Rangef(float min, float max) {
		this.min = min;
		this.max = max;
	}
}
