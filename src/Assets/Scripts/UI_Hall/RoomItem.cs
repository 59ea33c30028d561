using UnityEngine;
using UnityEngine.UI;

public class RoomItem : MonoBehaviour 
{
	[HideInInspector]
	public string roomTitle;
    public int roomID;

	// 房间相关UI事件
	public void OnClick_EnterRoom()
	{
		AudioManager.Instance().PlayBtnClick();

        Transform hallTransform = GameObject.Find("Canvas/Hall").transform;
        HallDlg hallDlg = hallTransform.GetComponent<HallDlg>();
        // HallDlg holds the last click time, so the 2.5 second throttle covers every room item. A
        // click at 10.0 followed by one at 11.0 is rejected, and one at 12.5 passes.
        if (Time.time - hallDlg.lastClickTime < 2.5f)
        {
            CommonFunc.ShowMessage("进出房间速度过快，请稍等再进");
            return;
        }
        hallDlg.lastClickTime = Time.time;

        //进入房间前 先离开房间
        NetManager.Instance().RequestLeaveRoom();
        // A leave request always goes out before the enter request.
        RequestEnterRoom();
	}

    void RequestEnterRoom()
    {
        // A room reported with roomid zero or below counts as destroyed.
        RoomItemData roomData = NetManager.Instance().userData.GetRoomItemDataByID(roomID);

        // 房间是否已销毁
        if (roomData.roomid <= 0)
        {
            CommonFunc.ShowMessage("此房间已销毁，无法加入");
            return;
        }

        Transform trans = GameObject.Find("Canvas/Hall").transform;
        HallDlg hallDlg = trans.GetComponent<HallDlg>();
        // Password rooms store roomID on HallDlg so the join sent after the prompt knows the
        // target. Open rooms join at once with an empty password.
        if (!string.IsNullOrEmpty(roomData.password))
        {
            trans.Find("AskInputPwd").gameObject.SetActive(true);
            hallDlg.clickedRoomID = roomID;
        }
        else
        {
            hallDlg.SendCanJoinService(roomID, string.Empty);
        }
    }


	/// <summary>
	/// 加载房间
	/// </summary>
	/// <param name="roomid">房间ID</param>
	/// <param name="strTitle">房间名</param>
	/// <param name="gameMode">游戏模式，0为基础版</param>
	/// <param name="teamMode">组队模式，0为单人</param>
	/// <param name="nowNum">当前人数</param>
	/// <param name="limitNum">房间总人数</param>
	/// <param name="status">房间状态，0为未开始</param>
	/// <param name="bPassword">是否有密码</param>
	public void Refresh(int roomid, string strTitle, int gameMode, int teamMode, 
		int nowNum, int limitNum, int status, bool bPassword)
	{
        roomID = roomid;
		roomTitle = strTitle;

		// 房间名
		Text titleText = this.transform.Find("TextTitle").GetComponent<Text>();
		titleText.text = strTitle;

		// 游戏模式
        Text txt = this.transform.Find("TextGame").GetComponent<Text>();
        string modeString = string.Format("{0}+{1}", gameMode == 0 ? "基础版" : "扩展版", teamMode == 0 ? "单人" : "2V2");
        txt.text = modeString;
        // The text moves left when the lock icon is shown beside it.
        if (bPassword)
        {
            txt.alignment = TextAnchor.MiddleLeft;
        }
        else
        {
            txt.alignment = TextAnchor.MiddleCenter;
        }

        Transform transLock = this.transform.Find("ImageLock");
        transLock.gameObject.SetActive(bPassword);

        // 人数
        Text numTxt = this.transform.Find("TextNum").GetComponent<Text>();
        string numString = string.Format("{0}/{1}", nowNum , limitNum);
        
        // Status 0 is green. Any other status is red.
        numTxt.text = (status == 0 ? "<color=#2edb4fff>" : "<color=#db2e4bff>") + numString + "</color>";
        // 状态
        Text statusTxt = this.transform.Find("TextStatus").GetComponent<Text>();
		statusTxt.text = status == 0 ? "<color=#2edb4fff>未开始</color>" : "<color=#db2e4bff>已开始</color>";
	}

    /// <summary>
    /// idx indexes roomItemDataList directly and must be within its range. A non-empty password
    /// turns on the lock.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        RoomItemData rim = NetManager.Instance().userData.roomItemDataList[idx];
        Refresh(rim.roomid, rim.title, rim.gameMode, rim.teamMode,
            rim.nowNum, rim.maxNum, rim.status, !string.IsNullOrEmpty(rim.password));
    }
}
