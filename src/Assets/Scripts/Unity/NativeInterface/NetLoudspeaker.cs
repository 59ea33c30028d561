/*
 * Receives loudspeaker broadcasts as JSON and keeps them in a playback queue (louderMsgs) and a
 * history (louderRecords). It also mirrors them into the chat dialog's list and plays them through
 * NotificationAnimation tweens in the Login and Hall scenes. PlayLouder takes the next message,
 * marks the channel it used as not ready and starts a tween; setting that channel's ready flag
 * from false back to true calls PlayLouder again, so messages play one at a time. The current
 * tween and its message type are static and shared by every instance, and a sceneUnloaded handler
 * finishes the tween or trims the queue on scene changes.
 */
using LitJson;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum LouderType
{
    none,normalPlayer,vip,system
}

public class NetLoudspeaker{

    #region props
    /// <summary>
    /// 小喇叭播放列表
    /// </summary>
    public List<string> louderRecords = new List<string>();
    private string strEnableLouder;
    public string sysLouder;
    /// <summary>
    /// Playback queue, oldest first: dequeued by ReFreshEnableLouder and trimmed to maxMsgsCount by
    /// CutMsgs.
    /// </summary>
    private List<string> louderMsgs = new List<string>();
    public int maxMsgsCount = 10;
    public int maxRecordsCount = 20;
    private bool bEnLouderReady = true;
    /// <summary>
    /// Only a false-to-true change starts the next message, and only while FiLouderReady is also
    /// true; assigning false, or true when already true, just stores the value.
    /// </summary>
    public bool EnLouderReady
    {
        get
        {
            return bEnLouderReady;
        }

        set
        {
            //false->true
            if (!bEnLouderReady && value)
            {
                bEnLouderReady = value;
                //播放新的LouderMsg
                if (bEnLouderReady && bFiLouderReady)
                    PlayLouder();
            }
            else
                bEnLouderReady = value;
        }
    }
    private bool bFiLouderReady = true;
    public bool FiLouderReady
    {
        get
        {
            return bFiLouderReady;
        }

        set
        {
            //false->true
            if (!bFiLouderReady && value)
            {
                bFiLouderReady = value;
                //播放新的LouderMsg
                if (bEnLouderReady && bFiLouderReady)
                    PlayLouder();
            }
            else
                bFiLouderReady = value;
        }
    }
    private bool bHallLouderReady = true;
    /// <summary>
    /// Unlike the Login-scene pair, the hall, room and game flags replay on their own false-to-true
    /// change without checking any other flag.
    /// </summary>
    public bool HallLouderReady
    {
        get
        {
            return bHallLouderReady;
        }

        set
        {
            //false->true
            if (!bHallLouderReady && value)
            {
                bHallLouderReady = value;
                //播放新的LouderMsg
                PlayLouder();
            }
            else
                bHallLouderReady = value;
        }
    }

    private bool bRoomLouderReady = true;
    public bool RoomLouderReady
    {
        get
        {
            return bRoomLouderReady;
        }

        set
        {
            //false->true
            if (!bRoomLouderReady && value)
            {
                bRoomLouderReady = value;
                //播放新的LouderMsg
                PlayLouder();
            }
            else
                bRoomLouderReady = value;
        }
    }

    private bool bGameLouderReady = true;
    public bool GameLouderReady
    {
        get
        {
            return bGameLouderReady;
        }

        set
        {
            //false->true
            if (!GameLouderReady && value)
            {
                bGameLouderReady = value;
                //播放新的LouderMsg
                PlayLouder();
            }
            else
                bGameLouderReady = value;
        }
    }

    /// <summary>
    /// Static, so the tween and its type persist across instances and scenes until the scene-unload
    /// handler clears them.
    /// </summary>
    public static DG.Tweening.Tweener playingTweener;
    public static LouderType playingLouderType = LouderType.none;

	
	#endregion

    public NetLoudspeaker()
    {
        // Each instance registers its own handler, so every scene unload runs it once per
        // constructed instance.
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += resetPlayingTweenerOnSceneChanged;
    }

    private void resetPlayingTweenerOnSceneChanged(Scene arg0)
    {
        // Leaving Login or Hall completes the current tween with its callbacks, drops it and marks
        // every channel ready; unloading any other scene only trims the queue.
        if(arg0.name == "Login"
               || arg0.name == "Hall" )
        {
            if (playingTweener != null)
            {
                playingTweener.Complete(true);
                playingTweener = null;
            }
            ResetReadyStatus();
        }
        else
            CutMsgs();
    }

