using System;

/// <summary>
/// 经 "Switch" 场景切换到游戏场景的参数（SwitchCanvasController 使用）
/// </summary>
public static class SwitchScene
{
    // 要加载的场景名
    public static string nextSceneName;
    // 加载前调用
    public static Action beforeLoadAction;
    // 加载完成后调用（一次）
    public static Action completeAction;
}
