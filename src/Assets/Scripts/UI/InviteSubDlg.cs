/*
 * Runs the invite sub-window. It loads either community friends through GangSDK or recent online
 * players through a web request that is answered in QueryRecentOnlineUsersSuccess. Each user is
 * wrapped as unselected, stored in NetManager's user data, and shown in a loop scroll list after
 * InvitePlayerItemUI.userType is set. The private userType tracks the active tab, and callbacks
 * redraw only when the tab still matches, so a late reply for the other tab fills data without
 * showing it. OnClick_Invite gathers the selected rows into a comma-separated id string and sends
 * it with the room details through WebSendMessage. For friends, a GangSDK message is sent first.
 */
using GangSDKUnity;
using LitJson;
using SG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Android;
using UnityEngine.UI;

/// <summary>
/// 邀请面板子窗口
/// </summary>
public class InviteSubDlg : MonoBehaviour
{
    // 用户类型
    // 1.社群好友  2.最近在线玩家
    private int userType;

    // Use this for initialization
    void Start()
    {
        // The friends tab is the default, and its list is fetched as soon as the window starts.
        userType = 1;
        GetFriendList();
    }

    /// <summary>
    /// 账号选择切换
    /// </summary>
    /// <param name="isOn"></param>
    public void OnValueChanged(bool isOn)
    {
        // A toggle group raises an event for the toggle turning off as well as the one turning on.
        // Ignoring the off event means the list is rebuilt only once per switch.
        if (!isOn)
        {
            return;
        }

        Transform trans = this.transform.Find("Info/ScrollView");
        // Old rows are cleared first, so the previous tab's cells don't stay visible while the new
        // data loads.
        trans.GetComponent<InitOnStart>().ClearScrollView();

        Transform transToggleGroup = this.transform.Find("Info/ToggleGroup");

        if (transToggleGroup.GetChild(0).GetComponent<Toggle>().isOn)
        {
            userType = 1;
            GetFriendList();

            // The chosen tab's label turns white and the other label takes the second colour.
            transToggleGroup.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
            transToggleGroup.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");
        }

        if (transToggleGroup.GetChild(1).GetComponent<Toggle>().isOn)
        {
            userType = 2;
            // No list is shown here. It is drawn when QueryRecentOnlineUsersSuccess handles the
            // reply and userType is still 2.
            WebSendMessage.Instance().SendQueryRecentOnlineUsers();

            transToggleGroup.GetChild(0).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("0f739dff");
            transToggleGroup.GetChild(1).Find("Label").GetComponent<Text>().color = CommonFunc.HexToColor("ffffffff");
        }
    }