    public void ResetReadyStatus()
    {
        // Writes the backing fields directly, so no setter runs and nothing starts playing here.
        this.bEnLouderReady = true;
        this.bFiLouderReady = true;
        this.bHallLouderReady = true;
        this.bRoomLouderReady = true;
        this.bGameLouderReady = true;
    }
    /// <summary>
    /// 接收小喇叭消息
    /// </summary>
    public void RecvMessage(string message)
	{
		if(string.IsNullOrEmpty(message))
			return;

		// The payload is nested: the outer object's data member holds JSON text that is parsed a
		// second time for nickname and msg.
		JsonData json = JsonMapper.ToObject(message);
        if (json["data"] == null)
            return;
		string data = json["data"].ToString();
		JsonData _json = JsonMapper.ToObject(data);
		string nickname = (string)_json["nickname"];
        string msg = (string)_json["msg"];
        // For example, nickname A and msg hi give [A]hi.
        string result = string.Format("[{0}]{1}", nickname, msg);

        //将外部小喇叭内容显示到ChatDlg界面
        RefreshLoudspeakerInChatDlg(nickname, msg);

        CommonFunc.ShowLoudspeakerInGame(result);

        // Outside the game scene, the message joins both the history and the queue, and the Login
        // or Hall notification dialog is refreshed if present.
        if (!CommonFunc.IsInGameScene())
        {
            //游戏外弹窗显示
            louderRecords.Add(result);
            louderMsgs.Add(result);
            //通知外部小喇叭界面刷新
            switch (SceneManager.GetActiveScene().name)
            {
                case "Login":
                    {
                        Transform notiDlg = UIRootManager.Instance.transPopWindow.Find("NotificationDlg");
                        if (notiDlg)
                        {
                            notiDlg.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                        }
                    }
                    break;
                case "Hall":
                    {
                        GameObject goNotify = GameObject.Find("/Canvas/NotificationDlg");
                        if (goNotify)
                        {
                            goNotify.GetComponent<NotificationDlg>().RefreshLoudspeaker();
                        }
                    }
                    break;
            }//end of switch(SceneManager.GetActiveScene().name)


            //因为游戏外才小喇叭提示（播放动画)，所以只用处理游戏外的小喇叭播放状态
            if (playingTweener != null && playingTweener.IsPlaying())
            {
                // A playing player message is sped to double time; any other playing type, such as
                // the system text, is completed at once with its callbacks.
                if (playingLouderType == LouderType.normalPlayer)
                    playingTweener.timeScale = 2;
                else
                    playingTweener.Complete(true);
            }
        }
	}

      
    /// <summary>
    /// 播放小喇叭
    /// </summary>
    public void PlayLouder()
    {
        // Only the Login and Hall scenes show loudspeaker tweens; other scenes fall to default and
        // do nothing.
        switch (SceneManager.GetActiveScene().name)
        {
            case "Login":
                {
                    Transform TF = UIRootManager.Instance.transMainPanel.Find("UpPanel");
                    Transform result = TF.Find("Encyclopedia");
                    Transform TF1;
                    // Passing true finds the animation even when it is inactive; activeInHierarchy
                    // then decides whether the Encyclopedia slot or, failing that, the PK slot is
                    // used.
                    TF1 = result.GetComponentInChildren<NotificationAnimation>(true).transform;
                    if (TF1.gameObject.activeInHierarchy)
                    {
                        NotificationAnimation notify = TF1.GetComponent<NotificationAnimation>();
                        // Dequeues first, so the count passed to ShowMsg is what remains: one
                        // queued message leaves 0 and ShowMsg gets 1, while three leave 2 and
                        // ShowMsg gets 2.
                        playingLouderType = ReFreshEnableLouder();
                        // An empty queue with an empty sysLouder leaves nothing to show, and the
                        // ready flag is left untouched.
                        if (string.IsNullOrEmpty(strEnableLouder))
                            break;
                        // Cleared before the tween starts, because setting it back to true later
                        // is what triggers the next message.
                        EnLouderReady = false;
                        playingTweener = notify.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                        break;
                    }
                    Transform TF2 = TF.Find("PK");
                    Transform result1 = TF2.GetComponentInChildren<NotificationAnimation>(true).transform;
                    if (result1.gameObject.activeInHierarchy)
                    {
                        NotificationAnimation notify = result1.GetComponent<NotificationAnimation>();
                        playingLouderType = ReFreshEnableLouder();
                        if (string.IsNullOrEmpty(strEnableLouder))
                            break;
                        FiLouderReady = false;
                        playingTweener = notify.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);
                        break;
                    }
                }
                break;
            case "Hall":
                {
                    Transform Canvas = GameObject.Find("Canvas").transform;
                    // The hall notification is preferred; the room one is tried only when the hall
                    // one is inactive, and if neither is active nothing plays.
                    Transform Hall = Canvas.Find("Hall/Top/ImageBG/ImageTrump/NotificationHall");
                    //show in hall
                    if (Hall.gameObject.activeInHierarchy)
                    {
                        playingLouderType = ReFreshEnableLouder();
                        if (string.IsNullOrEmpty(strEnableLouder))
                            break;
                        HallLouderReady = false;
                        NotificationAnimation notify = Hall.GetComponent<NotificationAnimation>();
                        playingTweener = notify.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2); ;
                    }
                    else
                    {
                        //show in room
                        Hall = Canvas.Find("Room/ImageTop/ImageTrump/NotificationRoom");
                        if (Hall.gameObject.activeInHierarchy)
                        {
                            playingLouderType = ReFreshEnableLouder();
                            if (string.IsNullOrEmpty(strEnableLouder))
                                break;
                            RoomLouderReady = false;
                            NotificationAnimation notify = Hall.GetComponent<NotificationAnimation>();
                            playingTweener = notify.ShowMsg(strEnableLouder, louderMsgs.Count == 0 ? 1 : 2);

                        }
                        else
                            break;
                    }
                }
                break;
            default:
                break;
        }        
    }

    /// <summary>
    /// Returns normalPlayer after dequeuing the oldest queued message. Otherwise it returns system
    /// with sysLouder, which is not consumed and so repeats each time the queue is empty.
    /// </summary>
    private LouderType ReFreshEnableLouder()
    {
        if (louderMsgs.Count != 0)
        {
            strEnableLouder = louderMsgs[0];
            louderMsgs.RemoveAt(0);
            return LouderType.normalPlayer;
        }
        else
        {
            strEnableLouder = sysLouder;
            return LouderType.system;
        }
    }

    /// <summary>
    /// Dequeues the oldest message, or returns an empty string when the queue is empty.
    /// </summary>
    private string GetNextMsgInGameScene()
    {
        if (louderMsgs.Count > 0)
        {
            string result = louderMsgs[0];
            louderMsgs.RemoveAt(0);
            return result;
        }
        return string.Empty;
    }

    internal void CutMsgs()
    {
        // Keeps the newest maxMsgsCount messages: with 13 queued and a limit of 10, the first
        // three are removed.
        if(louderMsgs.Count > maxMsgsCount)
        {
            louderMsgs.RemoveRange(0, louderMsgs.Count - maxMsgsCount);
        }
    }

    internal void CutRecords()
    {
        if (louderRecords.Count > maxRecordsCount)
        {
            // Starts at index 1, so the first record stays: with 25 records and a limit of 20,
            // indices 1 to 5 are removed, leaving record 0 and the newest 19.
            louderRecords.RemoveRange(1, louderRecords.Count - maxRecordsCount);
        }
    }


    private void RefreshLoudspeakerInChatDlg(string strName, string strMsg)
    {
        // Messages whose sender is the fixed system name are not added to the chat list.
        if(strName == "系统")
        {
            return;
        }
        ChatItemData data = new ChatItemData();
        data.bPlayed = false;
        data.userName = strName;
        data.content = strMsg;
        NetManager.Instance().userData.loudspeakerItemDataList.Add(data);
        // The shared chat list holds at most 20 loudspeaker items, dropping the oldest.
        if(NetManager.Instance().userData.loudspeakerItemDataList.Count > 20)
        {
            NetManager.Instance().userData.loudspeakerItemDataList.RemoveAt(0);
        }
        string path = CommonFunc.GetChatFullPathInScene();
        GameObject chatObj = GameObject.Find(path);
        // Appends straight into an open chat dialog; when the dialog is missing or its own active
        // flag is off, only the chat alert is shown.
        if (chatObj != null && chatObj.activeSelf)
        {
            chatObj.GetComponent<ChatDlg>().AddNewLoudspeakerItem(data);
        }
        else
        {
            CommonFunc.SetChatAlertVisible(true);
        }
    }
}
