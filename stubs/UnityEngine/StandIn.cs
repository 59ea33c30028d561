// Stand-in driver API (no Unity counterpart): settings, the frame loop and the device for the player program and tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    public static class Settings
    {
        public static string ViewsRoot = Path.Combine(AppContext.BaseDirectory, "Views");

        public static string DataFolder = Environment.GetEnvironmentVariable("BOARDGAME_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".boardgame");

        public static string HttpProxy = Environment.GetEnvironmentVariable("BOARDGAME_HTTP_PROXY");

        public static string[] ScriptAssemblies = { "BoardGame", "Sdk", "Libs", "UnityEngine" };
    }

    public static class Loop
    {
        public static float FrameTime = 1f / 30f;

        public static void Frame() => Engine.Frame();

        public static void Post(Action action) => Engine.posted.Enqueue(action);

        public static event Action OnUpdate
        {
            add => Engine.onUpdate += value;
            remove => Engine.onUpdate -= value;
        }

        public static bool QuitRequested => Engine.quitRequested;

        public static IEnumerable<GameObject> Roots => Engine.roots.FindAll(r => !r.m_Destroyed);

        public static void Reset() => Engine.Reset();
    }

    // What the person and the phone do to the app: keys, URLs opened, pause and focus.
    public static class Device
    {
        public static readonly List<string> OpenedUrls = new List<string>();

        // The key is released during the next frame (Input.GetKeyUp answers true in that frame).
        public static void PressKey(KeyCode key) => Input.Queue(key);

        // Sends OnApplicationPause(paused) to every running script.
        public static void Pause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);

        // Sends OnApplicationFocus(focused) to every running script.
        public static void Focus(bool focused) => Engine.Broadcast("OnApplicationFocus", focused);

        internal static void Clear()
        {
            OpenedUrls.Clear();
            Input.Clear();
        }
    }
}
