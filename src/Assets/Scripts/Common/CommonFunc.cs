using cn.sharesdk.unity3d;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Rendering;
using LitJson;

public class CommonFunc
{
    /// <summary>
    /// Read once when the class is first used; a later rotation or resize is not reflected. 1125 by
    /// 2436 gives about 0.46.
    /// </summary>
    public static readonly float ScreenScaler = (float)Screen.width / (float)Screen.height;
    /// <summary>
    /// Width over height threshold of about 0.562. IsFullScreenDevice is true for ratios below it.
    /// </summary>
    private static float constScaler = 750.0f / 1334.0f;

    public static bool IsScreenOrientPortrait()
    {
        string strSceneName = SceneManager.GetActiveScene().name;
        return IsScreenOrientPortraitBySceneName(strSceneName);
    }
    public static bool IsScreenOrientPortraitBySceneName(string strName)
    {
        switch (strName)
        {
            case "Carcassonne":
                // Carcassonne follows the device's current orientation instead of a fixed one.
                return Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;
            case "Login": return true;
            case "Hall": return true;
            case "Manila": return true;
            case "Bricks": return true;
            case "Duel": return true;
            case "Stones": return false;
            case "MrJack": return false;
            case "Dominion": return false;
            case "Art": return false;
            case "CatanIsland": return false;
            // Scenes not listed count as portrait.
            default: return true;
        }
    }

    public static void GetOtherPlayerRootPath(out string rootPath)
    {
        // Scenes not listed use "/Canvas" as the root for shared popups.
        rootPath = "/Canvas";
        string strSceneName = SceneManager.GetActiveScene().name;
        switch (strSceneName)
        {
            case "Login":
                rootPath = "/Canvas/UIRoot/ReUseUI";
                break;
            case "MrJack":
                rootPath = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
                break;
            case "Stones":
                rootPath = "/Canvas/Root";
                break;
            case "Bricks":
                rootPath = "/Root/UILayer/Canvas";
                break;
            case "CatanIsland":
                rootPath = "/Root/Canvas";
                break;
        }
    }

    public static void ShowMessage(string strContent, float stayTime = 0.0f, MessageBoxDlg.CompleteFunc func = null)
    {

        // Does nothing outside play mode or when no active object named "Canvas" exists.
        if (Application.isPlaying == false)
            return;
        GameObject layer1 = GameObject.Find("Canvas");
        if (layer1 == null)
            return;
        // A single "messageBox" child is reused; the prefab is loaded only the first time.
        var msgBoxTransform = layer1.transform.Find("messageBox");
        GameObject msgObj = null;
        if (msgBoxTransform == null)
        {
            msgObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/MessageBox"));
            msgObj.name = "messageBox";
            msgObj.transform.SetParent(layer1.transform);
            msgObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            msgObj = msgBoxTransform.gameObject;
        }
        msgObj.GetComponent<MessageBoxDlg>().ShowMessage(strContent, stayTime, func);
    }

    public static void ShowLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        if (Application.isPlaying == false)
            return;

        GameObject layer1 = GameObject.Find("Canvas");
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform loadingTransform = tf.Find("LoadingDlg");

