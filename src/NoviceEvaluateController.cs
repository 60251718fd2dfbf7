/*
 * Runs the tutorial dialog between practice levels. A single step counter walks through four
 * groups of lines, and each click shows the next line. The last line of a group slides the panel
 * out and hands control to NoviceGameController to load the next level. After the first group it
 * also opens the latency panel, whose slider writes TimeDelay into the game controller and the
 * music interface. Completion and replay requests persist across scene loads through the
 * PlayerPrefs keys isPassNoviceEvaluate2 and isAgainNovice, which NoviceGameController also reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NoviceEvaluateController : MonoBehaviour {
	public Image EevaluatePanel;
	/// <summary>
	/// Indexed by the global step, so it needs one sprite per dialog line, ten with the current
	/// groups.
	/// </summary>
	public Sprite[] EvaluatePlayersprites = new Sprite[10];

	public Text EvaluateText;
	public Image EvaluatePlayerimage;
    public Button againNoviceButton;
	[HideInInspector]
	public string EvaluateMoveAniamtionbackward = "EvaluateMoveAniamtionbackward";
	[HideInInspector]
	public string EvaluateMoveAniamtionforward = "EvaluateMoveAniamtionforward";
	
	/// <summary>
	/// One group of lines per level; step counts across the groups, so with group lengths 2, 2, 4
	/// and 2 the global steps run from 0 to 9.
	/// </summary>
	string[][] EvaluateTexts = new string[4][];

    public Animation EvaluateAnimation;

    public Image SetDelayTimePanel;
    public Slider TimeDelaySlider;
    public Text TimeDelaySliderText;


    public Image LightingImage;
    public Sprite LightingSpreteOpen;
    public Sprite LightingSpreteClose;

    public NoviceGameController gameController;

    int step;
    public bool isAgainPlayer;

	// Use this for initialization
	void Start () {
		EvaluateTexts[0] = new string[]{"Hi, let’s do some preparation first!", "We need to detect your phone’s audio latency"};
		EvaluateTexts[1] = new string[]{"Good! Time for some punch training now.", "Follow the music and Press A button to punch the objects"};
		EvaluateTexts[2] = new string[]{"Very well, just like that.", "Time to smash some stuff with your combos.", "To do a combo, Press and hold B button, then release.", "Watch for beer glass!"};
        EvaluateTexts[3] = new string[] { "Great!", "Are your knuckles ready for a challenge?" };

		againNoviceButton.onClick.AddListener(againNoviceButtonOnclick);
		
		EevaluatePanel.gameObject.SetActive(false);
        // Shows the dialog on a first run or when a replay was requested. The replay key is
        // cleared at once, so a request applies to one scene load, while isAgainPlayer keeps the
        // replay in effect for the rest of this scene.
        if (!PlayerPrefs.GetString("isPassNoviceEvaluate2").Equals("true") || PlayerPrefs.GetString("isAgainNovice").Equals("true"))
		{
			//配置文件是没有通关的。显示引导界面。
			isAgainPlayer = true;
            PlayerPrefs.SetString("isAgainNovice", "false");
			IMusicInterface currentMusicInterface = gameController.getMusicInterface();
			if (currentMusicInterface != null)
			{
				currentMusicInterface.PausePlay();
                gameController.SetSystemBackClickAble(false);
            }
			EevaluatePanel.gameObject.SetActive(true);
			EvaluateAnimation.Play(EvaluateMoveAniamtionforward);
			UpdateEvaluateText();
		}
	}
    //进来默认不显示 等第一个节拍来了之后才显示
    public void ControllerLighting()
    {
        LightingImage.sprite = LightingSpreteOpen;
        // Invoke looks the method up by name, so renaming CloseEvaluateLighting would leave the
        // light open; the open sprite lasts 0.06 seconds.
        Invoke("CloseEvaluateLighting", 0.06f);
    }

    void CloseEvaluateLighting()
    {
        LightingImage.sprite = LightingSpreteClose;
    }
    
	public void EvaluateButtonOnClick(){
		// True at the last line of a group, which is steps 1, 3, 7 and 9 with the current groups.
		// There the panel slides out and StartNextLevel runs once the slide clip has finished;
		// otherwise the next line is shown.
		if (step == EvaluateTexts[0].Length - 1 || step == EvaluateTexts[0].Length + EvaluateTexts[1].Length - 1 ||
		    step == EvaluateTexts[0].Length + EvaluateTexts[1].Length + EvaluateTexts[2].Length - 1 || step == EvaluateTexts[0].Length + EvaluateTexts[1].Length + EvaluateTexts[2].Length + EvaluateTexts[3].Length - 1) {
			EvaluateAnimation.Play(EvaluateMoveAniamtionbackward);
			Invoke("StartNextLevel", EvaluateAnimation.clip.length);
		} else {
			step ++;
			UpdateEvaluateText();
		}
	}

    public void OnSliderValueChange()
    {
        // Maps the slider's 0 to 1 range to 0 to 0.3 seconds; a value of 0.5 gives 0.15 s, shown
        // as 150ms.
        gameController.TimeDelay = TimeDelaySlider.value * 0.3f;
        TimeDelaySliderText.text = ((int)(gameController.TimeDelay * 1000)).ToString() + "ms";
        IMusicInterface currentMusicInterface = gameController.getMusicInterface();
        if (currentMusicInterface != null)
        {
            currentMusicInterface.SetDelayTime(gameController.TimeDelay);
        }        
    }

    public void OnSetDelayOKClick()
    {
        gameController.StartOneNovice();
        CloseSetDelayTimePanel();        
    }
	
	void StartNextLevel(){
		EevaluatePanel.gameObject.SetActive(false);
        int totalCount = 0;
        for (int i = 0; i < EvaluateTexts.Length; i++)
        {
            totalCount += EvaluateTexts[i].Length;
        }

        if (step >= totalCount - 1)
        {
            PlayerPrefs.SetString("isPassNoviceEvaluate2", "true");
        }
        // After the first group the countdown is turned off and the latency panel opens after
        // gameController.BlackAniTimer seconds; its OK button then continues through
        // StartOneNovice.
        if (step == EvaluateTexts[0].Length - 1)
        {
            gameController.SetCountDown3ShowAble(false);
            StartCoroutine(ShowDelayTimeUI());
        }
        gameController.LoadNextLevelData();
    }

    IEnumerator ShowDelayTimeUI()
    {
        yield return new WaitForSeconds(gameController.BlackAniTimer);

        SetDelayTimePanel.gameObject.SetActive(true);
        // Inverse of the slider mapping: a stored 0.15 s puts the slider at 0.5, and a zero or
        // negative delay puts it at 0.
        TimeDelaySlider.value = (gameController.TimeDelay <= 0 ? 0 : gameController.TimeDelay / 0.3f);
        TimeDelaySliderText.text = ((int)(gameController.TimeDelay * 1000)).ToString() + "ms";
    }
	
	void UpdateEvaluateText(){
		//全部步数数- 4关获取划分 
        int i1 = EvaluateTexts[0].Length;
        int i2 = EvaluateTexts[0].Length + EvaluateTexts[1].Length;
        int i3 = EvaluateTexts[0].Length + EvaluateTexts[1].Length + EvaluateTexts[2].Length;
        int i4 = EvaluateTexts[0].Length + EvaluateTexts[1].Length + EvaluateTexts[2].Length + EvaluateTexts[3].Length;

        if (step >= 0 && step <= i1 - 1)
        {
            EvaluateText.text = EvaluateTexts[0][step];
            EvaluatePlayerimage.sprite = EvaluatePlayersprites[step];
        }
		else if(step >= i1 && step <= i2 - 1){
			EvaluateText.text = EvaluateTexts[1][step - i1];
			EvaluatePlayerimage.sprite = EvaluatePlayersprites[step];
        } 
		else if(step >= i2 && step <= i3 - 1)
        {
			EvaluateText.text = EvaluateTexts[2][step - i2];
			
			EvaluatePlayerimage.sprite = EvaluatePlayersprites[step];
        } 
		else if(step >= i3 && step <= i4 - 1)
		{
			EvaluateText.text = EvaluateTexts[3][step - i3];
			EvaluatePlayerimage.sprite = EvaluatePlayersprites[step];
        }
	}

	//续接引导弹出的时机 新手引导通关之后到了下一关。
	public void ShowNextLevelGuide(){
        // A finished tutorial outside a replay loads the next level directly. Otherwise the dialog
        // reopens, and step moves from the last line of one group to the first line of the next.
        if (PlayerPrefs.GetString("isPassNoviceEvaluate2").Equals("true")&&!isAgainPlayer)
        {

			gameController.LoadNextLevelData();
		} else {
			IMusicInterface currentMusicInterface = gameController.getMusicInterface();
			if (currentMusicInterface != null)
			{
				currentMusicInterface.PausePlay();
                gameController.SetSystemBackClickAble(false);
            }

			EevaluatePanel.gameObject.SetActive(true);
			EvaluateAnimation.Play(EvaluateMoveAniamtionforward);
			//已过第一关的因素。
			step ++;
			UpdateEvaluateText();
		}
	}

	void againNoviceButtonOnclick() {
        // Only a player who already passed needs the replay flag; for others the reloaded scene
        // shows the tutorial anyway.
        if(PlayerPrefs.GetString("isPassNoviceEvaluate2").Equals("true")) {
			PlayerPrefs.SetString("isAgainNovice", "true");
		}
        SceneManager.LoadScene ("Game_Novice");
		
	}

    //新手引导的时候点击设置Ok按钮
    public void CloseSetDelayTimePanel()
    {
        SetDelayTimePanel.gameObject.SetActive(false);
    }
}
