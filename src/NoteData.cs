using System.Collections.Generic;

/// <summary>
/// A parsed chart: its offset, its tempo and its bars of eight half-beats each.
/// </summary>
public class NoteData {
	public float offset;
	public float bpm;
	public List<List<Notes>> bars = new List<List<Notes>>();
}
