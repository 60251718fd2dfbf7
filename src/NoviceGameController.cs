/*
 * Runs the practice levels on top of GameController. Each level loops its music until the player
 * completes TotalLoopCount clean sets, then pauses and hands over to NoviceEvaluateController,
 * which calls back into LoadNextLevelData or StartOneNovice. Each wave's notes are parsed into
 * beatDatas and turned into sprite choices for the eight ImageEffect markers, whose pulse follows
 * every second half beat. Set progress comes from two paths: IEShowCountsText counts cells half a
 * beat after each note, and OnPerfecthit counts a set when an accurate hit lands on the last cell
 * with no misses. The choice between the delayed and normal level configs depends on the
 * tutorial's PlayerPrefs state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class NoviceGameController : GameController {

	public Text countstext;
	private int cellCounts;
    public ImageEffect imageEffect;
    float WaveTime;
    public Image HintInformation;
    public Button Skipbutton;
    public RectTransform rectTransformparrent;
    public RectTransform Firstchide;
    public RectTransform Thefifthchide;
    public Sprite LaughFacesprite;
    public Sprite CryFacesprite;
    public Sprite NormalFacesprite;
    float WaveWidth = 560;
    float InitXPosition = 40;
    /// <summary>
    /// Number of the current wave, -1 before the first. OnMusicNextWave increments it, and the hint
    /// placement uses it to find where the current wave starts.
    /// </summary>
    float m_Index = -1;
    int loopCount = 0;
    int TotalLoopCount;
    public NoviceEvaluateController noviceEvaluateController;
    int CurImageIndex = 0;
    /// <summary>
    /// While true, OnMusicEnd restarts the music so the current level repeats.
    /// </summary>
    bool mAutoLoopOn = true;
    /// <summary>
    /// Holds one entry per even-indexed note, appended across waves; the look-back helpers read its
    /// newest entries.
    /// </summary>
    List<BeatData> beatDatas = new List<BeatData>();
    // Use this for initialization
    void Start () {
        mAutoLoopOn = true;
        SceneceName = "MainGame";
        Skipbutton.onClick.AddListener(SkipNoviceMode);
        FirebaseAnalytics.SetCurrentScreen("Novice", "NoviceGameController");
        // Players who already passed skip the dialog: play is paused and then resumed through the
        // countdown instead.
        if (PlayerPrefs.GetString("isPassNoviceEvaluate2").Equals("true") && !PlayerPrefs.GetString("isAgainNovice").Equals("true")) {
            musicInterface.PausePlay();
            SetSystemBackClickAble(false);
            CountDown3ResumeGame(null);
        }
    }

    /// <summary>
    /// A set counts only when the full UnitCellCount cells of a unit are done with no miss or
    /// imperfect hit; reaching TotalLoopCount advances the level and stops looping.
    /// </summary>
    void OnPerfecthit() {
		if(cellCounts == config.GetLevelDataWithLevel(Level).UnitCellCount) {
			if(missOrImperfectHitCount == 0) {
			loopCount++;
            countstext.text = (TotalLoopCount - loopCount) + " more sets";
            if (loopCount >= TotalLoopCount)
				{
					Level++;
					// Turning looping off keeps OnMusicEnd from restarting the level while the
					// guide is shown.
					mAutoLoopOn = false;
					musicInterface.PausePlay();
                    SetSystemBackClickAble(false);
                    StartCoroutine(IEToNextLevel());
				}
        }
		}
	}

    IEnumerator IEToNextLevel()
    {
        yield return new WaitForSeconds(1f);
        noviceEvaluateController.ShowNextLevelGuide();
        imageEffect.setspritenormal();
        countstext.text = "";
    }

    public void LoadNextLevelData()
    {
        if (Level <= config.GetLevelCount())
        {
            loopCount = config.GetLevelDataWithLevel(Level).UnitCount;
            musicInterface.StopPlay();
            CanbeBackClick = false;
        
            mAutoLoopOn = true;
            StartCoroutine(LoadNextLevelCoroutine());
            // The wave and marker counters restart, so the new level's first wave maps to markers
            // 0 to 3 again.
            m_Index = -1;
            RefreshLevelText();
            loopCount = 0;
            //add 一个重置节拍标识的地方
            CurImageIndex = 0;
            //清除剩余的元素
            ClearNoteList();
        }
        else
        {
            // Past the last level, Level is clamped to the last one and the practice mode ends.
            Level = config.GetLevelCount();
            musicInterface.StopPlay();
            EndNoviceMode();
            //清除剩余的元素
            ClearNoteList();
            return;
        }
    }
   
    public override void OnMusicEnd (int optFlag)
    {
        // Resetting the wave number before any restart keeps the hint placement aligned with the
        // first wave.
        m_Index = -1;
        if (mAutoLoopOn)
        {
            StartGame();
        }
    }

    public override void OnAccurateHit()
    {
        OnPerfecthit();
    }

    void SkipNoviceMode() {
        // The skip counter is incremented before it is logged, so each event carries the running
        // total.
        FirebaseAnalytics.LogEvent("Skip", new Parameter[] { new Parameter("SkipCount", (++FirebaseAnalyticsCount.GetInstance().Analytics_Skip_Count).ToString()) });
        EndNoviceMode();
    }

    void EndNoviceMode() {
        // Slides the dialog panel out before GameEnd runs.
        noviceEvaluateController.EvaluateAnimation.Play(noviceEvaluateController.EvaluateMoveAniamtionbackward);
        StartCoroutine(GameEnd());
    }

    public override void OnHalfBeat(int wavIndex,int beatIndex,int value)
    {
        base.OnHalfBeat(wavIndex, beatIndex, value);
        // Only even half beats pulse a marker, so the eight markers cycle once every sixteen half
        // beats.
        if (beatIndex % 2 == 0)
        {
            imageEffect.EnlargeEffectFunc(CurImageIndex);
            noviceEvaluateController.ControllerLighting();
            CurImageIndex++;
            CurImageIndex = CurImageIndex % 8;
            if (Islongtaping(wavIndex, beatIndex))
            {
                CreateSmileOnPerfectHit(wavIndex, LongTapbeatIndex);
            }     
        }       
    }

    bool Islongtaping(int wavIndex,int beatIndex)
    {
        // beatIndex is halved before comparing, so half beat 6 matches LongTapbeatIndex 3; a
        // LongTapbeatIndex of 0 never matches.
        return (LongTaping && LongTapbeatIndex != 0&&LongTapwavIndex == wavIndex &&LongTapbeatIndex == beatIndex/2);
    }

    public override void OnMusicNextWave(List<Notes> notes, List<Notes> NextNotes)
    {

        if (notes != null)
        {
            for (int i = 0; i < notes.Count; i++)
            {
                // Only even-indexed notes get a marker, with note i on marker i / 2. With eight
                // notes that fills markers 0 to 3, and the next wave's notes fill markers 4 to 7.
                if (i % 2 == 0)
                {
                    beatDatas.Add(AnalysisBeatValue(int.Parse(notes[i].NotesValue)));
                    // When one of the three entries before the new one is a hit note, the distance
                    // to the nearest such entry (2, 3 or 4) is passed as the state and selects the
                    // sprite whose RPGBeatNote value equals it. Otherwise the marker shows
                    // APressed only if GetCurBeatIsHit finds an earlier entry whose FlyTime equals
                    // its distance.
                    if ((GetbeatDatasOffset(beatDatas) == 2 || GetbeatDatasOffset(beatDatas) == 3 || GetbeatDatasOffset(beatDatas) == 4))
                    {
                        imageEffect.SetNoviceColor(i / 2, true, GetbeatDatasOffset(beatDatas), GetbeatDatasOffset(beatDatas));
                    }
                    else
                    {
                        imageEffect.SetNoviceColor(i / 2, GetCurBeatIsHit(beatDatas.Count-1), -1, (int)RPGBeatNote.APressed);
                    }
                }
            }
        }

        if (NextNotes != null)
        {
            for (int i = 0; i < NextNotes.Count; i++)
            {
                if (i % 2 == 0)
                {
                    beatDatas.Add(AnalysisBeatValue(int.Parse(NextNotes[i].NotesValue)));
                    if ((GetbeatDatasOffset(beatDatas) == 2 || GetbeatDatasOffset(beatDatas) == 3 ||GetbeatDatasOffset(beatDatas)==4))
                    {
                        imageEffect.SetNoviceColor(i / 2 + 4, true,GetbeatDatasOffset(beatDatas), GetbeatDatasOffset(beatDatas));
                    }
                    else
                    {
                        imageEffect.SetNoviceColor(i / 2 + 4, GetCurBeatIsHit(beatDatas.Count-1), -1, (int)RPGBeatNote.APressed);
                    }
                }
            }
        }
        m_Index++;
    }

    bool GetCurBeatIsHit(int _Index) {
        // Looks back one to nine entries; the entry i steps back counts when it has a body and its
        // FlyTime equals i. From index 10, an entry at 7 with FlyTime 3 returns true; index 0
        // returns false at once.
        for(int i = 1; i <= 9 && _Index > 0; i++) {
            _Index--;
            if(beatDatas[_Index].BodyType > 0) {
                if(beatDatas[_Index].FlyTime == i) {
                    return true;
                }
            }
        }
        return false;
    }

    int GetbeatDatasOffset(List<BeatData> beatData) {
        // Checks the entries 2, 3 and 4 back from the end, nearest first, and returns that
        // distance for the first hit note, or -1 if none is found. A list too short for a given
        // distance skips that check.
        if(beatData.Count >= 2) {
            if(beatData[beatData.Count - 2].BodyType == (int)RPGBeatNote.hitNote) {
                return 2;
            }
        }
        if (beatData.Count >= 3)
        {
            if (beatData[beatData.Count - 3].BodyType == (int)RPGBeatNote.hitNote)
            {
                return 3;
            }
        }
        if (beatData.Count >= 4)
        {
            if (beatData[beatData.Count - 4].BodyType == (int)RPGBeatNote.hitNote)
            {
                return 4;
            }
        }
        return -1;
    }

    public void CreateSmileOnPerfectHit(int NotewavIndex,int index)
    {
        // index / 2 plus one gives the marker, so index 4 uses marker 3. Odd waves take the top
        // row's height and even waves the bottom row's.
        int smileIndex = index / 2;
        smileIndex++;
        Debug.Log(smileIndex + "smileIndex");
        {
            Image Smile = Instantiate(HintInformation);
            Smile.rectTransform.SetParent(rectTransformparrent);
            Smile.rectTransform.localScale = new Vector3(1, 1, 1);
            Smile.sprite = LaughFacesprite;
            Vector3 pos = Firstchide.anchoredPosition3D;

            if (NotewavIndex % 2 != 0)
                pos = new Vector3(imageEffect.MyAniamtion[smileIndex].GetComponent<RectTransform>().anchoredPosition3D.x, Firstchide.anchoredPosition3D.y, Firstchide.anchoredPosition3D.z);
            else
                pos = new Vector3(imageEffect.MyAniamtion[smileIndex].GetComponent<RectTransform>().anchoredPosition3D.x, Thefifthchide.anchoredPosition3D.y, Thefifthchide.anchoredPosition3D.z);

            Smile.rectTransform.anchoredPosition3D = pos;
        }
    }
    public void CreateHintSpotOnOtherHit()
    {
        if (GetMusicPlaying())
        {
            // A wave spans eight beats. With a 0.5 s beat, WaveTime is 4; at m_Index 2 and curTime
            // 9, timeToNext is 1 and rate is 0.25, so X = 0.25 / 0.5 × 560 + 40 = 320 on the top
            // row. A rate of 0.75 gives the same X on the bottom row.
            WaveTime = musicInterface.GetBeatTime() * 8;

            float curTime = getCurrentPlayTime() + musicInterface.GetMusicOffset();
            float timeToNext = curTime - m_Index * WaveTime;
            float rate = timeToNext / WaveTime;
            Image Gantanhao = Instantiate(HintInformation);
            Gantanhao.rectTransform.SetParent(rectTransformparrent);
            Gantanhao.rectTransform.localScale = new Vector3(1, 1, 1);
            Gantanhao.sprite = CryFacesprite;
            Vector3 pos = Firstchide.anchoredPosition3D;
            float Xpos;
            // The first half of the wave, up to 0.4375, goes on the top row; the rest is shifted
            // by 0.5 and placed on the bottom row, both starting at InitXPosition.
            if (rate <= 0.4375f)
            {
                Xpos = rate / 0.5f * WaveWidth + InitXPosition;
                pos = new Vector3(Xpos, Firstchide.anchoredPosition3D.y, Firstchide.anchoredPosition3D.z);
            }
            else
            {
                Xpos = (rate - 0.5f) / 0.5f * WaveWidth + InitXPosition;
                pos = new Vector3(Xpos, Thefifthchide.anchoredPosition3D.y, Thefifthchide.anchoredPosition3D.z);
            }

            Gantanhao.rectTransform.anchoredPosition3D = pos;

            Debug.Log("curtime    " + curTime + "_postion    " + Xpos + "_rate    " + rate + "index     " + m_Index + "_offsetTime    " + timeToNext + "WaveTime    " + WaveTime);
        }
    }

    #region config
    public override void InitConfig()
    {        
        //新手引导如果有数据，并且引导没有过关的时候，需要读取引导的配置文件
        if (!PlayerPrefs.GetString("isPassNoviceEvaluate2").Equals("true") || noviceEvaluateController.isAgainPlayer)
        {
            //没有通关的时候读取带延迟的配置文件
            config = new DelayNoviceLevelConfig();
            config.InitConfig();
        }
        else
        {
            config = new NoviceLevelConfig();
            config.InitConfig();
        }
        // The set target comes from the level that is current when the config is loaded.
        TotalLoopCount = config.GetLevelDataWithLevel(Level).UnitCount;
    }
    #endregion

    #region
    public override void UpdateNoiceCount(BeatData beatData)
    {
        StartCoroutine(IEShowCountsText(beatData));
    }
    IEnumerator IEShowCountsText(BeatData beatData)
    {
        yield return new WaitForSeconds(musicInterface.GetBeatTime() / 2);
        // Notes with a body count as cells. Once the count passes UnitCellCount it wraps to 1 and
        // the miss count clears, which starts a new set; with UnitCellCount 4, the fifth such note
        // sets the count back to 1.
        if (beatData.BodyType != 0)
        {
            cellCounts++;
            if(cellCounts > config.GetLevelDataWithLevel(Level).UnitCellCount)
            {
                missOrImperfectHitCount = 0;
                cellCounts = 1;
            }
        }
        // Shows the number of sets still needed, or nothing once none remain.
        if ((TotalLoopCount - loopCount) != 0)
            countstext.text = (TotalLoopCount - loopCount) + " more sets";
        else
            countstext.text = string.Empty;
    }
    #endregion
    public IMusicInterface getMusicInterface()
    {
        return musicInterface;
    }
    public void StartOneNovice()
    {
        // Saves the chosen latency and restores the countdown that was turned off for the latency
        // panel. It then advances the level the same way a finished set goal does.
        PlayerPrefs.SetFloat("TimeDelay", TimeDelay);
        SetCountDown3ShowAble( true);
        Level++;
        mAutoLoopOn = false;
        musicInterface.PausePlay();
        SetSystemBackClickAble(false);
        StartCoroutine(IEToNextLevel());
    }
    public void SetCountDown3ShowAble(bool _isShowCountDown3){
        isShowCountDown3 = _isShowCountDown3;
    }
}
