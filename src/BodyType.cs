/// <summary>
/// The two skill bodies, scored as SHOWTIME notes.
/// </summary>
public enum BodyType {
	HeavyLeft = 5,
	HeavyRight = 6
}
