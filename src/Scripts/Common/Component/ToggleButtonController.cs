/*
 * Holds an on/off flag with matching sprites. A click only forwards to the assigned callback; the
 * flag and sprite change only when ChangeButtonImage runs.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 开关按钮（音乐、音效、推送、准备）：isOn 与按钮图片 on/off 对应
/// </summary>
public class ToggleButtonController : MonoBehaviour
{
    public bool isOn = true;
    [SerializeField] private Sprite spriteOn;
    [SerializeField] private Sprite spriteOff;

    // 点击时的回调（调用者一般挂上 ChangeButtonImage）
    public UnityAction _toggleButtonClickCallBack;

    /// <summary>
    /// 按钮点击
    /// </summary>
    public void ToggleButtonClick()
    {
        if (_toggleButtonClickCallBack != null)
        {
            _toggleButtonClickCallBack();
        }
    }

    /// <summary>
    /// 切换开关状态和图片
    /// </summary>
    public void ChangeButtonImage()
    {
        isOn = !isOn;
        // Requires an Image on the same object; the sprite always follows the new flag.
        GetComponent<Image>().sprite = isOn ? spriteOn : spriteOff;
    }
}
