// Stand-in for ShareSDK (cn.sharesdk.unity3d): the QQ and WeChat clients are installed only as a setting
// (BOARDGAME_SHARESDK_CLIENTS, e.g. "WeChat,QQ") or a test says; a share to an installed client succeeds on the next frame
// (kept in Shared), any other fails. An authorization hands back the third-party user that a setting
// (BOARDGAME_SHARESDK_USER, JSON) or a test gives it, and fails when none is given.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { QZone = 6, WeChat = 22, WeChatMoments = 23, QQ = 24 }

    public enum ResponseState { Begin, Success, Fail, Cancel }

    public class ShareContent
    {
        internal readonly Hashtable fields = new Hashtable();

        public void SetText(string t) { fields["text"] = t; }
        public void SetTitle(string t) { fields["title"] = t; }
        public void SetTitleUrl(string u) { fields["titleUrl"] = u; }
        public void SetUrl(string u) { fields["url"] = u; }
        public void SetImagePath(string p) { fields["imagePath"] = p; }
        public void SetImageUrl(string u) { fields["imageUrl"] = u; }
        public void SetComment(string c) { fields["comment"] = c; }
        public void SetShareType(int type) { fields["type"] = type; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        int reqID;

        // The user the platform's authorization answers with (openid, nickname, sex …); null: no account.
        public static Hashtable StandInUser = User(System.Environment.GetEnvironmentVariable("BOARDGAME_SHARESDK_USER"));

        // The installed clients, and every content shared to them (its fields: text, title, url, comment …).
        public static readonly List<PlatformType> StandInClients = Clients(System.Environment.GetEnvironmentVariable("BOARDGAME_SHARESDK_CLIENTS"));
        public static readonly List<Hashtable> Shared = new List<Hashtable>();

        public void InitSDK(string appKey, string appSecret)
        {
        }

        public bool IsClientValid(PlatformType platform)
        {
            return StandInClients.Contains(platform);
        }

        public int GetUserInfo(PlatformType platform)
        {
            if (StandInUser == null)
            {
                return Fail(showUserHandler, platform);
            }
            int id = ++reqID;
            Hashtable data = new Hashtable(StandInUser);
            Loop.Post(() => showUserHandler?.Invoke(id, ResponseState.Success, platform, data));
            return id;
        }

        static Hashtable User(string json)
        {
            return string.IsNullOrEmpty(json) ? null : new Hashtable((IDictionary)SdkStandIn.MiniJson.Parse(json));
        }

        // The person picks the first platform offered.
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType platform = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            PlatformType client = platform == PlatformType.WeChatMoments ? PlatformType.WeChat : platform == PlatformType.QZone ? PlatformType.QQ : platform;
            if (!IsClientValid(client))
            {
                return Fail(shareHandler, platform);
            }
            int id = ++reqID;
            Shared.Add(new Hashtable(content.fields) { { "platform", platform } });
            EventHandler handler = shareHandler;
            Loop.Post(() => handler?.Invoke(id, ResponseState.Success, platform, new Hashtable()));
            return id;
        }

        static List<PlatformType> Clients(string names)
        {
            var list = new List<PlatformType>();
            foreach (string name in (names ?? "").Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add((PlatformType)System.Enum.Parse(typeof(PlatformType), name.Trim()));
            }
            return list;
        }

        int Fail(EventHandler handler, PlatformType platform)
        {
            int id = ++reqID;
            Hashtable data = new Hashtable { { "error_code", -1 }, { "error_msg", "no client app installed for " + platform } };
            Loop.Post(() => handler?.Invoke(id, ResponseState.Fail, platform, data));
            return id;
        }
    }

    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return SdkStandIn.MiniJson.Write(json);
        }
    }
}
