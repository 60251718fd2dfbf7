/// <summary>
/// What the game screens ask of the music engine (MusicSynthController).
/// </summary>
public interface IMusicInterface {
	void InitController();
	void StartPlay(LevelData levelData);
	void PausePlay();
	void Resume();
	void StopPlay();
	float GetBeatTime();
	float GetCurrentPlayTime();
	float GetMusicOffset();
	MapController GetMapcontroller();
	void SetDelayTime(float _time);
	void BackForSeconds();
	int GetTargetWaveIndex();
	int GetTargetHalfBeatIndex();
	void LoadSingleAsset(string _AssetPath, System.Action _LoadComplete);
	bool GetMusicPlaying();
}
