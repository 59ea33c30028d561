/*
 * Hosts the recommended record list with Newest and Hottest tabs, and holds the sprites and shared
 * click timer that each RecommendRecordItem reads. Opening the panel always selects Newest and
 * requests its records. Refresh then rebuilds the scroll view from recommendRecordList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SG;

public class RecommendRecordDlg : MonoBehaviour {
    [SerializeField]
    private Sprite spriteBtnActive;
    [SerializeField]
    private Sprite spriteBtnUnactive;
    [SerializeField]
    private Button btnNew;
    [SerializeField]
    private Button btnHot;

    public Sprite[] spriteBg;
    public Sprite[] sprGameIcon;
    public Sprite spriteWin;
    public Sprite spriteLose;

    private Color grey;
    /// <summary>
    /// Time of the last accepted Watch tap, shared by all rows to allow one tap every 2 seconds.
    /// </summary>
    public float lastClickTime;

    private void Awake() {
        grey = CommonFunc.HexToColor("a4a4a4FF");
    }

    private void OnEnable() {
        OnClick_Newest();
    }

    /// <summary>
    /// 最新
    /// </summary>
    public void OnClick_Newest() {
        SetTabState(btnNew, btnHot);
        // Newest sends request code 2; Hottest sends 1.
        WebSendMessage.Instance().SendGetRecommendGameRecordService(2);
    }

    /// <summary>
    /// 最热
    /// </summary>
    public void OnClick_Hottest() {
        SetTabState(btnHot, btnNew);
        WebSendMessage.Instance().SendGetRecommendGameRecordService(1);
    }

    /// <summary>
    /// The active tab gets the active sprite and white text, and the other tab gets the inactive
    /// sprite and grey text.
    /// </summary>
    private void SetTabState(Button active, Button inactive) {
        active.GetComponent<Image>().sprite = spriteBtnActive;
        inactive.GetComponent<Image>().sprite = spriteBtnUnactive;
        active.transform.Find("Text").GetComponent<Text>().color = Color.white;
        inactive.transform.Find("Text").GetComponent<Text>().color = grey;
    }

    /// <summary>
    /// 返回到对战界面
    /// </summary>
    public void OnClick_Return() {
        // Undoes PKGameDlg's switch: it hides this panel and shows the PK tab and the bottom panel
        // again.
        this.gameObject.SetActive(false);

        GameObject goUpPanel = GameObject.Find("/Canvas/UIRoot/MainPanel/UpPanel");
        if (goUpPanel != null) {
            Transform transPK = goUpPanel.transform.Find("PK");
            if (transPK != null) {
                transPK.gameObject.SetActive(true);
            }
        }

        Transform transBottomPanel = UIRootManager.Instance.transMainPanel.Find("BottomPanel");
        if (transBottomPanel != null) {
            transBottomPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新列表
    /// </summary>
    public void Refresh() {
        List<RecommendRecord> recordList = NetManager.Instance().userData.recommendRecordList;
        Transform trans = this.transform.Find("Loop Vertical Scroll Rect");
        InitOnStart init = trans.GetComponent<InitOnStart>();
        // Old cells are cleared before the new count is set, so rows from the previous tab are
        // rebuilt from the new list.
        init.ClearScrollView();
        trans.GetComponent<LoopVerticalScrollRect>().totalCount = recordList.Count;
        init.Refresh();
    }
}
