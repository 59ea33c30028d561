// Stand-in for the XLPhotos photo-picker plug-in: there is no photo library here, so the picker reports Cancel on the next frame.
using System.Collections.Generic;
using UnityStandIn;

public class XLPhotos
{
    public enum Result { Success, Cancel, Fail }

    public class XLPhoto
    {
        public string path;
        public string originBase64;
    }

    public delegate void PhotoPickerCallback(List<XLPhoto> photos, Result result);

    public static void showPhotoPicker(PhotoPickerCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        Loop.Post(() => callback?.Invoke(new List<XLPhoto>(), Result.Cancel));
    }
}
