/*
 * Shows another player's profile in either a portrait or a landscape layout. Start reads the
 * screen orientation once, enables the matching background, and fixes which serialized
 * OtherPlayerObject the other methods write into. ShowDlg stores the user id, fills in the profile
 * fields, and copies the unlocked games into unlockGameDataList. OtherPlayerItem rows then read
 * that list by index once the loop list is refreshed. OnClick_Return hides the dialog and
 * reactivates the page given to SetLastPage, and OnClick_AddFriend sends a friend request through
 * GangSDK using the stored id.
 */
using GangSDKUnity;
using LitJson;
using SG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// This class groups one layout's widgets so they can be assigned in the Inspector. One instance
/// exists for each orientation.
/// </summary>
[Serializable]
public class OtherPlayerObject
{
    public GameObject avatar;
    public GameObject head;
    public Text tName;
    public Text tMeili;
    public GameObject titleBg;
    public Text tTitle;
    public GameObject imageVIP;
}

/// <summary>
/// 其他玩家信息板子UI
/// </summary>
public class OtherPlayerDlg : MonoBehaviour
{
    public OtherPlayerObject verticalValues;
    public OtherPlayerObject horizontalValues;

    // 从上一个页面进入的
    private HallPageEnum lastPage;

    public void SetLastPage(HallPageEnum e)
    {
        lastPage = e;
    }

    // 是否竖版
    bool bPortrait = true;

    // 玩家用户id
    int playerUserID = -1;

    // 解锁的游戏列表
    public List<UserGameData> unlockGameDataList = new List<UserGameData>();

    /// <summary>
    /// Unity calls OnEnable before Start on the first activation, so at that point bPortrait still
    /// holds its default of true and the vertical set is used.
    /// </summary>
    private void OnEnable()
    {
        OtherPlayerObject vo = verticalValues;
        if (!bPortrait)
        {
            vo = horizontalValues;
        }

        vo.imageVIP.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // The orientation is read only here, so later rotations don't change which layout is used.
        bPortrait = CommonFunc.IsScreenOrientPortrait();

        Transform trans = transform.Find("ImageVBg");
        trans.gameObject.SetActive(bPortrait);

        Transform trans2 = transform.Find("ImageHBg");
        trans2.gameObject.SetActive(!bPortrait);

        if (CommonFunc.IsiPhoneX)
        {
            FitiPhoneX();
        }
    }

