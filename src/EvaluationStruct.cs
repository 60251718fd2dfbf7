/// <summary>
/// Hit counts of one level, scored by GameEvaluationSystem.
/// </summary>
public struct EvaluationStruct {
	public int MISS;
	public int BAD;
	public int PERFECT;
	public int SHOWTIME_MISS;
	public int SHOWTIME_BAD;
	public int SHOWTIME_PERFECT;
	public int COMBO;
	public int TOTALCOMBO;
	public int MAXCOMBO;
}
