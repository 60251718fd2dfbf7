using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using UnityEngine.Events;
using System;
using System.Runtime.InteropServices;

public class GameController : GameControllerBase, IMusicBeatsListener, PlayBtnActionCallBack {
	public const float PerfectPunchTime = 0.06f;
	public const float NonePerfectPunchTime = 0.1f;
	Dictionary<GameConfig.PrefabEnum, GameObject> PrefabConfig = new Dictionary<GameConfig.PrefabEnum, GameObject>();
	[HideInInspector]
	public string SceneceName;
	[HideInInspector]
	public List<NoteControllerBase> noteList = new List<NoteControllerBase>();  // note队列
	public GameObject Busketball;
	public GameObject Vase;
	public GameObject Stone;
	public GameObject Stool;
	public GameObject LiuLian;
	public GameObject Pumpkin;
	public GameObject ParticleBrick;
	public GameObject ParticleStool;
	[Tooltip("黑色背景")] public Image black;
	public Animator blackanim;
	[HideInInspector]
	public float BlackAniTimer = 0;
	[Tooltip("单物体抛出声")] public AudioClip throwSound;
	[Tooltip("多物体抛出声")] public AudioClip MoreThrowSound;
	[Tooltip("击碎声")] public AudioClip HitCrushSoundClip;
	[Tooltip("左拳的声音")] public AudioClip HitAverageSoundClip;
	[Tooltip("打偏的声音  暂时不用")] public AudioClip HitLightSoundClip;
	[Tooltip("右拳的声音")] public AudioClip HitHeavySoundClip;
	public AudioClip beats;
	public AudioClip miss;
	[Tooltip("打偏的声音")] public AudioClip hitoffectClip;
	[Tooltip("出拳音效")] public AudioClip PracticeBoxingClip;
	[Tooltip("胜利评语 音乐")] public AudioClip GameOverWinClip;
	[Tooltip("失败评语音乐")] public AudioClip GameOverFailClip;
	[Tooltip("数字提示音效")] public AudioClip[] DigitalHintSoundClip;
	[Tooltip("提示特效图片")] public Texture2D[] PromptHitTexture;
	[Tooltip("提示特效")] public GameObject PromptAnimationEffec01prefab;
	protected GameObject PromptAnimationEffec01;
	[Tooltip("提示2特效")] public GameObject PromptAnimationEffec02prefab;
	protected GameObject PromptAnimationEffec02;
	MeshRenderer PromptAnimationMesh;
	[Tooltip("提示QuickOrReady特效")] public GameObject QuickOrReady;
	SpriteRenderer QuickOrReadyRender;
	public Sprite Quick_Sprite;
	public Sprite Ready_Sprite;
	[HideInInspector]
	public Vector3 hitEffectoffset;
	public GameObject HitEffectPrefab;
	GameObject hitEffect;
	GameObject Go_PauseGame;
	AvatarController avatarController;
	PeiJueController peiJueController;
	ExpressionController expressionController;
	SkillController skillController;
	protected UIController uIController;
	int MaxComboHitCount = 20;
	int Maxlife = 10;
	int CurrentAddlifeCount = 0;
	int CurrentLife = 0;
	protected IMusicInterface musicInterface;
	public BaseConfig config;
	[HideInInspector]
	[Tooltip("当前难度等级")]
	public int Level = 1;
	float idleAnimationSpeed = 1.0f;
	float RightHitAnimationSpeed = 1.2f;
	float LeftHitAnimationSpeed = 1.2f;
	protected int missOrImperfectHitCount = 0;
	int NeedinstanceCombonub;
	int CurrentNoteObjIndex;
	int MyCurrentComboNub;
	int continuity6ComboSuccessCount = 0;
	protected EvaluationStruct evaluationStruct = new EvaluationStruct();
	protected Dictionary<int, EvaluationStruct> evaluationStructs = new Dictionary<int, EvaluationStruct>();

