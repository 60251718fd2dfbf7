/// <summary>
/// Press and release of the A and B buttons.
/// </summary>
public interface PlayBtnActionCallBack {
	void OnPlayBtnAPressed();
	void OnPlayBtnAReleased();
	void OnPlayBtnBPressed();
	void OnPlayBtnBReleased();
}
