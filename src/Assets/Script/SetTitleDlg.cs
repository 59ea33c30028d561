/*
 * Lets the user choose an honour title. Each time the dialog is enabled it requests all titles.
 * Refresh finds the id of the currently active title in the shared list and sizes the scroll list
 * to the number of entries. OnClick_Go closes the dialog, then saves and activates the title whose
 * id is selected. An id of -100 marks that nothing is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetTitleDlg : MonoBehaviour
{
    public Sprite btnOn;
    public Sprite btnOff;
    [HideInInspector]
    public string defaultTitle;
    private string strActiveTitle;
    [HideInInspector]
    public List<String> titles = new List<String>();
    [HideInInspector]
    public int id = -100;

    //头衔
    public void OnEnable()
    {
        // OnEnable runs on every activation, so titles are requested again each time the dialog is
        // shown.
        WebSendMessage.Instance().SendGetAllUserHonorService();
    }

    public void Refresh()
    {
        //初始化头衔
        List<TitleItemData> datas = NetManager.Instance().userData.titleItemDataList;
        strActiveTitle = NetManager.Instance().userData.title;
        // The first title that matches sets id; if none matches, id keeps its earlier value, which
        // is -100 at first.
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].title == strActiveTitle)
            {
                id = datas[i].id;
                break;
            }
        }
        var group = transform.Find("ImageBG/Loop Vertical Scroll Rect");
        group.GetComponent<UnityEngine.UI.LoopVerticalScrollRect>().totalCount = datas.Count;
        group.GetComponent<SG.InitOnStart>().Refresh();
    }
    //关闭按钮
    public void OnClick_Close()
    {
        Destroy(this.gameObject);
    }
    //设置按钮
    public void OnClick_Go()
    {
        // Destroy takes effect at the end of the frame, so the rest of this method still runs
        // after the close.
        OnClick_Close();
        if (id == -100)
        {
            return;
        }
        //激活称号
        List<TitleItemData> datas = NetManager.Instance().userData.titleItemDataList;
        // If no entry has this id, strActiveTitle keeps the value from Refresh, and the id is
        // still sent.
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].id == id)
            {
                strActiveTitle = datas[i].title;
                break;
            }
        }

        NetManager.Instance().userData.title = strActiveTitle;
        WebSendMessage.Instance().SendActiveUserHonorService(id);
    }

    public static void CreatSetTitle(Transform transParent, GameObject prefab)
    {
        GameObject dlg = GameObject.Instantiate(prefab);
        dlg.name = "SetTitleDlg";
        dlg.transform.SetParent(transParent, false);
    }
}
