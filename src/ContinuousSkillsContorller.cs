/*
 * Spawns a fixed run of six notes for a continuous skill and resolves hits on them in order.
 * Update spawns at most one note per frame, once song time reaches the next spawn time. It then
 * checks whether every spawned note has gone inactive; if so, ResetData returns this controller to
 * the pool and rewinds its counters. CreatNote shares Int_CurCreatNoteCount with SetNoteAttackPos,
 * which must run before the count is incremented so it picks the right position. OnHit is a
 * coroutine that walks List_NoteControllers by index and hands each note to SingleObjectHandler,
 * so it relies on the list order matching spawn order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ContinuousSkillsContorller : NoteControllerBase
{
    /// <summary>
    /// Beat index last passed to OnHit; only OnHit writes it.
    /// </summary>
    private int m_CurHitBeat;
    public int CurHitBeat
    {
        get { return m_CurHitBeat; }
    }
    
    //记录每次创建的物体列表
    private List<NoteController> List_NoteControllers = new List<NoteController>();
    //记录每个物体类型列表（1为篮球，3为石头，4为月牙）
    List<int> List_GoType = new List<int>() { 1, 1, 3, 1,1, 4 };
    
   
    /// <summary>
    /// 1-based index of the next note to spawn; values above Int_TotalNoteCount stop spawning, and
    /// ResetData sets it back to 1.
    /// </summary>
    private int Int_CurCreatNoteCount = 1;
    private int Int_TotalNoteCount = 6;
    public bool IsMissMaxHitTime = false;
    private void Awake()
    {
        
    }

    // Use this for initialization
    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        CreatNote();
        TestingToRemove();
    }

    private float m_CurTime = 0;
    private float offsetTime;
    /// <summary>
    /// Runs every frame but acts only once at least one note exists; if every note in the list is
    /// inactive, the whole skill resets and goes back to the pool.
    /// </summary>
    private void TestingToRemove()
    {
        if (List_NoteControllers.Count>0)
        {
            bool isShow = true;
            for (int i = 0; i < List_NoteControllers.Count; i++)
            {
                if (List_NoteControllers[i].gameObject.activeSelf)
                {
                    isShow = false;
                }
            }

            if (isShow)
            {
                ResetData();
            }
        }
        
        
    }

    /// <summary>
    /// Every field that CreatNote advances is zeroed here, so a pooled instance starts its next run
    /// by spawning the first note as soon as play time reaches zero or more.
    /// </summary>
    void ResetData()
    {
        PoolMgr.Instance().ReturnNoteToPool(this);
        this.gameObject.SetActive(false);
        List_NoteControllers.Clear();
        Int_CurCreatNoteCount = 1;
        offsetTime = 0;
        NextSongTime = 0;
        TotalOffsetTime = 0;
        SkillIsPerfectHit = false;
        isHit = false;
    }

    /// <summary>
    /// Notes that are still active are torn down through their own Destroyself before the reset;
    /// inactive ones are skipped.
    /// </summary>
    public override void Destroyself()
    {
        for (int i = 0; i < List_NoteControllers.Count; i++)
        {
            if (List_NoteControllers[i].gameObject.activeSelf)
            {
                List_NoteControllers[i].Destroyself();
            }
        }
        ResetData();
    }

    private float NextSongTime = 0;
    private float TotalOffsetTime = 0;
 
    void CreatNote()
    {
        // At most one note spawns per frame, so if several spawn times have already passed, the
        // backlog is caught up over successive frames.
        if (Int_CurCreatNoteCount <= Int_TotalNoteCount&&gameController.getCurrentPlayTime() >= NextSongTime)
        {
            
            // The 1-based count is shifted by one to index List_GoType, so the sixth note uses the
            // last entry.
            int goType = List_GoType[Int_CurCreatNoteCount - 1];
            NoteController noteController = PoolMgr.Instance().GetNoteFromPool(goType) as NoteController ;
            if (noteController == null)
            {
                // A pool miss instantiates the prefab for this type at the game controller's
                // position; a pooled note is only reactivated.
                noteController = Instantiate(gameController.GetPrefabWithType(goType), gameController.transform.position, Quaternion.identity).GetComponent<NoteController>();
            }
            else
            {
                noteController.gameObject.SetActive(true);
            }
            noteController.gameObject.name = Int_CurCreatNoteCount.ToString();

            SortingGroup sortingGroup=noteController.GetComponent<SortingGroup>();
            if (sortingGroup==null)
            {
                sortingGroup=noteController.gameObject.AddComponent<SortingGroup>();
            }
            // Sorting order equals the spawn index, so later notes draw above earlier ones.
            sortingGroup.sortingOrder = Int_CurCreatNoteCount;
            SetNoteAttackPos(noteController);
            noteController.GOType = goType;
            noteController.gameController = gameController;
            noteController.beatData = beatData;
            noteController.oneBeatTime = oneBeatTime;
            noteController.TotalflyingTime = beatData.FlyTime * oneBeatTime;
            // Each note's target time is the skill's own target plus the spacing accumulated so
            // far, so the first note has no offset.
            noteController.accurateBeatTime = accurateBeatTime + TotalOffsetTime;
            noteController.minAccutateBeatTime = GameController.PerfectPunchTime;
            noteController.minDeviationBeatTime = GameController.NonePerfectPunchTime;
            // Release time extends the target by ActionType beats; the deadline is the target plus
            // the non-perfect window.
            noteController.accurateBtnReleasedTime = noteController.accurateBeatTime + beatData.ActionType * oneBeatTime;
            noteController.deadlineTime = noteController.accurateBeatTime + noteController.minDeviationBeatTime;
            List_NoteControllers.Add(noteController);
            noteController.PopulateInitialValues(false);
            Int_CurCreatNoteCount++;
            

            
            // Spacing uses the already incremented count: it is a third of a beat after notes 1
            // and 2 and half a beat from note 3 onward. With a 0.6 s beat the targets fall at 0,
            // 0.2, 0.4, 0.7, 1.0 and 1.3 s past the first.
            offsetTime =Int_CurCreatNoteCount<4?oneBeatTime / 3:oneBeatTime/2;
            TotalOffsetTime += offsetTime;
            // The next spawn is measured from CreatTime rather than from the current time, so
            // frame timing does not make the spacing drift.
            NextSongTime = CreatTime + TotalOffsetTime;

        }
    }

    /// <summary>
    /// Positions are chosen by the 1-based spawn index before it is incremented. The default punch
    /// position is used only for an index outside 1 to 6.
    /// </summary>
    private void SetNoteAttackPos(NoteController noteController)
    {
        float posX=DefaultPunchPosX;
        float posY = DefaultPunchPosY;
        // Z always keeps the default; only X and Y vary per note.
        float posZ = DefaultPunchPosZ;

        switch (Int_CurCreatNoteCount)
        {
            case 1:
                posX = -16;
                posY = 50;
                break;
            case 2:
                posX = -5;
                posY = 55;
                break;
            case 3:
                posX = -10;
                posY = 35;
                break;
            case 4:
                posX = 5;
                posY = 5;
                break;
            case 5:
                posX = -5;
                posY = 25;
                break;
            case 6:
                posX = -20;
                posY = 60;
                break;
        }

        noteController.PunchPosX = posX;
        noteController.PunchPosY = posY;
        noteController.PunchPosZ = posZ;

    }

    /// <summary>
    /// _index is a 0-based list index and must be below the spawned count, since the list indexer
    /// throws otherwise. HitType 1 counts as a good hit; any other value gives the inaccurate
    /// punch.
    /// </summary>
    public void SingleObjectHandler(int _index,int HitType)
    {
        NoteController note=List_NoteControllers[_index];
        if (HitType==1)
        {
            gameController.InstanceHiteffect(note.transform.position + gameController.hitEffectoffset);
            // Only the sixth note, and only when it is of type 4, is shattered: a particle is
            // spawned and the note goes straight back to the pool instead of taking the punch
            // change.
            if (_index==5&&note.GOType==4)
            {
                GameObject.Instantiate(gameController.ParticleStool, note.transform.position, Quaternion.identity);
               
                PoolMgr.Instance().ReturnNoteToPool(note);
                note.gameObject.SetActive(false);
                gameController.PlayAudio("HitCrushSoundClip");
            }
            else
            {
                note.ChangeAccuratePunchNotOffset();
                gameController.PlayAudio("HitAverageSoundClip");
            }
            
        }
        else
        {
            note.ChangeToNoneAccuratePunch();
            gameController.PlayAudio("hitoffectClip");
                
        }
    }

    public IEnumerator OnHit(int _BeatIndex, int _type)
    {

        m_CurHitBeat = _BeatIndex;
        int _StartIndex;
        int _EndIndex;
        float _waitForSeconds;
        // Beat 1 covers notes 0 to 4; any other beat value covers only note 5, with no initial
        // wait.
        if (_BeatIndex==1)
        {
            _StartIndex = 0;
            _EndIndex = 5;
            _waitForSeconds = oneBeatTime / 3;
        }
        else
        {
            _StartIndex = 5;
            _EndIndex = 6;
            _waitForSeconds = 0f;
        }
        float _DelayTime = 0;
        while (_StartIndex < _EndIndex)
        {

            // If the target note has not been spawned yet, the coroutine waits one short step and
            // then stops, leaving the remaining notes unhandled.
            if (_StartIndex+1 > List_NoteControllers.Count)
            {
              
                _DelayTime += 0.02f;
                yield return new WaitForSeconds(0.02f);
                break;
            }

            
            // Notes 1 to 4 are always treated as good hits; only the first and last notes use the
            // caller's hit type.
            if (_StartIndex > 0 &&_StartIndex < 5)
            {
                SingleObjectHandler(_StartIndex,1);
            }
            else
            {
                SingleObjectHandler(_StartIndex, _type);
            }
                // The wait after notes 0, 1 and 2 stays a third of a beat; after notes 3 and 4 it
                // becomes half a beat.
                if (_StartIndex>=3&&_StartIndex<5)
                {
                    _waitForSeconds=oneBeatTime/2;
                }
            // Accumulated delay is subtracted from the wait, which is clamped so it never goes
            // negative.
            _waitForSeconds = _waitForSeconds - _DelayTime <= 0 ? 0 : _waitForSeconds - _DelayTime;
            _StartIndex++;
            yield return new WaitForSeconds(_waitForSeconds);

        }
    }
}
