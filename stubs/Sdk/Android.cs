// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject) and a small in-process "Android" side:
// the current activity answers getAppMetaData from AppMetaData, keeps CopyTextToClipboard in Clipboard, and gives a
// package manager that finds no other app installed. Every call is kept in Calls and others return default.
// The MiPush plug-in (com.xl.mipush.XLMiPush) answers initMiPush, setAlias and setAccount/unsetAccount with a success
// to the "XLMiPush" object on the next frame, as the plug-in's UnitySendMessage does; a push message is handed on the same way.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Every call as "<class>.<method>(arg, arg)", e.g. "com.xl.mipush.XLMiPush.initMiPush(id, key)".
        public static readonly List<string> Calls = new List<string>();
        public static readonly Dictionary<string, string> AppMetaData = new Dictionary<string, string> { { "BoardGame_channel", "standin" } };
        public static string Clipboard;

        const string Activity = "com.unity3d.player.UnityPlayerActivity";
        const string PackageManager = "android.content.pm.PackageManager";
        readonly string className;

        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            object result = Invoke(methodName, args);
            return result is T t ? t : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            object result = Invoke(fieldName, new object[0]);
            return result is T t ? t : default(T);
        }

        public void Dispose()
        {
        }

        const string MiPush = "com.xl.mipush.XLMiPush";

        static void MiPushAnswer(int cmd, string data)
        {
            UnitySendMessage("XLMiPush", "onMessageReceived", "{\"cmd\":" + cmd + ",\"result\":0,\"data\":" + data + "}");
        }

        // The Android side's UnityPlayer.UnitySendMessage: calls the method on the named object on the next frame.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            UnityStandIn.Loop.Post(() => GameObject.Find(objectName)?.SendMessage(methodName, message));
        }

        object Invoke(string member, object[] args)
        {
            lock (Calls)
            {
                Calls.Add(className + "." + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
            }
            switch (className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject(Activity);
                case Activity + ".getAppMetaData":
                    return AppMetaData.TryGetValue((string)args[0], out string value) ? value : null;
                case Activity + ".CopyTextToClipboard":
                    Clipboard = (string)args[0];
                    return null;
                case Activity + ".getPackageManager":
                    return new AndroidJavaObject(PackageManager);
                case MiPush + ".initMiPush":
                    MiPushAnswer(1, "{}");
                    return null;
                case MiPush + ".setAlias":
                case MiPush + ".setAccount":
                case MiPush + ".unsetAccount":
                    int cmd = member == "setAlias" ? 2 : member == "setAccount" ? 4 : 5;
                    MiPushAnswer(cmd, "{\"account\":\"" + args[0] + "\"}");
                    return null;
                default:
                    return null;
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
