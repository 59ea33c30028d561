/*
 * Every dialog comes from Create, which instantiates the prefab under a parent, moves it in front
 * of its siblings and stores the label and callback. The push variants load the prefab from
 * Resources and use the pop-window layer, or the scene's Canvas when no UI root exists. OK runs
 * the callback and then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 确认框：确定 → 回调后关闭，取消 → 关闭
/// </summary>
public class ConfirmDlg : MonoBehaviour
{
    public delegate void ConfirmAction();

    [SerializeField]
    private Text textLabel;

    private ConfirmAction confirmAction;

    public void OnClick_OK()
    {
        if (confirmAction != null)
        {
            confirmAction();
        }
        Destroy(gameObject);
    }

    public void OnClick_Cancel()
    {
        Destroy(gameObject);
    }

    internal static void CreatConfirmDlg(GameObject prefab, string label, ConfirmAction callback)
    {
        Create(prefab, UIRootManager.Instance.transPopWindow, label, callback);
    }

    /// <summary>
    /// 推送：加密房间的邀请，确定后进入房间
    /// </summary>
    internal static void CreatePushConfirmDlg(PushData data)
    {
        Create(Resources.Load<GameObject>("Prefabs/UI/ConfirmDlg"), GetPushParent(), data.alert, delegate ()
        {
            // The invite callback stops silently if games are disabled or the user id is -1, and
            // shows a warning when this build does not support the game id.
            if (!NetManager.Instance().systemConfigData.isOpenGame)
            {
                return;
            }
            // gameid and roomid arrive as strings, and int.Parse throws on non-numeric values.
            int gameid = int.Parse(data.gameid);
            if (!CommonFunc.CompareGameType(gameid))
            {
                CommonFunc.ShowMessage("当前版本不支持,请更新", 2, null);
                return;
            }
            if (NetManager.Instance().userData.userid == -1)
            {
                return;
            }
            NetManager.Instance().JumpIntoRoomForNormalMode(gameid, int.Parse(data.roomid), data.password);
        });
    }

    /// <summary>
    /// 推送：房间内结算的战报，确定后先检查是否在游戏中（WebManager.Recv_CheckUserInRoom 播放战报）
    /// </summary>
    internal static void CreatePushReportConfirmDlg(PushData data)
    {
        string label = string.IsNullOrEmpty(data.reportTxt) ? data.alert : data.reportTxt;
        Create(Resources.Load<GameObject>("Prefabs/UI/ConfirmDlg"), GetPushParent(), label, delegate ()
        {
            // The report target is cached first, because playback waits for the reply to the
            // in-room check.
            WebManager.Instance().reportCacheData = new ReportCacheData()
            {
                gameid = int.Parse(data.gameid),
                infourl = data.url
            };
            WebSendMessage.Instance().SendCheckUserInRoomService();
        });
    }

    private static Transform GetPushParent()
    {
        if (UIRootManager.Instance != null)
        {
            return UIRootManager.Instance.transPopWindow;
        }
        return GameObject.Find("Canvas").transform;
    }

    internal static void Create(GameObject prefab, Transform parent, string label, ConfirmAction callback)
    {
        GameObject dlgObj = Instantiate(prefab);
        dlgObj.name = "ConfirmDlg";
        dlgObj.transform.SetParent(parent, false);
        // As the last sibling, the dialog draws in front of other popups under the same parent.
        dlgObj.transform.SetAsLastSibling();
        ConfirmDlg dlg = dlgObj.GetComponent<ConfirmDlg>();
        dlg.textLabel.text = label;
        dlg.confirmAction = callback;
    }
}