	ContinuousSkillsContorller currentLongTapNote;
	List<AudioSource> _AudioSources;
	protected bool isShowCountDown3 = true;
	protected bool LongTaping = false;
	protected int LongTapwavIndex = 0;
	protected int LongTapbeatIndex = 0;
	protected int RebornWaveIndex = 0;
	protected int RebornHalfBeatIndex = 0;
	protected bool CanbeBackClick = false;
	public float TimeDelay = 0;
	private float m_LastUpdateShowTime = 0f; //上一次更新帧率的时间;  
	private float m_UpdateShowDeltaTime = 2.0f;//更新帧率的时间间隔;  
	private int m_FrameUpdate = 0;//帧数;  
	private float m_FPS = 0;  //帧率
	protected bool isLianjiState = false;
	float TouchEndtimer; //按钮抬起的时间
	int SetNoteName=0;
	void Awake()
	{
		//游戏开始  重置帧率
		Application.targetFrameRate = 60;

		//获取音乐接口
		musicInterface = GameObject.FindWithTag("MusicSynthController").GetComponent<MusicSynthController>();
		if(musicInterface != null)
		{
			musicInterface.InitController();
		}

		TimeDelay = PlayerPrefs.GetFloat("TimeDelay");
		//初始化延迟
		if (musicInterface != null) {
			musicInterface.SetDelayTime (TimeDelay);
		}




		//获取玩家人物动画控制器
		avatarController = gameObject.GetComponent<AvatarController>();
		peiJueController = GetComponent<PeiJueController>();
		expressionController = GetComponent<ExpressionController>();
		uIController = GetComponent<UIController>();
		expressionController.musicInterface = musicInterface;
		skillController = avatarController.playerSkill.GetComponent<SkillController>();
		#region 初始化游戏配置
		PrefabConfig.Add(GameConfig.PrefabEnum.Null, null);
		PrefabConfig.Add(GameConfig.PrefabEnum.Busketball, Busketball);
		PrefabConfig.Add(GameConfig.PrefabEnum.Vase, Vase);
		PrefabConfig.Add(GameConfig.PrefabEnum.Stone, Stone);
		PrefabConfig.Add(GameConfig.PrefabEnum.Stool, Stool);
		PrefabConfig.Add(GameConfig.PrefabEnum.LiuLian, LiuLian);
		PrefabConfig.Add(GameConfig.PrefabEnum.Pumpkin, Pumpkin);
		#endregion
		Go_PauseGame = uIController.Continue_On;
		hitEffectoffset = new Vector3(3f, 0f, 0f);
		_AudioSources = new List<AudioSource>(GetComponents<AudioSource>());
		m_LastUpdateShowTime = Time.realtimeSinceStartup;
		//打开全屏黑色ui
		black.color = new Color(black.color.r, black.color.g, black.color.b, 1f);
		black.gameObject.SetActive(true);
		StartCoroutine(closeBlackAnim());
		CurrentLife = Maxlife;
		MyUpdatelife();
		StartGame();
		avatarController.leftHitAniaplaySpeed = LeftHitAnimationSpeed;
		avatarController.RightHitAniaplaySpeed = RightHitAnimationSpeed;
		SetbuttonABexchange();
		if (Application.platform == RuntimePlatform.Android)
		{
			setAndroidObj();
		}
		BlackAniTimer =  blackanim.runtimeAnimatorController.animationClips[0].length;
	}
	private void ResetGameValue()
	{
		evaluationStruct = new EvaluationStruct();
		evaluationStruct.COMBO = -1;
		UpdateScoreAndComboUI();
	}
	IEnumerator closeBlackAnim()
	{
		yield return new WaitUntil(() => black.color.a < 0.01f);
		black.gameObject.SetActive(false);
	}
	public virtual void OnBeat(int wavIndex, int beatIndex, int value, int nextBeatIndex, int nextBeatValue)
	{
		avatarController.PlayerIdleAnimation(idleAnimationSpeed);
		peiJueController.SetDognormaldAniamtion();
	}
	IEnumerator SetNeedinstanceCombonub(BeatData _beatData){

		yield return new WaitForSeconds(musicInterface.GetBeatTime()*0.5f);
		NeedinstanceCombonub = _beatData.Animation_1;
	}
	public virtual void UpdateNoiceCount(BeatData beatData)
	{
		
	}

	protected BeatData AnalysisBeatValue(int value)
	{
		return new BeatData{ BodyType = (value % 10), ActionType = (value / 10 % 10), FlyTime = (value / 100 % 10), Animation_1 = (value / 1000 % 10), Music_1 = (value / 10000 % 10), Animation_2 = (value / 100000 % 10), Music_2 = (value / 1000000 % 10) };
	}

	public virtual void OnHalfBeat(int wavIndex, int beatIndex, int value)
	{
		if(wavIndex >= RebornWaveIndex && beatIndex >= RebornHalfBeatIndex)
		{
		RebornHalfBeatIndex = 0;
		RebornWaveIndex = 0;
		BeatData beatData = AnalysisBeatValue(value);
			UpdateNoiceCount(beatData);
		if(beatData.Animation_1 != 0)
		{
		StartCoroutine(SetNeedinstanceCombonub(beatData));
		}
		if(beatData.BodyType > 0){
			if(beatData.FlyTime == 0){
				Debug.LogWarning("飞行时间为0, 请检查sm是否配置正确");
				beatData.FlyTime = 1;
			}

				NoteControllerBase note = PoolMgr.Instance().GetNoteFromPool(beatData.BodyType);
				note = InstantiateNoteGameObject(note, beatData, wavIndex, beatIndex);

			string s = IsContinuousSkillNote(note) ? "MoreThrowSound" : "ThrowSound";
			PlayAudio(s);
		}
			PlayPromptAnimation(1, beatData.Animation_1);
			PlayPromptAnimation(2, beatData.Animation_2);
			SetWeatherAniamtion(beatData.Animation_2);
			PlayAudio(beatData.Music_1.ToString());
		}
	}


	public void OnMusicStart()
	{
		idleAnimationSpeed = 1.0f;
	}

	public virtual void OnMusicEnd(int optFlag)
	{
		
		if (!evaluationStructs.ContainsKey(Level))
		{
			evaluationStructs.Add(Level, evaluationStruct);

		}
		else
		{
			evaluationStructs[Level] = evaluationStruct;

		}

		if (optFlag == 0)
		{
			Level++;
			Debug.Log(" OnMusicEnd level" + Level);
			Debug.Log(" config.GetLevelCount" + config.GetLevelCount());
			if (Level <= config.GetLevelCount())
			{
				RefreshLevelText();

				UpdateLevelEevaluate(Level);
			}
			else
			{
				UpdatePassthroughEevaluate();
			}
		}
	}

	protected int GetTotalScore()
	{
		int score = 0;

		foreach (var i in evaluationStructs.Keys)
		{
			score += GameEvaluationSystem.GetGameScore(evaluationStructs[i]);
		}
		return score;
	}

	public void SaveData()
	{
		int localSavedHighestScore = 0;
		int newScore = GetTotalScore();

		if (PlayerPrefs.HasKey("score"))
		{
			localSavedHighestScore = PlayerPrefs.GetInt("score");
		}
		if (localSavedHighestScore <= newScore)
		{
			PlayerPrefs.SetInt ("score", newScore);
		}
		GameSocialManager.PostScore (newScore);
	}

	protected void RefreshLevelText()
	{
		uIController.UpdateLevel(Level);
	}

