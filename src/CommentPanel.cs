/*
 * Drives a star-rating panel: tapping a star calls OnAppStoreStartClick, which paints that many
 * stars red and the rest gray. Other buttons open store pages or hide the panel. Start preselects
 * all five stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommentPanel : MonoBehaviour {
    private const string URL_NORA_ANDROID = "https://play.google.com/store/apps/details?id=com.example.musicapp";
    private const string URL_NORA_IOS = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID_1";
    private const string URL_PERFECTPIANO_ANDROID = "https://play.google.com/store/apps/details?id=com.example.pianoapp";
    private const string URL_PERFECTPIANO_IOS = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID_2";
    private const string URL_SUBMIT_SCORE_ANDROID = "https://play.google.com/store/apps/details?id=com.example.rhythmgame";
    private const string URL_SUBMIT_SCORE_IOS = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID_3";
    public Sprite RedStar;
    public Sprite GrayStar;
    public Image[] StarImage;
    private int StarCount = 5;
    public Text RateUs;
    // Use this for initialization
    void Start() {
        OnAppStoreStartClick(5);
        RateUs.text = "Rate in Google Play";
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Count is the 1-based star tapped. With Count 3 and five images, indices 0 to 2 turn red and
    /// 3 to 4 gray. A Count of 0 or less grays every star, and a Count above the array length makes
    /// them all red.
    /// </summary>
    public void OnAppStoreStartClick(int Count) {
        for (int i = 0; i < StarImage.Length; i++) {
            if (i <= Count - 1) {
                StarImage[i].sprite = RedStar;
            } else {
                StarImage[i].sprite = GrayStar;
            }
        }
        StarCount = Count;
    }

    public void SubmitAppScore() {
        Application.OpenURL(URL_SUBMIT_SCORE_ANDROID);
    }

    public void DownloadNora() {
        Application.OpenURL(URL_NORA_ANDROID);
    }
    public void DownloadPerfectPiano() {
        Application.OpenURL(URL_PERFECTPIANO_ANDROID);
    }

    public void ClosePanel() {
        // Hides the whole panel object. The stars keep their sprites, and Start does not run again
        // when the object is reactivated.
        gameObject.SetActive(false);
    }
}
