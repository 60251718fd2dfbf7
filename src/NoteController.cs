/*
 * Flies one pooled note along a ballistic arc from a fixed throw point to a punch point, then
 * launches it away again once it is hit. PopulateInitialValues solves launch speeds so the note
 * reaches the punch point after exactly TotalflyingTime under gravity and a constant wind. The hit
 * methods switch FlyState to an accurate or inaccurate outgoing arc that starts where the note was
 * struck. Each frame, Update advances flight time from the music clock, smoothing stalls and
 * jumps, and CheckIfDestroy returns the note to PoolMgr once it falls low or passes far to the
 * right.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class NoteController : NoteControllerBase
{
    public Transform RealBody; //球形，需要旋转
    public Transform Shadow; // 阴影


    private Vector3 ThrowPosition; //起飞位置
    //FlyState: 0 idle, 1 throwed.  2 punched.  3 punched not accurately.

    private float GravityY = DEFAULT_GRAVITY;
    /// <summary>
    /// Only a starting value; PopulateInitialValues replaces GravityY with one derived from
    /// TotalflyingTime.
    /// </summary>
    private const float DEFAULT_GRAVITY = 900f;
    private const float WindVelocityX = 60f; //风速，要抵抗风速使音符保持直线飞行
    private const float WindVelocityZ = -50f;
    private const float RotateSpeed = 400f;
    private const float RotateSpeedAfterPunch = 1200f;


    /// <summary>
    /// Outgoing launch speeds after a hit; a zero Z speed keeps the note at the z it was hit at.
    /// </summary>
    private const float accuratePunchSpeedX = 380f;
    private const float accuratePunchSpeedY = 115f;
    private const float accuratePunchSpeedZ = 0f;
    private const float noneAccuratePunchSpeedX = 80f;
    private const float noneAccuratePunchSpeedY = 60f;
    private const float noneAccuratePunchSpeedZ = 0f;

    /// <summary>
    /// Where the note should meet the racket. PopulateInitialValues resets it to the defaults
    /// unless the caller keeps its own values, and Destroyself resets it again before pooling.
    /// </summary>
    public float PunchPosX = DefaultPunchPosX;
    public float PunchPosY = DefaultPunchPosY;
    public float PunchPosZ = DefaultPunchPosZ;

    //初速度 垂直方向+水平方向
    private float XInitSpeed;
    private float YInitSpeed; //要被抛得高些
    private float ZInitSpeed; //Z轴方向的初速度， 这样击中音符的时候z轴就和球拍的z坐标相等了



    private float throwFlyTime;
    private float punchFlytime; //击中使用
    private float lastMusicTime = 0;
    private int FlyState = 0;


    private Vector3 RealHitPosition; //实际飞行击中位置，用于偏差太多的时候，原地下落
    /// <summary>
    /// TotalDeltaTime is time the note has run ahead of the music clock, OffsetTime is music time
    /// held back by the per-frame cap, and _maxframe is that cap in seconds; UpdateNotePosition
    /// trades between them.
    /// </summary>
    private float TotalDeltaTime = 0;
    private float OffsetTime = 0;
    private float _maxframe =0.02f;

    #region 生命周期

    private void Awake()
    {
        gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        SortingGroup sg = GetComponent<SortingGroup>();
        if (sg == null)
        {
            sg = gameObject.AddComponent<SortingGroup>();
        }

        // Read once at creation from the controller's noteList count, so notes created after the
        // list has grown draw above earlier ones.
        sg.sortingOrder = gameController.noteList.Count;



        //默认的飞行启动点
        ThrowPosition = new Vector3(ThrowPosX, ThrowPosY, ThrowPosZ);
    }



    #endregion

    #region 飞行

    public override void PopulateInitialValues(bool defaultPunchPosition = true)
    {
        // Gravity scales with 1/T², so the arc has the same height for any flight time. With throw
        // and punch points level, the apex is g·T²/8 = 99.999/8 ≈ 12.5 units above the throw
        // point.
        GravityY = 99.999f / TotalflyingTime / TotalflyingTime;
        transform.position = ThrowPosition;
        Shadow.gameObject.SetActive(true);


        if (defaultPunchPosition)
        {
            PunchPosX = DefaultPunchPosX;
            PunchPosY = DefaultPunchPosY;
            PunchPosZ = DefaultPunchPosZ;
        }



        // Each axis solves p(T) = p0 + v·T + a·T²/2 for v. For x and z the acceleration is the
        // wind, giving v = (delta − a·T²/2)/T. For y it is −GravityY, giving v = g·time2HighSpot,
        // where time2HighSpot is when vertical speed reaches zero.
        float deltaX = PunchPosX - ThrowPosX;
        float deltaZ = PunchPosZ - ThrowPosZ;
        float time2HighSpot = TotalflyingTime / 2f - (ThrowPosY - PunchPosY) / (GravityY * TotalflyingTime); //最大值点之前的时间
        XInitSpeed = (deltaX - WindVelocityX * TotalflyingTime * TotalflyingTime / 2f) / TotalflyingTime;
        YInitSpeed = time2HighSpot * GravityY;
        ZInitSpeed = (deltaZ - WindVelocityZ * TotalflyingTime * TotalflyingTime / 2f) / TotalflyingTime;

        // Flight time counts from the music time at launch.
        lastMusicTime = gameController.getCurrentPlayTime();
        throwFlyTime = 0;
        FlyState = 1;
    }
    #endregion

    #region 击中后的行为

    public override void ChangeToAccuratePunch()
    {
        // A positive difference means the hit came before the beat; within half of
        // minAccutateBeatTime either way it is logged as on time. Only the log message differs,
        // and the outgoing arc is the same.
        float differenceTime = accurateBeatTime - gameController.getCurrentPlayTime();
        if (differenceTime > minAccutateBeatTime / 2)
        {
            Debug.Log("准确击中 偏前");
        }
        else if (differenceTime < -minAccutateBeatTime / 2)
        {
            Debug.Log("准确击中偏后");
        }
        else
        {
            Debug.Log("准确击中");
        }
        punchFlytime = 0;
        // The outgoing arc starts from where the note is now, not from the punch point.
        RealHitPosition = transform.position;
        FlyState = 2;

    }
    public override void ChangeAccuratePunchNotOffset()
    {
        Debug.Log("准确击中");
        punchFlytime = 0;
        RealHitPosition = transform.position;
        FlyState = 2;

    }
    //不准确的击中，应该本地计算位置。
    public override void ChangeToNoneAccuratePunch()
    {
        // Any positive difference counts as early; zero or negative counts as late.
        float differenceTime = accurateBeatTime - gameController.getCurrentPlayTime();
        if (differenceTime > 0)
        {
            Debug.Log("不准确偏前");
        }
        else
        {
            Debug.Log("不准确偏后");
        }

        punchFlytime = 0;
        RealHitPosition = transform.position;
        FlyState = 3;

    }



    #endregion

    #region 更新位置
    void Update()
    {
        UpdateNotePosition();
        CheckIfDestroy();
    }

    void UpdateNotePosition()
    {
        float realFrameTime = gameController.GetOneFrameTime();
        float currentPlayTime = gameController.getCurrentPlayTime();

        // Flight time follows the music clock rather than Time.deltaTime, so notes stay in step
        // with the audio.
        float framedtime = currentPlayTime - lastMusicTime;

        if (framedtime <= 0) //取帧差，如果不为正数，用单帧时间代替，差值记入TotalDeltaTime
        {
            // Banked OffsetTime pays for this frame first, and whatever it cannot cover becomes
            // TotalDeltaTime. Example at 60 fps: a stalled clock creates 0.0167 s of lead. If the
            // next delta is 0.0333, the branch below subtracts the lead and advances 0.0167, so
            // the two frames together match the music's 0.0333.
            framedtime = realFrameTime;
            OffsetTime -= framedtime;
            
            if(OffsetTime <0)
            {
                TotalDeltaTime += System.Math.Abs(OffsetTime);
                OffsetTime = 0;
            }
        }
        else if(TotalDeltaTime > 0)
        {
            // This branch runs only while a lead exists; otherwise a positive music delta is used
            // unchanged and uncapped. The lead is paid back, and a remainder of at least 0.02 s is
            // capped with the excess banked in OffsetTime for later frames.
            framedtime -= TotalDeltaTime;
            TotalDeltaTime = 0;

            if (framedtime >= _maxframe)
            {
                OffsetTime += framedtime - _maxframe;
                framedtime = _maxframe;
            }
            else if (framedtime <= 0.01f)
            {
                // For a remainder of 0.01 s or less, including negative, the note still advances a
                // whole real frame. The shortfall comes from OffsetTime if it is large enough;
                // otherwise the bank is emptied and any gap left is added back to TotalDeltaTime.
                float residual = realFrameTime - framedtime;
                if(OffsetTime >= residual)
                {
                    framedtime = realFrameTime;
                    OffsetTime -= residual;
                }
                else
                {
                    float tempTime = OffsetTime + framedtime;
                    if(tempTime < realFrameTime)
                    {                        
                        TotalDeltaTime += realFrameTime - tempTime;                       
                    }
                    framedtime = realFrameTime;
                    OffsetTime = 0;
                }
            }
        }


        lastMusicTime = currentPlayTime;
        // When music is not playing, frame time replaces the music-based step, although the
        // bookkeeping above has already run.
        if (!gameController.GetMusicPlaying())
        {
            framedtime = Time.deltaTime;
        }

        if (FlyState == 0)
        {
            throwFlyTime = 0;
            punchFlytime = 0;
        }
        else if (FlyState == 1) //投掷
        {
            throwFlyTime += framedtime;
            // These are the motion equations solved in PopulateInitialValues, so at throwFlyTime =
            // TotalflyingTime the note sits at the punch point. Spin uses real frame time, so
            // rotation does not follow the music.
            float posX = ThrowPosition.x + XInitSpeed * throwFlyTime + WindVelocityX * throwFlyTime * throwFlyTime / 2f;
            float posY = ThrowPosition.y + YInitSpeed * throwFlyTime - GravityY * throwFlyTime * throwFlyTime / 2f;
            float posZ = ThrowPosition.z + ZInitSpeed * throwFlyTime + WindVelocityZ * throwFlyTime * throwFlyTime / 2f;
            transform.position = new Vector3(posX, posY, posZ);
            Shadow.position = new Vector3(transform.position.x, 0, transform.position.z);
            RealBody.Rotate(0, 0, RotateSpeed * Time.deltaTime);

        }
        else if (FlyState == 2) //打击后
        {
            punchFlytime += framedtime;
            // Post-hit arcs subtract the wind term on x and keep z fixed because the Z speed is
            // zero.
            float posX = RealHitPosition.x + accuratePunchSpeedX * punchFlytime - WindVelocityX * punchFlytime * punchFlytime / 2f;
            float posY = RealHitPosition.y + accuratePunchSpeedY * punchFlytime - GravityY * punchFlytime * punchFlytime / 2f;
            float posZ = RealHitPosition.z + accuratePunchSpeedZ * Time.deltaTime;
            transform.position = new Vector3(posX, posY, posZ);
            Shadow.position = new Vector3(transform.position.x, 0, transform.position.z);
            RealBody.Rotate(0, 0, RotateSpeedAfterPunch * Time.deltaTime);
        }
        else if (FlyState == 3) //不准击打后
        {
            punchFlytime += framedtime;
            // Same arc as the accurate case but with slower launch speeds (80 and 60 instead of
            // 380 and 115), so a poor hit drops close to where it was struck.
            float posX = RealHitPosition.x + noneAccuratePunchSpeedX * punchFlytime - WindVelocityX * punchFlytime * punchFlytime / 2f;
            float posY = RealHitPosition.y + noneAccuratePunchSpeedY * punchFlytime - GravityY * punchFlytime * punchFlytime / 2f;
            float posZ = RealHitPosition.z + noneAccuratePunchSpeedZ * Time.deltaTime;
            transform.position = new Vector3(posX, posY, posZ);
            Shadow.position = new Vector3(transform.position.x, 0, transform.position.z);
            RealBody.Rotate(0, 0, RotateSpeedAfterPunch * Time.deltaTime);
        }

    }
    #endregion

    #region 回到对象池
    void CheckIfDestroy()
    {
        // A note in flight is recycled two beats after it falls to y 5 or below, so it stays
        // visible on the ground, or at once when its x passes 130.
        if (FlyState != 0)
        {
            float bottomBorder = 5f;

            if (transform.position.y <= bottomBorder)
            {
                FlyState = 0;
                // Moves the shadow back under the ball now that the note is resting.
                Shadow.localPosition = new Vector3(0, -0.4f, 0);
                Invoke("Destroyself", oneBeatTime * 2);

            }

            if (transform.position.x > 130)
            {
                FlyState = 0;
                Invoke("Destroyself", 0);
            }

        }


    }
    /// <summary>
    /// Resets the punch target and the lead and bank timers to their defaults so a reused note does
    /// not inherit them.
    /// </summary>
    public override void Destroyself()
    {
        PunchPosX = DefaultPunchPosX;
        PunchPosY = DefaultPunchPosY;
        PunchPosZ = DefaultPunchPosZ;

        PoolMgr.Instance().ReturnNoteToPool(this);
        Shadow.gameObject.SetActive(false);


        gameObject.SetActive(false);

        TotalDeltaTime = 0;
        OffsetTime = 0;
    }


    #endregion

    #region 外观表现
    /// <summary>
    /// Picks a highlight colour from the timing error: red within minAccutateBeatTime, green within
    /// minDeviationBeatTime whether early or late, otherwise white. Using .material gives the
    /// renderer its own material instance.
    /// </summary>
    void UpdateNotePromptColor()
    {
        float clickError = accurateBeatTime - gameController.getCurrentPlayTime();
        float aclickError = System.Math.Abs(clickError);

        if (aclickError <= minAccutateBeatTime)
        {
            transform.Find("Ball").GetComponent<MeshRenderer>().material.SetColor("_Illum", Color.red);

        }
        else if (aclickError <= minDeviationBeatTime)
        {
            if (clickError > 0)
            {

                transform.Find("Ball").GetComponent<MeshRenderer>().material.SetColor("_Illum", Color.green);
            }
            else
            {

                transform.Find("Ball").GetComponent<MeshRenderer>().material.SetColor("_Illum", Color.green);
            }

        }
        else
        {
            transform.Find("Ball").GetComponent<MeshRenderer>().material.SetColor("_Illum", Color.white);
        }
    }
    #endregion
}