	/// <summary>
	/// 下一首歌曲
	/// </summary>
	public IEnumerator LoadNextLevelCoroutine()
	{
		black.gameObject.SetActive(true);
		black.color = new Color(black.color.r, black.color.g, black.color.b, 0);
		blackanim.SetBool("Fade", true);
		yield return new WaitUntil(() => black.color.a >= 1);
		black.gameObject.SetActive(false);
		Debug.Log("LoadNextLevelCoroutine");
		musicInterface.PausePlay();
		SetSystemBackClickAble(false);
		if (isShowCountDown3)
		{
			CountDown3ResumeGame(()=> { StartGame();});
		}
		else
		{
			StartGame();
		}
		
	}

	protected void ClearNoteList()
	{
		for (int i = noteList.Count - 1; i >= 0; i--)
		{
			noteList[i].Destroyself();
			noteList.RemoveAt(i);
		}
	}

	public void OnMusicLoop(int loopIndex, float optRate)
	{
	}

	public IEnumerator GameEnd()
	{
		CanbeBackClick = false;
		black.color = new Color(black.color.r, black.color.g, black.color.b, 0);
		black.gameObject.SetActive(true);
		blackanim.SetBool("Fade", true);
		yield return new WaitUntil(() => black.color.a >= 0.99);
		
		SceneManager.LoadScene(SceneceName);
	}

	public override void StartGame()
	{	
		try
		{
			InitConfig();
			LevelData current = config.GetLevelDataWithLevel(Level);
			musicInterface.StartPlay(current);

			ClearNoteList();
			ResetGameValue();
			ResetBlood();
			CanbeBackClick = true;
		}
		catch (KeyNotFoundException e)
		{
			Debug.Log("song not found:" + e.ToString() );
		}
	}

	public virtual void InitConfig()
	{

	}

	public override void StopGame()
	{
		ClearNoteList();
		musicInterface.PausePlay();
	}

	public override void StartPlaySong(string smPath, float rate)
	{

	}

	public override void OnGameFailed()
	{
		
	}
	public override void OnGameSuccess()
	{

	}
	void UpdateScoreAndComboUI()
	{
		if (!evaluationStructs.ContainsKey(Level))
		{
			evaluationStructs.Add(Level, evaluationStruct);
		}
		else
		{
			evaluationStructs[Level] = evaluationStruct;
		}
		uIController.UpdateScore(GetTotalScore());

		if (evaluationStruct.COMBO >= 1)
		{
			uIController.UpdateCombo(evaluationStruct.COMBO);
		}
		else
		{
			uIController.UpdateCombo(0);
		}
	}
	void comboHitCount(int Counts){
		if(Counts > 0 && Counts % 10 == 0){
			peiJueController.SetDogXiuJiRoudAniamtion();
		}
	}
//提示动画
	public override void PlayPromptAnimation(int animationNub, int animNub)
	{
        if (animationNub == 1) {
            if (animNub == 2 || animNub == 3 | animNub == 4) {
				if ( PromptAnimationEffec01 == null ){
					PromptAnimationEffec01 = Instantiate(PromptAnimationEffec01prefab, new Vector3(-61.7f, 69.2f, 7.4f), Quaternion.Euler(0,0,-45));
					foreach(MeshRenderer mesh in PromptAnimationEffec01.GetComponentsInChildren<MeshRenderer>()){
						if(mesh.gameObject.name.Contains("Num")){
							PromptAnimationMesh = mesh;
						}
					}
				}else if(PromptAnimationEffec01 != null){
					PromptAnimationEffec01.SetActive(true);
				}
			}
		}
			if (animationNub == 1) {
				if (animNub == 1 || animNub == 5 || animNub == 6) {
					if (PromptAnimationEffec02 == null) {
						PromptAnimationEffec02 = Instantiate (PromptAnimationEffec02prefab, new Vector3 (-61.7f, 69.2f, 7.4f), Quaternion.Euler (0, 0, -45));
					} else if (PromptAnimationEffec02 != null) {
						PromptAnimationEffec02.SetActive(true);
					}
				}
			}
		switch (animationNub){
			case 1:
				switch(animNub){
					case 1:
					CancelInvoke("SetPromptAnimation02");
					Invoke("SetPromptAnimation02",musicInterface.GetBeatTime());
					break;
					case 2:
						PromptAnimationMesh.material.SetTexture("_MainTex", PromptHitTexture[animNub]);
						CancelInvoke("SetPromptAnimation01");
						PromptAnimationMesh.gameObject.SetActive(true);
						Invoke("SetPromptAnimation01",musicInterface.GetBeatTime()*3);
					break;
					case 3:
					case 4:
						PromptAnimationMesh.material.SetTexture("_MainTex", PromptHitTexture[animNub]);
						CancelInvoke("SetPromptAnimation01");
						PromptAnimationMesh.gameObject.SetActive(true);
						Invoke("SetPromptAnimation01",musicInterface.GetBeatTime()*4);
					break;

					case 5:
					case 6:
						CancelInvoke("SetPromptAnimation02");
						Invoke("SetPromptAnimation02",musicInterface.GetBeatTime()*2);
					break;
				}
			break;

			case 2:
				switch(animNub){
					case 7:
						CancelInvoke("SetQuickOrReadyActiveself");
						if(QuickOrReadyRender == null){
							GameObject quickOrReadyObj = Instantiate(QuickOrReady, new Vector3(-24f, 76f, 7.5f), Quaternion.identity);
							QuickOrReadyRender = quickOrReadyObj.GetComponent<SpriteRenderer>();
						}else{
							QuickOrReadyRender.gameObject.SetActive(true);
						}
						QuickOrReadyRender.sprite = Quick_Sprite;
						Invoke("SetQuickOrReadyActiveself",musicInterface.GetBeatTime()*2);
					break;
					case 8:
						CancelInvoke("SetQuickOrReadyActiveself");
						if(QuickOrReadyRender == null){
							GameObject quickOrReadyObj = Instantiate(QuickOrReady, new Vector3(-24f, 76f, 7.5f), Quaternion.identity);
							QuickOrReadyRender = quickOrReadyObj.GetComponent<SpriteRenderer>();
						}else{
							QuickOrReadyRender.gameObject.SetActive(true);
						}
						QuickOrReadyRender.sprite = Ready_Sprite;
						Invoke("SetQuickOrReadyActiveself",musicInterface.GetBeatTime()*2);
					break;
				}
			break;

		}
	}

