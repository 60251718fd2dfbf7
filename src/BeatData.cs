/// <summary>
/// A beat value decoded digit by digit, from the units up.
/// </summary>
[System.Serializable]
public struct BeatData {
	public int BodyType;
	public int ActionType;
	public int FlyTime;
	public int Animation_1;
	public int Music_1;
	public int Animation_2;
	public int Music_2;
}