        LoadingDlg l = null;
        if (loadingTransform == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/LoadingDlg") as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(tf, false);
            // A large index moves the dialog to the end of its siblings, so it draws over them.
            go.transform.SetSiblingIndex(1000);
            go.name = "LoadingDlg";
            l = go.GetComponent<LoadingDlg>();
        }
        else
        {
            // A dialog that was hidden earlier is reactivated instead of a second one being
            // created.
            loadingTransform.gameObject.SetActive(true);
            l =  loadingTransform.GetComponent<LoadingDlg>();
        }
        l.ShowLoadingDlg(showType);
    }

    public static void CloseLoadingDlg(LoadingDlg.ShowType showType = LoadingDlg.ShowType.eNone)
    {
        GameObject layer1 = GameObject.Find("Canvas");
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform loadingTransform = tf.Find("LoadingDlg");
        if (loadingTransform == null)
            return;
        LoadingDlg l = loadingTransform.GetComponent<LoadingDlg>();
        if (l == null)
            return;
        l.CloseLoadingDlg(showType);
    }

    public static void ShowEnsureDlg()
    {
        Transform layer1 = GameObject.Find("Canvas").transform;
        // Returns if one is already open, so repeated calls never stack dialogs.
        if (layer1.Find("EnsureDlg") != null)
            return;
        GameObject prefab = null;
        string strSceneName = SceneManager.GetActiveScene().name;
        switch (strSceneName)
        {
            case "Login":
                prefab = Resources.Load("Prefabs/UI/EnsureLoginDlg") as GameObject;
                break;
            case "Hall":
                prefab = Resources.Load("Prefabs/UI/EnsureHallDlg") as GameObject;
                break;
            default:
                // Every scene except Login uses the Hall variant.
                prefab = Resources.Load("Prefabs/UI/EnsureHallDlg") as GameObject;
                break;
        }

        var tipObj = UnityEngine.Object.Instantiate(prefab);
        tipObj.name = "EnsureDlg";
        tipObj.transform.SetParent(layer1, false);
    }

    public static void ShowOnlyEnsureDlg()
    {
        Transform layer1 = GameObject.Find("Canvas").transform;
        if (layer1.Find("OnlyEnsureDlg") != null)
            return;

		GameObject prefab = null;
		string strSceneName = SceneManager.GetActiveScene().name;
		switch (strSceneName) {
		case "Login":
			prefab = Resources.Load ("Prefabs/UI/OnlyEnsureLoginDlg") as GameObject;
			break;
		case "Hall":
			prefab = Resources.Load ("Prefabs/UI/OnlyEnsureHallDlg") as GameObject;
			break;
		default:
			prefab = Resources.Load ("Prefabs/UI/OnlyEnsureHallDlg") as GameObject;
			break;
		}
		// Nothing is shown if the prefab fails to load.
		if (prefab == null) {
			return;
		}
		var tipObj = UnityEngine.Object.Instantiate(prefab);
        tipObj.name = "OnlyEnsureDlg";
        tipObj.transform.SetParent(layer1, false);
    }

    public static void ShowChatDlg(string strParentName)
    {
        GameObject layer1 = GameObject.Find(strParentName);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform chatTransform = tf.Find("Chat");
        if (chatTransform == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/Chat") as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(tf, false);
            // Index 2000 keeps chat above the loading dialog's 1000. The loudspeaker is placed
            // relative to this.
            go.transform.SetSiblingIndex(2000);
            go.name = "Chat";
            go.SetActive(true);
        }
        else
        {
            chatTransform.gameObject.SetActive(true);
        }
    }

    public static void ShowOtherPlayerDlg(HallPageEnum e = HallPageEnum.main)
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform otherPlayerTransform = tf.Find("OtherPlayer");
        if(otherPlayerTransform == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/OtherPlayer") as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(tf, false);
            go.name = "OtherPlayer";
            go.SetActive(true);
            // The page to return to is set on both paths, so a reused dialog goes back to the
            // latest caller.
            go.GetComponent<OtherPlayerDlg>().SetLastPage(e);
        }
        else
        {
            otherPlayerTransform.gameObject.SetActive(true);
            otherPlayerTransform.GetComponent<OtherPlayerDlg>().SetLastPage(e);
        }
        // Opening from the rank page hides the Rank panel under "Canvas".
        if(e == HallPageEnum.rank)
        {
            var obj = GameObject.Find("Canvas");
            if(obj != null)
            {
                var rankObj = obj.transform.Find("Rank");
                if (rankObj != null)
                    rankObj.gameObject.SetActive(false);
            }
        }
    }

    public static void ShowReplayDlg()
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform replayTransform = tf.Find("Replay");
        if (replayTransform == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/Replay") as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(tf, false);
            go.name = "Replay";
            go.SetActive(true);
            replayTransform = go.transform;
            // The offset applies only when the replay dialog is first created. A reused dialog
            // keeps the position from its first game.
            var replayRoot = replayTransform.Find("ReplayRoot").GetComponent<RectTransform>();
            switch (NetManager.Instance().userData.gameid)
            {
                case (int)GameType.Carcassonne: replayRoot.anchoredPosition = new Vector2(0, 240); break;
                case (int)GameType.Manila: replayRoot.anchoredPosition = new Vector2(0, 160); break;
                case (int)GameType.Stones: replayRoot.anchoredPosition = new Vector2(0, 70); break;
                case (int)GameType.Duel: replayRoot.anchoredPosition = new Vector2(0, 180); break;
                case (int)GameType.Bricks: replayRoot.anchoredPosition = new Vector2(0, 70); break;
                case (int)GameType.CatanIsland: replayRoot.anchoredPosition = new Vector2(0, 70); break;
                case (int)GameType.Dominion: replayRoot.anchoredPosition = new Vector2(0, 70); break;
                case (int)GameType.Art: replayRoot.anchoredPosition = new Vector2(0, 70); break;
                default: replayRoot.anchoredPosition = new Vector2(0, 70); break;
            }
        }
        else
        {
            replayTransform.gameObject.SetActive(true);
        }

        replayTransform.GetComponent<ReplayDlg>().StartPlay();
    }

    public static void ReplayStart()
    {
        // Needs at least two recorded messages: index 0 is the room data JSON, index 1 the first
        // in-game message.
        if (NetManager.Instance().userData.replayNetMsgList.Count < 2)
            return;
        JsonData wmsg = JsonMapper.ToObject(NetManager.Instance().userData.replayNetMsgList[0]);
        RoomData rd = NetManager.Instance().userData.curRoomData;
        WebManager.Instance().ParseRoomData(wmsg, rd);
        // Overrides the room title after parsing, so the replay never shows the recorded title.
        rd.title = "录像回放";

        NetManager.Instance().netRecvMsg.RecvMessageInGame(NetManager.Instance().userData.replayNetMsgList[1]);

        // The game scene must have the same name as its GameType enum member.
        SwitchScene.nextSceneName = ((GameType)NetManager.Instance().userData.gameid).ToString();
        // The Switch scene reads these statics, so they must be set before it loads.
        SwitchScene.beforeLoadAction = NetManager.Instance().netRecvMsg.ResetBeforeLoadReplay;
        SwitchScene.completeAction = ShowReplayDlg;
        SceneManager.LoadScene("Switch");
    }

    public static void ReplayFinalMsg()
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform replayTransform = tf.Find("Replay");
        if (replayTransform != null)
        {
            ReplayDlg replayDlg = replayTransform.GetComponent<ReplayDlg>();
            replayDlg.PlayFinalReplayMsg();
        }
    }

    public static string GetReplayMsg()
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return string.Empty;
        Transform tf = layer1.transform;
        if (tf == null)
            return string.Empty;
        Transform replayTransform = tf.Find("Replay");
        if (replayTransform != null)
        {
            ReplayDlg replayDlg = replayTransform.GetComponent<ReplayDlg>();
            return replayDlg.GetReplayMsg();
        }
        return string.Empty;
    }

    public static void RunReplayMsg(float fTime)
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform replayTransform = tf.Find("Replay");
        if (replayTransform != null)
        {
            ReplayDlg replayDlg = replayTransform.GetComponent<ReplayDlg>();
            replayDlg.PlayReplayMsgByGame(fTime);
        }
    }
    public static void ReturnSceneFromReplay()
    {
        // The room id is reset to -1 and the replay data cleared before leaving, so no stale room
        // survives the scene change.
        NetManager.Instance().userData.curRoomData.roomid = -1;
        NetManager.Instance().userData.curRoomData.gameMode = 0;
        NetManager.Instance().userData.curRoomData.teamMode = 0;
        NetManager.Instance().userData.curRecommendRecordInfo.Reset();
        NetManager.Instance().userData.replayNetMsgList.Clear();
        NetManager.Instance().userData.roomMemberDataList.Clear();
        // Set by StartLoadReplay and chooses between going back to Login and going to the Hall
        // record list.
        if (ReplayDlg.bGoBackLogin)
        {
            // The start page depends on isOpenGame: Encyclopedia when it is false, PK when it is
            // true.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                MainPanelDlg.startPage = MainPage.Encyclopedia;
                MainPanelDlg.shown = MainPage.Encyclopedia;
            }
            else
            {
                MainPanelDlg.startPage = MainPage.PK;
                MainPanelDlg.shown = MainPage.PK;
            }
            SceneManager.LoadScene("Login");
        }
        else
        {
            // 进入战绩回放
            NetManager.Instance().enterRecordMode = true;
            SceneManager.LoadScene("Hall");
        }
    }

    public static void StartLoadReplay(string url, int gameid, bool bGoBackLogin)
    {
        if (Application.isPlaying == false)
            return;
        // Stops with a message on a null or empty address before any object is created.
        if (string.IsNullOrEmpty(url))
        {
            ShowMessage("战报地址有误，无法播放");
            return;
        }
        GameObject layer1 = GameObject.Find("Canvas");
        if (layer1 == null)
            return;
        var loadReplayTransform = layer1.transform.Find("LoadReplay");
        GameObject loadReplayObj = null;
        if (loadReplayTransform == null)
        {
            loadReplayObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LoadReplay"));
            loadReplayObj.name = "LoadReplay";
            loadReplayObj.transform.SetParent(layer1.transform);
        }
        else
        {
            loadReplayObj = loadReplayTransform.gameObject;
        }

        // Stored before loading starts, because ReturnSceneFromReplay reads it after the replay
        // ends.
        ReplayDlg.bGoBackLogin = bGoBackLogin;
        loadReplayObj.GetComponent<LoadReplay>().StartLoad(url, gameid);
    }

    public static void FinishGame()
    {
        NetManager.Instance().userData.bIsPlaying = false;
        NetManager.Instance().userData.bIsGameEnd = true;
        // The game is marked ended before user info is requested again, so the response arrives in
        // a finished state.
        WebSendMessage.Instance().SendQueryUserInfoService(NetManager.Instance().userData.userid);
    }

    public static string GetCurGameChineseName()
    {
        return GetGameChineseName(NetManager.Instance().userData.gameid);
    }

    public static string GetGameChineseName(int t)
    {
        switch ((GameType)t)
        {
            case GameType.Carcassonne:
                return "卡卡城";
            case GameType.Manila:
                return "马尼拉";
            case GameType.Stones:
                return "宝石商人";
            case GameType.Bricks:
                return "花砖新语";
            case GameType.CatanIsland:
                return "卡坦岛";
            case GameType.MrJack:
                return "杰克先生";
            case GameType.Dominion:
                return "领地";
            case GameType.Duel:
                return "长安对决";
            case GameType.Art:
                return "拍卖艺术";
        }
        // Ids outside the listed games give an empty name.
        return string.Empty;
    }

    public static bool IsInGameScene()
    {
        string strSceneName = string.Empty;
        // Maps the current game id to its scene name; it matches only while that game's scene is
        // active.
        switch ((GameType)NetManager.Instance().userData.gameid)
        {
            case GameType.Carcassonne:
                strSceneName = GameType.Carcassonne.ToString();
                break;
            case GameType.Manila:
                strSceneName = GameType.Manila.ToString();
                break;
            case GameType.Stones:
                strSceneName = GameType.Stones.ToString();
                break;
            case GameType.Bricks:
                strSceneName = GameType.Bricks.ToString();
                break;
            case GameType.CatanIsland:
                strSceneName = GameType.CatanIsland.ToString();
                break;
            case GameType.MrJack:
                strSceneName = GameType.MrJack.ToString();
                break;
            case GameType.Dominion:
                strSceneName = GameType.Dominion.ToString();
                break;
            case GameType.Duel:
                strSceneName = GameType.Duel.ToString();
                break;
            case GameType.Art:
                strSceneName = GameType.Art.ToString();
                break;
        }
        return SceneManager.GetActiveScene().name == strSceneName;
    }

    public static bool IsPlayingGame()
    {
        // The playing flag alone is enough. Otherwise, any scene other than Login or Hall counts
        // as playing if the current user is in the room member list.
        if (NetManager.Instance().userData.bIsPlaying)
            return true;
        string strSceneName = SceneManager.GetActiveScene().name;
        if (!(strSceneName == "Login" || strSceneName == "Hall"))
        {
            if (NetManager.Instance().userData.roomMemberDataList.Count <= 0)
                return false;
            RoomMemberData rmd = NetManager.Instance().userData.GetRoomMemberDataByUserID(NetManager.Instance().userData.userid);
            return rmd != null;
        }
        return false;
    }

    public static void DeleteAccountInfo()
    {
        // Removes exactly the three keys that LoginDlg.SetupModules writes, which turns off
        // auto-login.
        PlayerPrefs.DeleteKey("account");
        PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("logintype");
    }

    public static void SetVisibleByCanvasGroup(CanvasGroup c, bool visible)
    {
        if (c == null)
            return;
        // Hides the group, disables input and stops it from blocking clicks, without deactivating
        // the object.
        c.alpha = visible ? 1 : 0;
        c.interactable = visible;
        c.blocksRaycasts = visible;
    }

    public static Color GetColorByPower(int power)
    {
        // Thresholds are checked from high to low, so 1750 matches the 1700 band. Anything under
        // 1600 is white.
        if (power >= 2000)
            return new Color(255 / 255.0f, 116 / 255.0f, 40 / 255.0f);
        if (power >= 1800)
            return new Color(243 / 255.0f, 113 / 255.0f, 255 / 255.0f);
        if (power >= 1700)
            return new Color(0 / 255.0f, 186 / 255.0f, 255 / 255.0f);
        if (power >= 1600)
            return new Color(7 / 255.0f, 239 / 255.0f, 182 / 255.0f);
        return Color.white;
    }

    public static System.DateTime ConvertJavaLongtimeToDatetime(long time_JAVA_Long)
    {
        DateTime UTCstart = new DateTime(1970, 1, 1, 0, 0, 0);
        long ticks3 = UTCstart.Ticks;

        // Java time is in milliseconds and a tick is 100 ns, hence the factor 10000. 3,600,000 ms
        // is 36,000,000,000 ticks, one hour after the epoch.
        long ticks2 = ticks3 + time_JAVA_Long * 10000;
        // The UTC result is shifted to UTC+8; the returned DateTime's Kind is Unspecified.
        DateTime endtime = (new DateTime(ticks2)).AddHours(8);
        return endtime;
    }

    public static bool IsFullScreenDevice
    {
        get
        {
            return ScreenScaler < constScaler;
        }
    }

	public static bool IsiPhoneX
	{
		get
		{
			// Each of the three listed sizes is matched in both orientations.
			if (Screen.height == 1125 && Screen.width == 2436 || Screen.height == 2436 && Screen.width == 1125 || Screen.height == 1242 && Screen.width == 2688 || Screen.height == 2688 && Screen.width == 1242 || Screen.height == 828 && Screen.width == 1792 || Screen.height == 1792 && Screen.width == 828)
			{
				return true;
            }
			return false;
        }
    }

    public static string LocalPath()
    {
		// Android-style jar URL pointing into the assets folder of the package at dataPath.
		string path = "jar:file://" + Application.dataPath + "!/assets/";
		return path;
    }

    public static string ColorToHex(Color color)
    {
        // Output order is RGBA with two upper-case hex digits each: opaque red gives "FF0000FF".
        int r = Mathf.RoundToInt(color.r * 255);
        int g = Mathf.RoundToInt(color.g * 255);
        int b = Mathf.RoundToInt(color.b * 255);
        int a = Mathf.RoundToInt(color.a * 255);
        string hex = String.Format("{0:X2}{1:X2}{2:X2}{3:X2}", r, g, b, a);
        return hex;
    }

    public static Color HexToColor(string hex)
    {
        // Expects at least 8 hex digits as RRGGBBAA with no leading '#'. Shorter input makes
        // Substring throw, and non-hex digits make Parse throw. "FF0000FF" gives opaque red.
        byte br = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte bg = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte bb = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte ba = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float r = br / 255f;
        float g = bg / 255f;
        float b = bb / 255f;
        float a = ba / 255f;
        return new Color(r, g, b, a);
    }

    public static Texture2D TextureFromSprite(Sprite sprite)
    {
        // A sprite narrower than its texture is cut out of an atlas, so its pixels are copied into
        // a new texture.
        if (sprite.rect.width != sprite.texture.width)
        {
            // Only the width is compared, so a sprite spanning the full width returns the shared
            // texture itself rather than a copy.
            Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y, (int)sprite.textureRect.width, (int)sprite.textureRect.height);
            newTexture.SetPixels(newColors);
            newTexture.Apply();
            return newTexture;
        }
        else
            return sprite.texture;
    }

    public static string TruncateTextHorizontal(Text text, string message)
    {
        // The text is left unchanged when it may overflow, when a fitter sizes it to the preferred
        // width, or when the rect has no width.
        if (text.horizontalOverflow == HorizontalWrapMode.Overflow)
            return message;
        ContentSizeFitter contentSizeFitter = text.GetComponent<ContentSizeFitter>();
        if (contentSizeFitter != null && contentSizeFitter.horizontalFit == ContentSizeFitter.FitMode.PreferredSize)
            return message;
        float fGoalWidth = text.transform.GetComponent<RectTransform>().rect.width;
        if (fGoalWidth < float.Epsilon)
            return message;
        char magicDot = '.';
        Font font = text.font;
        int textWidth = 0;
        int dotWidth = 0;
        // Glyphs must be requested first, or GetCharacterInfo may report zero advances.
        font.RequestCharactersInTexture(message + magicDot, text.fontSize, text.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();
        font.GetCharacterInfo(magicDot,out characterInfo,text.fontSize);
        dotWidth = characterInfo.advance;
        // Room for "..." is reserved. With a width of 100 and a dot advance of 5, the kept text
        // shrinks to at most 85.
        int realGoalWidth = (int)fGoalWidth - (dotWidth * 3);
        char[] messageCharArray = message.ToCharArray();
        List<int> deleteList = new List<int>();
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < messageCharArray.Length; i++)
        {
            font.GetCharacterInfo(messageCharArray[i],out characterInfo,text.fontSize);
            textWidth = textWidth + characterInfo.advance;
            // Characters are kept while the full width still fits. A message that fits entirely is
            // returned without dots.
            if (textWidth <= fGoalWidth)
            {
                stringBuilder.Append(messageCharArray[i]);
                deleteList.Add(characterInfo.advance);
            }
            else
            {
                textWidth = textWidth - characterInfo.advance;
                if (deleteList.Count > 0)
                {
                    // On the first overflow, at least one kept character is removed, then more
                    // until the width fits the reserved target.
                    do
                    {
                        stringBuilder.Remove(stringBuilder.Length - 1, 1);
                        textWidth = textWidth - deleteList[deleteList.Count - 1];
                        deleteList.RemoveAt(deleteList.Count - 1);
                    }
                    while (textWidth > realGoalWidth && deleteList.Count > 0);
                }
                stringBuilder.Append("...");
                break;
            }
        }
        return stringBuilder.ToString();
    }

    public static int CalculateLengthOfText(string message, Text tex)
    {
        int totalLength = 0;
        Font myFont = tex.font;
        // Requested first so the advances are valid. The result is the sum of advances at the
        // text's font size.
        myFont.RequestCharactersInTexture(message, tex.fontSize, tex.fontStyle);
        CharacterInfo characterInfo = new CharacterInfo();
        char[] characterArray = message.ToCharArray();
        foreach (char c in characterArray)
        {
            myFont.GetCharacterInfo(c, out characterInfo, tex.fontSize);
            totalLength = totalLength + characterInfo.advance;
        }
        return totalLength;
    }

    public static bool EnablePlayBackgroundMusic()
    {
        // Both music and sound default to on until a value is saved. A stored value above 0 means
        // on.
        if (PlayerPrefs.HasKey("music"))
            return PlayerPrefs.GetInt("music") > 0;
        return true;
    }

    public static bool EnablePlayAudio()
    {
        if (PlayerPrefs.HasKey("audio"))
            return PlayerPrefs.GetInt("audio") > 0;
        return true;
    }

    public static Texture2D Base64StringToTexture2D(string base64)
    {
        // Always returns a texture. On bad base64 the error is logged and the blank 4x4 texture is
        // returned unchanged.
        Texture2D t = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        try
        {
            byte[] b = Convert.FromBase64String(base64);
            t.LoadImage(b);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return t;
    }

    public static string GetChannel()
    {
        return AndroidTool.GetChannel();
    }

    public static bool CompareGameType(int gameId)
    {
        // Accepts ids 1 to 14 inclusive.
        if (gameId <= 0 || gameId >= 15) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 分享配置
    /// </summary>
    public static ShareContent ShareConfig(string text, bool isLocalImage, string imagePath, string title, string url, int shareType, string comment = null)
    {
        ShareContent content = new ShareContent();
        content.SetText(text);

        // imagePath is a file path when local, otherwise a URL.
        if(isLocalImage)
            content.SetImagePath(imagePath);
        else
            content.SetImageUrl(imagePath);

        content.SetTitleUrl(url);
        content.SetTitle(title);
        content.SetUrl(url);
        content.SetShareType(shareType);

        // A comment is set only when one is given.
        if(comment != null)
        {
            Debug.Log("========comment + " + comment + "==========");
            content.SetComment(comment);
        }

        return content;
    }

    public static string GetChatParentPathInScene()
    {

        string current_scene = SceneManager.GetActiveScene().name;
        string path = string.Empty;
        // Scenes not listed give an empty path.
        switch (current_scene)
        {
            case "Hall":
                path = "/Canvas/Room";
                break;
            case "Carcassonne":
            case "Manila":
            case "Duel":
            case "Dominion":
            case "Art":
                path = "/Canvas";
                break;
            case "Stones":
                path = "/Canvas/Root";
                break;
            case "MrJack":
                path = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip";
                break;
            case "Bricks":
                path = "/Root/UILayer/Canvas";
                break;
            case "CatanIsland":
                path = "/Root/Canvas";
                break;
        }
        return path;
    }

    public static string GetChatFullPathInScene()
    {
        return GetChatParentPathInScene() + "/Chat";
    }

    public static string GetChatAlertPathInScene()
    {
        string current_scene = SceneManager.GetActiveScene().name;
        string path = string.Empty;
        switch (current_scene)
        {
            case "Hall":
                path = "/Canvas/Room/ButtonChat/ImageNotification";
                break;
            case "Carcassonne":
                path = "/Canvas/GameBottom/ButtonChat/ImageNotification";
                break;
            case "Manila":
                path = "/Canvas/ButtonChat/ImageNotification";
                break;
            case "Duel":
                path = "/Canvas/PanelPlayerSelfInfo/ButtonChat/ImageNotification";
                break;
            case "Stones":
                path = "/Canvas/Root/PlayersLayer/ButtonChat/ImageNotification";
                break;
            case "MrJack":
                path = "/UIMain/Camera/Canvas/PanelMain/PanelPopupTip/ButtonChat/ImageNotification";
                break;
            case "Bricks":
                path = "/Root/UILayer/Canvas/ButtonChat/ImageNotification";
                break;
            case "CatanIsland":
                path = "/Root/Canvas/ButtonChat/ImageNotification";
                break;
            case "Dominion":
                path = "/Canvas/UIRoot/ButtonChat/ImageNotification";
                break;
            case "Art":
                path = "/Canvas/Button/ButtonChat/ImageNotification";
                break;
        }
        return path;
    }

    public static void SetChatAlertVisible(bool visible)
    {
        string path = GetChatAlertPathInScene();
        // 隐藏后的提示图 GameObject.Find 找不到，从聊天按钮下找
        int slash = path.LastIndexOf('/');
        // Unlisted scenes give an empty path, and LastIndexOf then returns -1, so nothing is
        // changed.
        GameObject chatButtonObj = slash > 0 ? GameObject.Find(path.Substring(0, slash)) : null;
        // Transform.Find also searches inactive children, which GameObject.Find skips.
        Transform chatImageAlertObj = chatButtonObj != null ? chatButtonObj.transform.Find(path.Substring(slash + 1)) : null;
        if(chatImageAlertObj != null)
        {
            chatImageAlertObj.gameObject.SetActive(visible);
        }
    }

    /// <summary>
    /// 显示游戏内小喇叭
    /// </summary>
    /// <param name="msg"></param>
    public static void ShowLoudspeakerInGame(string msg)
    {
        if (Application.isPlaying == false)
            return;
        GameObject layer1 = GameObject.Find("Canvas");
        if (layer1 == null)
            return;
        var LoudspeakerTransform = layer1.transform.Find("LoudspeakerInGame");
        if (LoudspeakerTransform == null)
        {
            var LoudspeakerObj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UI/LoudspeakerInGame"));
            LoudspeakerObj.name = "LoudspeakerInGame";
            LoudspeakerObj.transform.SetParent(layer1.transform, false);
            LoudspeakerObj.transform.localScale = new Vector3(1f, 1f, 1f);
            LoudspeakerTransform = LoudspeakerObj.transform;

        }
        else
        {
            LoudspeakerTransform.gameObject.SetActive(true);
        }
        // Placed just below Chat so the chat panel draws over it. Without Chat, index 1999 sits
        // under chat's 2000.
        if (LoudspeakerTransform != null)
        {
            string chatParent = GetChatParentPathInScene();
            var obj = GameObject.Find(chatParent);
            if(obj != null)
            {
                var chatTransform = obj.transform.Find("Chat");
                if(chatTransform == null)
                {
                    LoudspeakerTransform.SetSiblingIndex(1999);
                }
                else
                {
                    LoudspeakerTransform.SetSiblingIndex(chatTransform.GetSiblingIndex() - 1);
                }
            }
        }
        LoudspeakerTransform.GetComponent<LoudspeakerInGame>().ShowMsg(msg);
    }

    public static void PlayAds(bool bWin, GameObject btn)
    {
        UserData ud = NetManager.Instance().userData;
        if (bWin)
        {
            // Each reward type has its own daily counter and is refused with a message at 0.
            // CouldPlayAd applies the same rule.
            if (ud.adStonecount <= 0)
            {
                ShowMessage("今日观看广告奖励已达上限，无法获得更多奖励");
                return;
            }
        }
        else
        {
            if (ud.adStandingscount <= 0)
            {
                ShowMessage("今日观看广告奖励已达上限，无法获得更多奖励");
                return;
            }
        }
        if (bWin)
            InstantiateAdRewardDlg(btn, bWin);
        else
        {
            // Uses the standing from the user's game data, then from the room member data, and
            // falls back to 1500.
            int nStanding = 1500; // 默认积分
            UserGameData data = NetManager.Instance().userData.GetCurUserGameData();
            if (data != null)
            {
                nStanding = data.standings;
            }
            else
            {
                RoomMemberData rmd = NetManager.Instance().userData.GetCurRoomMemberData();
                if (rmd != null && rmd.userGameData != null)
                    nStanding = rmd.userGameData.standings;
            }
            InstantiateAdRewardDlg(btn, bWin, nStanding);
        }
        string gamerSid = NetManager.Instance().userData.userid.ToString();
        string placementId = "getstanding";
        if (bWin) placementId = "getstone";
        // The reward request goes out only when the completion callback reports one of the two
        // known placement ids.
        UnityAdsHelper.ShowAd(gamerSid,placementId,
            delegate(string placementId3)
            {
                if(placementId3 == "getstone")
                {
                    WebSendMessage.Instance().SendAdGetStone();
                }
                else if(placementId3 == "getstanding")
                {
                    WebSendMessage.Instance().SendAdGetStandings();
                }
            },
            delegate(string placementId3)
            {
                CommonFunc.ShowMessage("检测到跳过播放广告，无法获得奖励");
            },
            delegate (string placementId3)
            {
                CommonFunc.ShowMessage("播放广告失败，无法获得奖励");
            }
        );
    }

    public static bool CouldPlayAd(bool bWin)
    {
        UserData ud = NetManager.Instance().userData;
        if (bWin)
        {
            return ud.adStonecount > 0;
        }
        else
        {
            return ud.adStandingscount > 0;
        }
    }

    private static void InstantiateAdRewardDlg(GameObject btn, bool bWin, int nCurStanding = 0)
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        // Created hidden and only once. If a dialog already exists it keeps its earlier button and
        // standing, and ShowAdRewardDlg later shows it.
        Transform adRewardTransform = tf.Find("AdReward");
        if (adRewardTransform == null)
        {
            GameObject prefab = Resources.Load("Prefabs/UI/AdReward") as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(tf, false);
            go.name = "AdReward";
            go.gameObject.SetActive(false);
            go.GetComponent<AdRewardDlg>().SetPlayAdBtn(btn, bWin, nCurStanding);
        }
    }

    public static void ShowAdRewardDlg(int nDiamond = 0)
    {
        string rootPath = "";
        GetOtherPlayerRootPath(out rootPath);
        GameObject layer1 = GameObject.Find(rootPath);
        if (layer1 == null)
            return;
        Transform tf = layer1.transform;
        if (tf == null)
            return;
        Transform adRewardTransform = tf.Find("AdReward");
        // Nothing happens unless PlayAds created the dialog first.
        if (adRewardTransform != null)
        {
            adRewardTransform.gameObject.SetActive(true);
            adRewardTransform.GetComponent<AdRewardDlg>().Refresh(nDiamond);
        }
    }
}