	void SetPromptAnimation01()
	{
		PromptAnimationEffec01.SetActive(false);
	}
	void SetPromptAnimation02()
	{
		PromptAnimationEffec02.SetActive(false);
	}
	void SetQuickOrReadyActiveself()
	{
		QuickOrReadyRender.gameObject.SetActive(false);
	}
	public virtual void SetWeatherAniamtion(int state){}
	public override void PlayAudio(string audioName)
	{
		AudioSource curAs = GetCurFreeAudioSource();
		if (curAs == null)
		{
			curAs = gameObject.AddComponent<AudioSource>();
			_AudioSources.Add(curAs);
		}
		string audioSoundName = string.Empty;
		switch (audioName)
		{
			case "HitAverageSoundClip":
				curAs.clip = HitAverageSoundClip;
				audioSoundName = "hit2";
				break;
			case "HitCrushSoundClip":
				curAs.clip = HitCrushSoundClip;
				audioSoundName = "smash";
				break;
			case "HitLightSoundClip":
				curAs.clip = HitLightSoundClip;
				audioSoundName = "hit1";
				break;
			case "HitHeavySoundClip":
				curAs.clip = HitHeavySoundClip;
				audioSoundName = "hit5";
				break;
			case "beats":
				curAs.clip = beats;
				audioSoundName = "beats";
				break;
			case "miss":
				curAs.clip = miss;
				audioSoundName = "miss";
				break;
			case "hitoffectClip":
				curAs.clip = hitoffectClip;
				audioSoundName = "error";
				break;
			case "ThrowSound":
				curAs.clip = throwSound;
				audioSoundName = "singlethrowout";
				break;
			case "MoreThrowSound":
				curAs.clip = MoreThrowSound;
				audioSoundName = "multipethrows";
				break;
			case "PracticeBoingClip":
				curAs.clip = PracticeBoxingClip;
				audioSoundName = "punches";
				break;
			case "1":
				curAs.clip = DigitalHintSoundClip[0];
				audioSoundName = "one";
				break;
			case "2":
				curAs.clip = DigitalHintSoundClip[1];
				audioSoundName = "two";
				break;
			case "3":
				curAs.clip = DigitalHintSoundClip[2];
				audioSoundName = "three";
				break;
			case "4":
				curAs.clip = DigitalHintSoundClip[3];
				audioSoundName = "four";
				break;
			case "5":
			case "6":
				curAs.clip = DigitalHintSoundClip[4];
				audioSoundName = "readygo";
				break;
			case "GameOverWinClip":
				curAs.clip = GameOverWinClip;
				break;
			case "GameOverFailClip":
				curAs.clip = GameOverFailClip;
				break;
			default:
				return;
		}
		if (audioName.Equals ("GameOverWinClip") || audioName.Equals ("GameOverFailClip")) {
			curAs.Play ();
			return;
		}
		if (Application.platform == RuntimePlatform.Android) {
			playSound (audioSoundName);
		} else {
			curAs.Play ();
		}
	}


	AudioSource GetCurFreeAudioSource()
	{
		for (int i = 0; i < _AudioSources.Count; i++)
		{
			if (!_AudioSources[i].isPlaying)
			{
				return _AudioSources[i];
			}
		}
		return null;
	}

	public override void SubmitScore (int score)
	{
	}

	public override void LaunchLeardboard ()
	{
	}

	public override void LaunchSettings ()
	{
	}

	public float getCurrentPlayTime()
	{
		return musicInterface.GetCurrentPlayTime();
	}

	//给音游提供的同步每一帧的方法
	public float GetOneFrameTime()
	{
		if(m_FPS <= 0f)
		{
			return 0.02f;
		}
		return 1f/m_FPS;
	}

	//延迟调节,用于调节用户游戏体验
	public void SetTimeDelay(float TimeDelay)
	{
		musicInterface.SetDelayTime(TimeDelay);
	}

	void Update () {
		//帧率计算
		m_FrameUpdate++;
		if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
		{
			m_FPS = m_FrameUpdate/(Time.realtimeSinceStartup - m_LastUpdateShowTime);
			m_FrameUpdate = 0;
			m_LastUpdateShowTime = Time.realtimeSinceStartup;
		}


		if (noteList.Count > 0) {
			NoteControllerBase note = noteList [0];
			if (note.GOType == 5 || note.GOType == 6) {
				isLianjiState = true;
				if (getCurrentPlayTime () > note.deadlineTime + note.TapContinueTime * note.oneBeatTime) {
					if (((ContinuousSkillsContorller)note).IsMissMaxHitTime) {
						avatarController.hit2 = false;
						((ContinuousSkillsContorller)note).IsMissMaxHitTime = false;
						skillController.combo2End ();
					}
					if(!((ContinuousSkillsContorller)note).isHit)
					{
						ContinuousDownMissHitCallBack();
					}
					continuity6ComboSuccessCount = 0;
					noteList.Remove (note);
					currentLongTapNote = null;
					LongTaping = false;
					PlayAudio ("miss");
					ContinuousUpMissHitCallBack();
				}
			} else {
				isLianjiState = false;
				if (getCurrentPlayTime () > note.deadlineTime) {
					Debug.Log ("update" + note.gameObject.name);
					noteList.Remove (note);
					PlayAudio ("miss");
					OnMissSingleBall ();
				}
			}
		}
		if(CanbeBackClick && Input.GetKey (KeyCode.Escape)){
			OnPauseGameClickHandler ();
		}
	}

