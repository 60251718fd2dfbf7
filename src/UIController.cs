/*
 * Keeps the in-game HUD. Score, combo and level are each drawn as left-aligned rows of digit
 * sprites, hearts show life as alternating left and right halves, and a single reusable effect
 * marks a heart when life is added. Awake hides every digit image, then draws score 0, combo 0 and
 * level 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public GameObject Continue_On;
    public Image[] ScoreImage;
    public Image[] ComboImage;
    public Image[] levelImage;

    /// <summary>
    /// Indexed by digit value, so it needs at least ten sprites ordered 0 to 9. LoseUIController
    /// also reads it for the result screen.
    /// </summary>
    public Sprite[] numberSprite; //图片数字

    //血量
    [Tooltip("血量心形游戏对象")]
    public Image[] lifeObj;
    public Sprite Leftredheart;
    public Sprite Rightredheart;
    public Sprite Leftgrayheart;
    public Sprite Rightgrayheart;

    public RectTransform[] heartparent;
    public GameObject AddlifeEffect;
    GameObject AddlifeEffectObj;

    //暂停继续UI
    public Image OnResumeGame;
    public Text OnResumeGametext;
    public Animation OnResumeGametextAnimation;
    public GameObject[] closeUIObj;
    private void Awake() {
        for (int i = 0; i < ScoreImage.Length; i++) {
            ScoreImage[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < ComboImage.Length; i++) {
            ComboImage[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < levelImage.Length; i++) {
            levelImage[i].gameObject.SetActive(false);
        }
        UpdateScore();
        UpdateCombo();
        UpdateLevel();

    }
    //4更新包括UI元素也包括关卡信息的展示
    public void UpdateScore(int Scoretext = 0) {
        string digits = Scoretext.ToString();

        for (int i = 0; i < ScoreImage.Length; i++) {

            if (i < digits.Length) {
                ScoreImage[i].gameObject.SetActive(true);
                string s = digits.Substring(i, 1);
                ScoreImage[i].sprite = numberSprite[int.Parse(s)];
            } else {
                ScoreImage[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdateCombo(int Combotext = 0) {
        string digits = Combotext.ToString();

        for (int i = 0; i < ComboImage.Length; i++) {

            if (i < digits.Length) {
                ComboImage[i].gameObject.SetActive(true);
                string s = digits.Substring(i, 1);
                ComboImage[i].sprite = numberSprite[int.Parse(s)];
            } else {
                ComboImage[i].gameObject.SetActive(false);
            }
        }
    }

    public void UpdateLevel(int leveltext = 1) {
        string digits = leveltext.ToString();

        for (int i = 0; i < levelImage.Length; i++) {

            if (i < digits.Length) {
                levelImage[i].gameObject.SetActive(true);
                string s = digits.Substring(i, 1);
                levelImage[i].sprite = numberSprite[int.Parse(s)];
            } else {
                levelImage[i].gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Each heart image is a half: even indices are left halves and odd indices are right halves.
    /// With currentLife 3 and six images, halves 0 to 2 are red (left, right, left) and 3 to 5 are
    /// gray, so life counts in half hearts.
    /// </summary>
    public void UpdateLife(int currentLife) {
        for (int i = 0; i < lifeObj.Length; i++) {
            if (i < currentLife) {
                if (i % 2 == 0) {
                    lifeObj[i].sprite = Leftredheart;
                } else {
                    lifeObj[i].sprite = Rightredheart;
                }
            } else {
                if (i % 2 == 0) {
                    lifeObj[i].sprite = Leftgrayheart;
                } else {
                    lifeObj[i].sprite = Rightgrayheart;
                }
            }
        }
    }

    //添加血量
    public void AddLifeEffect(int index) {
        // Turns a 1-based half-heart number into a whole-heart index: 1 and 2 give 0, and 3 and 4
        // give 1. An input of 0 also gives 0, because integer division truncates toward zero.
        index--;
        index /= 2;
        if (index >= 0 && index < lifeObj.Length) {
            // Only one effect object is ever created. Later calls reactivate it and move it under
            // the new heart.
            if (AddlifeEffectObj == null) {
                AddlifeEffectObj = Instantiate(AddlifeEffect);
            } else {
                AddlifeEffectObj.SetActive(true);
            }
            AddlifeEffectObj.transform.SetParent(heartparent[index]);
            AddlifeEffectObj.transform.position = heartparent[index].position;
        }
    }
}
