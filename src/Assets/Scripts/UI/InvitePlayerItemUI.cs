/*
 * Provides a row in the invite list, along with the wrapper models that rows display. The static
 * userType selects which shared list in NetManager's user data a row index reads: 1 for community
 * friends, 2 for recent online users. ScrollCellIndex fetches the wrapper at that index, and
 * Refresh copies its avatar, nickname and selection into the cell. The cell's Toggle writes back
 * through OnValueChange into the same wrapper, which InviteSubDlg later scans to collect invitees.
 */
using GangSDKUnity;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InvitePlayerItemUI : MonoBehaviour
{
    /// <summary>
    /// This field is shared by every cell. A value of 0 makes ScrollCellIndex do nothing and
    /// OnValueChange ignore toggles.
    /// </summary>
    public static int userType = 0;

    private XPGangFriendBean xpBean;
    private XPRecentOnlineUserBean xpRecentBean;

    private void ScrollCellIndex(int idx)
    {
        if (userType == 1)
        {
            // Indices past the end are ignored. With 5 friends, idx 5 returns and the cell keeps
            // whatever it showed before.
            if (idx >= NetManager.Instance().userData.gangFriendList.Count)
            {
                return;
            }
            var bean = NetManager.Instance().userData.gangFriendList[idx];
            Refresh(bean);
        }
        else if (userType == 2)
        {
            if (idx >= NetManager.Instance().userData.recentOnlineUsersList.Count)
            {
                return;
            }
            var bean = NetManager.Instance().userData.recentOnlineUsersList[idx];
            Refresh(bean);
        }
        else
        {
            return;
        }
    }

    public void Refresh(XPGangFriendBean bean)
    {
        // The wrapper is kept so that OnValueChange can write the selection back into the same
        // object stored in the shared list.
        xpBean = bean;
        Transform trans = transform.Find("Head/Avatar");
        RectangleImage imageAvatar = trans.GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpBean.bean.iconurl, imageAvatar);

        Transform trans2 = transform.Find("Head/Nickname");
        Text name = trans2.GetComponent<Text>();
        name.text = xpBean.bean.nickname;

        // 选中状态
        transform.GetComponent<Toggle>().isOn = bean.isSelected;
    }

    // 刷新最近在线玩家
    public void Refresh(XPRecentOnlineUserBean bean)
    {
        xpRecentBean = bean;

        Transform trans = transform.Find("Head/Avatar");
        RectangleImage imageAvatar = trans.GetComponent<RectangleImage>();
        transform.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(xpRecentBean.bean.iconurl, imageAvatar);

        Transform trans2 = transform.Find("Head/Nickname");
        Text name = trans2.GetComponent<Text>();
        name.text = xpRecentBean.bean.nickname;

        // 选中状态
        transform.GetComponent<Toggle>().isOn = bean.isSelected;
    }

    /// <summary>
    /// This writes into the wrapper from the last Refresh of the type named by the static userType.
    /// If no Refresh of that type has run yet, the field is null and this throws.
    /// </summary>
    public void OnValueChange(bool isOn)
    {
        if (userType == 1)
        {
            xpBean.isSelected = isOn;
        }
        else if (userType == 2)
        {
            xpRecentBean.isSelected = isOn;
        }
    }
}


/// <summary>
/// 社群好友model
/// </summary>
public class XPGangFriendBean
{
    // 原始bean
    public GangFriendBean bean;

    // 是否选中
    // 这里有修改bean的嫌疑，所以封装了一层
    public bool isSelected;
}

/// <summary>
/// 最近在线用户Model
/// </summary>
public class XPRecentOnlineUserBean
{
    // 原始bean
    public RecentOnlineUserBean bean;

    // 是否选中
    // 这里有修改bean的嫌疑，所以封装了一层
    public bool isSelected;
}

/// <summary>
/// 最近在线用户
/// </summary>
public class RecentOnlineUserBean : UserGameData
{
    /// <summary>
    /// 金币
    /// </summary>
    public int gold;
    /// <summary>
    /// 砺石
    /// </summary>
    public int stone;
    /// <summary>
    /// 魅力
    /// </summary>
    public int meili;
    /// <summary>
    /// 手机号
    /// </summary>
    public string phonenum;
    /// <summary>
    /// 头像地址
    /// </summary>
    public string iconurl;
    /// <summary>
    /// 昵称
    /// </summary>
    public string nickname;
}