	public virtual void EnterResetGame(){

	}

	public void OnExied (GameObject go)
	{
		TouchEndtimer = 0;
		TouchEndtimer = musicInterface.GetCurrentPlayTime ();
		TouchingLongtimer ();
	}

	void TouchingLongtimer (){
		if(TouchEndtimer <= NonePerfectPunchTime){
			Debug.Log("ontap");
		}else{
			Debug.Log("onlongtap");
		}
	}

	public void OnPlayBtnAPressed()
	{
		//振动
		_Phoneshock ();

		if (avatarController.isSkillStart)
			return;
		if (!SettingConfig.IsBandA())
		{
			OnPlayBtnAandBPressed();
		}
		else
		{
			OnPlayBtnAOrBPressed();
		}
	}

	public void OnPlayBtnAReleased()
	{
		if (!SettingConfig.IsBandA())
		{
			OnPlayBtnAandBReleased();
		}
	}

	public void OnPlayBtnBPressed()
	{
		//振动
		_Phoneshock ();

		if (avatarController.isSkillStart)
			return;
		if (SettingConfig.IsBandA())
		{
			OnPlayBtnAandBPressed();
		}
		else
		{
			OnPlayBtnAOrBPressed();
		}
	}

	public void OnPlayBtnBReleased()
	{
		if (SettingConfig.IsBandA())
		{
			OnPlayBtnAandBReleased();
		}
	}

	public void OnPlayBtnAandBPressed()
	{
		if (noteList.Count > 0)
		{
			NoteControllerBase note = noteList[0];
			if (!IsContinuousSkillNote(note))
			{
				SingleObjectHandler(note, false);
                if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
			}
			else
			{
				float realDeviation = note.accurateBeatTime - getCurrentPlayTime();
				float absDiff = System.Math.Abs(realDeviation);

				if (absDiff <= note.minAccutateBeatTime)
				{
					currentLongTapNote = (ContinuousSkillsContorller)note;
					currentLongTapNote.isHit = true;
					currentLongTapNote.SkillIsPerfectHit = true;
					StartCoroutine(currentLongTapNote.OnHit(1, 1));//一次连击
					Debug.Log("按下操作命中完美时间区域");
					if (this as NoviceGameController) ((NoviceGameController)this).CreateSmileOnPerfectHit(currentLongTapNote.NotewavIndex, currentLongTapNote.NoteIndex);
					LongTaping = true;
					LongTapwavIndex = currentLongTapNote.NotewavIndex;
					LongTapbeatIndex = currentLongTapNote.NoteIndex / 2 + 2;
					ContinuousDownPerfectHitCallBack();
				}
				else if (absDiff <= note.minDeviationBeatTime)//minDeviationBeatTime = 0.1
				{
					currentLongTapNote = (ContinuousSkillsContorller)note;
					currentLongTapNote.isHit = true;
					   
					Debug.Log("按下操作命中合格时间区域");
					if (realDeviation > 0)
					{
						Debug.Log("击中物体但是偏前");
						StartCoroutine(currentLongTapNote.OnHit(1, 3));
					}
					else
					{
						Debug.Log("击中物体但是偏后");
						StartCoroutine(currentLongTapNote.OnHit(1, 2));
					}
					if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
					ContinuousDownPassHitCallBack();
				}
				else
				{
					if(this as NoviceGameController)((NoviceGameController)this).CreateHintSpotOnOtherHit();
					Debug.Log("按下操作无效");
				}
				((ContinuousSkillsContorller)note).IsMissMaxHitTime = true;
			}
		}
		if (null != currentLongTapNote && currentLongTapNote.isHit)
		{
			avatarController.PlayerHitSkill(true);
		}
		else
		{
			avatarController.PlayerHitSkill(false);
		}
	}

	public void OnPlayBtnAandBReleased()
	{//抬起
		LongTaping = false;
		if (null != currentLongTapNote)
		{
			TouchEndtimer = musicInterface.GetCurrentPlayTime();
			float realDeviation = currentLongTapNote.accurateBtnReleasedTime - getCurrentPlayTime();
			float absDiff = System.Math.Abs(realDeviation);

			if (absDiff <= currentLongTapNote.minAccutateBeatTime)
			{
				Debug.Log("抬起操作命中完美时间区域");
				StartCoroutine(currentLongTapNote.OnHit(currentLongTapNote.TapContinueTime, 1));
				avatarController.hit2 = true;
				if(currentLongTapNote.SkillIsPerfectHit)
				{
				ComboperfectDownAndUpCallBack();
					if (this as NoviceGameController) ((NoviceGameController)this).CreateSmileOnPerfectHit(currentLongTapNote.NotewavIndex, currentLongTapNote.NoteIndex + 4);
				}
				else
				{
					continuity6ComboSuccessCount = 0;
					if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
				}
				if (currentLongTapNote.isHit && !currentLongTapNote.SkillIsPerfectHit)
				{
					ComboqualifiedDownAndperfectUpCallBack();
				}
				ContinuousUpPerfectHitCallBack();
			}
			else if (absDiff <= currentLongTapNote.minDeviationBeatTime)
			{
				Debug.Log("抬起操作命中合格时间区域");
				continuity6ComboSuccessCount = 0;
				if (realDeviation > 0)
				{
					Debug.Log("击中物体但是偏前");
					StartCoroutine(currentLongTapNote.OnHit(currentLongTapNote.TapContinueTime, 3));
				}
				else
				{
					Debug.Log("击中物体但是偏后");
					StartCoroutine(currentLongTapNote.OnHit(currentLongTapNote.TapContinueTime, 2));
				}
				avatarController.hit2 = true;
				if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
				ContinuousUpPassHitCallBack();
			}
			else
			{
				continuity6ComboSuccessCount = 0;
				avatarController.hit2 = false;
				Debug.Log("抬起操作无效");
				PlayAudio("miss");
				if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
				ContinuousUpMissHitCallBack();
			}
			if (currentLongTapNote.IsMissMaxHitTime)
			{
				currentLongTapNote.IsMissMaxHitTime = false;
				skillController.combo2End();
			}

			noteList.Remove(currentLongTapNote);
			currentLongTapNote = null;
		}
	}

