using LitJson;
using UnityEngine;

/// <summary>
/// 大厅（/Canvas/Hall）：房间列表、进入房间
/// </summary>
public class HallDlg : MonoBehaviour
{
    // 上次点击进入房间的时间
    public float lastClickTime;
    // 点击的有密码的房间
    public int clickedRoomID;

    public void RefreshRooms(int total)
    {
    }

    public void SendCanJoinService(int roomid, string password)
    {
    }

    public void EnterRoom()
    {
    }

    public bool IsOnlineAIGame()
    {
        return false;
    }

    public bool PrepareOnlineAIGameData()
    {
        return false;
    }

    public void GetBoardGameInnerRequestSuccess(JsonData data)
    {
    }

    public void OnClick_QuitGame()
    {
    }
}
