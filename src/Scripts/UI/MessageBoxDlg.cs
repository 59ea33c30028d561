/*
 * Shows a text and restarts a countdown on every call; when it runs out, the box renames and
 * destroys its own object, then runs every non-null callback gathered since it opened, in call
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示框（Prefabs/UI/MessageBox，由 CommonFunc.ShowMessage 挂在 Canvas 下，名为 "messageBox"）。
/// 显示 stayTime 秒后关闭并销毁自己，然后调用回调。
/// </summary>
public class MessageBoxDlg : MonoBehaviour
{
    public delegate void CompleteFunc();

    private const float DefaultStayTime = 2.0f;

    [SerializeField]
    private Text textContent;

    private readonly List<CompleteFunc> completeFuncs = new List<CompleteFunc>();

    public void ShowMessage(string strContent, float stayTime, CompleteFunc func)
    {
        textContent.text = strContent;
        if (func != null)
        {
            completeFuncs.Add(func);
        }
        // 新消息替换旧消息，重新计时；旧消息的回调在关闭时一并调用
        StopAllCoroutines();
        // A stayTime of 0 or less falls back to DefaultStayTime, so ShowMessage(text, 0, f) closes
        // after 2 seconds.
        StartCoroutine(CloseAfter(stayTime > 0 ? stayTime : DefaultStayTime));
    }

    private IEnumerator CloseAfter(float stayTime)
    {
        yield return new WaitForSeconds(stayTime);
        // 改名，使本帧之后的 ShowMessage 新建提示框，而不是复用这个将被销毁的
        gameObject.name = "messageBox(closed)";
        Destroy(gameObject);
        // Destroy is deferred until after this frame's update, so the callbacks below still run.
        foreach (CompleteFunc func in completeFuncs)
        {
            func();
        }
        completeFuncs.Clear();
    }
}
