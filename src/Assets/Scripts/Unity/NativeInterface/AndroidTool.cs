/*
 * Static helpers that reach the running Android activity through Unity's JNI bridge. One reads a
 * channel value through the activity's getAppMetaData method; the other two ask the PackageManager
 * for a package's launch intent, either to test whether it can be launched or to start it.
 */
using UnityEngine;

public class AndroidTool : MonoBehaviour {

    //获取渠道编号 (返回空字符串，表示获取失败）
    public static string GetChannel()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        string channel = jo.Call<string>("getAppMetaData", "BoardGame_channel");
        // Releases the JNI references for the activity and the UnityPlayer class once the value is
        // read.
        jo.Dispose();
        jc.Dispose();
        return channel;
    }

    //检测某个App是否已经安装 (需要在AndroidManifest.xml里添加 <queries> ....   <uses-permission android:name="com.android.launcher.permission.READ_SETTINGS" />)
    /*	<queries>
     *      <package android:name="com.tencent.mobileqq"/>
     *      <package android:name="com.tencent.mm"/>
     *  </queries>
     *  <permission android:name="qq.permission.CHECK_INSTALL"></permission>
     *  <uses-permission android:name="com.android.launcher.permission.READ_SETTINGS" />
     *  
     */
    public static bool Unity_Android_IsInstallApp(string pkgName)
    {
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject jo = joCurrentActivity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    // getLaunchIntentForPackage returns null when the package is not installed or
                    // has no launchable activity, so a non-null intent means true; the nested
                    // using blocks free every JNI reference even on the early return.
                    using (AndroidJavaObject intent = jo.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
                    {
                        if (intent != null)
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    //根据包名打开某个App
    public static bool Unity_Android_OpenApp(string pkgName)
    {
        using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject joCurrentActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaObject jo = joCurrentActivity.Call<AndroidJavaObject>("getPackageManager"))
                {
                    using (AndroidJavaObject intent = jo.Call<AndroidJavaObject>("getLaunchIntentForPackage", pkgName))
                    {
                        if (intent != null)
                        {
                            // Launches the app from the current activity; when no intent is found,
                            // nothing starts and false is returned.
                            joCurrentActivity.Call("startActivity", intent);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

}
