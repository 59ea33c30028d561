// Stand-in for the GangSDK Unity plug-in's data beans (the wrapper GangSDK.cs is in src; the native side is native/gangunity.c).
using System.Collections.Generic;

namespace GangSDKUnity
{
    public class GangFriendBean
    {
        public string friendid;
        public string nickname;
        public string iconurl;
        public string gameuserid;

        public void init(Dictionary<string, object> dict)
        {
            friendid = BeanValues.Text(dict, "friendid");
            nickname = BeanValues.Text(dict, "nickname");
            iconurl = BeanValues.Text(dict, "iconurl");
            gameuserid = BeanValues.Text(dict, "gameuserid");
        }
    }

    public class GangFriendFollowGameBean
    {
        public int gameuserid;

        public void init(Dictionary<string, object> dict)
        {
            gameuserid = BeanValues.Number(dict, "gameuserid");
        }
    }

    public class GangFriendInviteBean
    {
        public int type;
        public string title;
        public string alert;
        public string icon;
        public Dictionary<string, object> extra;

        public void init(Dictionary<string, object> dict)
        {
            type = BeanValues.Number(dict, "type");
            title = BeanValues.Text(dict, "title");
            alert = BeanValues.Text(dict, "alert");
            icon = BeanValues.Text(dict, "icon");
            extra = dict != null && dict.TryGetValue("extra", out object e) ? e as Dictionary<string, object> : null;
        }

        public Dictionary<string, object> toDictionary()
        {
            return new Dictionary<string, object>
            {
                { "type", type },
                { "title", title },
                { "alert", alert },
                { "icon", icon },
                { "extra", extra },
            };
        }
    }

    // The native stand-in's own entry (not in the real library): the friends list that getFriends hands back.
    public static class GangUnityStandIn
    {
        [System.Runtime.InteropServices.DllImport("gangunity", EntryPoint = "setFriendsGangSDK")]
        public static extern void SetFriends(string json);
    }

    internal static class BeanValues
    {
        public static string Text(Dictionary<string, object> dict, string key)
        {
            return dict != null && dict.TryGetValue(key, out object v) && v != null ? v.ToString() : null;
        }

        public static int Number(Dictionary<string, object> dict, string key)
        {
            string text = Text(dict, key);
            return int.TryParse(text, out int n) ? n : 0;
        }
    }
}
