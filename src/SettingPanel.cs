/*
 * Edits three settings. A timing-delay slider stores its value in seconds, a pair of toggles turns
 * vibration on or off, and a button swaps the positions of two images. Each value is saved through
 * PlayerPrefs or SettingConfig.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class SettingPanel : MonoBehaviour {
    public Image Image_Left;
    public Image Image_Right;
    public Toggle ToggleOn;
    public Toggle ToggleOff;
    public Text CurrentDelay;
    Vector2 LeftPos;
    Vector2 RightPos;
    public Slider slider;
    private const float maxDelay = 0.3f;
    // Use this for initialization
    void Start () {
        // Captures the scene's starting positions once. SetABPos swaps the two images between
        // these positions, so it relies on Start having run first.
        LeftPos = Image_Left.rectTransform.anchoredPosition;
        RightPos = Image_Right.rectTransform.anchoredPosition;
        SetABPos();
        SetVibrate();
    }
    private void OnEnable()
    {
        float delay = 0;
        if (PlayerPrefs.HasKey("TimeDelay"))
        {
            delay = PlayerPrefs.GetFloat("TimeDelay");
        }
        else
        {
            PlayerPrefs.SetFloat("TimeDelay", 0);
        }
        // The slider holds the delay as a fraction of 0.3 s: a stored 0.15 gives a value of 0.5
        // and the label "150ms". A missing key is written as 0.
        slider.value = delay / maxDelay;
        CurrentDelay.text = ((int)(delay * 1000)) + "ms";
    }
    public void SliderChanggeValue()
    {
        var currentValue =slider.value * maxDelay;
        // Near the top of the range, the label is forced to 300ms, because truncation would show a
        // value of 0.995 × 0.3 = 0.2985 s as "298ms". The stored value stays unrounded.
        if(slider.value > 0.99)
        {
            CurrentDelay.text = "300ms" ;
        }
        else
        {
            CurrentDelay.text = (int)(currentValue*1000) + "ms";
        }
        PlayerPrefs.SetFloat("TimeDelay", currentValue);
    }
    void SetVibrate()
    {
        if (! SettingConfig.IsVibrate())
        {
            ToggleOn.isOn = false;
            ToggleOff.isOn = true;
        }        
    }
    public void SetABPos()
    {        
        if (SettingConfig.IsBandA())
        {
            Image_Left.rectTransform.anchoredPosition = LeftPos;
            Image_Right.rectTransform.anchoredPosition = RightPos;
        }
        else
        {
            Image_Left.rectTransform.anchoredPosition = RightPos;
            Image_Right.rectTransform.anchoredPosition = LeftPos;
        }
    }    
	// Update is called once per frame
	void Update () {
	
	}
    public void ChangeToggleInput(Toggle toggle)
    {
        // Compares the toggle's object name, so any toggle not named ToggleOn turns vibration off.
        if(toggle.name == "ToggleOn")
        {
            SettingConfig.SetVibrate(true);
        }
        else
        {
            SettingConfig.SetVibrate(false);
        }
    }
    public void ChangeAB()
    {
        SettingConfig.SetABKey(!SettingConfig.IsBandA());
        SetABPos();
    }
    public void ClosePanel()
    {
        this.gameObject.SetActive(false);
    }
}
