/*
 * Runs the lobby panel. On start it either rejoins a remembered room (a pending jump or a game
 * still in play) or offers the rank list. Each time it is enabled it asks the server for the room
 * list, and RefreshRooms redraws the list from the room data loaded so far. Fast join, password
 * entry and rejoin all end in a join request, and EnterRoom swaps this panel for the room panel.
 * The onlineAIGame flag links the two halves: the AI-game button sets it, every other way in
 * clears it, and PrepareOnlineAIGameData reads it after entry to send a ready request for the
 * robot game.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 大厅（/Canvas/Hall）：房间列表、进入房间
/// </summary>
public class HallDlg : MonoBehaviour
{
    // 上次点击进入房间的时间
    public float lastClickTime;
    // 点击的有密码的房间
    public int clickedRoomID;
    // 服务器上的房间总数
    private int totalRooms;
    // 在线人机对战（进房后直接请求机器人开局）
    private bool onlineAIGame;

    /// <summary>
    /// Runs once, after the first OnEnable has already requested the room list. The rank-list
    /// prompt shows while the isShowRankList preference is 0, which GetInt also returns when it was
    /// never saved; nothing in this class saves it.
    /// </summary>
    void Start()
    {
        // 邀请/跟随进房，或检测到仍在本游戏的房间中：重新加入该房间
        NetManager nm = NetManager.Instance();
        RoomData rd = nm.userData.curRoomData;
        // With roomid 0 or below no rejoin happens, even in jump mode, and jumpMode then stays
        // set.
        if ((nm.jumpMode || nm.userData.bIsPlaying) && rd.roomid > 0)
        {
            // Cleared before the request so a pending jump fires only once; bIsPlaying is left
            // unchanged.
            nm.jumpMode = false;
            SendCanJoinService(rd.roomid, rd.password);
        }
        else if (PlayerPrefs.GetInt("isShowRankList", 0) == 0)
        {
            // 第一次进入大厅：询问是否查看排行榜
            transform.parent.Find("ConfirmShowRankList").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unity runs this on every activation, so the list is requested again each time the hall is
    /// shown after EnterRoom hid it.
    /// </summary>
    void OnEnable()
    {
        //播放大喇叭
        if (NetManager.Instance().netLoudspeaker.HallLouderReady)
        {
            NetManager.Instance().netLoudspeaker.PlayLouder();
        }
        // 比赛模式（赛场观战）：显示比赛房间
        if (NetManager.Instance().userData.competitionMode)
        {
            WebSendMessage.Instance().SendGetRaceRoomListService();
        }
        else
        {
            WebSendMessage.Instance().SendGetRoomListService(1);
        }
    }

    /// <summary>
    /// total is the server's room count and is kept only for paging; the scroll list is sized by
    /// the rooms loaded so far.
    /// </summary>
    public void RefreshRooms(int total)
    {
        totalRooms = total;
        LoopVerticalScrollRect list = transform.Find("ScrollView").GetComponent<LoopVerticalScrollRect>();
        list.totalCount = NetManager.Instance().userData.roomItemDataList.Count;
        list.RefillCells();
    }

    /// <summary>
    /// 下一页房间
    /// </summary>
    public void OnClick_NextPage()
    {
        AudioManager.Instance().PlayBtnClick();
        int count = NetManager.Instance().userData.roomItemDataList.Count;
        // totalRooms is 0 until the first RefreshRooms, so before then this button only reports
        // that there are no more rooms.
        if (count >= totalRooms)
        {
            CommonFunc.ShowMessage("没有更多房间了");
            return;
        }
        // Asks for the page after the loaded ones by integer division: with CountInPage 10 and 20
        // rooms loaded, 20 / 10 + 1 requests page 3.
        WebSendMessage.Instance().SendGetRoomListService(count / WebManager.CountInPage + 1);
    }

    /// <summary>
    /// 快速加入
    /// </summary>
    public void OnClick_FastJoin()
    {
        AudioManager.Instance().PlayBtnClick();
        onlineAIGame = false;
        // Any current room is left before the server picks one to join.
        NetManager.Instance().RequestLeaveRoom();
        WebSendMessage.Instance().SendFastJoinRoomService();
    }

    /// <summary>
    /// 人机对战：快速加入房间，进房后请求机器人开局
    /// </summary>
    public void OnClick_AIGame()
    {
        OnClick_FastJoin();
        // Set after the call, because OnClick_FastJoin clears the flag.
        onlineAIGame = true;
    }

    /// <summary>
    /// 创建房间
    /// </summary>
    public void OnClick_CreateRoom()
    {
        AudioManager.Instance().PlayBtnClick();
        onlineAIGame = false;
        transform.parent.Find("CreateRoom").gameObject.SetActive(true);
    }

    /// <summary>
    /// 输入密码后确定进入房间
    /// </summary>
    public void OnClick_SurePwd()
    {
        AudioManager.Instance().PlayBtnClick();
        Transform askInputPwd = transform.Find("AskInputPwd");
        InputField input = askInputPwd.Find("InputField").GetComponent<InputField>();
        string pwd = input.text;
        // Emptied before hiding so that the next password prompt opens blank.
        input.text = string.Empty;
        askInputPwd.gameObject.SetActive(false);
        SendCanJoinService(clickedRoomID, pwd);
    }

    public void SendCanJoinService(int roomid, string password)
    {
        // A join made through here is a plain join, so the AI-game flag is dropped; only the fast
        // join from OnClick_AIGame keeps it.
        onlineAIGame = false;
        WebSendMessage.Instance().SendJoinRoomService(roomid, password);
    }

    // 加入房间成功：隐藏大厅，显示房间
    public void EnterRoom()
    {
        Transform canvas = transform.parent;
        canvas.Find("HallBottom").gameObject.SetActive(false);
        gameObject.SetActive(false);
        RoomDlg roomDlg = canvas.Find("Room").GetComponent<RoomDlg>();
        roomDlg.gameObject.SetActive(true);
        roomDlg.RefreshRoomTitle(NetManager.Instance().userData.curRoomData.title);
        roomDlg.RefreshRoom();
    }

    public bool IsOnlineAIGame()
    {
        return onlineAIGame;
    }

    /// <summary>
    /// Returns false and sends nothing unless the flag is set; otherwise it readies the current
    /// room and leaves the flag as it is.
    /// </summary>
    public bool PrepareOnlineAIGameData()
    {
        if (!onlineAIGame)
        {
            return false;
        }
        WebSendMessage.Instance().SendReadyService(NetManager.Instance().userData.curRoomData.roomid);
        return true;
    }

    public void GetBoardGameInnerRequestSuccess(JsonData data)
    {
    }

    // 大厅主页按返回键：确认后离开本游戏，回到主界面
    public void OnClick_QuitGame()
    {
        ConfirmDlg.Create(Resources.Load<GameObject>("Prefabs/UI/ConfirmDlg"), transform.parent, "确定要退出游戏吗？", delegate ()
        {
            // Any room is left before the Login scene replaces this one.
            NetManager.Instance().RequestLeaveRoom();
            SceneManager.LoadScene("Login");
        });
    }
}
