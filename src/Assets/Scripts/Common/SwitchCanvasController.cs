/*
 * Drives the intermediate switch scene. It runs and clears the pending before-load action, starts
 * loading the next scene and leaves a persistent waiter behind. The waiter checks the active scene
 * name each frame and, once it matches, removes itself, hands in-room game messages to the game
 * handler and runs the completion action. ReturnHall aborts the switch by destroying the waiter
 * and clearing both actions before loading the hall.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// "Switch" 场景（Main Camera 上）：调用 beforeLoadAction，加载 SwitchScene.nextSceneName，
/// 场景加载完成后初始化游戏消息处理，再调用 completeAction。
/// </summary>
public class SwitchCanvasController : MonoBehaviour
{
    private static GameObject waiter;

    void Start()
    {
        string sceneName = SwitchScene.nextSceneName;
        if (SwitchScene.beforeLoadAction != null)
        {
            SwitchScene.beforeLoadAction();
        }
        SwitchScene.beforeLoadAction = null;

        // 跨场景等待加载完成
        waiter = new GameObject("SwitchSceneWaiter");
        // DontDestroyOnLoad keeps the waiter alive through LoadScene, which would otherwise
        // destroy it along with this scene.
        DontDestroyOnLoad(waiter);
        waiter.AddComponent<SceneWaiter>().sceneName = sceneName;

        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 切换过程中游戏被取消：不再进入游戏，回到大厅
    /// </summary>
    public void ReturnHall()
    {
        if (waiter != null)
        {
            Destroy(waiter);
            waiter = null;
        }
        SwitchScene.beforeLoadAction = null;
        SwitchScene.completeAction = null;
        SceneManager.LoadScene("Hall");
    }

    private static void OnLoadComplete()
    {
        // 游戏场景已就绪：此后房间内的游戏消息交给游戏处理（之前到达的消息会触发恢复）
        NetManager.Instance().InitGameNetHandler();
        // The action is cleared before it is invoked, so it runs at most once per switch.
        Action complete = SwitchScene.completeAction;
        SwitchScene.completeAction = null;
        if (complete != null)
        {
            complete();
        }
    }

    private class SceneWaiter : MonoBehaviour
    {
        public string sceneName;

        void Update()
        {
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                Destroy(gameObject);
                waiter = null;
                OnLoadComplete();
            }
        }
    }
}
