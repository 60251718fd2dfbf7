/*
 * Runs the end-of-level flow of the main game on top of GameController, handling three outcomes
 * (death, level advance, full clearance) plus restart and revive requests. Each outcome handler
 * stores its result string in ResultGameOver and calls CreateEvaluateAndBG, which blocks input
 * through CanbeBackClick and starts IECreateEvaluateAndBG. That coroutine waits briefly, spawns a
 * background, waits for its animation to finish, then spawns level-picked character art and shows
 * FailurePanel. An outcome that arrives while CanbeBackClick is false is held in a coroutine that
 * polls until input is allowed again. LoadGame later reads ResultGameOver to either end the game
 * or load the next level, and initUIdata tears the result screen down.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;

public class MainGameController : GameController
{

   /// <summary>
   /// One panel serves all three outcomes: initUIdata hides it, the end of IECreateEvaluateAndBG
   /// shows it, and EnterResetGame acts only while it is active.
   /// </summary>
   public LoseUIController FailurePanel;

    [Tooltip("雨动画")]
    public GameObject YupaticlePrefab;
    /// <summary>
    /// Created on first use by SetWeatherAniamtion and destroyed at state 6; Unity's
    /// destroyed-object null check lets a later call create it again.
    /// </summary>
    private YuParticle Yupaticle;

    [Tooltip("胜利 失败背景")]
    public GameObject[] victoryBG;

    [Tooltip("失败动画 5个")]
    public GameObject[] DiedEvaluateAnimation_Prefab;

    [Tooltip("胜利动画 7 个")]
    public GameObject[] victoryAnimation_Prefab;

    [Tooltip("通关动画 1个")]
    public GameObject[] PassthroughAnimation_prefab;

    [Tooltip("印章")]
    public GameObject seal_prefab;

    [Tooltip("创建评语位置")]
    public Transform OverEvaluateposObj;


    /// <summary>
    /// Objects spawned for the current result screen; each is destroyed before a replacement is
    /// made and again in CloseFailurePanel.
    /// </summary>
    private GameObject EvaluateAnimation;
    private GameObject seal_Obj;
    private GameObject L_EvaluateBG;
    public int RebornCount=1;

    // 游戏状态标记
    private bool bShowPanel;

    /// <summary>
    /// Values that ResultGameOver takes; the switches in IECreateEvaluateAndBG and LoadGame match
    /// on them.
    /// </summary>
    protected const string FAILUREGAME = "failure";
    protected const string ADVANCEDGAME = "advanced";
    protected const string PASSALLGAME = "passAllGame";
    /// <summary>
    /// Empty until the first outcome, so the initUIdata call in Start re-enables input. initUIdata
    /// never clears it, so the last outcome keeps steering LoadGame and later initUIdata calls.
    /// </summary>
    private string ResultGameOver = string.Empty;

    /// <summary>
    /// Number of waves Reborn steps back from the music's target wave.
    /// </summary>
    private int retreatWave = 1;

    private void Start()
    {
        FirebaseAnalytics.SetCurrentScreen("Game", "MainGameController");
        SetSceneceName();

        initUIdata();
    }

    #region PublicFunction


    /// <summary>
    /// Returns to level 1 and drops every stored per-level evaluation. CanbeBackClick is set false
    /// after initUIdata, which may have set it true, so input stays blocked while
    /// LoadNextLevelCoroutine runs. Clearing bShowPanel lets the next death show its panel.
    /// </summary>
    public void ResetGame()  //重新开始游戏
    {

        // The counter is incremented before it is logged, so the event carries the new count.
        FirebaseAnalytics.LogEvent("Restart", new Parameter("RestartCount", (++FirebaseAnalyticsCount.GetInstance().Analytics_Restart_Count).ToString()));

        Level = 1;
        RebornCount = 1;
        evaluationStructs.Clear();
        initUIdata();

        uIController.UpdateLevel(Level);
        CanbeBackClick = false;
        StartCoroutine(LoadNextLevelCoroutine());

        bShowPanel = false;
    }

    public void Reborn() //复活
    {
        FirebaseAnalytics.LogEvent("Reborn");
        initUIdata();

        // Worked example with retreatWave 1: target wave 5 at half-beat 9 resumes at wave 4,
        // half-beat 7. Target wave 2 gives 2 − 1 = 1, which hits the lower bound and restarts at
        // wave 1, half-beat 0.
        RebornWaveIndex = musicInterface.GetTargetWaveIndex();
        RebornHalfBeatIndex = musicInterface.GetTargetHalfBeatIndex();


        if (RebornHalfBeatIndex >= 7)
        {
            RebornHalfBeatIndex = 7;
        }

        if (RebornWaveIndex - retreatWave <= 1)
        {
            RebornWaveIndex = 1;
            RebornHalfBeatIndex = 0;
        }
        else
        {
            RebornWaveIndex = RebornWaveIndex - retreatWave;
        }

        CanbeBackClick = false;
        // Input stays blocked until the resume coroutine runs this callback, which rewinds the
        // music, resumes it, and only then re-enables CanbeBackClick.
        StartCoroutine(OnResumeGameTime(() =>
        {
            musicInterface.BackForSeconds();
            musicInterface.Resume();

            CanbeBackClick = true;

        }));


        bShowPanel = false;
    }


    #endregion



    #region 初始化数据

    private void SetSceneceName()
    {
        SceneceName = "ScoreBoard";
    }


    public override void InitConfig()
    {
        config = new LevelConfig();
        config.InitConfig();
    }

    #endregion

    #region 本关游戏结果
    //本关失败
    public override void UpdateDiedEvaluate()
    {
        // bShowPanel lets death be handled once until ResetGame or Reborn clears it, even if it is
        // reported repeatedly.
        if (!bShowPanel)
        {
            bShowPanel = true;

            if (CanbeBackClick)
            {
                DiedEvaluate();
            }
            else
            {
                StartCoroutine(IEUpdateDiedEvaluate());
            }
            
        }
    }

    /// <summary>
    /// Polls every NonePerfectPunchTime seconds. ResetGame, Reborn, CreateEvaluateAndBG and
    /// LoadGame all set CanbeBackClick false, so a death reported in those windows is shown only
    /// once input is re-enabled.
    /// </summary>
    IEnumerator IEUpdateDiedEvaluate()
    {
        while (!CanbeBackClick)
        {
            yield return new WaitForSeconds(NonePerfectPunchTime);
        }

        DiedEvaluate();
    }

    private void DiedEvaluate()
    {
        FirebaseAnalytics.LogEvent("Dead", //评论统计
           new Parameter("songName", config.GetLevelDataWithLevel(Level).SmName),
           new Parameter("PlayTime", musicInterface.GetCurrentPlayTime()));

        ResultGameOver = FAILUREGAME;
        // Of the three outcomes, only death stops the game before building its result screen.
        StopGame();
        // Keeps one evaluation per level; dying again on the same level overwrites the earlier
        // one.
        if (!evaluationStructs.ContainsKey(Level))
        {
            evaluationStructs.Add(Level, evaluationStruct);
        }
        else
        {
            evaluationStructs[Level] = evaluationStruct;
        }


        CreateEvaluateAndBG(ResultGameOver, true);
        FailurePanel.ShowDiedEvaluateData(Level, GetTotalScore(), evaluationStruct.MAXCOMBO);



        // State 6 removes the rain effect before the result screen appears.
        SetWeatherAniamtion(6);
        SetUIActive(false);  //关闭ui

        SaveData();

    }

    #endregion


    #region 本关升级
    /// <summary>
    /// Uses the same wait-until-input-allowed pattern as death, but with no bShowPanel guard, so
    /// every call is handled.
    /// </summary>
    public override void UpdateLevelEevaluate(int _level = 1)
    {
        if (CanbeBackClick)
        {
            LevelEevaluate(_level);
        }
        else
        {
            StartCoroutine(IEUpdateLevelEevaluate(_level));
        }

    }

    IEnumerator IEUpdateLevelEevaluate(int _level = 1)
    {
        while (!CanbeBackClick)
        {
            yield return new WaitForSeconds(NonePerfectPunchTime);
        }

        LevelEevaluate(_level);
    }


    private void LevelEevaluate(int _level = 1)
    {

        // Analytics and panel data both read the current Level field, not the _level argument.
        FirebaseAnalytics.LogEvent("Upgrade", //通过统计
            new Parameter("UpgradedSong", config.GetLevelDataWithLevel(Level).SmName));

        ResultGameOver = ADVANCEDGAME;
        CreateEvaluateAndBG(ResultGameOver, true);

        FailurePanel.ShowLevelEvaluateData(Level, GetTotalScore(), evaluationStruct.MAXCOMBO);

        SetWeatherAniamtion(6);
        SetUIActive(false);  //关闭ui
        SaveData();
    }

    #endregion



    #region 通关
    public override void UpdatePassthroughEevaluate()
    {
        if (CanbeBackClick)
        {
            PassthroughEevaluate();
        }
        else
        {
            StartCoroutine(IEUpdatePassthroughEevaluate());
        }
    }

    IEnumerator IEUpdatePassthroughEevaluate()
    {
        while (!CanbeBackClick)
        {
            yield return new WaitForSeconds(NonePerfectPunchTime);
        }

        PassthroughEevaluate();
    }

    private void PassthroughEevaluate()
    {

        FirebaseAnalytics.LogEvent("StageClear");

        ResultGameOver = PASSALLGAME;
        CreateEvaluateAndBG(ResultGameOver, true);

        FailurePanel.ShowPassthroughEevaluate(Level, GetTotalScore(), evaluationStruct.MAXCOMBO);


        SetWeatherAniamtion(6);
        SetUIActive(false);  //关闭ui

        SaveData();
    }

    public void LoadSingleAsset(string _AssetPath, System.Action _loadComplete)
    {
        musicInterface.LoadSingleAsset(_AssetPath, _loadComplete);
    }
    #endregion

    #region 游戏后状态切换


    /// <summary>
    /// Every shown caller passes true; false would only remove result objects. Input is blocked
    /// here and stays blocked until initUIdata or the Reborn callback re-enables it. The delay is
    /// 1.5 s while isLianjiState is set and 1.0 s otherwise.
    /// </summary>
    private void CreateEvaluateAndBG(string _resultGame, bool _IsActive)
    {
        if (!_IsActive)
        {
            CloseFailurePanel();
        }
        else
        {
            
                if (isLianjiState)
                {
                    CanbeBackClick = false;
                    StartCoroutine(IECreateEvaluateAndBG(_resultGame, _IsActive, 1.5f));
                }
                else
                {
                    CanbeBackClick = false;
                    StartCoroutine(IECreateEvaluateAndBG(_resultGame, _IsActive, 1.0f));
                }
            
            
        }


    }


    private IEnumerator IECreateEvaluateAndBG(string _resultGame, bool _IsActive, float _waitingtime)
    {
        yield return new WaitForSeconds(_waitingtime);


        // Removes objects from an earlier result so repeated outcomes do not stack on screen.
        if (L_EvaluateBG != null)
        {
            Destroy(L_EvaluateBG);
        }


        if (EvaluateAnimation != null)
        {
            Destroy(EvaluateAnimation);
        }




        #region 评语动画 印章
        if (_resultGame.Equals(FAILUREGAME))
        {
            L_EvaluateBG= Instantiate(victoryBG[1], Vector3.zero, Quaternion.identity);
        }
        else
        {
            L_EvaluateBG=  Instantiate(victoryBG[0], Vector3.zero, Quaternion.identity);
        }

        L_EvaluateBG.transform.SetParent(OverEvaluateposObj);

        // Waits until layer 0 of the background's Animator reaches 99% of its current state, so
        // the background prefabs need an Animator component.
        yield return new WaitUntil(() => { return L_EvaluateBG.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f; });

        switch (_resultGame)
        {
            case FAILUREGAME:

                //立绘
                Vector3 pos = new Vector3(30, 10, 0);
                // Failure art by level: level 1 or below uses index 0, level 2 uses index 1 placed
                // lower at y 7, level 3 uses index 2, and level 4 and above share index 3.
                if (Level <= 1)
                {
                    EvaluateAnimation = Instantiate(DiedEvaluateAnimation_Prefab[0], pos, Quaternion.identity);
                }
                else if (Level == 2)
                {
                    pos = new Vector3(30, 7, 0);
                    EvaluateAnimation = Instantiate(DiedEvaluateAnimation_Prefab[1], pos, Quaternion.identity);
                }
                else if (Level == 3)
                {
                    EvaluateAnimation = Instantiate(DiedEvaluateAnimation_Prefab[2], pos, Quaternion.identity);
                }
                else
                {
                    EvaluateAnimation = Instantiate(DiedEvaluateAnimation_Prefab[3], pos, Quaternion.identity);
                }



                PlayAudio("GameOverFailClip");

                break;

            case ADVANCEDGAME:

                //立绘
                Vector3 pos2 = new Vector3(30, 15, 0);
                // Advance art: levels 1 to 6 map to indices 0 to 5 and level 7 and above share
                // index 6, so the array needs at least seven entries.
                if (Level <= 1)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[0], pos2, Quaternion.identity);
                }
                else if (Level == 2)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[1], pos2, Quaternion.identity);
                }
                else if (Level == 3)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[2], pos2, Quaternion.identity);
                }
                else if (Level == 4)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[3], pos2, Quaternion.identity);
                }
                else if (Level == 5)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[4], pos2, Quaternion.identity);
                }
                else if (Level == 6)
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[5], pos2, Quaternion.identity);
                }
                else
                {
                    EvaluateAnimation = Instantiate(victoryAnimation_Prefab[6], pos2, Quaternion.identity);
                }



                PlayAudio("GameOverWinClip");

                break;

            case PASSALLGAME:
                //立绘
                Vector3 pos3 = new Vector3(15, 0, 0);
                EvaluateAnimation = Instantiate(PassthroughAnimation_prefab[0], pos3, Quaternion.identity);

                PlayAudio("GameOverWinClip");
                break;



        }
        #endregion

        // The panel is shown and animated only after the character art exists. SetParent keeps the
        // art's world position under OverEvaluateposObj.
        FailurePanel.gameObject.SetActive(true);
        FailurePanel.GetComponent<Animation>().Play();

        EvaluateAnimation.transform.SetParent(OverEvaluateposObj);

    }




    #endregion



    #region 界面控制，调整 失败界面控制


    /// <summary>
    /// Result screens hide every object in uIController.closeUIObj; initUIdata shows them again.
    /// </summary>
    public override void SetUIActive(bool _IsActive)
    {
        for (int i = 0; i < uIController.closeUIObj.Length; i++)
        {
            uIController.closeUIObj[i].SetActive(_IsActive);
        }
    }

    #region 响应手柄响应事件 
    #region 手柄响应事件  重新开始本关
    /// <summary>
    /// A gamepad restart only works while the result panel is visible.
    /// </summary>
    public override void EnterResetGame()
    {
        if (FailurePanel.gameObject.activeSelf)
        {
            FailurePanel.ClickResetButton();
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Each Destroy call is guarded, so calling this with nothing spawned does nothing.
    /// </summary>
    public void CloseFailurePanel()
    {

        if (L_EvaluateBG != null)
        {
            Destroy(L_EvaluateBG);
        }

        if (EvaluateAnimation != null)
        {
            Destroy(EvaluateAnimation);
        }

        if (seal_Obj != null)
        {
            Destroy(seal_Obj);
        }


    }

    /// <summary>
    /// Restores health, removes result objects, shows the game UI and hides the panel; Start,
    /// ResetGame, Reborn and LoadGame all call it.
    /// </summary>
    private void initUIdata()
    {
        ResetBlood();
        CloseFailurePanel();

        // After a level advance, CanbeBackClick is left unchanged so input stays blocked while the
        // next level loads; every other result re-enables it.
        if (!ResultGameOver.Equals(ADVANCEDGAME))
        {
            CanbeBackClick = true;
        }


        SetUIActive(true);

        FailurePanel.gameObject.SetActive(false);
    }


    /// <summary>
    /// Called to leave the result screen. Failure and full clearance end the game through GameEnd;
    /// an advance loads the next level with input blocked, and initUIdata then keeps it blocked.
    /// Any other ResultGameOver value only closes the result objects.
    /// </summary>
    public void LoadGame()
    {
        SceneceName = "GameMenu";
        CloseFailurePanel();
        switch (ResultGameOver)
        {

            case FAILUREGAME:
                StartCoroutine(GameEnd());
                break;
            case ADVANCEDGAME:
                CanbeBackClick = false;
                StartCoroutine(LoadNextLevelCoroutine());
                initUIdata();
                break;
            case PASSALLGAME:
                StartCoroutine(GameEnd());
                break;


        }
    }

    #endregion


    #region 天气 状态：1.晴天 2.小雨 3.中雨 4.大雨 5.旋律起伏大时 拖尾光效 6.无特效

    /// <summary>
    /// Accepts states 1 to 6 and ignores 0 and anything above 6. State 6 destroys the rain
    /// instance; states 1 to 5 create it if needed and forward the state.
    /// </summary>
    public override void SetWeatherAniamtion(int state)
    {
        if (state == 0 || state > 6)
        {
            return;
        }
        if (state == 6)
        {
            if (Yupaticle != null)
            {
                Destroy(Yupaticle.gameObject);
            }

            return;
        }

        if (Yupaticle == null)
        {
            Yupaticle = Instantiate(YupaticlePrefab).GetComponent<YuParticle>();
        }

        Yupaticle.SetYuParticlelevel(state);

    }

    #endregion


}
