/*
 * Fills one list row from either a GameItemData or a UserGameData record and handles the row's
 * clicks. Both Refresh overloads pick one of five palettes by index modulo 5. They also cache the
 * ids and unlock flag that the click handlers read later. Many children are checked for existence
 * before use, so the same script works on rows that lack some of them. Clicking a row requests the
 * game's info. The start buttons and the personal-page click put the cached launch id into the
 * shared DescribeData, then ask the server to check the user's room or the unlock cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItem : MonoBehaviour
{
    [SerializeField]
    private Sprite halfStar;
    [SerializeField]
    private Sprite yellowStar;

    /// <summary>
    /// Cached by Refresh for the click handlers. The UserGameData overload sets only gameLaunchId
    /// and unLocked.
    /// </summary>
    int gameLaunchId;
    int gameid;
    string gameIcon;
    int gameBelongType;
    bool unLocked;

    /// <summary>
    /// backgrounds, shadows, colors, onlineTextColors and locks are each indexed by idx % 5, so
    /// each needs five entries.
    /// </summary>
    [SerializeField]
    Sprite[] backgrounds;
    [SerializeField]
    Sprite[] shadows;
    [SerializeField]
    string[] colors;
    [SerializeField]
    string[] onlineTextColors;
    [SerializeField]
    Sprite[] locks;

    /// <summary>
    /// Both start buttons share one handler, and either may be missing from the prefab.
    /// </summary>
    void Start()
    {
        Transform buttonStart = this.transform.Find("ButtonStart");
        if (buttonStart)
        {
            buttonStart.GetComponent<Button>().onClick.AddListener(OnClick_startButton);
        }

        Transform buttonStartFight = this.transform.Find("ButtonStartFight");
        if (buttonStartFight)
        {
            buttonStartFight.GetComponent<Button>().onClick.AddListener(OnClick_startButton);
        }
    }

    /// <summary>
    /// Acts only for games with gameBelongType 1. A logged-out user gets the login dialog, parented
    /// to the "UpPanel/PK" panel, which is then hidden.
    /// </summary>
    private void OnClick_startButton()
    {
        if (gameBelongType == 1)
        {
            if (NetManager.Instance().userData.userid == -1)
            {
                var loginDealPanel = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
                UIRootManager.Instance.CreatLogin(loginDealPanel);
                loginDealPanel.gameObject.SetActive(false);
            }
            else
            {
                // Written into the shared DescribeData, the same record GameDetailsDlg reads,
                // before either request is sent.
                NetManager.Instance().userData.DescribeData.gameLaunchId = gameLaunchId;
                NetManager.Instance().userData.DescribeData.gameIcon = gameIcon;
                if (unLocked)
                {
                    WebSendMessage.Instance().SendCheckUserInRoomService();
                }
                else
                {
                    WebSendMessage.Instance().SendGetGameUnlockCost(gameLaunchId);
                }
            }
        }
    }

    /// <summary>
    /// Same request as GameDetailsDlg.SendBoardGameInfoRequest, but keyed by this row's cached
    /// gameid. The reply is handled outside, since no callback is passed.
    /// </summary>
    public void OnClick_Item()
    {
        var form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", gameid);
        int userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            form.AddField("userId", userid);
        }

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, @"encyclopaedia/GetBoardGameInfo",
        null));
    }

    /// <summary>
    /// Only unlocked games continue. The launch id is stored and enterRecordMode is set before the
    /// room check is sent.
    /// </summary>
    public void OnClick_PersonalPageItem()
    {
        Debug.Log("OnClick_PersonalPageItem");
        if (unLocked)
        {
            NetManager.Instance().userData.DescribeData.gameLaunchId = gameLaunchId;
            Debug.Log("OnClick_PersonalPageItem: " + gameLaunchId);
            NetManager.Instance().enterRecordMode = true;
            WebSendMessage.Instance().SendCheckUserInRoomService();
        }
        else
        {
            CommonFunc.ShowMessage("该游戏未解锁，请解锁后查看战报");
        }
    }

    public void Refresh(GameItemData data, int idx)
    {
        gameid = data.id;
        gameLaunchId = data.gameLaunchId;
        gameIcon = data.gameIcon;
        gameBelongType = data.gameBelongType;
        unLocked = data.unLocked;

        // For example, idx 7 gives palette 2 and the number label shows 8.
        int num = idx % 5;

        this.GetComponent<Image>().sprite = backgrounds[num];
        Transform imageShadow = this.transform.Find("ImageShadow");
        if (imageShadow)
        {
            imageShadow.GetComponent<Image>().sprite = shadows[num];
        }

        Text textNum = this.transform.Find("TextNum").GetComponent<Text>();
        textNum.text = string.Format("{0}", idx + 1);

        Text textName = this.transform.Find("TextName").GetComponent<Text>();
        textName.text = data.gameNameCh;

        RectangleImage imageHead = this.transform.Find("ImageHead").GetComponent<RectangleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(data.gameIcon, imageHead);

        Text playerCount = this.transform.Find("Detail/PlayerCount").GetComponent<Text>();
        // The palette colour is applied through rich-text color tags. colors entries are hex
        // without the leading '#'.
        playerCount.text = string.Format("<color=#{2}>{0}-{1}人</color>", data.gameMinPlayer, data.gameMaxPlayer, colors[num]);

        Text textTime = this.transform.Find("Detail/Time").GetComponent<Text>();
        if (data.gameMaxDuration == data.gameMinDuration)
        {
            textTime.text = string.Format("<color=#{1}>{0}分钟</color>", data.gameMinDuration, colors[num]);
        }
        else
        {
            textTime.text = string.Format("<color=#{2}>{0}-{1}分钟</color>", data.gameMinDuration, data.gameMaxDuration, colors[num]);
        }

        Transform Difficulty = this.transform.Find("Detail/Difficulty");
        if (Difficulty)
        {
            Text commentNum = Difficulty.GetComponent<Text>();
            commentNum.text = string.Format("<color=#{1}>{0}</color>", data.GameDifficultyCH, colors[num]);
        }

        Transform TextComment = this.transform.Find("TextComment");
        if (TextComment)
        {
            Text commentNum = TextComment.GetComponent<Text>();
            // With zero or fewer comments the label is cleared rather than showing "0".
            if (data.commentNum > 0)
            {
                commentNum.text = data.commentNum.ToString() + "条评价";
            }
            else
            {
                commentNum.text = string.Empty;
            }
        }

        Transform TextScore = this.transform.Find("TextScore");
        if (TextScore)
        {
            Text score = TextScore.GetComponent<Text>();
            // Tests whether the grade equals -1, which means unrated.
            if (Mathf.Abs((float)(data.gameGrade + 1)) <= float.Epsilon)
            {
                score.text = "暂无评分";
            }
            else
            {
                score.text = string.Format("{0}分", data.gameGrade);
            }
        }

        Transform Title = this.transform.Find("Title");
        if (Title)
        {
            Text title = Title.GetComponent<Text>();
            title.text = data.gameIntro;
        }

        Transform OnlineCount = this.transform.Find("OnlineCount");
        if (OnlineCount)
        {
            // The online count is shown only for gameBelongType 1, though its text is filled
            // either way.
            if (gameBelongType == 1)
            {
                OnlineCount.gameObject.SetActive(true);
            }
            else
            {
                OnlineCount.gameObject.SetActive(false);
            }
            
            Text onlineCount = OnlineCount.GetComponent<Text>();
            onlineCount.text = string.Format("<color=#{1}>{0}人在线</color>", data.gameOnlineNum.ToString(), onlineTextColors[num]);
        }

        Transform buttonStart = this.transform.Find("ButtonStart");
        if (buttonStart)
        {
            if (data.unLocked)
            {
                buttonStart.GetComponentInChildren<Text>().text = "启动";
            }
            else
            {
                buttonStart.GetComponentInChildren<Text>().text = "解锁";
            }

            // The button ends up visible only when games are enabled in the system config and
            // gameBelongType is 1. It is first hidden so the result never depends on a previous
            // Refresh.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                buttonStart.gameObject.SetActive(false);
            }
            else
            {
                buttonStart.gameObject.SetActive(false);
                if (gameBelongType == 1)
                {
                    buttonStart.gameObject.SetActive(true);
                }
            }
        }

        Transform buttonStartFight = this.transform.Find("ButtonStartFight");
        if (buttonStartFight)
        {
            
            if (data.unLocked)
            {
                buttonStartFight.GetComponentInChildren<Text>().text = "启动";
            }
            else
            {
                buttonStartFight.GetComponentInChildren<Text>().text = "解锁";
            }

            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                buttonStartFight.gameObject.SetActive(false);
            }
            else
            {
                buttonStartFight.gameObject.SetActive(false);
                if (gameBelongType == 1)
                {
                    buttonStartFight.gameObject.SetActive(true);
                }
            }
        }

        Transform imageLock = this.transform.Find("ImageHead/ImageLock");
        if (imageLock)
        {
            imageLock.GetComponent<Image>().sprite = locks[num];

            // The lock icon shows only for locked games of belong type 1.
            if (gameBelongType == 1)
            {
                if (!data.unLocked)
                {
                    imageLock.gameObject.SetActive(true);
                }
                else
                {
                    imageLock.gameObject.SetActive(false);
                }
            }
            else
            {
                imageLock.gameObject.SetActive(false);
            }
        }

        Transform starRoot = this.transform.Find("StarYellowRoot");

        if (starRoot)
        {
            // Every star is first made active and yellow, undoing any half star or hidden state
            // left by an earlier Refresh.
            foreach (Transform star in starRoot)
            {
                star.gameObject.SetActive(true);
                star.GetComponent<Image>().sprite = yellowStar;
            }

            // Same halves-of-10 scheme as GameDetailsDlg. Grade 5 gives fullStarCount 2 and
            // gradeLeft 1, so child 2 becomes a half star.
            float starCount = (float)data.gameGrade / 2;
            int fullStarCount = Mathf.FloorToInt(starCount);
            foreach (Transform star in starRoot)
            {
                int index = int.Parse(star.gameObject.name);

                if (index > fullStarCount)
                {
                    star.gameObject.SetActive(false);
                }
            }

            // For an unrated grade of -1, FloorToInt(-0.5) is -1, so every star is already hidden
            // and the partial star is skipped.
            if (Mathf.Abs((float)(data.gameGrade + 1)) <= float.Epsilon)
            {
                return;
            }

            float gradeLeft = (float)data.gameGrade - fullStarCount * 2;
            if (fullStarCount < 5)
            {
                Transform trans = starRoot.GetChild(fullStarCount);

                if (gradeLeft < 0.5f)
                {
                    trans.gameObject.SetActive(false);
                }
                else if (gradeLeft >= 0.5f && gradeLeft <= 1.5f)
                {
                    trans.gameObject.SetActive(true);
                    trans.GetComponent<Image>().sprite = halfStar;
                }
                else
                {
                    trans.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Used for personal-page rows. Only the launch id and unlock flag are cached, which is what
    /// OnClick_PersonalPageItem reads. Unlike the GameItemData overload, these children are looked
    /// up without existence checks.
    /// </summary>
    internal void Refresh(UserGameData itemData, int itemDataIndex)
    {
        int num = itemDataIndex % 5;

        gameLaunchId = itemData.gameid;
        unLocked = itemData.unlocked;

        this.GetComponent<Image>().sprite = backgrounds[num];
        Transform imageShadow = this.transform.Find("ImageShadow");
        if (imageShadow)
        {
            imageShadow.GetComponent<Image>().sprite = shadows[num];
        }

        Text textNum = this.transform.Find("TextNum").GetComponent<Text>();
        textNum.text = string.Format("{0}", itemDataIndex + 1);

        Text textName = this.transform.Find("TextName").GetComponent<Text>();
        textName.text = itemData.gamename;

        Text textLevel = this.transform.Find("TextName/TextLevel").GetComponent<Text>();
        textLevel.text = string.Format("Lv {0}", itemData.level);

        RectangleImage imageHead = this.transform.Find("ImageHead").GetComponent<RectangleImage>();
        this.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(itemData.gameiconurl, imageHead);


        Text textWin = this.transform.Find("TextWin").GetComponent<Text>();
        textWin.text = "全场最佳次数：" + itemData.winbout.ToString();

        Text playCount = this.transform.Find("PlayCount").GetComponent<Text>();
        playCount.text = "总场数：" + itemData.totalbout.ToString();

        Text textStandings = this.transform.Find("TextStandings").GetComponent<Text>();
        textStandings.text = "战力：" + itemData.standings.ToString();

        Text Score = this.transform.Find("Score").GetComponent<Text>();
        Score.text = "总积分：" + itemData.score.ToString();

        Transform imageLock = this.transform.Find("ImageHead/ImageLock");
        if (imageLock)
        {
            // The lock shows for every locked game here, with no belong-type check.
            imageLock.GetComponent<Image>().sprite = locks[num];
            if (itemData.unlocked)
            {
                imageLock.gameObject.SetActive(false);
            }
            else
            {
                imageLock.gameObject.SetActive(true);
            }
        }

    }
}
