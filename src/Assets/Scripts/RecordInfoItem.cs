/*
 * Button handlers for one record item. The index, set by RecordInfoDlg.Refresh, selects the entry
 * in userData.recordItemDataList. Each handler ignores an index past the list end and refuses
 * records without a positive id and url, showing a message. Store and list requests are forwarded
 * to the RecordInfoDlg on "/Canvas/RecordInfo", while watching starts a replay directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecordInfoItem : MonoBehaviour
{
    [HideInInspector]
    public int index;

    public void OnClick_Store()
    {
        List<RecordItemData> showList = NetManager.Instance().userData.recordItemDataList;
        if (index >= showList.Count)
        {
            return;
        }
        RecordItemData data = showList[index];
        if (data.recordID <= 0 || string.IsNullOrEmpty(data.recordUrl))
        {
            CommonFunc.ShowMessage("服务器未保存此录像", 0f, null);
            return;
        }

        // An already owned record is not offered for purchase again.
        if (data.isOwn)
        {
            CommonFunc.ShowMessage("此录像已收藏", 0f, null);
            return;
        }

        // The absolute path finds the dialog only while it is active; if it is not found, the
        // click does nothing.
        GameObject objCanvas = GameObject.Find("/Canvas/RecordInfo");
        if(objCanvas == null)
        {
            return;
        }
        RecordInfoDlg recordInfoDlg = objCanvas.GetComponent<RecordInfoDlg>();
        recordInfoDlg.ShowAskDlg(data.recordID);
    }

    public void OnClick_WatchRecord()
    {
        AudioManager.Instance().PlayBtnClick();
        List<RecordItemData> showList = NetManager.Instance().userData.recordItemDataList;
        if (index >= showList.Count)
        {
            return;
        }
        RecordItemData data = showList[index];
        if (data.recordID <= 0 || string.IsNullOrEmpty(data.recordUrl))
        {
            CommonFunc.ShowMessage("服务器未保存此录像", 0f, null);
            return;
        }


        // Starts loading the replay from the record url with the user's current game id.
        CommonFunc.StartLoadReplay(data.recordUrl, NetManager.Instance().userData.gameid,false);
    }

    public void OnClick_OnList()
    {
        AudioManager.Instance().PlayBtnClick();
        List<RecordItemData> showList = NetManager.Instance().userData.recordItemDataList;
        if (index >= showList.Count)
        {
            return;
        }
        RecordItemData data = showList[index];
        if (data.recordID <= 0 || string.IsNullOrEmpty(data.recordUrl))
        {
            CommonFunc.ShowMessage("服务器未保存此录像", 0f, null);
            return;
        }

        GameObject objCanvas = GameObject.Find("/Canvas/RecordInfo");
        if (objCanvas == null)
        {
            return;
        }
        RecordInfoDlg recordInfoDlg = objCanvas.GetComponent<RecordInfoDlg>();
        recordInfoDlg.ShowOnListDlg(data.recordID);
    }

}
