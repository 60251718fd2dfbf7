/*
 * Shows the result screen after a run ends: a fail screen with restart, revive and back buttons, a
 * level-clear screen or a final-pass screen, each with score and combo drawn as digit sprites.
 * ShowEvaluateUI switches between these layouts by state number: 1 fail, 2 level clear, 3 pass, 4
 * all hidden. Restart and back first try an interstitial ad, and revive goes through a reward ad
 * whose close callback, wired in Awake, either revives or returns to the menu. On level clear, the
 * song for the given level loads in the background, and the tap-to-continue handler waits for that
 * load through the IsAssetLoadComplete and IsClickSwitch flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoseUIController : MonoBehaviour {
    public Sprite[] DiedEvaluateSprite = new Sprite[5];
    public Sprite[] LevelEvaluateDataSprite = new Sprite[6];
    public Sprite PassthroughEevaluateSprite;
    public Image[] Scores;
    public Image[] Combos;
    GoogleMobileAdsScript googleMobileAdsScript;
    public MainGameController gameController;
    UIController uIController;
    public Text TapScreenToContine;
    public Image SuccessAppraiseImage;
    public Image failAppraiseImage;
    public Button Button_Restart;
    public Button Button_Reborn;
    public Button Button_Back;
    public Image Score;
    public Image ScoreNub;
    public Image Combo;
    public Image ComboNub;
    public Sprite[] RebornSprites;
    bool IsAssetLoadComplete = false;
    bool IsClickSwitch = false;
    public GameObject LoadingAnimation;
    // Use this for initialization
    void Awake() {
        // Starts with every result element hidden. uIController is fetched from the game
        // controller's object here, so UpdateScore and UpdateCombo only work after Awake has run.
        GetGoogleMobileAdsScript();
        ShowEvaluateUI(4);
        OnStartinitialize();
        uIController = gameController.gameObject.GetComponent<UIController>();
        Button_Restart.onClick.AddListener(ClickResetButton);
        Button_Reborn.onClick.AddListener(ClickButtonResurgence); //对死亡UI进行处理
        Button_Back.onClick.AddListener(ClickButtonBack);
    }

    void GetGoogleMobileAdsScript() {
        googleMobileAdsScript = GameObject.FindWithTag("GoogleMobileAdsScript").GetComponent<GoogleMobileAdsScript>();
        // Assigns rather than adds the reward close handler, so any handler set earlier on the ads
        // script is replaced. True leads to a revive, false to the menu.
        googleMobileAdsScript.RewardAdsCloseAction = RewardCloseCallBack;
    }

    void OnEnable() {
    }
    //3死亡评价展示
    public void ShowDiedEvaluateData(int _Level, int _score, int _combo) {
        ShowEvaluateUI(1);
        UpdateScore(_score);
        UpdateCombo(_combo);

        // _Level 1 or lower picks sprite 0, 2 and 3 pick sprites 1 and 2, and 4 or above picks
        // sprite 3. The array needs five entries because index 4 marks a new record.
        if (_Level <= 1) {
            failAppraiseImage.sprite = DiedEvaluateSprite[0];
        } else if (_Level == 2) {
            failAppraiseImage.sprite = DiedEvaluateSprite[1];
        } else if (_Level == 3) {
            failAppraiseImage.sprite = DiedEvaluateSprite[2];
        } else {
            failAppraiseImage.sprite = DiedEvaluateSprite[3];
        }

        int _maxScore = 0;

        if (PlayerPrefs.HasKey("score")) {
            _maxScore = PlayerPrefs.GetInt("score");
        }

        // A stored best of 0, or no stored best, never counts as a record. A score equal to the
        // best does count: with best 120 and score 120, sprite 4 is shown. This method only reads
        // the best score and never writes it.
        if (_maxScore != 0 && _score >= _maxScore) {
            //新纪录
            failAppraiseImage.sprite = DiedEvaluateSprite[4];
        }
    }

    /// <summary>
    /// Load-finished callback passed to LoadSingleAsset. If the player already tapped
    /// (IsClickSwitch), it finishes the level switch itself and hides the loading animation.
    /// Otherwise it only records that loading is done, so ClickSwitchLevel can finish at once.
    /// </summary>
    void AssetLoadComplete() {
        if (IsClickSwitch) {
            gameController.LoadGame();
            ShowEvaluateUI(4);
            // Removes the tap button added by ShowEvaluateUI for state 2, so the next state 2 or 3
            // call starts from a fresh one.
            Destroy(base.gameObject.GetComponent<Button>());
            IsClickSwitch = false;
            IsAssetLoadComplete = false;
            LoadingAnimation.SetActive(false);
        } else {
            IsAssetLoadComplete = true;
        }
    }
    //通关评价展示
    public void ShowLevelEvaluateData(int _Level, int _score, int _combo) {
        ShowEvaluateUI(2);
        UpdateScore(_score);
        UpdateCombo(_combo);
        // Starts loading the song for level _Level while the result is shown. The tap-to-continue
        // switch waits for it through AssetLoadComplete.
        gameController.LoadSingleAsset(gameController.config.GetLevelDataWithLevel(_Level).SongName, AssetLoadComplete);
        //根据等级设置图片
        if (_Level <= 1) {
        } else if (_Level == 2) {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[0];
        } else if (_Level == 3) {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[1];
        } else if (_Level == 4) {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[2];
        } else if (_Level == 5) {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[3];
        } else if (_Level == 6) {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[4];
        } else {
            SuccessAppraiseImage.sprite = LevelEvaluateDataSprite[5];
        }
    }

    //阴阳边过关展示
    public void ShowPassthroughEevaluate(int _Level, int _score, int _combo) {
        ShowEvaluateUI(3);
        SuccessAppraiseImage.sprite = PassthroughEevaluateSprite;
        UpdateScore(_score);
        UpdateCombo(_combo);
    }

    //根据Leve的状态来决定评价图片的展示
    void ShowEvaluateUI(int currentState) {
        switch (currentState) {
            case 1:
                failAppraiseImage.gameObject.SetActive(true);
                Button_Restart.gameObject.SetActive(true);
                Button_Back.gameObject.SetActive(true);
                Button_Reborn.gameObject.SetActive(true);
                // Revive is offered only from level 1 upward, with a revive left and a reward ad
                // already loaded. RebornCount is spent when the button is shown, not when it is
                // pressed, so showing the fail screen with an ad ready uses up a revive even if
                // the player then picks restart.
                if (gameController.Level >= 1 && gameController.RebornCount > 0) {
                    Button_Reborn.interactable = true;
                    if (!googleMobileAdsScript.RewardAdIsLoaded()) {
                        Button_Reborn.GetComponent<Image>().sprite = RebornSprites[1];
                        Button_Reborn.interactable = false;
                    } else {
                        gameController.RebornCount--;
                        Button_Reborn.GetComponent<Image>().sprite = RebornSprites[0];
                    }
                } else {
                    Button_Reborn.GetComponent<Image>().sprite = RebornSprites[1];
                    Button_Reborn.interactable = false;
                }
                Score.gameObject.SetActive(true);
                ScoreNub.gameObject.SetActive(true);
                Combo.gameObject.SetActive(true);
                ComboNub.gameObject.SetActive(true);
                TapScreenToContine.gameObject.SetActive(false);
                SuccessAppraiseImage.gameObject.SetActive(false);
                break;
            //左右手失败评价 阴阳边成功评价
            case 2:
            case 3:
                failAppraiseImage.gameObject.SetActive(false);
                Button_Restart.gameObject.SetActive(false);
                Button_Reborn.gameObject.SetActive(false);
                Button_Back.gameObject.SetActive(false);
                Score.gameObject.SetActive(true);
                ScoreNub.gameObject.SetActive(true);
                Combo.gameObject.SetActive(true);
                ComboNub.gameObject.SetActive(true);
                TapScreenToContine.gameObject.SetActive(true);
                SuccessAppraiseImage.gameObject.SetActive(true);
                // Makes the whole panel one tap target. State 2 waits for the song load through
                // ClickSwitchLevel, and state 3 ends at once through GameEnd.
                Button _button = base.gameObject.AddComponent<Button>();
                _button.onClick.RemoveAllListeners();
                if (currentState == 2) {
                    _button.onClick.AddListener(ClickSwitchLevel);
                } else {
                    _button.onClick.AddListener(GameEnd);
                }
                break;
            case 4:
                failAppraiseImage.gameObject.SetActive(false);
                Button_Restart.gameObject.SetActive(false);
                Button_Reborn.gameObject.SetActive(false);
                Button_Back.gameObject.SetActive(false);
                Score.gameObject.SetActive(false);
                ScoreNub.gameObject.SetActive(false);
                Combo.gameObject.SetActive(false);
                ComboNub.gameObject.SetActive(false);
                TapScreenToContine.gameObject.SetActive(false);
                SuccessAppraiseImage.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Close handler for the restart interstitial: the game resets only once the ad is gone.
    /// </summary>
    private void InsCloseCallBackHandler() {
        gameController.ResetGame();
    }
    void ReturnMenu() {
        gameController.LoadGame();
        ShowEvaluateUI(4);
    }
    void RewardCloseCallBack(bool _b) {
        if (_b) {
            gameController.Reborn();
        } else {
            ReturnMenu();
        }
    }
    public void ClickResetButton() {
        ShowEvaluateUI(4);
        //在这里显示插屏
        googleMobileAdsScript.InterstitialAdsCloseAction = InsCloseCallBackHandler;
        belvolor.LogSystem.LogManager.OnLog("ClickResetButton", true);
        // When no interstitial is shown, the reset runs here directly instead of through the close
        // handler. The same pattern sends the back button to ReturnMenu.
        if (!googleMobileAdsScript.ShowInterstitialAds()) {
            gameController.ResetGame();
        }
    }
    //对死亡UI进行处理
    void ClickButtonResurgence() {
        ShowEvaluateUI(4);
        // Revive or return to menu happens later in RewardCloseCallBack, after the reward ad
        // closes; with no reward ad loaded any more, the menu opens at once.
        if (googleMobileAdsScript.RewardAdIsLoaded()) {
            googleMobileAdsScript.ShowRewardAd();
        } else {
            ReturnMenu();
        }
    }
    void ClickButtonBack() {
        googleMobileAdsScript.InterstitialAdsCloseAction = ReturnMenu;
        belvolor.LogSystem.LogManager.OnLog("ClickResetButton", true);
        if (!googleMobileAdsScript.ShowInterstitialAds()) {
            ReturnMenu();
        }
    }
    void GameEnd() {
        gameController.LoadGame();
        ShowEvaluateUI(4);
        Destroy(base.gameObject.GetComponent<Button>());
    }
    /// <summary>
    /// A tap before loading ends shows the loading animation and sets IsClickSwitch, so
    /// AssetLoadComplete completes the switch. A tap after loading completes it immediately. Both
    /// paths clear both flags for the next level.
    /// </summary>
    void ClickSwitchLevel() {
        if (IsAssetLoadComplete) {
            gameController.LoadGame();
            ShowEvaluateUI(4);
            Destroy(base.gameObject.GetComponent<Button>());
            IsClickSwitch = false;
            IsAssetLoadComplete = false;
        } else {
            LoadingAnimation.SetActive(true);
            IsClickSwitch = true;
        }
    }
    void OnStartinitialize() {
        for (int i = 0; i < Scores.Length; i++) {
            Scores[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < Combos.Length; i++) {
            Combos[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Draws one digit sprite per character, left-aligned across Scores. For 305, the first three
    /// images show 3, 0 and 5 and the rest are hidden. Digits beyond Scores.Length are not shown.
    /// </summary>
    void UpdateScore(int Scoretext = 0) {
        string digits = Scoretext.ToString();

        for (int i = 0; i < Scores.Length; i++) {

            if (i < digits.Length) {
                Scores[i].gameObject.SetActive(true);
                string s = digits.Substring(i, 1);
                Scores[i].sprite = uIController.numberSprite[int.Parse(s)];
            } else {
                Scores[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateCombo(int Combotext = 0) {
        // Negative combos are shown as 0, which keeps a minus sign out of the digit lookup.
        if (Combotext <= 0) {
            Combotext = 0;
        }
        string digits = Combotext.ToString();

        for (int i = 0; i < Combos.Length; i++) {

            if (i < digits.Length) {
                Combos[i].gameObject.SetActive(true);
                string s = digits.Substring(i, 1);
                Combos[i].sprite = uIController.numberSprite[int.Parse(s)];
            } else {
                Combos[i].gameObject.SetActive(false);
            }
        }
    }
}
