/*
 * Fills one row of the PK game list from the shared fight list and starts that game when the row
 * is tapped. ScrollCellIndex stores the row position in index, and OnClick_Start later uses it to
 * read the same fight list entry. Both therefore rely on the list not changing between filling and
 * tapping. Row sprites and text colours come from the PKGameDlg found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PKGameItem : MonoBehaviour {
    [SerializeField]
    private Image imgBg;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private Text txtName;
    [SerializeField]
    private Text txtPlayerCount;

    private int index;
    private int gameid;
    private PKGameDlg dlg;

    /// <summary>
    /// Looks up the dialog only once and caches it. It stays null if the scene path does not exist,
    /// and the callers then skip all styling.
    /// </summary>
    private void InitDlg() {
        if (dlg == null) {
            GameObject go = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel/PK");
            if (go != null) {
                dlg = go.GetComponent<PKGameDlg>();
            }
        }
    }

    private void ScrollCellIndex(int idx) {
        List<GameItemData> gameList = NetManager.Instance().userData.fightList;
        if (idx >= gameList.Count) {
            return ;
        }

        index = idx;

        GameItemData item = gameList[index];
        gameid = item.gameLaunchId;
        txtName.text = item.gameNameCh;     // 此处显示游戏的中文名
        txtPlayerCount.text = string.Format("{0}人在玩", item.gameOnlineNum);

        InitDlg();
        if (dlg != null) {
            // Backgrounds cycle by row, so with 3 sprites row 7 uses sprite 1. Icons are picked by
            // game id instead: id 1 maps to sprite 0, and an id outside the array leaves the
            // previous icon in place.
            int random = idx % dlg.sprBg.Length;
            imgBg.sprite = dlg.sprBg[random];

            random = gameid - 1;
            if (random >= 0 && random < dlg.sprGameIcon.Length) {
                imgIcon.sprite = dlg.sprGameIcon[random];
            }

            // 在列表项上显示"．．．人在玩"
            random = idx % dlg.arrColor.Length;
            txtPlayerCount.color = dlg.arrColor[random];
        }
    }

    /// <summary>
    /// 扑克游戏只能进入房间，不能随机匹配
    /// </summary>
    public void OnClick_Start() {
        List<GameItemData> gameList = NetManager.Instance().userData.fightList;
        if (index >= gameList.Count) {
            return ;
        }

        GameItemData item = gameList[index];
        // Only games with belong type 1 react. A guest (user id -1) gets the login dialog and the
        // PK panel is hidden. Otherwise an unlocked game checks for an existing room, and a locked
        // one asks for its unlock cost.
        if (item.gameBelongType == 1) {
            if (NetManager.Instance().userData.userid == -1) {
                Transform trans = UIRootManager.Instance.transMainPanel.Find("UpPanel/PK");
                UIRootManager.Instance.CreatLogin(trans);
                trans.gameObject.SetActive(false);

            } else {
                NetManager.Instance().userData.DescribeData.gameLaunchId = item.gameLaunchId;
                NetManager.Instance().userData.DescribeData.gameIcon = item.gameIcon;

                if (item.unLocked == true) {
                    WebSendMessage.Instance().SendCheckUserInRoomService();
                } else {
                    WebSendMessage.Instance().SendGetGameUnlockCost(item.gameLaunchId);
                }
            }
        }
    }
}