	NoteControllerBase InstantiateNoteGameObject(NoteControllerBase note, BeatData beatData, int NotewavIndex, int _noteIndex)
	{
		if (note == null)
		{
			if (beatData.BodyType == 5 || beatData.BodyType == 6)
			{
				GameObject go = new GameObject();
				go.name = "PlayerSkill";
				note = go.AddComponent<ContinuousSkillsContorller>();
			}
			else
			{
				note = Instantiate(PrefabConfig[(GameConfig.PrefabEnum)beatData.BodyType], this.transform.position, Quaternion.identity).GetComponent<NoteController>();
			}
		}
		note.NoteIndex = (_noteIndex + beatData.FlyTime) % 8;
		note.NotewavIndex = NotewavIndex;
		note.GOType = beatData.BodyType;
		note.TapContinueTime = beatData.ActionType;
		note.gameController = this;
		note.beatData = beatData;
		note.CreatTime = musicInterface.GetCurrentPlayTime();
		note.oneBeatTime = musicInterface.GetBeatTime();
		note.TotalflyingTime = beatData.FlyTime * musicInterface.GetBeatTime();
		note.accurateBeatTime = musicInterface.GetCurrentPlayTime() + note.TotalflyingTime;
		note.minAccutateBeatTime = PerfectPunchTime;
		note.minDeviationBeatTime = NonePerfectPunchTime;
		note.accurateBtnReleasedTime = note.accurateBeatTime + (beatData.ActionType * musicInterface.GetBeatTime());
		note.deadlineTime = note.accurateBeatTime + note.minDeviationBeatTime;
		noteList.Add(note);

		note.PopulateInitialValues (true);
		note.gameObject.SetActive(true);
		note.gameObject.name  = SetNoteName.ToString();
		Debug.Log("half"+note.gameObject.name );
	SetNoteName++;
		return note;
	}

	public void OnPauseGameClickHandler()
	{
		musicInterface.PausePlay();
		Go_PauseGame.SetActive(true);
		CanbeBackClick = false;
	}

	public void OnReturnGameMenuScenceClick()
	{
		SceneManager.LoadScene("GameMenu");
	}

	protected IEnumerator OnResumeGameTime(Action action)
	{
		uIController.OnResumeGame.gameObject.SetActive(true);

		int timer = 3;
		while (timer > 0)
		{
			uIController.OnResumeGametext.text = timer.ToString();
			uIController.OnResumeGametextAnimation.Play("OnResumeGameTextAnimation");
			yield return new WaitForSeconds(1f);
			uIController.OnResumeGametextAnimation.Stop();
			timer--;
		}

		if (action != null)
			action();

		uIController.OnResumeGame.gameObject.SetActive(false);
	}

	public void OnResumeGameClickHandler()
	{
		Go_PauseGame.SetActive(false);
		StartCoroutine(OnResumeGameTime( ()=>
		{
			musicInterface.Resume();
			CanbeBackClick = true;
		} ));
	}

	public void SetSystemBackClickAble(bool isClick)
	{
		CanbeBackClick = isClick;
	}

	public void CountDown3ResumeGame(Action action = null)
	{
		StartCoroutine(OnResumeGameTime( () =>
		{
			musicInterface.Resume();
			CanbeBackClick = true;
			if (action != null)
				action();
		} ));
	}

	public virtual void OnAccurateHit()
	{

	}

	bool IsContinuousSkillNote(NoteControllerBase controllerBase)
	{
		if (controllerBase.GOType == 5 || controllerBase.GOType == 6)
		{
			return true;
		}
		return false;
	}

	void OnPlayBtnAOrBPressed()
	{
		if (noteList.Count > 0)
		{
			NoteControllerBase note = noteList[0];
			if (IsContinuousSkillNote(note))
			{
				ClickContinuousSkillsHandler(note);
				avatarController.PlayerHitLeftAnimation(LeftHitAnimationSpeed);
			}
			else
			{
				SingleObjectHandler(note, true);
				if (note.beatData.BodyType == 4 || note.beatData.BodyType == 3)
				{
					avatarController.PlayerHitRightAnimation(RightHitAnimationSpeed);
				}
				else
				{
					avatarController.PlayerHitLeftAnimation(LeftHitAnimationSpeed);
				}
			}
		}
		else
		{
			PlayAudio("PracticeBoingClip");
			avatarController.PlayerHitLeftAnimation(LeftHitAnimationSpeed);
			if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
		}
	}

