/*
 * Runs the main menu. It plays the level-1 menu music on a loop, restarts two animations on every
 * beat, fades in from black, and starts Play Games sign-in if the user is not signed in. A tap on
 * the spawned title object starts the game: the screen fades to black, the music stops and the
 * Game_Novice scene loads. Buttons open the leaderboard, settings and comment panels. Escape
 * releases the Android sound pool and quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;
public class MenuController : MonoBehaviour,IMusicBeatsListener {
    private const string SceneName = "Game_Novice";
    public Animator anim;

    public GameObject kaichangwenzifprefab;
    Animator TextAnimator;
    public Image black;
    public GameObject LeaderBoard;
    public GameObject Setting;
    public GameObject Comment;
    IMusicInterface musicInterface;
    public Animator Idleani;
    private LevelData levelData;
    private GoogleMobileAdsScript googleMobileAdsScript;
    private bool isBeginGame = false;
    // Use this for initialization

    private void Awake()
    {
        // The spawned prefab is the tap target. A PointerClick entry is added to the EventTrigger
        // on the prefab or one of its children, so GetComponentInChildren must find one.
        var g = Instantiate(kaichangwenzifprefab, new Vector3(-1f, -2.7f, 0), Quaternion.identity);
        TextAnimator = g.GetComponent<Animator>();
        var eventtrigger = g.GetComponentInChildren<UnityEngine.EventSystems.EventTrigger>();
        var ent = new UnityEngine.EventSystems.EventTrigger.Entry();
        ent.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
        ent.callback.AddListener(BeginGame);
        eventtrigger.triggers.Add(ent);

        GetGoogleMobileAdsScript();
    }
    void Start ()
    {
        FirebaseAnalytics.SetCurrentScreen("MainMenu", "MenuController");
        // Needs an object tagged MusicSynthController that carries that component; otherwise
        // FindWithTag returns null and GetComponent throws.
        musicInterface = GameObject.FindWithTag("MusicSynthController").GetComponent<MusicSynthController>();
        musicInterface.InitController();
        MenuLevelConfig config = new MenuLevelConfig();
        config.InitConfig();
        levelData = config.GetLevelDataWithLevel(1);
        musicInterface.StartPlay(levelData);
        // Makes the overlay fully opaque. CloseBlackAnim waits for its alpha to drop below 0.01
        // and then hides the fade object.
        black.color = new Color(black.color.r, black.color.g, black.color.b, 1);
        StartCoroutine(CloseBlackAnim());
        if (!GameSocialManager.Authenticated())
        {
            belvolor.LogSystem.LogManager.OnLog("开始登陆",true);
            // Init must come before Authenticating so that sign-in goes through Play Games; the
            // callback does nothing.
            GameSocialManager.Init();
            GameSocialManager.Authenticating(ShowLeaderBoard);
        }
    }

    void GetGoogleMobileAdsScript()
    {
        googleMobileAdsScript = GameObject.FindWithTag("GoogleMobileAdsScript").GetComponent<GoogleMobileAdsScript>();
        // Requests a rewarded video only when none has loaded yet.
        var isload = googleMobileAdsScript.RewardAdIsLoaded();
        if (!isload)
        {
            googleMobileAdsScript.RequestRewardBasedVideo();
        }
    }	
    void Update()
    {
        // Escape is the Android back key, handled on the frame it goes down. Application.Quit
        // takes effect only later, so the log write after it still runs.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            releaseAndroidRes();
            Application.Quit();            
            belvolor.LogSystem.LogManager.WriteLogToFile();
        }
    }
    void releaseAndroidRes() {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject unitySoundPool = new AndroidJavaObject("com.callavik.nativesoundpool.UnityAndroidPlugin");
            unitySoundPool.CallStatic("releaseSoundPool", GameController.SOUNDPOOLNAME);
        }
    }

    void ShowLeaderBoard(bool ok)
    {
        
    }
    IEnumerator CloseBlackAnim()
    {
        yield return new WaitUntil(() => black.color.a < 0.01f);
        anim.gameObject.SetActive(false);
    }
    public  void BeginGame(BaseEventData eventData)
    {
        // Only the first tap starts the game; later taps during the fade are ignored.
        if (isBeginGame)
        {
            return;
        }
        isBeginGame = true;
        Debug.Log("BeginGame");
        // Increments the stored start count before sending it, so a count of 4 is logged as "5".
        FirebaseAnalytics.LogEvent("start", new Parameter("startCount", (++FirebaseAnalyticsCount.GetInstance().Analytics_Start_Count).ToString()));
        StartCoroutine(BeginGameIE());
    }
    IEnumerator BeginGameIE()
    {
        anim.gameObject.SetActive(true);
        anim.SetBool("Fade", true);
        // Waits until the overlay is fully opaque, so the scene swap happens behind black.
        yield return new WaitUntil(()=> black.color.a > 0.99f);
        musicInterface.GetMapcontroller().SetLoop(false);
        musicInterface.GetMapcontroller().MusicStop();
        SceneManager.LoadScene(SceneName);
    }
    public void ShowComment()
    {
        Comment.SetActive(true);
    }
    public void ShowLeaderBoard()
    {
        LeaderBoard.SetActive(true);
    }
    public void ShowSetting()
    {
        Setting.SetActive(true);
    }

    public void OnBeat(int wavIndex, int beatIndex, int value, int nextBeatIndex, int nextBeatValue)
    {
        // Layer -1 plays the first state with that name, and time 0 starts it from the beginning,
        // so both animations restart in step with every beat.
        Idleani.PlayInFixedTime("xiongmao_daiji", -1, 0);
        TextAnimator.PlayInFixedTime("kaichang_wenzi", -1, 0);
        
    }

   

    public void OnHalfBeat(int wavIndex, int beatIndex, int value)
    {

    }

    public void OnMusicStart()
    {

    }

    public void OnMusicEnd(int optFlag)
    {
        // Restarting the same level data each time the music ends keeps the menu music playing
        // without end.
        musicInterface.StartPlay(levelData);
    }

    public void OnMusicLoop(int loopIndex, float optRate)
    {
        
    }
    public void OnMusicNextWave(List<Notes> notes, List<Notes> NextNotes)
    {
        
    }
}
