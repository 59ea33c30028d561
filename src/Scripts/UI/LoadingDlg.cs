/*
 * Tracks the open reasons as a set of types, so showing the same type twice needs only one close.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加载中遮罩（Prefabs/UI/LoadingDlg，由 CommonFunc 挂在 Canvas 下）。
/// 按类型打开和关闭：所有类型都关闭后才隐藏。
/// </summary>
public class LoadingDlg : MonoBehaviour
{
    public enum ShowType
    {
        eNone,      // 普通网络请求
        eJoinRoom,  // 连接游戏服务器、进入房间
    }

    private readonly HashSet<ShowType> showingTypes = new HashSet<ShowType>();

    public void ShowLoadingDlg(ShowType showType)
    {
        showingTypes.Add(showType);
        gameObject.SetActive(true);
    }

    public void CloseLoadingDlg(ShowType showType)
    {
        // Closing a type that was never shown is harmless; the mask hides once no types remain.
        showingTypes.Remove(showType);
        if (showingTypes.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