	void ClickContinuousSkillsHandler(NoteControllerBase note)
	{
		float realDeviation = System.Math.Abs(note.accurateBeatTime - getCurrentPlayTime());
		if (realDeviation <= note.minAccutateBeatTime)
		{
			((ContinuousSkillsContorller)note).SingleObjectHandler(0, 1);
			PlayAudio("HitAverageSoundClip");
			noteList.Remove(note);
			ContinuousDownMissHitCallBack();
			ContinuousUpMissHitCallBack();
		}
		else if (realDeviation <= note.minDeviationBeatTime)
		{
			((ContinuousSkillsContorller)note).SingleObjectHandler(0, 2);
			noteList.Remove(note);
			PlayAudio("hitoffectClip");
			ContinuousDownMissHitCallBack();
			ContinuousUpMissHitCallBack();
		}
		else
		{
		    if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
			PlayAudio("PracticeBoingClip");
			Debug.Log("连续技打空拳");
		}

	}

	void SingleObjectHandler(NoteControllerBase note, bool isClick)
	{
		float realDeviation = System.Math.Abs(note.accurateBeatTime - getCurrentPlayTime());

		if (realDeviation <= note.minAccutateBeatTime)
		{
			Debug.Log("SingleObjectHandler");

			InstanceHiteffect(note.transform.position + hitEffectoffset);

			if (!isClick || note.GOType == 1 || note.GOType == 2 || note.GOType == 7)
			{
				PlayAudio("HitAverageSoundClip");
			}
			else
			{
				PlayAudio("HitHeavySoundClip");
			}

			note.ChangeToAccuratePunch();
			if (this as NoviceGameController) ((NoviceGameController)this).CreateSmileOnPerfectHit(note.NotewavIndex, note.NoteIndex);
            PerfectHitCallBack();
            noteList.Remove(note);
        }
		else if (realDeviation <= note.minDeviationBeatTime)
		{
			noteList.Remove(note);
			note.ChangeToNoneAccuratePunch();
			if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
			PlayAudio("hitoffectClip");
			PassHitCallBack();
		}
		else
		{
			if (this as NoviceGameController) ((NoviceGameController)this).CreateHintSpotOnOtherHit();
			PlayAudio("PracticeBoingClip");
			Debug.Log("空拳");
		}
	}

	public UnityEngine.GameObject GetPrefabWithType(int _noteType)
	{
		return PrefabConfig[(GameConfig.PrefabEnum)_noteType];
	}

	public virtual void OnMusicNextWave(List<Notes> notes, List<Notes> NextNotes)
	{

	}

	public void InstanceHiteffect(Vector3 pos)
	{
		if (hitEffect == null)
		{
			hitEffect = Instantiate(HitEffectPrefab, pos, Quaternion.identity);
		}
		else
		{
			hitEffect.transform.position = pos;
			hitEffect.SetActive(true);
		}
		Invoke("CloseHiteffect", NonePerfectPunchTime);
	}
	void CloseHiteffect()
	{
		if (hitEffect != null)
		{
			hitEffect.SetActive(false);
		}
	}

	void LifeHandleint(int HitType)
	{
		//1为连击  2 为击中偏后 3 为miss
		if (HitType == 1)
		{
			if (evaluationStruct.COMBO / MaxComboHitCount > CurrentAddlifeCount)
			{
				CurrentAddlifeCount++;
				if (CurrentLife < Maxlife)
				{
					CurrentLife += 2;

					if (CurrentLife <= 0)
					{
						CurrentLife = 0;
					}
					else if(CurrentLife >= Maxlife)
					{
						CurrentLife = Maxlife;
					}
					uIController.AddLifeEffect(CurrentLife);

				}
			}

		}else if (HitType == 2)
		{
			CurrentLife -= 1;
            CurrentAddlifeCount = 0;
		}else
		{
			CurrentLife -= 2;
            CurrentAddlifeCount = 0;
		}
		if (CurrentLife >= Maxlife)
		{
			CurrentLife = Maxlife;
		}
		if(CurrentLife <= 0 ){
			CurrentLife = 0;
		}
		MyUpdatelife();
	}
	public virtual void ContinuousUpPerfectHitCallBack()
	{
		evaluationStruct.SHOWTIME_PERFECT++;
		evaluationStruct.COMBO++;
		if (evaluationStruct.COMBO >= 1)
		{
			evaluationStruct.TOTALCOMBO++;
		}
		if (NeedinstanceCombonub > 1)
		{
			MyCurrentComboNub++;
		}
		if (currentLongTapNote.SkillIsPerfectHit) {
			OnAccurateHit ();
		}
		HitUnifiedHandler(1);

		comboHitCount(evaluationStruct.COMBO);
	}
	public virtual void ContinuousUpPassHitCallBack()
	{
		evaluationStruct.SHOWTIME_BAD++;
		evaluationStruct.COMBO = -1;
        HitUnifiedHandler(2);
		missOrImperfectHitCount++;
	}
	public virtual void ContinuousUpMissHitCallBack()
	{
		evaluationStruct.MISS++;
		evaluationStruct.COMBO = -1;
        missOrImperfectHitCount++;
        HitUnifiedHandler(3);
		expressionController.SetExpression (3, 1);
	}
	public virtual void ContinuousDownPerfectHitCallBack()
	{
		if (NeedinstanceCombonub > 1)
		{
			MyCurrentComboNub++;
		}

		evaluationStruct.PERFECT += 5;
		int ComboTemp = evaluationStruct.COMBO;
		evaluationStruct.COMBO += 5;

		if (ComboTemp != -1)
		{
			ComboTemp = evaluationStruct.COMBO - ComboTemp;
		}
		else
		{
			ComboTemp = evaluationStruct.COMBO;
		}
		evaluationStruct.TOTALCOMBO += ComboTemp;
		HitUnifiedHandler(1);
	}
	public virtual void ContinuousDownPassHitCallBack()
	{
		evaluationStruct.SHOWTIME_BAD++;
		evaluationStruct.COMBO = -1 ;
		int ComboTemp = evaluationStruct.COMBO;
		//计算-1 增值之前的差值
		evaluationStruct.COMBO += 4;
		if (ComboTemp != -1)
		{
			ComboTemp = evaluationStruct.COMBO - ComboTemp;
		}
		else
		{
			ComboTemp = evaluationStruct.COMBO;
		}
		evaluationStruct.TOTALCOMBO += ComboTemp;
		missOrImperfectHitCount++;
        HitUnifiedHandler(2);

		comboHitCount(evaluationStruct.COMBO);
	}
	public virtual void ContinuousDownMissHitCallBack()
	{
		evaluationStruct.MISS+=5;
		evaluationStruct.COMBO = -1;
		missOrImperfectHitCount++;
		HitUnifiedHandler(3);
		expressionController.SetExpression (3, 1);
	}
	public void HitUnifiedHandler(int HitType)
	{

		if (evaluationStruct.MAXCOMBO < evaluationStruct.COMBO)
		{
			if (evaluationStruct.COMBO >= 1)
			{
				evaluationStruct.MAXCOMBO = evaluationStruct.COMBO;
			}
		}
		LifeHandleint(HitType);
		CurrentComboObj();
		comboHitCount(evaluationStruct.COMBO);
		UpdateScoreAndComboUI();
	}