    public void QueryRecentOnlineUsersSuccess(JsonData data)
    {
        // The JsonData is serialised back to text so that LitJson can map it onto typed beans.
        List<RecentOnlineUserBean> usersBeanList = JsonMapper.ToObject<List<RecentOnlineUserBean>>(JsonMapper.ToJson(data));

        // The list is cleared before filling, so each reply replaces the previous one instead of
        // adding to it.
        NetManager.Instance().userData.recentOnlineUsersList.Clear();

        if (usersBeanList != null && usersBeanList.Count > 0)
        {
            // 将数据转为字典
            foreach (var user in usersBeanList)
            {
                XPRecentOnlineUserBean xpUser = new XPRecentOnlineUserBean();
                xpUser.bean = user;
                xpUser.isSelected = false;
                NetManager.Instance().userData.UpdateRecentOnlineUsersData(xpUser);
            }

            // The count is checked again after the loop because entries go in through
            // UpdateRecentOnlineUsersData rather than being added here.
            if (NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
            {
                // If the user has switched back to friends before the reply arrived, the data is
                // stored but not drawn.
                if (userType == 2)
                {
                    ShowRecentUserList();
                }
            }
            else
            {
                CommonFunc.ShowMessage("暂时没有符合的玩家");
            }
        }
        else
        {
            CommonFunc.ShowMessage("暂时没有符合的玩家");
        }
    }

    /// <summary>
    /// 邀请面板子窗口关闭按钮点击
    /// </summary>
    public void OnClick_Close()
    {
        AudioManager.Instance().PlayBtnClick();

        Destroy(gameObject);
    }

    /// <summary>
    /// 邀请好友
    /// </summary>
    public void OnClick_Invite()
    {
        Debug.Log("OnClick_Invite");

        AudioManager.Instance().PlayBtnClick();

        // Each selected row appends "id," and the trailing comma is removed afterwards. For
        // example, ids 12 and 34 give "12,34," and then "12,34".
        string targetUserids = string.Empty;

        if (userType == 1)
        {
            // An empty friend list returns without any message.
            if (NetManager.Instance().userData.gangFriendList.Count == 0)
            {
                return;
            }

            GangFriendInviteBean gangFriendInviteBean = new GangFriendInviteBean();
            gangFriendInviteBean.alert = "确定加入房间？";

            if (string.IsNullOrEmpty(NetManager.Instance().userData.gameIcon))
            {
                // This fallback icon is used when the user data carries no game icon.
                gangFriendInviteBean.icon = "http://cdn.example/images/logo200.png";
            }
            else
            {
                gangFriendInviteBean.icon = NetManager.Instance().userData.gameIcon;
            }

            gangFriendInviteBean.title = "邀请你加入房间一起对战~！";
            gangFriendInviteBean.type = 3;

            // A room id of zero or less stops the invite before any selection is read.
            if (NetManager.Instance().userData.curRoomData.roomid <= 0)
            {
                CommonFunc.ShowMessage("获取邀请信息异常，请退出游戏再试");
                return;
            }

            // The extra map carries what a recipient needs to join the room: inviter name, room
            // id, password and game id.
            Dictionary<string, object> extra = new Dictionary<string, object>();
            extra.Add("playername", NetManager.Instance().userData.nickname);
            extra.Add("roomid", NetManager.Instance().userData.curRoomData.roomid);
            extra.Add("password", NetManager.Instance().userData.curRoomData.password);
            extra.Add("gameid", NetManager.Instance().userData.gameid);

            gangFriendInviteBean.extra = extra;

            List<string> friend = new List<string>();
            for (int i = 0; i < NetManager.Instance().userData.gangFriendList.Count; i++)
            {
                XPGangFriendBean xpBean = NetManager.Instance().userData.gangFriendList[i];
                if (xpBean.isSelected)
                {
                    // Two ids come from each selected friend. The friendid goes to the SDK
                    // message, and the gameuserid goes to the server request below.
                    friend.Add(xpBean.bean.friendid);

                    targetUserids = targetUserids + xpBean.bean.gameuserid + ",";
                }
            }

            if (!string.IsNullOrEmpty(targetUserids))
            {
                targetUserids = targetUserids.Remove(targetUserids.Length - 1, 1);
            }

            Debug.Log("targetUserids1 = " + targetUserids);

            // Having no selection is detected by the SDK recipient list, not by the id string.
            if (friend.Count == 0)
            {
                CommonFunc.ShowMessage("你还没有选择好友~！");
                return;
            }

            // After the SDK message, execution continues to the server request below whatever the
            // SDK result.
            GangSDK.sendMessage(friend, gangFriendInviteBean, GangSDKSendInviteMessageSuccessCallback, GangSDKSendInviteMessageFailureCallback);
        }
        else if (userType == 2)
        {
            if (NetManager.Instance().userData.recentOnlineUsersList.Count == 0)
            {
                return;
            }

            for (int i = 0; i < NetManager.Instance().userData.recentOnlineUsersList.Count; i++)
            {
                XPRecentOnlineUserBean xpBean = NetManager.Instance().userData.recentOnlineUsersList[i];
                if (xpBean.isSelected && xpBean.isSelected)
                {
                    // For recent players, the id sent is the bean's userid.
                    targetUserids = targetUserids + xpBean.bean.userid + ",";
                }
            }

            // For recent players, an empty string is the only signal that nothing was selected.
            if (!string.IsNullOrEmpty(targetUserids))
            {
                targetUserids = targetUserids.Remove(targetUserids.Length - 1, 1);
            }
            else
            {
                CommonFunc.ShowMessage("你还没有选择玩家~！");
                return;
            }

            Debug.Log("targetUserids2 = " + targetUserids);
        }
        else
        {
            CommonFunc.ShowMessage("邀请异常，请稍后再试");
            return;
        }

        // Both tabs reach this shared request. userType is passed along so the request carries
        // which list the ids came from.
        UserData userData = NetManager.Instance().userData;

        WebSendMessage.Instance().SendInviteUsers(targetUserids, userData.nickname,
                               CommonFunc.GetGameChineseName(userData.gameid), userData.curRoomData.roomid,
                               userData.curRoomData.password, userData.curRoomData.title, userType);
    }

    public void GetFriendList()
    {
        GangSDK.getFriendList(GangSDKGetFriendsSuccessCallback, GangSDKGetFriendsFailureCallback);
    }

    public void GangSDKGetFriendsSuccessCallback(List<GangFriendBean> friends)
    {
        // The list is cleared before the new friends are added, so a repeated fetch doesn't
        // duplicate rows.
        NetManager.Instance().userData.gangFriendList.Clear();

        if (friends != null && friends.Count > 0)
        {
            // 将数据转为字典
            foreach (var friend in friends)
            {
                XPGangFriendBean xpBean = new XPGangFriendBean();
                xpBean.bean = friend;
                xpBean.isSelected = false;
                NetManager.Instance().userData.UpdateGangFriendData(xpBean);
                Debug.Log("friendid = " + xpBean.bean.friendid + "\n iconurl = " + xpBean.bean.iconurl + "\n nickname = " + xpBean.bean.nickname);
            }

            // The count is read again because entries are added through UpdateGangFriendData.
            if (NetManager.Instance().userData.gangFriendList.Count > 0)
            {
                // The list is drawn only if the friends tab is still active when the SDK replies.
                if (userType == 1)
                {
                    ShowFriendList();
                }
            }
            else
            {
                CommonFunc.ShowMessage("你还有没添加好友，请前往社群添加");
            }
        }
        else
        {
            CommonFunc.ShowMessage("你还有没添加好友，请前往社群添加");
        }
    }

    public void GangSDKGetFriendsFailureCallback(string message)
    {
        CommonFunc.ShowMessage("获取好友列表失败 " + message);
        Debug.Log("GangSDKGetFriendsFailureCallback message = " + message);
    }

    public void GangSDKSendInviteMessageSuccessCallback(string message)
    {
        Debug.Log("GangSDKSendInviteMessageSuccessCallback message = " + message);
    }

    public void GangSDKSendInviteMessageFailureCallback(string message)
    {

    }

    // 邀请成功
    public void InviteUserSuccess()
    {
        CommonFunc.ShowMessage("邀请成功");

        DestroyImmediate(gameObject);
    }


    // 邀请失败
    public void InviteUserFailure()
    {

    }


    //展示好友列表
    private void ShowFriendList()
    {
        // The static type must be set before Refresh, so recycled cells read the friend list.
        InvitePlayerItemUI.userType = 1;

        Transform trans = this.transform.Find("Info/ScrollView");
        if (trans != null && NetManager.Instance().userData.gangFriendList.Count > 0)
        {
            LoopVerticalScrollRect loop = trans.GetComponent<LoopVerticalScrollRect>();
            // totalCount is set before Refresh, so the scroll rect builds one row per stored
            // friend.
            loop.totalCount = NetManager.Instance().userData.gangFriendList.Count;

            InitOnStart initOnStart = trans.GetComponent<InitOnStart>();

            initOnStart.Refresh();
        }
    }

    //展示最近在线玩家列表
    private void ShowRecentUserList()
    {
        // This works the same way as ShowFriendList, but points the cells at the recent online
        // users list.
        InvitePlayerItemUI.userType = 2;
        Transform trans = this.transform.Find("Info/ScrollView");
        if (trans != null && NetManager.Instance().userData.recentOnlineUsersList.Count > 0)
        {
            LoopVerticalScrollRect loop = trans.GetComponent<LoopVerticalScrollRect>();
            loop.totalCount = NetManager.Instance().userData.recentOnlineUsersList.Count;

            InitOnStart initOnStart = trans.GetComponent<InitOnStart>();

            initOnStart.Refresh();
        }
    }
}
