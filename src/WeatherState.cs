/// <summary>
/// Members take the ints 0 to 2 in the order listed here.
/// </summary>
public enum WeatherState {
	Day,
	Rainy,
	Night
}