	public virtual void PerfectHitCallBack()
	{
		if (NeedinstanceCombonub > 1)
		{
			MyCurrentComboNub++;
		}
        evaluationStruct.PERFECT++;
        evaluationStruct.COMBO++;
		if (evaluationStruct.COMBO >= 1)
		{
			evaluationStruct.TOTALCOMBO++;
		}
        HitUnifiedHandler(1);
		OnAccurateHit ();
	}

	public virtual void PassHitCallBack()
	{
		evaluationStruct.COMBO = -1;
        evaluationStruct.BAD++;
        missOrImperfectHitCount++;
        HitUnifiedHandler(2);
	}

	public virtual void OnMissSingleBall()
	{
        Debug.Log("单个小球Miss!");
        evaluationStruct.MISS++;
		evaluationStruct.COMBO = -1;
        missOrImperfectHitCount++;
        HitUnifiedHandler(3);
		expressionController.SetExpression (3, 1);
	}
	void ComboperfectDownAndUpCallBack()
	{
		continuity6ComboSuccessCount++;
		if (continuity6ComboSuccessCount >= 2)
		{
			expressionController.SetExpression (5, 2);
		}
		else
		{
			expressionController.SetExpression (1, 2);
		}
	}
	void ComboqualifiedDownAndperfectUpCallBack()
	{
		peiJueController.SetDogDuoShandAniamtion();
	}
	protected void ResetBlood()
	{
		CurrentLife = Maxlife;
		MyUpdatelife();
	}
	//更新结算面板
	public virtual void UpdateDiedEvaluate() { }
	public virtual void UpdateLevelEevaluate(int _level = 1) { }
	public virtual void UpdatePassthroughEevaluate() { }

	public virtual void UpdateMaxScore_GoneBeyondYourself(int NewScore){}

	void CurrentComboObj(){
		if (NeedinstanceCombonub > 1)
		{
			CurrentNoteObjIndex++;
			if (MyCurrentComboNub >= NeedinstanceCombonub && NeedinstanceCombonub == 3 && evaluationStruct.COMBO >= 50)
			{
				expressionController.SetExpression (4, 2);
			}
			if (CurrentNoteObjIndex >= NeedinstanceCombonub)
			{
				NeedinstanceCombonub = 0;
				CurrentNoteObjIndex = 0;
				MyCurrentComboNub = 0;
			}
		}
	}

	void MyUpdatelife()
	{
		uIController.UpdateLife(CurrentLife);
		if(CurrentLife <= 0){
			UpdateDiedEvaluate();
		}
	}

	public bool GetMusicPlaying()
	{
		return musicInterface.GetMusicPlaying ();
	}

	void SetbuttonABexchange(){
		if (!SettingConfig.IsBandA())
		{//a按钮 按下  b按钮 抬起时同一个判定
			GetComponent<ButtonManager>().SetButtonABImage(1);
		}
		else
		{
			GetComponent<ButtonManager>().SetButtonABImage(0);
		}
	}
    public virtual void SetUIActive(bool _IsActive)
    {
#if DT
        for (int i = 0; i < uIController.disappear.Length; i++)
        {
            uIController.disappear[i].SetActive(_IsActive);
        }
#endif
	}

	AndroidJavaObject m_activity;
	static int TIME_VIBRATE = 20;
	public static string SOUNDPOOLNAME = "soundpoolname";
	void setAndroidObj(){
		m_activity = new AndroidJavaObject("com.callavik.nativesoundpool.UnityAndroidPlugin");

		_requestVibratePermission ();
	}
	//振动
	[DllImport("__Internal", EntryPoint = "_IPhoneshock")]
	private static extern void _IPhoneshock();
	protected void _Phoneshock ()
	{
		if (!SettingConfig.IsVibrate())
		{
			return;
		}
		if (!_requestVibratePermission())
		{
			SettingConfig.SetVibrate(false);
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_IPhoneshock ();

		}else if(Application.platform == RuntimePlatform.Android){


			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			m_activity.CallStatic ("vibrator", currentActivity, TIME_VIBRATE);
		}else{

		}
	}


	bool _requestVibratePermission()
	{
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            bool havePermission = m_activity.CallStatic<bool>("requestVibratePermission", currentActivity);
            return havePermission;
        }
        return true;
	}

	void playSound(string soundName){
		Debug.Log ("UnityAndroidPlugin soundName= "+ soundName);

		m_activity.CallStatic<int>("playSound", SOUNDPOOLNAME, soundName);
	}
}
