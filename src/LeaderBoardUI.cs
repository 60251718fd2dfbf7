/*
 * Drives a leaderboard panel that shows up to 100 ranked scores for a chosen time span, plus the
 * player's own row. Each time the panel opens, it clears the rows and selects the daily toggle.
 * When a toggle turns on, the panel clears the rows and asks GameSocialManager for that time span;
 * the answer comes back through ReceiveScoreData. Rows are built twenty at a time from the stored
 * scores and profiles: the first page when the data arrives, and another page each time the list
 * is pulled past its bottom.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Firebase.Analytics;
public class LeaderBoardUI : MonoBehaviour {

    public RectTransform contentRect;
    public GameObject Shade;
    public GameObject ScoreItem;
    public GameObject ItemParent;
    public GameObject MyItem;
    public ScrollRect ScrollRect;
    private IScore[] scores;
    private IUserProfile[] userPros;
    private int startIndex;
    private int endIndex;
    public ContentSizeFitter contentSizeFitter;
    public ToggleGroup toggleGroup;
    public Toggle dayToggle;
    public Toggle WeekToggle;
    public Toggle AllTimeToggle;
    private float contentOldPosY;
    /// <summary>
    /// Holds every row built so far, from all pages, so DestoryItems can remove them together.
    /// </summary>
    List<GameObject> Items = new List<GameObject>();
    int ItemHeight = 80;
    int ItemOffset = 14;

    

    void Start () {
        ScrollRect.onValueChanged.AddListener(onValueChanged);
        startIndex = 0;
        endIndex = 5;
	}
    private void InitScoreItems()
    {
        // Turning every toggle off before setting the daily one leaves the daily view selected on
        // each opening. Unity raises a toggle's change event only when its state actually changes.
        dayToggle.isOn = false;
        WeekToggle.isOn = false;
        AllTimeToggle.isOn = false;
        dayToggle.isOn = true;
    }
    void onValueChanged(Vector2 _position)
    {
        // A normalized y below 0 means the content has been pulled past its bottom. Each such
        // scroll event moves to the next page of 20; after the first page, for example, it shows
        // ranks 20 to 39 of the array.
        if(_position.y < 0)
        {
            startIndex += 20;            
            AddItems();
        }
        
    }
    void OnEnable()
    {        
        FirebaseAnalytics.LogEvent("OpenLeaderBoard");
        DestoryItems();        
        InitScoreItems();
    }
    void Update ()
    {
		
	}

    public void ClosePanel()
    {
        this.gameObject.SetActive(false);        
    }
    GameObject CreatScoreItem(IScore score, IUserProfile user)
    {
        var item = Instantiate(ScoreItem);
        
        item.SetActive(true);
        // SetParent keeps the world transform, so the scale is reset to one afterwards to undo the
        // parent's scaling.
        item.transform.SetParent(ItemParent.transform);
        item.transform.localScale = Vector3.one;
        // The prefab needs children named Text_Ranking, Text_Name, Text_Score and Image; if one is
        // missing, Find returns null and this line throws.
        item.transform.Find("Text_Ranking").gameObject.GetComponent<Text>().text = score.rank.ToString();
        item.transform.Find("Text_Name").gameObject.GetComponent<Text>().text = user.userName;
        item.transform.Find("Text_Score").gameObject.GetComponent<Text>().text = score.value.ToString();
        StartCoroutine(SetImage(user, item));
        return item;
    }
    /// <summary>
    /// The image stays hidden until the profile picture arrives. The coroutine runs on this panel,
    /// so it stops if the panel is deactivated first; a row destroyed meanwhile gets no picture.
    /// </summary>
    IEnumerator SetImage(IUserProfile user,GameObject item)
    {
        item.transform.Find("Image").gameObject.SetActive(false);
        yield return new WaitUntil(()=> user.image != null);
        if (item == null)
        {
            yield break;
        }
        item.transform.Find("Image").gameObject.SetActive(true);
        var rect = new Rect(0, 0, user.image.width, user.image.height);
        item.transform.Find("Image").gameObject.GetComponent<Image>().sprite = Sprite.Create(user.image, rect, new Vector2(0.5f, 0.5f));
    }
    /// <summary>
    /// Linear search that returns the first profile with a matching id, or null when none matches.
    /// </summary>
    public IUserProfile GetIUserProfile(IUserProfile[] users,string userid)
    {
        foreach(var user in users)
        {
            if(user.id == userid)
            {
                return user;
            }
        }
        return null;
    }
    public void ReceiveScoreData(IScore[] _scores, IUserProfile[] users, IScore PlayerScore)
    {
        DestoryItems();
        scores = _scores;
        userPros = users;
        // Scrolls back to the top and restarts paging at 0, because the new data replaces any
        // pages shown before.
        ScrollRect.verticalNormalizedPosition = 1f;
        startIndex = 0;        
        AddItems();
        ReceiveMyScore(users, PlayerScore);
    }
    void AddItems()
    {        
        // Builds at most 20 rows starting at startIndex. With 45 scores, pages start at 0, 20 and
        // 40, and the last page holds 5 rows. A startIndex past the end adds nothing. A score
        // whose user has no loaded profile is skipped, so a page can hold fewer than 20 rows.
        for (int i = startIndex; i < scores.Length; i++)
        {
            if(i < startIndex + 20)
            {
                IUserProfile pro = GetIUserProfile(userPros, scores[i].userID);
                if (pro != null && scores[i] != null)
                {
                    GameObject g = CreatScoreItem(scores[i], pro);
                    Items.Add(g);
                }
            }            
        }
        // Recomputes the content height so the scroll view covers the rows just added.
        contentSizeFitter.SetLayoutVertical();
    }
    public void DestoryItems()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            Destroy(Items[i]);
        }
        Items.Clear();
        // The player's row is hidden as well; ReceiveMyScore shows it again only when a matching
        // profile is found.
        MyItem.SetActive(false);
    }
    public void ReceiveMyScore(IUserProfile[] users, IScore PlayerScore)
    {
        var my = PlayerScore != null ? GetIUserProfile(users, PlayerScore.userID) : null;
        if (my != null  && PlayerScore != null)
        {
            MyItem.transform.Find("Text_Ranking").gameObject.GetComponent<Text>().text = PlayerScore.rank.ToString();
            MyItem.transform.Find("Text_Name").gameObject.GetComponent<Text>().text = my.userName;
            MyItem.transform.Find("Text_Score").gameObject.GetComponent<Text>().text = PlayerScore.value.ToString();
            MyItem.SetActive(true);
            StartCoroutine(SetImage(my, MyItem));
        }
       
    }

    public void SelectDaily(Toggle toggle)
    {
        // Acts only when the toggle is on, so a toggle switching off makes no request.
        if (toggle.isOn)
        {
            DestoryItems();
            GameSocialManager.LoadScore(TimeScope.Today, ReceiveScoreData);
            Debug.Log("SelectDaily" + toggle.isOn);
        }
        
    }
    public void SelectWeekly(Toggle toggle)
    {
        if (toggle.isOn)
        {
            DestoryItems();
            GameSocialManager.LoadScore(TimeScope.Week, ReceiveScoreData);
            Debug.Log("SelectWeekly" + toggle.isOn);
        }
    }
    public void SelectAllTime(Toggle toggle)
    {
        if (toggle.isOn)
        {
            DestoryItems();
            GameSocialManager.LoadScore(TimeScope.AllTime, ReceiveScoreData);
            Debug.Log("SelectAllTime" + toggle.isOn);
        }
    }

}
