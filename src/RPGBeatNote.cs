/// <summary>
/// Beat marker states of the tutorial strip, and the skill body that starts a combo.
/// </summary>
public enum RPGBeatNote {
	APressed = 1,
	BPressed = 2,
	BPresseding = 3,
	BReleased = 4,
	hitNote = 5
}
