/*
 * Thin wrappers over native iOS functions linked into the app binary through the __Internal
 * import, used to test whether an app is installed and to open it.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class IOSTool : MonoBehaviour {

    [DllImport("__Internal")]
    private static extern bool _IOS_IsInstallApp(string packageIOSName);

    [DllImport("__Internal")]
    private static extern bool _IOS_OpenApp(string packageIOSName);

    //是否安装app（TD 自带一个表记录）(ios)
     private static Dictionary<string,bool> IsInstallAppTable = new Dictionary<string,bool>(){};

     public static bool Unity_IOS_IsInstallApp(string packageIOSName)
     {
        bool installRes = _IOS_IsInstallApp(packageIOSName);
        // Stores the latest answer per name, overwriting any earlier entry.
        IsInstallAppTable[packageIOSName] = installRes;
        return installRes;
     }

     //原生打开app 通过加载本地App包 通过xcode选中SDK对应的app h文件夹（URL scheme文件夹）
     public static bool Unity_IOS_OpenApp(string packageIOSName)
     {
         return _IOS_OpenApp(packageIOSName);
     }
}
