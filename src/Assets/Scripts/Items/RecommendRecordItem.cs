/*
 * Fills one row of the recommended record list and requests the full record when Watch is tapped.
 * The row position is kept in id, which indexes the shared recommendRecordList both when filling
 * the row and when watching. Sprites and the shared click timer live on the RecommendRecordDlg
 * found in the scene. Without that dialog, styling is skipped and Watch only shows the wait
 * message. Each row shows up to two players, so a record with one player leaves the second slot
 * showing whatever it held before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecommendRecordItem : MonoBehaviour {
    [SerializeField]
    private Image imgBg;
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private RectangleImage imgPlayerHeader1;
    [SerializeField]
    private RectangleImage imgPlayerHeader2;
    [SerializeField]
    private Image imgResult1;
    [SerializeField]
    private Image imgResult2;
    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text txtDate;
    [SerializeField]
    private Text txtPlayerName1;
    [SerializeField]
    private Text txtPlayerName2;
    [SerializeField]
    private Text txtStanding1;
    [SerializeField]
    private Text txtStanding2;
    [SerializeField]
    private Text txtInfo;

    /// <summary>
    /// Row position in recommendRecordList, set at runtime rather than in the inspector.
    /// </summary>
    [HideInInspector]
    public int id;

    private RecommendRecordDlg dlg;

    private void Init() {
        if (dlg == null) {
            GameObject go = GameObject.Find("/Canvas/UIRoot/ReUseUI/RecommendRecord");
            if (go != null) {
                dlg = go.GetComponent<RecommendRecordDlg>();
            }
        }
    }

    /// <summary>
    /// 观看战绩
    /// </summary>
    public void OnClick_Watch() {
        // The timer lives on the dialog, so all rows share it: a tap within 2 seconds of any row's
        // last accepted tap is refused. dlg is only looked up in ScrollCellIndex, so a row that
        // was never filled also ends up here.
        if (dlg == null || Time.realtimeSinceStartup - dlg.lastClickTime < 2f) {
            CommonFunc.ShowMessage("点击过快，请稍候", 0f, null);
            return ;
        }
        dlg.lastClickTime = Time.realtimeSinceStartup;

        List<RecommendRecord> recordList = NetManager.Instance().userData.recommendRecordList;
        if (id >= recordList.Count || id < 0) {
            return ;
        }

        RecommendRecord record = recordList[id];
        WebSendMessage.Instance().SendGetGameRecordInfoService(record.recordid);
    }

    private void ScrollCellIndex(int idx) {
        id = idx;

        Init();
        if (dlg != null) {
            // The background is set before the bounds check, so a row past the end of the list
            // still gets a cycled background.
            int random = idx % dlg.spriteBg.Length;
            imgBg.sprite = dlg.spriteBg[random];
        }

        List<RecommendRecord> recordList = NetManager.Instance().userData.recommendRecordList;
        if (id >= recordList.Count) {
            return ;
        }

        RecommendRecord record = recordList[id];
        DateTime date = CommonFunc.ConvertJavaLongtimeToDatetime(record.dateTime);
        // Month and day are not zero padded. The title is numbered from 1, so row 0 reads "1、"
        // followed by the title and the game's Chinese name.
        txtDate.text = string.Format("{0}/{1}/{2}", date.Year, date.Month, date.Day);
        txtTitle.text = string.Format("{0}、{1} - {2}", id + 1, record.strTitle, CommonFunc.GetGameChineseName(record.gameid));

        // 双方头像
        if (record.commentPlayerList.Count > 0) {
            RectangleImage image = imgPlayerHeader1.GetComponent<RectangleImage>();
            imgPlayerHeader1.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(record.commentPlayerList[0].iconurl, image);
        }
        if (record.commentPlayerList.Count > 1) {
            RectangleImage image = imgPlayerHeader2.GetComponent<RectangleImage>();
            imgPlayerHeader2.GetComponent<AsyncImageDownload>().SetAsyncRectangleImage(record.commentPlayerList[1].iconurl, image);
        }

        if (dlg != null) {
            // Game ids start at 1, so id 1 uses sprite 0. An id outside the array keeps the
            // previous icon.
            int iconIndex = record.gameid - 1;
            if (iconIndex >= 0 && iconIndex < dlg.sprGameIcon.Length) {
                imgIcon.sprite = dlg.sprGameIcon[iconIndex];
            }
        }

        // 双方昵称、战力与胜负
        if (record.commentPlayerList.Count > 0) {
            RecommendRecord.CommentPlayer player = record.commentPlayerList[0];
            txtPlayerName1.text = player.nickname;
            txtStanding1.text = string.Format("战力：{0}", player.standings.ToString());
            if (dlg != null) {
                imgResult1.sprite = player.iswin ? dlg.spriteWin : dlg.spriteLose;
            }
        }
        if (record.commentPlayerList.Count > 1) {
            RecommendRecord.CommentPlayer player = record.commentPlayerList[1];
            txtPlayerName2.text = player.nickname;
            txtStanding2.text = string.Format("战力：{0}", player.standings.ToString());
            if (dlg != null) {
                imgResult2.sprite = player.iswin ? dlg.spriteWin : dlg.spriteLose;
            }
        }

        txtInfo.text = string.Format("{0}播放 {1}弹幕 {2}赞", record.playCount, record.commentCount, record.supportCount);
    }
}
