public enum Vector3InterpolationFunction {
	Lerp,
	Hermite,
	Berp
}