    private void FitiPhoneX()
    {
        if (bPortrait)
        {
            var v = transform.Find("ImageVBg/ImageTopBg");
            // A height of 148 matches the top bars that HallFitScreen sets.
            v.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);
        }
        else
        {
            var v = transform.Find("ImageHBg/ImageTopBg");
            v.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 148f);
        }
    }

    // 展示对话框
    // 点击邀请好友进入的时候就是自己
    public void ShowDlg(UserData userData)
    {
        // The id is kept for OnClick_AddFriend. Until the first ShowDlg it stays -1, which that
        // method rejects.
        playerUserID = userData.userid;

        RefreshInfo(userData);
        // The game list must be filled before its count is given to the scroll rect below.
        CleanUpData(userData);

        if (bPortrait)
        {
            Transform trans = transform.Find("ImageVBg/ImageScrollView/Loop Vertical Scroll Rect");
            LoopVerticalScrollRect loop = trans.GetComponent<LoopVerticalScrollRect>();
            // totalCount sets the number of rows. Each row's ScrollCellIndex then reads
            // unlockGameDataList by index.
            loop.totalCount = unlockGameDataList.Count;

            InitOnStart itemList = trans.GetComponent<InitOnStart>();

            // 刷新数据
            itemList.Refresh();
        }
        else
        {
            Transform trans = transform.Find("ImageHBg/ImageInfo/Loop Vertical Scroll Rect");
            LoopVerticalScrollRect loop = trans.GetComponent<LoopVerticalScrollRect>();
            loop.totalCount = unlockGameDataList.Count;

            InitOnStart itemList = trans.GetComponent<InitOnStart>();

            // 刷新数据
            itemList.Refresh();
        }
    }

    // 刷新用户信息
    void RefreshInfo(UserData userData)
    {
        OtherPlayerObject vo = verticalValues;
        if (!bPortrait)
        {
            vo = horizontalValues;
        }

        string url = null;
        // Only the first worn item's URL is used. If there is none, the avatar keeps its previous
        // image.
        if (userData.wearedUrlList.Count > 0)
        {
            url = userData.wearedUrlList[0];
        }
        if (!string.IsNullOrEmpty(url))
        {
            var image = vo.avatar.GetComponent<Image>();
            vo.avatar.GetComponent<AsyncImageDownload>().SetAsyncImage(url, image);
        }

        if (!string.IsNullOrEmpty(userData.iconurl))
        {
            RectangleImage rectImage = vo.head.GetComponent<RectangleImage>();
            vo.head.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(userData.iconurl, rectImage);
        }
        vo.tName.text = userData.nickname;
        vo.tMeili.text = userData.meili.ToString();
        vo.tTitle.text = userData.title;
        vo.imageVIP.SetActive(userData.isvip);

        // An empty or null title hides both the text and its background.
        if (string.IsNullOrEmpty(userData.title))
        {
            vo.titleBg.SetActive(false);
            vo.tTitle.gameObject.SetActive(false);
        }
        else
        {
            vo.titleBg.SetActive(true);
            vo.tTitle.gameObject.SetActive(true);
        }
    }

    // 展示玩家已经解锁游戏
    void CleanUpData(UserData userData)
    {
        // 之前要清理掉，否则会重复
        unlockGameDataList.Clear();
        // Order is kept. If there are four games and only the second and fourth are unlocked, the
        // list holds those two.
        for (int i = 0; i < userData.gamedataList.Count; i++)
        {
            if (userData.gamedataList[i].unlocked)
            {
                unlockGameDataList.Add(userData.gamedataList[i]);
            }
        }
    }

    // 返回按钮点击
    public void OnClick_Return()
    {
        gameObject.SetActive(false);

        // For the rank page, the dialog looks up Rank under a Canvas object.
        if (lastPage == HallPageEnum.rank)
        {
            //激活排行榜
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas != null)
            {
                Transform trans = canvas.transform.Find("Rank");
                if (trans != null)
                {
                    trans.gameObject.SetActive(true);
                }
            }
        }

        if (lastPage == HallPageEnum.Competition)
        {
            // The competition page lives in different places depending on the scene. In Login it
            // sits under the reused UI root, and in Hall it sits under the top-level Canvas. In
            // any other scene nothing is reactivated.
            string sceneName = SceneManager.GetActiveScene().name;
            if (sceneName == "Login")
            {
                Transform trans = UIRootManager.Instance.transReUseUI.Find("Competition");
                trans.gameObject.SetActive(true); ;
            }
            else if (sceneName == "Hall")
            {
                GameObject canvas = GameObject.Find("/Canvas");
                if (canvas != null)
                {
                    Transform trans = canvas.transform.Find("Competition");
                    trans.gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnClick_AddFriend()
    {
        // This check covers the default of -1 that applies before ShowDlg has run.
        if (playerUserID <= 0)
        {
            CommonFunc.ShowMessage("添加好友异常");
            return;
        }

        GangSDK.addFriend(playerUserID.ToString(), AddFriendSuccessCallback, AddFriendFailureCallback);
    }

    // 添加好友成功
    private void AddFriendSuccessCallback()
    {
        CommonFunc.ShowMessage("添加好友成功");
    }

    // 添加好友失败
    private void AddFriendFailureCallback(string message)
    {
        // The reason text between the last '=' and the last '}' is extracted. For example,
        // "error{reason=busy}" gives index1 12 and index2 17, so the result is "busy". If '}' is
        // missing or comes before '=', the length is negative and Substring throws.
        if (message.Contains("reason"))
        {
            int index1 = message.LastIndexOf('=');
            int index2 = message.LastIndexOf('}');

            message = message.Substring(index1 + 1, index2 - index1 - 1);
        }

        CommonFunc.ShowMessage(message);
    }
}
