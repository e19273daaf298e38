public enum EaseType {
	Linear
}
