/// <summary>
/// One level of a config: its song, its chart and how many units of how many objects make it.
/// </summary>
public class LevelData {
	public int Level;
	public string SongName;
	public string SmName;
	public int UnitCount;
	public int UnitCellCount;
	public float Volume;
}
