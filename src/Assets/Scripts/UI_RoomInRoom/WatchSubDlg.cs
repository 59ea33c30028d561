/*
 * Shows up to five onlookers' nicknames in the giftObject slots. Every slot is hidden first, so
 * rows left from an earlier, longer list disappear; closing hides the slots and the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class WatchSubDlg : MonoBehaviour
{
	public GameObject[] giftObject;

	void InitView()
	{
		foreach(GameObject go in giftObject)
		{
			go.SetActive(false);
		}
	}

	//关闭界面按钮
	public void OnClick_Close()
	{
		AudioManager.Instance().PlayBtnClick();
		InitView();
		transform.gameObject.SetActive(false);
	}

	//更新围观者数据
	public void ShowLookerData(List<RoomLookerData> lookerList)
	{
		InitView();
		if(lookerList == null || lookerList.Count <=0)
		{
			return;
		}
		// Stops at five even when more lookers arrive; slot i gets looker i.
		for(int i = 0; i < lookerList.Count && i < 5; i++)
		{

			giftObject[i].SetActive (true);
			Text text = giftObject[i].transform.Find("Text").GetComponent<Text>();
			text.text = lookerList[i].nickname;
		}
	}
}
