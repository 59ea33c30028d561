/*
 * Shows the user's honor titles and lets them activate one. Enabling the dialog requests the full
 * title list from the server. Refresh reads that list and the active title from userData, finds
 * the active title's id and sizes the scroll list. Confirm closes the dialog and asks the server
 * to activate the chosen id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleDlg : MonoBehaviour 
{
    public Sprite btnOn;
    public Sprite btnOff;

    string strActiveTitle;
    /// <summary>
    /// The value -100 means no title is chosen, and Confirm then only closes the dialog. If Refresh
    /// finds no matching title, id keeps its earlier value.
    /// </summary>
    public int id = -100;

    public string GetLocalActiveTitle()
    {
        return strActiveTitle;
    }

    public void OnEnable()
    {
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        List<TitleItemData> titleDataList = NetManager.Instance().userData.titleItemDataList;

        strActiveTitle = NetManager.Instance().userData.title;
        for (int i = 0; i < titleDataList.Count; ++i)
        {
            if (titleDataList[i].title == strActiveTitle)
            {
                id = titleDataList[i].id;
                break;
            }
        }
        Transform t = this.transform.Find("Loop Vertical Scroll Rect");
        t.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = titleDataList.Count;
        t.GetComponent<SG.InitOnStart>().Refresh();
    }


    public void OnClick_Close()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClick_Confirm()
    {
        // 关闭自己
        OnClick_Close();
        if (id == -100)
        {
            return;
        }

        // 激活本地称谓
        List<TitleItemData> titleDataList = NetManager.Instance().userData.titleItemDataList;
        for (int i = 0; i < titleDataList.Count; ++i)
        {
            if (titleDataList[i].id == id)
            {
                // The local active title is updated right away, before the activation request
                // below is sent.
                strActiveTitle = titleDataList[i].title;
                break;
            }
        }

        WebSendMessage.Instance().SendActiveUserHonorService(id);
    }
}
