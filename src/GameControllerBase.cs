using UnityEngine;

/// <summary>
/// 每个Scene下都有不同的GameController
/// </summary>
public abstract class GameControllerBase : MonoBehaviour {

	private int mLife = 10;

	private const int INIT_LIFE = 10;

	// 数据库相关操作。
	private BaseDatabase mDataBaseService;

	// Update is called once per frame
	void Update () {
		// OnGameFailed is called every frame while life is at or below zero, so implementations
		// must tolerate repeated calls.
		if (mLife <= 0) {
			OnGameFailed();
		}
	}

   #region  IGameContoller

	// 开始游戏将进行的操作.
	public abstract void StartGame();

	// 停止游戏。
	public abstract void StopGame();	

	// 游戏开始曲目。
	public abstract void StartPlaySong(string smPath,float rate);

	// 游戏失败之后进行的操作。
	public abstract void OnGameFailed();

	// 游戏成功之后进行的操作。
	public abstract void OnGameSuccess();

	// 向上传递成绩。
	public abstract void SubmitScore(int score);

	// 启动排行榜。
	public abstract void LaunchLeardboard();

	// 启动设置。
	public abstract void LaunchSettings();

	// 播放提示动画。
	public abstract void PlayPromptAnimation(int animationNub,int animNub);

	// 播放音乐。
	public abstract void PlayAudio(string audioName);
	#endregion
}
