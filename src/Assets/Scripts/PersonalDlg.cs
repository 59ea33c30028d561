/*
 * Drives the personal page: it shows the user's profile and per-game statistics from NetManager's
 * userData, handles the page's buttons and prepares the avatar-change panel. On enable it sends a
 * user info query for the current user id. Refresh, RefreshTitle, ModifyNickName and RefreshAvatar
 * are public and only read or write userData and the UI, so they should be called once that data
 * is present. The music and effect switches are kept both in userData and in PlayerPrefs under
 * "music" and "audio", and Start brings the toggle buttons in line with stored off values. Three
 * avatar entry points, one inherited override and two image-pick callbacks, each end by opening
 * the "ChangeHead" panel with the configured cost and the picked texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalDlg : ChangeAvatar {
    [SerializeField]
    private Text[] userData;
    [SerializeField]
    private RectangleImage userHead;
    [SerializeField]
    private Image userAvatar;
    [SerializeField]
    private GameObject musicBtn;
    [SerializeField]
    private GameObject AudioBtn;
    private void OnEnable() {
        // A fresh query for the logged-in user is sent each time the page becomes active, so
        // reopening the page requests the data again.
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnClick_Return() {
        AudioManager.Instance().PlayBtnClick();
        // GameObject.Find only returns active objects, so the root Canvas must be active; the
        // sibling pages are then looked up beneath it.
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform bottomTransform = canvasTransform.Find("HallBottom");
        bottomTransform.GetComponent<HallBottomDlg>().OnClick_Main();

        Transform personalPage = canvasTransform.Find("Personal");
        personalPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 称号
    /// </summary>
    public void OnClick_Title()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform titleTransform = canvasTransform.Find("TitleOption");
        titleTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击音乐开关
    /// </summary>
    public void OnClick_Music()
    {
        AudioManager.Instance().PlayBtnClick();
        bool curSwitch = NetManager.Instance().userData.musicSwitcher;
        NetManager.Instance().userData.musicSwitcher = !curSwitch;
        // Stores the new state, not the old one: turning music off (curSwitch true) writes 0,
        // which Start later reads to set the toggle off.
        PlayerPrefs.SetInt("music",curSwitch?0:1);
        
    }

    /// <summary>
    /// 点击音效开关
    /// </summary>
    public void OnClick_Audio()
    {
        AudioManager.Instance().PlayBtnClick();
        bool curSwitch = NetManager.Instance().userData.audioSwitcher;
        NetManager.Instance().userData.audioSwitcher = !curSwitch;
        // Same rule as music: 0 means the effect sound has been switched off.
        PlayerPrefs.SetInt("audio", curSwitch ? 0 : 1);
    }

    /// <summary>
    /// 点击改名
    /// </summary>
    public void OnClick_ChangeName() {
        AudioManager.Instance().PlayBtnClick();
        Transform nicknameTransform = transform.Find("Nickname");
        nicknameTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击昵称确认
    /// </summary>
    public void OnClick_ConfirmNickname() {
        AudioManager.Instance().PlayBtnClick();
        // This absolute path lookup works only while the Nickname panel is active. The entered
        // text is sent as is, and ModifyNickName later reads this same field to apply it locally.
        Transform parent = GameObject.Find("Canvas/Personal/Nickname").transform;
        string inputString = parent.Find("ImageBG/InputField").GetComponent<InputField>().text;
        WebSendMessage.Instance().SendModifyNicknameService(inputString);
    }

    /// <summary>
    /// 点击昵称取消框
    /// </summary>
    public void OnClick_CloseNickname()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform parent = GameObject.Find("Canvas/Personal/Nickname").transform;
        InputField inputField = parent.Find("ImageBG/InputField").GetComponent<InputField>();
        // Clearing the field on cancel keeps old text from showing the next time the panel opens.
        inputField.text = string.Empty;
        parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击加金币
    /// </summary>
    public void OnClick_AddGold() {
        AudioManager.Instance().PlayBtnClick();
        Transform parent = transform.Find("StoneExchangeGoldDlg");
        parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击加钻石
    /// </summary>
    public void OnClick_AddDiamond() {
        AudioManager.Instance().PlayBtnClick();
        // The charge info request is sent before the ImageCharge panel is shown;
        // OnClick_CloseAddDiamond hides the panel again.
        WebSendMessage.Instance().SendGetChargeInfoService();
        transform.Find("ImageCharge").gameObject.SetActive(true);
    }

    public void OnClick_CloseAddDiamond() {
        transform.Find("ImageCharge").gameObject.SetActive(false);
    }

    public void OnClick_CloseTip()
    {
        transform.Find("ImageTip").gameObject.SetActive(false);
    }
    /// <summary>
    /// 点击战绩
    /// </summary>
    public void OnClick_RecordInfo() {
        AudioManager.Instance().PlayBtnClick();
        Transform canvasTransform = GameObject.Find("Canvas").transform;
        Transform personalPage = canvasTransform.Find("Personal");
        // Personal is hidden and RecordInfo is shown. RecordInfoDlg.OnClick_Return does the
        // reverse, which runs this page's OnEnable query again.
        personalPage.gameObject.SetActive(false);

        Transform infoTransform = canvasTransform.Find("RecordInfo");
        infoTransform.gameObject.SetActive(true);
    }


    /// <summary>
    /// 点击头像
    /// </summary>
    public void OnClick_Head() {
        ChangeAvatarRequest();
       
    }
    /// <summary>
    /// Override from ChangeAvatar that receives the chosen texture. A null texture only logs an
    /// error and the panel stays closed. Otherwise it opens the ChangeHead panel, writes
    /// changeIconCost from the system config into its prompt and hands the texture to
    /// AvatarChangeDlg.
    /// </summary>
    internal override void CreatUpdateAvatar(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            var changeAvatarObj = transform.Find("ChangeHead").gameObject;
            changeAvatarObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg ctrl = changeAvatarObj.GetComponent<AvatarChangeDlg>();
            ctrl.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗  <color=#ff0000ff>{0}</color> \n确认修改", cost.ToString());
            ctrl.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    void Start() {
        ToggleButtonController musicBtnControl = musicBtn.GetComponent<ToggleButtonController>();
        ToggleButtonController audioBtnControl = AudioBtn.GetComponent<ToggleButtonController>();

        // The image-swap handler is attached only while the callback is still empty, which keeps
        // it from being subscribed twice.
        if (musicBtnControl._toggleButtonClickCallBack == null) musicBtnControl._toggleButtonClickCallBack += musicBtnControl.ChangeButtonImage;
        if (audioBtnControl._toggleButtonClickCallBack == null) audioBtnControl._toggleButtonClickCallBack += audioBtnControl.ChangeButtonImage;
        // Only a stored 0 (off) changes anything: if the toggle starts on, it is clicked once to
        // turn it off. A stored 1 or a missing key leaves the toggle's initial state.
        if (PlayerPrefs.HasKey("music"))
        {
            if (PlayerPrefs.GetInt("music") == 0)
            {
                if (musicBtnControl.isOn == true)
                {
                    musicBtnControl.ToggleButtonClick();
                }
            }
        }
        if (PlayerPrefs.HasKey("audio"))
        {
            if (PlayerPrefs.GetInt("audio") == 0)
            {
                if (audioBtnControl.isOn == true)
                {
                    audioBtnControl.ToggleButtonClick();
                }

            }
        }
        RefreshGameName();

        
    }
    public void Refresh()
    {
        UserData data = NetManager.Instance().userData;
        userHead.cornerSize = 0.5f;
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(data.iconurl, userHead);

        // Only the first worn item url is shown; with an empty list the avatar image keeps
        // whatever it had.
        if (data.wearedUrlList.Count > 0)
        {
            string url = data.wearedUrlList[0];
            userAvatar.GetComponent<AsyncImageDownload>().SetAsyncImage(url, userAvatar);
        }
        userData[0].text = data.nickname;
        userData[2].text = data.meili.ToString();
        userData[3].text = data.gold.ToString();
        userData[4].text = data.diamond.ToString();
        RefreshTitle();
        UserGameData gameData = data.GetCurUserGameData();
        // Without game data for the current game, labels 1 and 5 to 10 keep their previous text.
        if (gameData == null) return;
        userData[1].text = gameData.exp.ToString();
        userData[5].text = gameData.standings.ToString();
        userData[6].text = gameData.winbout.ToString();
        userData[7].text = gameData.totalbout.ToString();
        userData[8].text = gameData.score.ToString();
        // Integer percentage of escaped games, rounded down: 3 escapes in 7 games gives 300 / 7 =
        // 42, shown as "42%". Zero games shows "0%" instead of dividing by zero.
        userData[9].text = ((gameData.totalbout == 0) ? 0 : (gameData.escapebout * 100 / gameData.totalbout)) + "%";
        userData[10].text = string.Format("Lv:{0}", gameData.level.ToString());

        

    }

    public void RefreshTitle()
    {
        UserData data = NetManager.Instance().userData;
        // A null or empty title shows the fixed placeholder text.
        if (string.IsNullOrEmpty(data.title))
        {
            userData[11].text = "无";
        }
        else
        {
            userData[11].text = data.title;
        }
    }

    /// <summary>
    /// Applies the name already typed in the Nickname panel to userData and label 0, then closes
    /// the panel. It does not clear the field, and the panel must be active for the path lookup.
    /// </summary>
    public void ModifyNickName()
    {
        Transform parent = GameObject.Find("Canvas/Personal/Nickname").transform;
        string newName = parent.Find("ImageBG/InputField").GetComponent<InputField>().text;
        NetManager.Instance().userData.nickname = newName;
        userData[0].text = newName;

        parent.gameObject.SetActive(false);
    }

    public void RefreshAvatar(string iconurl)
    {
        userHead.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(iconurl, userHead);
    }

    private void RefreshGameName()
    {
        // The game id is cast to GameType and the enum name picks the resource, e.g. a value named
        // Manila loads "GameTitle/titleManila".
        GameType gameType = (GameType)NetManager.Instance().userData.gameid;
        string path = string.Format("GameTitle/title{0}", gameType.ToString());

        Sprite sprite = Resources.Load<Sprite>(path);
        Transform titleTransform = transform.Find("Top/ImageTitle");
        titleTransform.GetComponent<Image>().sprite = sprite;
    }
    /// <summary>
    /// Decodes a base64 image through CommonFunc and opens the same ChangeHead panel as
    /// CreatUpdateAvatar; nothing in this class calls it. An empty string only logs an error.
    /// </summary>
    void Callback_PickImage_With_Base64(string base64)
    {
        if (!string.IsNullOrEmpty(base64))
        {
            Texture2D tex = CommonFunc.Base64StringToTexture2D(base64);

            var changeAvatarObj = transform.Find("ChangeHead").gameObject;
            changeAvatarObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg ctrl = changeAvatarObj.GetComponent<AvatarChangeDlg>();
            ctrl.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗  <color=#ff0000ff>{0}</color> \n确认修改", cost.ToString());
            ctrl.texture2D = tex;
            
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    /// <summary>
    /// Texture pick callback: computes a target size whose longest side is 200, passes it to
    /// TextureUtility.ScaleBilinear, then opens the ChangeHead panel with the texture.
    /// </summary>
    void  AndroidCallBack_PickImage_With_Texture(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            int w = texture2D.width;
            int h = texture2D.height;
            int maxHeight = 200;
            int changeWidth = 0;
            int changeHeight = 0;

            //限制头像尺寸，假设头像最长一条边最大不超过200
            if (w <= maxHeight && h <=maxHeight)
            {
                if(h > w)
                {
                    changeHeight = maxHeight;
                    changeWidth = w * maxHeight / h;
                }
                else
                {
                    changeWidth = maxHeight;
                    changeHeight = h * maxHeight / w;
                }
            }
            else if(h >w)
            {
                changeHeight = maxHeight;
                changeWidth = w * maxHeight / h;
            }
            else
            {
                changeWidth = maxHeight;
                changeHeight = h * maxHeight / w;
            }

            TextureUtility.ScaleBilinear(texture2D, changeWidth, changeHeight);
            var changeAvatarObj = transform.Find("ChangeHead").gameObject;
            changeAvatarObj.SetActive(true);
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg ctrl = changeAvatarObj.GetComponent<AvatarChangeDlg>();
            ctrl.diamondCost.GetComponent<Text>().text = string.Format("修改头像需消耗  <color=#ff0000ff>{0}</color> \n确认修改", cost.ToString());
            ctrl.texture2D = texture2D;
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }


}
