/// <summary>
/// Lerp is its only member.
/// </summary>
public enum InterpolationFunction {
	Lerp
}
