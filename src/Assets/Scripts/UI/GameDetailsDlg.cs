/*
 * Shows one board game's details from the shared NetManager userData.DescribeData record and
 * handles the dialog's buttons. CreatGameDetailsDlg instantiates the prefab, stores the calling
 * panel in transCall and hides that panel; Onclick_Return shows the panel again and destroys the
 * dialog. OnEnable fills every label, the star row, the cover image, the vote tallies and the
 * start button from the record. The vote buttons send a RecommendBoardGame request and store
 * requestType. When RefreshRecommend is called, it uses requestType to toggle the matching button,
 * adjust the shown tally and write recommendStatus back into the record.
 */
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class GameDetailsDlg : MonoBehaviour
{
    [SerializeField]
    private Button buttonReturn;
    [SerializeField]
    private Button buttonStart;
    [SerializeField]
    private Button buttonVideo;
    [SerializeField]
    private Button buttonRule;

    [Space]
    [SerializeField]
    private Button buttonRecommend;
    /// <summary>
    /// Index 0 is the normal sprite and index 1 the highlighted one, so the array needs at least
    /// two entries.
    /// </summary>
    [SerializeField]
    private Sprite[] recommendImage;
    bool recommendHighlighted;
    /// <summary>
    /// The setter also swaps the button sprite. Writing the backing field directly changes only the
    /// flag.
    /// </summary>
    bool RecommendHighlighted
    {
        get { return recommendHighlighted; }
        set
        {
            recommendHighlighted = value;
            buttonRecommend.GetComponent<Image>().sprite = recommendImage[recommendHighlighted ? 1 : 0];
        }
    }

    [Space]
    [SerializeField]
    private Button buttonNotRecommend;
    [SerializeField]
    private Sprite[] notRecommendImage;
    bool notRecommendHighlighted;
    bool NotRecommendHighlighted
    {
        get { return notRecommendHighlighted; }
        set
        {
            notRecommendHighlighted = value;
            buttonNotRecommend.GetComponent<Image>().sprite = notRecommendImage[notRecommendHighlighted ? 1 : 0];
        }
    }

    [Space]
    [SerializeField]
    private Text textTitle;
    [SerializeField]
    private Text textName;
    [SerializeField]
    private Text textRank;
    [SerializeField]
    private Text textScore;

    [SerializeField]
    private Text textNum;
    [SerializeField]
    private Text textTime;
    [SerializeField]
    private Text textDifficulty;
    [SerializeField]
    private Text textDescribe;

    [SerializeField]
    private Text textRecommend;
    [SerializeField]
    private Text numRecommend;
    [SerializeField]
    private Text textNotRecommend;
    [SerializeField]
    private Text numNotRecommend;

    [Space]
    [SerializeField]
    private Transform starYellowRoot;
    [SerializeField]
    private Sprite halfStar;

    [Space]
    [SerializeField]
    private Image imageGame;

    /// <summary>
    /// Read from the shared DescribeData in OnEnable and read again in RefreshRecommend.
    /// </summary>
    GameItemData data;

    private void Start()
    {
        FitiPhoneX();

        buttonReturn.onClick.AddListener(Onclick_Return);
        buttonVideo.onClick.AddListener(Onclick_ButtonVideo);
        buttonRule.onClick.AddListener(Onclick_ButtonRule);
    }

    /// <summary>
    /// On notched iPhones the navigation bar is made 148 units tall and the description view's top
    /// offset is set to -830. Both children are found by name and must exist.
    /// </summary>
    void FitiPhoneX()
    {
        // 需要适配刘海屏
        if (CommonFunc.IsiPhoneX)
        {
            // 沉浸式状态栏
            Transform NavigationBar = this.transform.Find("NavigationBar");
            NavigationBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 148);

            // 自适应描述框
            Transform DescribeView = this.transform.Find("DescribeView");
            DescribeView.GetComponent<RectTransform>().offsetMax = new Vector2(DescribeView.GetComponent<RectTransform>().offsetMax.x, -830);
        }
    }

    private void OnEnable()
    {
        data = NetManager.Instance().userData.DescribeData;

        textTitle.text = data.gameNameCh;
        // With no English name the label shows the Chinese name alone; otherwise it shows
        // "Chinese/English". Either form is truncated to fit the label width.
        if (data.gameNameEn == null || data.gameNameEn == string.Empty)
        {
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh);
        }
        else
        {
            textName.text = CommonFunc.TruncateTextHorizontal(textName, data.gameNameCh + "/" + data.gameNameEn);
        }

        // A ranking or grade of -1 means none, which is shown as placeholder text.
        if (data.gameRanking == -1)
        {
            textRank.text = "暂无排名";
        }
        else
        {
            textRank.text = "排名： " + data.gameRanking;
        }
        textScore.text = ((Mathf.Approximately(-1, (float)data.gameGrade)) ? "无" : data.gameGrade.ToString());

        if (starYellowRoot)
        {
            // The grade is out of 10 and each star is worth 2. For example, grade 7 gives 3.5
            // stars, so fullStarCount is 3 and children named above 3 are hidden. gradeLeft is
            // then 7 - 6 = 1, which falls in [0.5, 1.5], so child 3 is shown as a half star. At
            // 7.8 the remainder is 1.8, giving a full star; at 6.2 it is 0.2, so that child stays
            // hidden. For grade -1, starCount is 0 and gradeLeft is -1, so all stars are hidden.
            float starCount = (float)data.gameGrade / 2;
            if (Mathf.Approximately(-1f, (float)data.gameGrade))
            {
                starCount = 0;
            }
            int fullStarCount = Mathf.FloorToInt(starCount);
            foreach (Transform star in starYellowRoot)
            {
                int index = int.Parse(star.gameObject.name);

                if (index > fullStarCount)
                {
                    star.gameObject.SetActive(false);
                }
            }

            float gradeLeft = (float)data.gameGrade - fullStarCount * 2;
            // At grade 10 fullStarCount is 5, and GetChild(5) would go past five stars.
            if (fullStarCount < 5)
            {
                Transform trans = starYellowRoot.GetChild(fullStarCount);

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

        // A single count is shown only when min, max and optimum all match. For example, 3, 5 and
        // 4 give "3-5（推荐4人）".
        if (data.gameMaxPlayer == data.gameOptimumPlayer && data.gameMinPlayer == data.gameOptimumPlayer)
        {
            textNum.text = data.gameOptimumPlayer + "人";
        }
        else
        {
            textNum.text = data.gameMinPlayer + "-" + data.gameMaxPlayer + "（推荐" + data.gameOptimumPlayer + "人）";
        }

        if (data.gameMaxDuration == data.gameMinDuration)
        {
            textTime.text = string.Format("时长 ：{0}分钟", data.gameMinDuration);
        }
        else
        {
            textTime.text = string.Format("时长 ：{0}-{1}分钟", data.gameMinDuration, data.gameMaxDuration);
        }

        textDifficulty.text = "难度 ： " + data.GameDifficultyCH;
        // All spaces are removed, then two full-width spaces are added at the start and after
        // every newline to indent each paragraph.
        textDescribe.text = Regex.Replace(data.gameDescription, " ", string.Empty, RegexOptions.IgnoreCase);
        textDescribe.text = "　　" + textDescribe.text;
        textDescribe.text = Regex.Replace(textDescribe.text, "\n", "\n　　", RegexOptions.IgnoreCase);

        this.gameObject.GetComponent<AsyncImageDownload>().SetAsyncImage(data.gameCover, imageGame);


        numRecommend.text = data.recommendNum.ToString();
        numNotRecommend.text = data.unRecommendNum.ToString();

        // Status 1 or 2 lights the matching button; 0 leaves both plain.
        switch (data.recommendStatus)
        {
            case 0:
                break;
            case 1:
                SetRecommendButton();
                recommendHighlighted = true;
                break;
            case 2:
                SetNotRecommendButton();
                notRecommendHighlighted = true;
                break;
        }

        // The start button is hidden when the game has no launch id or the system config has games
        // turned off.
        if (data.gameLaunchId == 0)
        {
            buttonStart.gameObject.SetActive(false);
        }

        if (!NetManager.Instance().systemConfigData.isOpenGame)
        {
            buttonStart.gameObject.SetActive(false);
        }

        if (data.unLocked)
        {
            buttonStart.GetComponentInChildren<Text>().text = "启动";
        }
        else
        {
            buttonStart.GetComponentInChildren<Text>().text = "解锁";
        }

    }

    /// <summary>
    /// Undoes CreatGameDetailsDlg: the caller is re-shown before this dialog is destroyed.
    /// </summary>
    public void Onclick_Return()
    {
        if (transCall)
        {
            transCall.gameObject.SetActive(true);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 点击启动按钮
    /// </summary>
    public void Onclick_ButtonStart()
    {
        //如果用户没有登录
        if (NetManager.Instance().userData.userid == -1)
        {
            // requestType 0 matches no case in RefreshRecommend, so a later refresh leaves the
            // votes alone.
            requestType = 0;
            UIRootManager.Instance.CreatLogin(transform);
        }
        else
        {
            //如果用户已经解锁游戏
            if (data.unLocked)
            {
                WebSendMessage.Instance().SendCheckUserInRoomService();
            }
            //如果用户未解锁游戏，尝试解锁
            else
            {
                WebSendMessage.Instance().SendGetGameUnlockCost(data.gameLaunchId);
            }
        }
    }

    public void Onclick_ButtonDescribe()
    {

    }

    /// <summary>
    /// A video URL containing "landscape=1" first switches the canvas reference resolution to
    /// 1334x750 and rotates the screen to landscape. Only then is the web view opened.
    /// </summary>
    public void Onclick_ButtonVideo()
    {
        if (data.gameVideoUrl.Contains("landscape=1"))
        {
            WebViewDlg_New.isForceLandscape = true;
            if (transform.root.GetComponent<CanvasScaler>())
            {
                transform.root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1334, 750);
            }
            SysInfo.SetScreenOrientation(ScreenOrientation.LandscapeLeft);
        }
        UIRootManager.Instance.CreatWebView(transform, data.gameVideoUrl, "视 频 介 绍");
    }

    public void Onclick_ButtonRule()
    {
        UIRootManager.Instance.CreatWebView(transform, data.gameRuleUrl, "规 则 说 明");
    }

    /// <summary>
    /// Sends 0 to withdraw an existing recommend, or 1 to recommend. A logged-out user gets the
    /// login dialog instead, but requestType is still set to 1.
    /// </summary>
    public void Onclick_ButtonRecommend()
    {
        int userid = NetManager.Instance().userData.userid;
        if (userid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
        }
        else if (recommendHighlighted)
        {
            SendRecommendRequest(0);
        }
        else
        {
            SendRecommendRequest(1);
        }
        requestType = 1;
    }

    public void Onclick_ButtonNotRecommend()
    {
        int userid = NetManager.Instance().userData.userid;
        if (userid == -1)
        {
            UIRootManager.Instance.CreatLogin(transform);
        }
        else if (notRecommendHighlighted)
        {
            SendRecommendRequest(0);
        }
        else
        {
            SendRecommendRequest(2);
        }
        requestType = 2;
    }

    /// <summary>
    /// The recommend values 0 (none), 1 (recommend) and 2 (not recommend) match
    /// data.recommendStatus. No callback is passed, so the reply is handled outside this method.
    /// </summary>
    public void SendRecommendRequest(int recommend)
    {
        var form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", data.id);
        form.AddField("userId", NetManager.Instance().userData.userid);
        form.AddField("recommend", recommend);

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, 
            @"encyclopaedia/RecommendBoardGame",
        null));
    }

    /// <summary>
    /// The prefab's OnEnable runs during Instantiate, so the dialog reads DescribeData before
    /// transCall is assigned. SetParent with false keeps the prefab's local layout under
    /// transParent.
    /// </summary>
    public static void CreatGameDetailsDlg(Transform transCall, Transform transParent, GameObject prefab)
    {

        GameObject obj = GameObject.Instantiate<GameObject>(prefab);
        obj.name = "GameDetailsDlg";

        GameDetailsDlg dlg = obj.GetComponent<GameDetailsDlg>();
        dlg.transCall = transCall;

        obj.transform.SetParent(transParent, false);

        transCall.gameObject.SetActive(false);
    }

    public Transform transCall;
    /// <summary>
    /// Last vote action: 0 for start/login, 1 for recommend, 2 for not recommend. Read by
    /// RefreshRecommend.
    /// </summary>
    internal int requestType;
    /// <summary>
    /// Asks for the game named by userData.gameid, adding userId only when someone is logged in.
    /// </summary>
    internal void SendBoardGameInfoRequest()
    {
        var form = new WWWForm();
        form.AddField("version", Application.version);
        form.AddField("boardGameId", NetManager.Instance().userData.gameid);
        int userid = NetManager.Instance().userData.userid;
        if (userid != -1)
        {
            form.AddField("userId", userid);
        }

        StartCoroutine(WebManager.Instance().SendBoardWebRequest(form, @"encyclopaedia/GetBoardGameInfo",
        null));
    }

    /// <summary>
    /// recommendStatus is cleared to 0 before ResetRecommendButton or ResetNotRecommendButton runs.
    /// Those methods only decrement when the status is nonzero, so withdrawing a vote lowers the
    /// tally once, not twice.
    /// </summary>
    internal void RefreshRecommend(JsonData jsonData)
    {
        data = NetManager.Instance().userData.DescribeData;

        switch (requestType)
        {
            case 1:
                if (RecommendHighlighted)
                {
                    data.recommendStatus = 0;
                    MinusCount(numRecommend);
                    ResetRecommendButton();
                }
                else
                {
                    data.recommendStatus = 1;
                    AddCount(numRecommend);
                    SetRecommendButton();
                }

                // Switching sides moves one vote. With tallies 5/3 and an existing not-recommend,
                // tapping recommend sets status 1 and adds one, then this reset subtracts one,
                // giving 6/2.
                if (notRecommendHighlighted)
                {
                    ResetNotRecommendButton();
                }
                break;
            case 2:
                if (notRecommendHighlighted)
                {
                    data.recommendStatus = 0;
                    MinusCount(numNotRecommend);
                    ResetNotRecommendButton();
                }
                else
                {
                    data.recommendStatus = 2;
                    AddCount(numNotRecommend);
                    SetNotRecommendButton();
                }

                if (RecommendHighlighted)
                {
                    ResetRecommendButton();
                }
                break;
        }
    }

    /// <summary>
    /// Parses the displayed tally, so the label must hold an integer. The result is clamped at 0.
    /// </summary>
    public void MinusCount(Text commend)
    {
        int count = int.Parse(commend.text);
        count--;
        if (count < 0)
        {
            count = 0;
        }
        commend.text = count.ToString();
    }

    public void AddCount(Text commend)
    {
        int count = int.Parse(commend.text);
        count++;
        commend.text = count.ToString();
    }

    /// <summary>
    /// Also lowers the tally when the record still holds a vote and the user is logged in. This is
    /// how RefreshRecommend removes the opposite vote.
    /// </summary>
    public void ResetRecommendButton()
    {
        RecommendHighlighted = false;
        textRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0 && NetManager.Instance().userData.userid != -1)
        {
            MinusCount(numRecommend);
        }
        numRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    public void SetRecommendButton()
    {
        RecommendHighlighted = true;
        textRecommend.color = CommonFunc.HexToColor("ffad23ff");
        numRecommend.color = CommonFunc.HexToColor("ffad23ff");
    }

    public void ResetNotRecommendButton()
    {
        NotRecommendHighlighted = false;
        textNotRecommend.color = CommonFunc.HexToColor("888888ff");
        if (data.recommendStatus != 0 && NetManager.Instance().userData.userid != -1)
        {
            MinusCount(numNotRecommend);
        }
        numNotRecommend.color = CommonFunc.HexToColor("888888ff");
    }

    public void SetNotRecommendButton()
    {
        NotRecommendHighlighted = true;
        textNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
        numNotRecommend.color = CommonFunc.HexToColor("ff1043ff");
    }
}
