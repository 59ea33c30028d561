/*
 * Shows a received room invitation and lets the player decline or join it. Close and Cancel both
 * report state 2 for the invite and destroy the dialog. Go checks that games are open, that the
 * game type is supported and that the user is logged in, then asks whether the game is unlocked.
 * The answer arrives through CheckGameUnlockedSuccess, which reports state 1 and joins the room,
 * or CheckGameUnlockedFailure, which reports state 2 but keeps the dialog open. The static
 * creators replace an existing dialog of the same name under the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class ReceiveInviteDlg : MonoBehaviour {
    [SerializeField]
    private Button buttonClose;
    [SerializeField]
    private Button buttonCancel;
    [SerializeField]
    private Button buttonGo;
    [SerializeField]
    private Text playername;

    private string password;
    private int gameid;
    private int roomid;
    private string username;
    private int inviteid;

    void Start() {
        buttonClose.onClick.AddListener (OnClick_Close);
        buttonCancel.onClick.AddListener (OnClick_Close);
        buttonGo.onClick.AddListener (OnClick_Go);
    }

    /// <summary>
    /// Stores the invite details used later by the Go flow; only the username is shown.
    /// </summary>
    public void SetPlayername(string username1, string password1, int gameid1, int roomid1, int inviteid1) {
        username = username1;
        gameid = gameid1;
        roomid = roomid1;
        password = password1;
        inviteid = inviteid1;
        playername.text = username;
    }

    private void OnClick_Close() {
        WebSendMessage.Instance ().SendUpdateInviteStateService (inviteid, 2);
        Destroy(this.gameObject);
    }

    private void OnClick_Go() {
        if (!NetManager.Instance().systemConfigData.isOpenGame) {
            Debug.Log("Is not open game");
            return;
        }
        if (!CommonFunc.CompareGameType(gameid)) {
            Debug.Log("版本错误");
            CommonFunc.ShowMessage("当前版本不支持,请更新", 2, null);
            return;
        }
        // A guest (user id -1) gets no feedback at this step.
        if (NetManager.Instance().userData.userid == -1)
            return;
        WebSendMessage.Instance().SendCheckGameUnlocked(gameid);
    }

    /// <summary>
    /// 接受邀请并进入房间
    /// </summary>
    public void CheckGameUnlockedSuccess() {
        WebSendMessage.Instance ().SendUpdateInviteStateService (inviteid, 1);
        NetManager.Instance().JumpIntoRoomForNormalMode(gameid, roomid, password);
        Destroy(this.gameObject);
    }

    public void CheckGameUnlockedFailure() {
        CommonFunc.ShowMessage("加入游戏失败，请稍后再试", 0f, null);
        WebSendMessage.Instance().SendUpdateInviteStateService(inviteid, 2);
    }

    public static void CreatReceiveInviteDlg(Transform transParent, string username1, string password1, int gameid1, int roomid1, int inviteid1) {
        // No dialog is made without a username. DestroyImmediate removes the old dialog at once,
        // so it is gone before the new object with the same name is added.
        if (string.IsNullOrEmpty(username1))
            return;
        Transform trans = transParent.Find("ReceiveInviteDlg");
        if(trans!=null)
        {
            DestroyImmediate(trans.transform.gameObject);
        }
        GameObject prefab = Resources.Load("Prefabs/UI/ReceiveInviteDlg") as GameObject;
        GameObject go = Instantiate(prefab);
        go.name = "ReceiveInviteDlg";
        // Passing false for worldPositionStays keeps the prefab's own local layout under the
        // parent.
        go.transform.SetParent(transParent, false);
        go.GetComponent<ReceiveInviteDlg>().SetPlayername(username1, password1, gameid1, roomid1, inviteid1);
    }

    public static void CreatHallReceiveInviteDlg(GameObject prefab, string username1, string password1, int gameid1, int roomid1, int inviteid1)
    {
        if (string.IsNullOrEmpty(username1))
            return;
        // Works like CreatReceiveInviteDlg, except that the prefab is passed in and the parent is
        // the scene's Canvas object.
        Transform trans = GameObject.Find("Canvas").transform;
        Transform trans1 = trans.Find("ReceiveInviteDlg");
        if (trans1 != null)
        {
            DestroyImmediate(trans1.transform.gameObject);
        }
        GameObject go = Instantiate(prefab);
        go.name = "ReceiveInviteDlg";
        go.transform.SetParent(trans, false);
        go.GetComponent<ReceiveInviteDlg>().SetPlayername(username1, password1, gameid1, roomid1, inviteid1);
    }
} 
