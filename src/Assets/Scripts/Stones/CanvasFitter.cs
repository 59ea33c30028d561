/*
 * On Awake, keeps the screen awake and forces landscape. It switches the CanvasScaler to width
 * matching when the short-to-long side ratio is above a threshold. For example, 1080x1920 gives
 * 0.5625, above 0.5622189, so width is matched; 1080x2340 gives about 0.46 and keeps the scaler's
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Stones
{
    public class CanvasFitter : MonoBehaviour
    {
        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            SysInfo.SetScreenOrientation(UnityEngine.ScreenOrientation.LandscapeLeft);

            // w always ends up as the long side, whatever the orientation at startup.
            int w, h;
            if (Screen.width > Screen.height)
            {
                w = Screen.width;
                h = Screen.height;
            }
            else
            {
                w = Screen.height;
                h = Screen.width;
            }

            if ((float)h / w > 0.5622189f)
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            }
        }
    }
}
