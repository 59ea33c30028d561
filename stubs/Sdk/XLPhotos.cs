// Stand-in for the XLPhotos photo-picker plug-in: the person picks the image file that a setting (BOARDGAME_PHOTO) or a test
// names (StandInPhoto); with none the picker reports Cancel. The answer comes on the next frame.
using System.Collections.Generic;
using UnityStandIn;

public class XLPhotos
{
    public enum Result { Success, Cancel }

    public class XLPhoto
    {
        public string path;
        public string originBase64;
    }

    public delegate void PhotoPickerCallback(List<XLPhoto> photos, Result result);

    public static string StandInPhoto = System.Environment.GetEnvironmentVariable("BOARDGAME_PHOTO");

    public static void showPhotoPicker(PhotoPickerCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        string path = StandInPhoto;
        if (string.IsNullOrEmpty(path))
        {
            Loop.Post(() => callback?.Invoke(new List<XLPhoto>(), Result.Cancel));
            return;
        }
        Loop.Post(() => callback?.Invoke(new List<XLPhoto> { new XLPhoto { path = System.IO.Path.GetFullPath(path) } }, Result.Success));
    }
}
