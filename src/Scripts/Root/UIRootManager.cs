/*
 * Central access point for the UI root object. Other code reaches it through the static Instance,
 * and its methods open dialogs by passing the right parent transform and prefab to each dialog's
 * own factory. Start adds an update dialog when a new version exists. It also answers two shared
 * questions: whether a user is logged in, opening the login view if not, and which main page is
 * visible.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 各种弹出框的管理器
/// </summary>
public class UIRootManager : MonoBehaviour
{
    /// <summary>
    /// Looks up the component on /Canvas/UIRoot the first time and caches it, with a lock around
    /// the lookup. If that object is missing it returns null without caching, so a later call tries
    /// again.
    /// </summary>
    public static UIRootManager Instance
    {
        get
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        var obj = GameObject.Find("/Canvas/UIRoot");
                        if (!obj)
                        {
                            return null;
                        }
                        instance = obj.GetComponent<UIRootManager>();
                    }
                    return instance;
                }
            }
            return instance;
        }
    }
    private static readonly object lockHelper = new object();
    /// <summary>
    /// Cleared in OnDestroy so that once the UI root is destroyed, for example by a scene change,
    /// the next Instance call finds the new one instead of holding a destroyed component.
    /// </summary>
    private static UIRootManager instance = null;

    /// <summary>
    /// Parents for created dialogs: the main panel, the area for views that are shown again rather
    /// than rebuilt, and the pop-up layer.
    /// </summary>
    public Transform transMainPanel;
    public Transform transReUseUI;
    public Transform transPopWindow;
    /// <summary>
    /// Prefabs handed to the matching dialog factories below, one per dialog type.
    /// </summary>
    public GameObject prefabLogin;
    public GameObject prefabGameDetailsDlg;
    public GameObject prefabSearchDlg;
    public GameObject prefabConfirmDlg;
    public GameObject prefabRegist;
    public GameObject prefabUpdate;
    public GameObject prefabSetup;
    public GameObject prefabNickNameChange;
    public GameObject prefabAvatarChange;
    public GameObject prefabFindPwd;
    public GameObject prefabNotification;
    public GameObject prefabWebViewDlg;
    public GameObject prefabSetTitle;
    public GameObject prefabNickname;
    public GameObject prefabBindPhoneSetPwd;
    public GameObject prefabCheckInOtherGameDlg;
    public GameObject prefabUnlockGameDlg;

    void Start()
    {
        // The update dialog is parented with worldPositionStays set to false, so it keeps its
        // prefab layout inside the UI root.
        if (UpdateDlg.HasNewVersion())
        {
            var obj = Instantiate(prefabUpdate);
            obj.name = "UpdateDlg";
            obj.transform.SetParent(transform, false);
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    internal void CreatSearchDlg(int type)
    {
        SearchDlg.CreatSearchDlg(transMainPanel, transReUseUI, prefabSearchDlg, type);
    }

    internal void CreatGameDetailsDlg()
    {
        GameDetailsDlg.CreatGameDetailsDlg(transMainPanel, transReUseUI, prefabGameDetailsDlg);
    }

    internal Transform CreatLogin(Transform creatTrans)
    {
        // Login is not instantiated. An existing Login child under the reuse area is activated and
        // moved to last sibling so it draws above its siblings. creatTrans is stored on LoginDlg
        // as the view that asked for it.
        var obj = instance.transReUseUI.Find("Login").gameObject;
        obj.SetActive(true);
        obj.transform.SetAsLastSibling();
        obj.GetComponent<LoginDlg>().transCall = creatTrans;
        return obj.transform;
    }

    internal SetNicknameDlg CreatSetNickname()
    {
        return SetNicknameDlg.CreatSetNickname(transPopWindow, prefabNickname);
    }

    internal void CreatConfirmDlg(string label, ConfirmDlg.ConfirmAction callback)
    {
        ConfirmDlg.CreatConfirmDlg(prefabConfirmDlg, label, callback);
    }

    internal void CreatUnlockGameDlg(GameUnlockCostData data, UnlockGameDlg.GoldAction callback,UnlockGameDlg.StoneAction cancelCallBack)
    {
        UnlockGameDlg.CreatUnlockDlg(prefabUnlockGameDlg, data, callback, cancelCallBack);
    }

    internal void CreatRegist(Transform creatTrans)
    {
        RegisterDlg.CreatRegistDlg(creatTrans, transReUseUI, prefabRegist);
    }
  
    internal void CreatUpdateNickName()
    {
        // No dialog opens until the system config has arrived, because the rename cost is read
        // from it.
        if(NetManager.Instance().systemConfigData!=null)
        {
            int costToch = NetManager.Instance().systemConfigData.changeNickNameCost;
            NicknameChangeDlg.CreatNicknameChangeDlg(transPopWindow, prefabNickNameChange,costToch);
        }
    }

    internal void CreatFindPwd()
    {
        FindPwdDlg.CreatFindPwd(transPopWindow, prefabFindPwd);
    }

    internal void CreatBindPwd()
    {
        var obj = Instantiate(prefabBindPhoneSetPwd);
        obj.name = "BindPhoneSetPwdDlg";
        obj.transform.SetParent(Instance.transPopWindow, false);
    }

    internal void CreatSetTitle()
    {
        SetTitleDlg.CreatSetTitle(transPopWindow, prefabSetTitle);
    }

    internal void CreatWebView(Transform transcall, string url, string title)
    {
        WebViewDlg_New.CreatWebView(transcall, url, title, prefabWebViewDlg, transReUseUI);
    }
    internal void CreatReceiveInviteDlg(string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        ReceiveInviteDlg.CreatReceiveInviteDlg(transPopWindow, username1, password1, gameid1, roomid1, inviteid1);
    }

    public void CreatNotificationDlg()
    {
        // Opens only when the config is loaded and isOpenGame is set. The cost passed in is the
        // send-trumpet cost from the config.
        if (NetManager.Instance().systemConfigData != null && NetManager.Instance().systemConfigData.isOpenGame)
        {
            int costToch = NetManager.Instance().systemConfigData.sendTrumpetCost;
            NotificationDlg.CreatNotification(transPopWindow, prefabNotification, costToch);
        }
    }

    public void CreateCheckInOtherGame(RoomData item) {

        CheckInOtherGameDlg.CreateDlg(transPopWindow, prefabCheckInOtherGameDlg, item);
    }



    public bool CheckLogin(GameObject g)
    {
        // A userid of -1 means nobody is logged in. The login view is then shown with g as its
        // caller, g is hidden, and false tells the caller to stop.
        if (NetManager.Instance().userData.userid == -1)
        {//玩家未登录
            CreatLogin(g.transform);
            g.SetActive(false);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Reads the first active child of UpPanel and parses its object name as a MainPage value.
    /// Enum.Parse is case-sensitive and throws for unknown names, so an unmatched name falls back
    /// to Encyclopedia, the same as when no child is active.
    /// </summary>
    public MainPage GetActivePanel()
    {
        Transform upPanelTrans = transMainPanel.Find("UpPanel");
        foreach (Transform child in upPanelTrans)
        {
            if (child.gameObject.activeSelf)
            {
                try
                {
                    return (MainPage)Enum.Parse(typeof(MainPage), child.gameObject.name);
                }
                catch (Exception)
                {
                    return MainPage.Encyclopedia;
                }
            }
        }
        return MainPage.Encyclopedia;
    }
}
