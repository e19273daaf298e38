/// <summary>
/// Interpolate.Ease maps each member to a function and returns null for a member without a case.
/// </summary>
public enum EaseType {
	Linear
}
