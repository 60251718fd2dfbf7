using System.Collections.Generic;

/// <summary>
/// Receives the beats, upcoming bars and the end of the song from MusicSynthController.
/// </summary>
public interface IMusicBeatsListener {
	void OnBeat(int wavIndex, int beatIndex, int value, int nextBeatIndex, int nextBeatValue);
	void OnHalfBeat(int wavIndex, int beatIndex, int value);
	void OnMusicStart();
	void OnMusicEnd(int optFlag);
	void OnMusicLoop(int loopIndex, float optRate);
	void OnMusicNextWave(List<Notes> notes, List<Notes> NextNotes);
}
