/*
 * Takes a screenshot, turns it into a share image and passes that image's path to subscribers.
 * ScreenShot starts a coroutine that writes screenshot.png, waits for the file, and calls Cut. Cut
 * loads the file into a texture and starts GenerateShareImage. GenerateShareImage renders through
 * GUISharePic, saves a JPEG under Share and fires Shareaction once.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 弹窗分享Dlg.
/// </summary>
public class GameUISharePopUp : MonoBehaviour
{
    //存储截图图片路径
    private string imagePath = string.Empty;

    //分享完成的回掉事件
    public event shareAction Shareaction;
    public delegate void shareAction(string imagePath);

    //截图
    public void ScreenShot()
    {
        StartCoroutine(CaptureScreenshot(Cut));
    }

    //截图成功以后生成分享图片
    void Cut(string fileName)
    {
        var Screenshot = LoadImageFromBytes(File.ReadAllBytes(fileName));
        if (Screenshot == null)
        {
            Debug.LogErrorFormat("Can not load Screenshot Image {0}.", fileName);
            return;
        }

        StartCoroutine(GenerateShareImage("www","hahaha",Screenshot));
    }

    //先截图
    IEnumerator CaptureScreenshot(Action<string> callback)
    {
        var fileName = Application.persistentDataPath + "/screenshot.png";
        Debug.Log("fileName= " + fileName);
        if (File.Exists(fileName)) File.Delete(fileName);

        yield return new WaitForEndOfFrame();

        // On mobile platforms Unity resolves a relative name against persistentDataPath, so both
        // branches write the same file that the loop below polls.
        ScreenCapture.CaptureScreenshot(Application.isMobilePlatform ? "screenshot.png" : fileName);

        float time = Time.time;
        var complete = false;
        // Checks each frame until the file exists, then waits one more second before handing the
        // path on.
        yield return new WaitUntil(() =>
        {
            complete = File.Exists(fileName);
            return complete;
        });

        yield return new WaitForSeconds(1f);
        if (callback != null)
            callback(fileName);

        yield break;
    }

    private Texture2D LoadImageFromBytes(byte[] bytes)
    {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
        // LoadImage replaces the texture's size with the image's own size; a failed decode returns
        // null so Cut can log and stop.
        return tex.LoadImage(bytes) ? tex : null;
    }

    public IEnumerator GenerateShareImage(string typeName, string saveName, Texture2D shareBgImg = null)
    {
        GUISharePic.Instance.Refresh(typeName, "aaa", shareBgImg);
        // Waits one frame after Refresh before taking the snapshot.
        yield return null;
        Texture2D imgData = GUISharePic.Instance.TakeSnapShot();
        byte[] bytes = imgData.EncodeToJPG(100);
        Destroy(imgData);

        var savePath = Application.persistentDataPath + "/Share/1.jpg";
        Debug.Log(savePath);
        var dirName = Path.GetDirectoryName(savePath);
        // The whole Share folder is deleted and recreated, so only the latest 1.jpg is kept.
        if (Directory.Exists(dirName))
        {
            Directory.Delete(dirName, true);
        }
        Directory.CreateDirectory(dirName);
        File.WriteAllBytes(savePath, bytes);
        imagePath = savePath;
        Shareaction(imagePath);
        // Subscribers are cleared after being called, so each one is notified for only one share.
        Shareaction = null;
        GUISharePic.Instance.DestroySelf();
    }
}
