public enum InterpolationFunction {
	Lerp
}
