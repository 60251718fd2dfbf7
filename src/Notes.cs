/// <summary>
/// One half-beat of a chart; NotesValue holds the beat value's digits.
/// </summary>
public class Notes {
	public string NotesValue;
}
