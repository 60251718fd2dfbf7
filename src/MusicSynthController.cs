/*
 * Turns the song clock from MapController into beat events for the active scene's listener. Awake
 * finds MapController by tag and keeps this object across scene loads. InitController must run
 * before StartPlay, because StartPlay calls gameController.OnMusicStart. StartPlay starts the
 * audio and resets the bar and half-beat counters. Update then compares the current play time with
 * the bar start plus the next half-beat offset, and calls HalfBeat, which reads note values from
 * the stage's bars and sends OnBeat, OnHalfBeat and OnMusicNextWave. When the last bar is reached
 * and the audio has stopped, OnMusicEnd is sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



public class MusicSynthController : MonoBehaviour,IMusicInterface
{
    private MapController mapController = null;
    private NoteData thisStage;
    /// <summary>
    /// StartPlay sets this to 1, so Update begins at bars[1]; only BackForSeconds can set it to 0.
    /// </summary>
    private int MusicWaveIndex;//节拍器当前循环次数
    /// <summary>
    /// Position within the current bar's notes list; each entry is one half-beat.
    /// </summary>
    private int HalfBeatIndex;
    private bool Boo_IsPlaying = true;

    public IMusicBeatsListener gameController;
    List<Notes> List_CurWave = null;//当前小节集合拍点集合
    float Fl_WavePastBtTime = 0;
    /// <summary>
    /// Offset of the next half-beat from the bar start SongPlayTime, equal to HalfBeatIndex times
    /// half a beat.
    /// </summary>
    private double Fl_NextHalfBeatTime;
    bool IsPlayLastWav = false;
    /// <summary>
    /// With four beats a bar and a half-beat per note entry, a full bar is eight entries.
    /// </summary>
    private double WaveHaveBeatCount = 4;//每小节拍数

    private float  fl_PlayOneBeatTime;//每拍时长
    double SongStartTime;//歌曲开始时间
    double SongPlayTime;//当前歌曲播放时长
    double OneWaveSongTime;//播放时长
    /// <summary>
    /// BackForSeconds rewinds by this many bars.
    /// </summary>
    int BackForWave = 3;//后退几小节
    /// <summary>
    /// Subtracted from the play time in GetCurrentPlayTime, so a positive value makes beats fire
    /// later.
    /// </summary>
    float TimeDelay = 0;

    private void Awake()
    {
        //跨场景不销毁
        DontDestroyOnLoad(this);
        GameObject go = GameObject.FindWithTag("MapController");
        if (go != null)
        {
            mapController = go.GetComponent<MapController>();
            if (mapController == null)
            {
                Debug.LogError("Cannot find 'MapController' script");
                return;
            }
        }
        else
        {
            Debug.LogError("Cannot find 'MapController' script");
        }
    }

    public void InitController()
    {
        GameObject go = GameObject.FindWithTag("GameController");
        if (null != go)
        {
            // The active scene name chooses which controller component acts as the listener. An
            // unknown scene leaves gameController unchanged.
            switch (SceneManager.GetActiveScene().name) {
                case "MainGame":
                    gameController = go.GetComponent<MainGameController>();
                    break;
                case "Game_Novice":
                    gameController = go.GetComponent<NoviceGameController>();
                    break;
                case "GameMenu":
                    gameController = go.GetComponent<MenuController>();
                    break;
                default:
                    Debug.LogError("不能得到当前活跃场景");
                    break;
            }
            
        }
        else
        {
            Debug.LogError("Cannot find 'GameController' script");
        }
    }
    //开始播放
    public void StartPlay(LevelData levelData)
    {
        mapController.playSampleAudio(levelData.SongName, levelData.SmName);
        mapController.SetVolume(levelData.Volume);
        MusicWaveIndex = 1;
        HalfBeatIndex = 0;

        SongPlayTime = 0;//当前节拍器粗略运行时间
        Fl_NextHalfBeatTime = 0;
        Fl_WavePastBtTime = mapController.getCurrentOffset();

        IsPlayLastWav = false;
        thisStage = mapController.getCurrentStage();

        gameController.OnMusicStart();
        Debug.Log("Game Start");
        // Bar length is 4 beats, e.g. a 0.5 s beat gives 2.0 s per bar; Update adds this to
        // SongPlayTime at each bar change.
        OneWaveSongTime = WaveHaveBeatCount * GetBeatTime();

    }
    void Update()
    {
        // This fires when the song clock passes the bar start (SongPlayTime) plus the next
        // half-beat's offset (Fl_NextHalfBeatTime). Only one half-beat is handled per frame, so a
        // long frame delays later half-beats rather than skipping them.
        if ((GetCurrentPlayTime() > 0) && (GetCurrentPlayTime() >= SongPlayTime + Fl_NextHalfBeatTime))
        {
            //播放中
            if (null != thisStage.bars && MusicWaveIndex < thisStage.bars.Count)
            {
                //当小节结束重置循环
                if (HalfBeatIndex >= thisStage.bars[MusicWaveIndex].Count)
                {
                    // A bar ends once every note entry in it has been played.
                    MusicWaveIndex++;

                    HalfBeatIndex = 0;
                    SongPlayTime = SongPlayTime + OneWaveSongTime;

                    //最后一节
                    if (MusicWaveIndex >= thisStage.bars.Count-1)
                    {
                        IsPlayLastWav = true;//播放最后一小节
                    }

                    if (MusicWaveIndex >= thisStage.bars.Count)
                    {
                        Debug.Log($"MusicWaveIndex >= thisStage.bars.Count{MusicWaveIndex}     {thisStage.bars.Count}");
                        // Once the index passes the last bar, the outer condition stays false and
                        // no further half-beats fire.
                        return;
                    }
                    else
                    {
                        Debug.Log($"MusicWaveIndex < thisStage.bars.Count{MusicWaveIndex}     {thisStage.bars.Count}");
                    }
                }




                List_CurWave = thisStage.bars[MusicWaveIndex];
                // An empty bar is skipped to the next one without adding OneWaveSongTime to
                // SongPlayTime.
                if (null != List_CurWave && List_CurWave.Count <= 0)
                {
                    MusicWaveIndex++;
                    if (MusicWaveIndex >= thisStage.bars.Count)
                    {
                        return;
                    }
                    List_CurWave = thisStage.bars[MusicWaveIndex];
                }



                HalfBeat();
                HalfBeatIndex++;
                // GetOneBeatTime is read again here, so a tempo change takes effect from the next
                // half-beat. For example, with a 0.5 s beat and HalfBeatIndex now 3, the next
                // half-beat fires 0.75 s after the bar start.
                Fl_NextHalfBeatTime = mapController.GetOneBeatTime()/2.0f* HalfBeatIndex; 
            }
        }
        // The end is reported only after the last bar is flagged and the audio has actually
        // stopped. The flag is cleared in MusicPlayEnd, so the report fires once.
        if (IsPlayLastWav && !mapController.GetMusicPlaying())
        {
            MusicPlayEnd();
        }
    }
    void HalfBeat()
    {
        //当前小节，第几个半拍，当前波动
        int curWaveValue = int.Parse(List_CurWave[HalfBeatIndex].NotesValue);

        // The beat value is read at list index curBeatIndex, not at twice it: half-beat 5 gives
        // beat 2 and reads entry 2.
        int curBeatIndex = HalfBeatIndex / 2;
        int nBeatWaveValue = int.Parse(List_CurWave[curBeatIndex].NotesValue);

        // The beat after beat 3 is beat 0 of the next bar, read from that bar; past the chart's
        // end, or from an empty bar, its value is 0.
        int curNewBeatIndex = (curBeatIndex + 1) <= 3 ? (curBeatIndex + 1) : 0;

        //是否需要取出下一小节的值
        int nNewBeatWaveValue;
        if (curBeatIndex + 1 <= 3)
        {
            nNewBeatWaveValue = int.Parse(List_CurWave[curNewBeatIndex].NotesValue);
        }
        else
        {
            int curWaveIndex = MusicWaveIndex + 1;
            List<Notes> nextWaveData = curWaveIndex < thisStage.bars.Count ? thisStage.bars[curWaveIndex] : null;
            if (nextWaveData != null && nextWaveData.Count > 0)
            {

                // curNewBeatIndex is 0 on this path, so this reads the next bar's first entry.
                nNewBeatWaveValue = int.Parse(nextWaveData[curNewBeatIndex].NotesValue);

            }
            else
            {
                nNewBeatWaveValue = 0;
            }
        }



        // OnBeat fires only on even half-beats, i.e. once per whole beat.
        if ((HalfBeatIndex % 2 == 0) && gameController != null)
        {
            gameController.OnBeat(MusicWaveIndex, curBeatIndex, nBeatWaveValue, curNewBeatIndex, nNewBeatWaveValue);
        }
        if (gameController != null)
        {
            gameController.OnHalfBeat(MusicWaveIndex, HalfBeatIndex, curWaveValue);

            // At the very first half-beat, the listener gets the current bar and the one after it.
            if (MusicWaveIndex == 1 && HalfBeatIndex == 0)
            {
                gameController.OnMusicNextWave(thisStage.bars[MusicWaveIndex], MusicWaveIndex + 1 < thisStage.bars.Count ? thisStage.bars[MusicWaveIndex + 1] : null);
            }
            // On even bars at half-beat 7, the last of eight, the listener gets the next two bars.
            // For example, bar 2 sends bars 3 and 4, which then play while bar 4 sends bars 5 and
            // 6. A missing bar is passed as null.
            if (MusicWaveIndex % 2 == 0 && HalfBeatIndex == 7)
            {
                int nextWaveMark = MusicWaveIndex + 1;
                int nextNextWaveMark = MusicWaveIndex + 2;
                List<Notes> nextBeatList = null;
                List<Notes> nextNextBeatList = null;
                if (nextWaveMark < thisStage.bars.Count)
                {
                    nextBeatList = thisStage.bars[nextWaveMark];
                }
                if (nextNextWaveMark < thisStage.bars.Count)
                {
                    nextNextBeatList = thisStage.bars[nextNextWaveMark];
                }
                gameController.OnMusicNextWave(nextBeatList, nextNextBeatList);
            }
        }
    }

    //播放结束
    void MusicPlayEnd()
    {
        Boo_IsPlaying = false;
        IsPlayLastWav = false;
        gameController.OnMusicEnd(0);
        Debug.Log("MusicPlayEnd");
    }



    public void AddBeatsListener(IMusicBeatsListener listener)
    {
        
    }

    public void RemoveBeatsListener(IMusicBeatsListener listener)
    {
        
    }
    public void SetBgmSMFile(string smPath)
    {
       
    }

    void InitAtt()
    {
        MusicWaveIndex = 0;
    }

    public void PausePlay()
    {
        mapController.PausePlay();
        Boo_IsPlaying = false;
        Debug.Log("PausePlay");
    }
    public void Resume()
    {
        mapController.ResumePlay();
        Boo_IsPlaying = true;
        Debug.Log("Resume");
    }
    public void StopPlay()
    {
        mapController.MusicStop();
        Boo_IsPlaying = false;
        Debug.Log("StopPlay");
    }



    public string GetMusicName()
    {
        return mapController.GetMusicName();
    }

    //一拍多长时间
    public float GetBeatTime()
    {
        return mapController.GetOneBeatTime();
    }
    //当局已播放时间
    public float GetCurrentPlayTime()
    {
        // The song timer plus the stage offset minus the delay: a timer of 10.0, offset 0.2 and
        // delay 0.1 give 10.1.
        return mapController.getSongTimer()+ GetMusicOffset()- TimeDelay;
        

    }


    //倒退
    public void BackForSeconds()
    {
        // Rewind distance is three bars, e.g. 6.0 s when a bar is 2.0 s.
        float toTime = (float)(BackForWave * OneWaveSongTime);
        // If the audio is within that distance of the start, it restarts from 0 and both counters
        // reset.
        if ((mapController._nowPlaying.time - toTime) <= 0)
        {
            mapController._nowPlaying.time = 0;
            MusicWaveIndex = 0;
            HalfBeatIndex = 0;
        }
        else
        {
            mapController._nowPlaying.time = mapController._nowPlaying.time - toTime;
            // Otherwise the bar index drops by three while HalfBeatIndex is kept.
            MusicWaveIndex = MusicWaveIndex - BackForWave;
        }
        // The bar start time moves back by the same amount, clamped at 0.
        SongPlayTime = (SongPlayTime - toTime) > 0 ? (SongPlayTime - toTime) : 0;
        // The offset is rebuilt from the kept half-beat index, so the next half-beat matches the
        // rewound clock.
        Fl_NextHalfBeatTime = HalfBeatIndex * (GetBeatTime()) / 2;
       

    }

    public void SetCurrentSpeed(float speed)
    {
        mapController.SetMusicPitch(speed);
    }


    public bool GetMusicPlaying()
    {
        return mapController.GetMusicPlaying();
    }

    public float GetMusicOffset()
    {
        return mapController.getCurrentOffset();
    }
    public MapController GetMapcontroller()
    {
        return mapController;
    }

    public int GetTargetWaveIndex()
    {
        return MusicWaveIndex;
    }
    public int GetTargetHalfBeatIndex()
    {
        return HalfBeatIndex;
    }

    public void LoadSingleAsset(string _AssetPath, System.Action _LoadComplete)
    {
        mapController.LoadSingleAsset(_AssetPath, _LoadComplete);
    }

    public void SetDelayTime(float _time)
    {
        // Read on every GetCurrentPlayTime call, so a change applies from the next frame.
        TimeDelay = _time;
    }
}
