/*
 * Shows a message and hides the object after showTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏中显示的小喇叭消息（Prefabs/UI/LoudspeakerInGame）
/// </summary>
public class LoudspeakerInGame : MonoBehaviour
{
    [SerializeField] Text textMsg;
    public float showTime = 5f;     // 显示时长，之后隐藏

    public void ShowMsg(string msg)
    {
        textMsg.text = msg;
        // Cancelling first restarts the timer, so each new message gets its full display time.
        CancelInvoke("Hide");
        Invoke("Hide", showTime);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
