/*
 * Sets the device screen orientation through Unity's Screen API.
 */
using UnityEngine;

/// <summary>
/// 系统相关设置
/// </summary>
public static class SysInfo
{
    public static void SetScreenOrientation(ScreenOrientation orientation)
    {
        Screen.orientation = orientation;
    }
}
