using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using AOT;
using UnityEngine;

namespace GangSDKUnity
{
    public class GangSDK
    {
        private static int mainThreadId;

        static GangSDK()
        {
            mainThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        internal static bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == mainThreadId; }
        }

        #region Ios

#if UNITY_IOS
        private const string LIBRARY_NAME = "__Internal";
		[DllImport(LIBRARY_NAME, EntryPoint = "login2GangSDK")]
		private static extern void loginGangSDK(string userid, string nickname, string headIconUrl, int gameLevel, string gameRole, string extParams, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKLoginSuccessNativeCallback success, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKLoginFailureNativeCallback failure);

		[DllImport(LIBRARY_NAME, EntryPoint = "jump2PlayerCenterGangSDK")]
		private static extern void jumpGangSDK(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "jump2FriendPageGangSDK")]
		private static extern void jumpFriendGangSDK(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "registerReceiverGangSDK")]
		private static extern void registerReceiverGangSDK([MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnReceivedGangFriendFollowGameNative onReceivedGangFriendFollowGameNative, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnReceivedGangFriendInviteNative onReceivedGangFriendInviteNative, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnClickedGangFriendInviteNative onClickedGangFriendInviteNative);

		[DllImport(LIBRARY_NAME, EntryPoint = "exitGangSDK")]
		private static extern void exitGangSDK(int isUnityMain);
		
		[DllImport(LIBRARY_NAME, EntryPoint = "getFriends")]
		private static extern void getFriends([MarshalAs(UnmanagedType.FunctionPtr)]GangSDKGetFriendsSuccessNativeCallback getFriendsSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKGetFriendsFailureNativeCallback getFriendsFailureNativeCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "addFriend")]
		private static extern void addFriend(string userid, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKAddFriendSuccessNativeCallback addFriendSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKAddFriendFailureNativeCallback addFriendFailureNativeCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "sendInviteMessage")]
		private static extern void sendInviteMessage(string userids, string message, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKSendInviteMessageSuccessNativeCallback sendInviteMessageSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKSendInviteMessageFailureNativeCallback sendInviteMessageFailureNativeCallback);

        [DllImport(LIBRARY_NAME, EntryPoint = "showFriendList")]
        private static extern void showFriendList(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);
#endif

        #endregion

        #region Android

#if !UNITY_IOS
        private const string LIBRARY_NAME = "gangunity";

		[DllImport(LIBRARY_NAME, EntryPoint = "loginGangSDK")]
		private static extern void loginGangSDK(string userid, string nickname, string headIconUrl, int gameLevel, string gameRole, string extParams, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKLoginSuccessNativeCallback success, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKLoginFailureNativeCallback failure);

		[DllImport(LIBRARY_NAME, EntryPoint = "jumpGangSDK")]
		private static extern void jumpGangSDK(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "jumpFriendGangSDK")]
		private static extern void jumpFriendGangSDK(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "registerReceiverGangSDK")]
		private static extern void registerReceiverGangSDK([MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnReceivedGangFriendFollowGameNative onReceivedGangFriendFollowGameNative, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnReceivedGangFriendInviteNative onReceivedGangFriendInviteNative, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKOnClickedGangFriendInviteNative onClickedGangFriendInviteNative);

		[DllImport(LIBRARY_NAME, EntryPoint = "exitGangSDK")]
		private static extern void exitGangSDK(int isUnityMain);

        [DllImport(LIBRARY_NAME, EntryPoint = "getFriends")]
		private static extern void getFriends([MarshalAs(UnmanagedType.FunctionPtr)]GangSDKGetFriendsSuccessNativeCallback getFriendsSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKGetFriendsFailureNativeCallback getFriendsFailureNativeCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "addFriend")]
		private static extern void addFriend(string userid, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKAddFriendSuccessNativeCallback addFriendSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKAddFriendFailureNativeCallback addFriendFailureNativeCallback);

		[DllImport(LIBRARY_NAME, EntryPoint = "sendInviteMessage")]
		private static extern void sendInviteMessage(string userids, string message, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKSendInviteMessageSuccessNativeCallback sendInviteMessageSuccessNativeCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKSendInviteMessageFailureNativeCallback sendInviteMessageFailureNativeCallback);

        [DllImport(LIBRARY_NAME, EntryPoint = "showFriendList")]
        private static extern void showFriendList(bool needPauseUnity, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStartedNativeCallback startCallback, [MarshalAs(UnmanagedType.FunctionPtr)]GangSDKStopedNativeCallback stopCallback);
#endif

        #endregion

        #region GangSDK Login CallBack

        public delegate void GangSDKLoginSuccessCallback();
        public static GangSDKLoginSuccessCallback loginSuccessCallBack;
        private delegate void GangSDKLoginSuccessNativeCallback();

		public delegate void GangSDKLoginFailureCallback(string errorDomain, int errorCode, string errorDescription);
        
        public static GangSDKLoginFailureCallback loginFailureCallBack;
        private delegate void GangSDKLoginFailureNativeCallback(string errorDomain, int errorCode,string errorDescription);

        private static bool isInited = false;

        private static SynchronizationContext uiContext;

        [MonoPInvokeCallback(typeof(GangSDKLoginSuccessNativeCallback))]
		private static void gangSDKLoginSuccessNativeCallback()
		{
            isInited = true;

            if (loginSuccessCallBack != null)
            {
                if (GangSDK.IsMainThread)
                {
                    loginSuccessCallBack();
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate(object state) { loginSuccessCallBack(); }, null);
                }
                else
                {
                    loginSuccessCallBack();
                }
            }
		}

        [MonoPInvokeCallback(typeof(GangSDKLoginFailureNativeCallback))]
        private static void gangSDKLoginFailureNativeCallback(string errorDomain, int errorCode,string errorDescription)
        {
            if (loginFailureCallBack != null)
			{
                if (IsMainThread)
                {
                    loginFailureCallBack(errorDomain, errorCode, errorDescription);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate(object state) { loginFailureCallBack(errorDomain, errorCode, errorDescription); }, null);
                }
				else
				{
                    loginFailureCallBack(errorDomain, errorCode, errorDescription);
				}
			}
        }
        #endregion

        #region GangSDK Jump CallBack ====

        public delegate void GangSDKStartedCallback();
		public static GangSDKStartedCallback startedCallback;
        private delegate void GangSDKStartedNativeCallback();

		public delegate void GangSDKStopedCallback();
		public static GangSDKStopedCallback stopedCallback;
		private delegate void GangSDKStopedNativeCallback();

        [MonoPInvokeCallback(typeof(GangSDKStartedNativeCallback))]
        private static void gangSDKStartedNativeCallback()
        {
            if (startedCallback != null)
            {
                if (IsMainThread)
                {
                    startedCallback();
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate(object state) { startedCallback(); }, null);
                }
                else
                {
                    startedCallback();
                }
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKStopedNativeCallback))]
        private static void gangSDKStopedNativeCallback()
        {
            if (stopedCallback != null)
            {
                if (GangSDK.IsMainThread)
                {
                    stopedCallback();
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate(object state) { stopedCallback(); }, null);
                }
                else
                {
                    stopedCallback();
                }
            }
        }

        #endregion

        #region GangSDK GetFriends CallBack

        public delegate void GangSDKGetFriendsSuccessCallback(List<GangFriendBean> friends);
        private static GangSDKGetFriendsSuccessCallback getFriendsSuccessCallback;
        private delegate void GangSDKGetFriendsSuccessNativeCallback(string jsonString);

        public delegate void GangSDKGetFriendsFailureCallback(string message);
        private static GangSDKGetFriendsFailureCallback getFriendsFailureCallback;
        private delegate void GangSDKGetFriendsFailureNativeCallback(string message);

        [MonoPInvokeCallback(typeof(GangSDKGetFriendsSuccessNativeCallback))]
        private static void gangSDKGetFriendsSuccessNativeCallback(string jsonString)
        {
            if(getFriendsSuccessCallback!=null)
            {
                List<GangFriendBean> friendBeans = new List<GangFriendBean>();
                if (jsonString.StartsWith("["))
                {
                    List<object> friends = (List<object>)jsonStringToObject(jsonString);
                    foreach (object friend in friends)
                    {
                        if (friend is Dictionary<string,object>)
                        {
                            Dictionary<string, object> dict = (Dictionary<string, object>)friend;
                            GangFriendBean friendBean = new GangFriendBean();
                            friendBean.init(dict);
                            friendBeans.Add(friendBean);
                        }
                    }
                }
                else if (jsonString.StartsWith("{"))
                {
                    var dataDict = (Dictionary<string, object>)jsonStringToObject(jsonString);
                    if (dataDict.ContainsKey("data"))
                    {
                        List<object> lstData = (List<object>)dataDict["data"];
                        foreach (object objData in lstData)
                        {
                            if (objData is Dictionary<string, object>)
                            {
                                Dictionary<string, object> dict = (Dictionary<string, object>)objData;
                                GangFriendBean friendBean = new GangFriendBean();
                                friendBean.init(dict);
                                friendBeans.Add(friendBean);
                            }
                        }
                    }
                }
                else
                {
                    Debug.Log("GangSDK.getFriendList ==> the data from server is error.");
                }

                if (GangSDK.IsMainThread)
                {
                    getFriendsSuccessCallback(friendBeans);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { getFriendsSuccessCallback(friendBeans); }, null);
                }
                else
                {
                    getFriendsSuccessCallback(friendBeans);
                }
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKGetFriendsFailureNativeCallback))]
        private static void gangSDKGetFriendsFailureNativeCallback(string message)
        {
            if(getFriendsFailureCallback!=null)
            {
                if (GangSDK.IsMainThread)
                {
                    getFriendsFailureCallback(message);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { getFriendsFailureCallback(message); }, null);
                }
                else
                {
                    getFriendsFailureCallback(message);
                }
            }
        }
        #endregion

        #region GangSDK AddFriend CallBack

        public delegate void GangSDKAddFriendSuccessCallback();
        private static GangSDKAddFriendSuccessCallback addFriendSuccessCallback;
        private delegate void GangSDKAddFriendSuccessNativeCallback(string message);

        public delegate void GangSDKAddFriendFailureCallback(string message);
        private static GangSDKAddFriendFailureCallback addFriendFailureCallback;
        private delegate void GangSDKAddFriendFailureNativeCallback(string message);

        [MonoPInvokeCallback(typeof(GangSDKAddFriendSuccessNativeCallback))]
        private static void gangSDKAddFriendSuccessNativeCallback(string message)
        {
            if(addFriendSuccessCallback!=null)
            {
                addFriendSuccessCallback();
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKAddFriendFailureNativeCallback))]
        private static void gangSDKAddFriendFailureNativeCallback(string message)
        {
            if (addFriendFailureCallback != null)
            {
                addFriendFailureCallback(message);
            }
        }
        #endregion

        #region GangSDK SendMessage CallBack

        public delegate void GangSDKSendInviteMessageSuccessCallback(string message);
        private static GangSDKSendInviteMessageSuccessCallback sendInviteMessageSuccessCallback;
        private delegate void GangSDKSendInviteMessageSuccessNativeCallback(string message);

        public delegate void GangSDKSendInviteMessageFailureCallback(string message);
        private static GangSDKSendInviteMessageFailureCallback sendInviteMessageFailureCallback;
        private delegate void GangSDKSendInviteMessageFailureNativeCallback(string message);

        [MonoPInvokeCallback(typeof(GangSDKSendInviteMessageSuccessNativeCallback))]
        private static void gangSDKSendInviteMessageSuccessNativeCallback(string message)
        {
            if(sendInviteMessageSuccessCallback!=null)
            {
                if (GangSDK.IsMainThread)
                {
                    sendInviteMessageSuccessCallback(message);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { sendInviteMessageSuccessCallback(message); }, null);
                }
                else
                {
                    sendInviteMessageSuccessCallback(message);
                }
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKSendInviteMessageFailureNativeCallback))]
        private static void gangSDKSendInviteMessageFailureNativeCallback(string message)
        {
            if (sendInviteMessageFailureCallback != null)
            {
                if (GangSDK.IsMainThread)
                {
                    sendInviteMessageFailureCallback(message);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate(object state) { sendInviteMessageFailureCallback(message); }, null);
                }
                else
                {
                    sendInviteMessageFailureCallback(message);
                }
            }
        }

        #endregion

        #region GangSDK Receive CallBack
        public delegate void GangSDKOnReceivedGangFriendFollowGame(GangFriendFollowGameBean bean);
		private delegate void GangSDKOnReceivedGangFriendFollowGameNative(string jsonString);

		public delegate void GangSDKOnReceivedGangFriendInvite(GangFriendInviteBean bean);
		private delegate void GangSDKOnReceivedGangFriendInviteNative(string jsonString);

		public delegate void GangSDKOnClickedGangFriendInvite(GangFriendInviteBean bean);
        private delegate void GangSDKOnClickedGangFriendInviteNative(string jsonString);

		public static GangSDKOnReceivedGangFriendFollowGame onReceivedGangFriendFollowGame;
		public static GangSDKOnReceivedGangFriendInvite onReceivedGangFriendInvite;
		public static GangSDKOnClickedGangFriendInvite onClickedGangFriendInvite;

        [MonoPInvokeCallback(typeof(GangSDKOnReceivedGangFriendFollowGameNative))]
        private static void gangSDKOnReceivedGangFriendFollowGameNative(string jsonString)
        {
            if (onReceivedGangFriendFollowGame != null)
            {
                GangFriendFollowGameBean bean = new GangFriendFollowGameBean();
                bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));

                if (IsMainThread)
                {
                    onReceivedGangFriendFollowGame(bean);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { onReceivedGangFriendFollowGame(bean); }, null);
                }
                else
                {
                    onReceivedGangFriendFollowGame(bean);
                }
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKOnReceivedGangFriendInviteNative))]
        private static void gangSDKOnReceivedGangFriendInviteNative(string jsonString)
        {
            if (onReceivedGangFriendInvite != null)
            {
                GangFriendInviteBean bean = new GangFriendInviteBean();
                bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));

                if (IsMainThread)
                {
                    onReceivedGangFriendInvite(bean);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { onReceivedGangFriendInvite(bean); }, null);
                }
                else
                {
                    onReceivedGangFriendInvite(bean);
                }
            }
        }

        [MonoPInvokeCallback(typeof(GangSDKOnClickedGangFriendInviteNative))]
        private static void gangSDKOnClickedGangFriendInviteNative(string jsonString)
        {
            if (onClickedGangFriendInvite != null)
            {
                GangFriendInviteBean bean = new GangFriendInviteBean();
                bean.init((Dictionary<string, object>)jsonStringToObject(jsonString));

                if (IsMainThread)
                {
                    onClickedGangFriendInvite(bean);
                }
                else if (uiContext != null)
                {
                    uiContext.Send(delegate (object state) { onClickedGangFriendInvite(bean); }, null);
                }
                else
                {
                    onClickedGangFriendInvite(bean);
                }
            }
        }
        #endregion


        #region public method

        public static void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                uiContext = null;
            }
            else
            {
                uiContext = SynchronizationContext.Current;
            }
        }

        public static void init(string appkey)
        {
            if (!GangSDK.IsMainThread)
            {
            }

            uiContext = SynchronizationContext.Current;

#if UNITY_ANDROID
            using (AndroidJavaClass androidObj = new AndroidJavaClass("com.qm.gangsdkunity.GangSDKUnity"))
            {
                androidObj.CallStatic("initGangSDK", appkey);
            }
#endif
        }

        public static void login(string userid, string nickname, string headIconUrl, int gameLevel, string gameRole, Dictionary<string,object> extParams, GangSDKLoginSuccessCallback success, GangSDKLoginFailureCallback failure)
        {
            loginSuccessCallBack = success;
            loginFailureCallBack = failure;

            string data = objectToJsonString(extParams);
            loginGangSDK(userid, nickname, headIconUrl, gameLevel, gameRole, data,gangSDKLoginSuccessNativeCallback,gangSDKLoginFailureNativeCallback);
            registerReceiverGangSDK(gangSDKOnReceivedGangFriendFollowGameNative, gangSDKOnReceivedGangFriendInviteNative, gangSDKOnClickedGangFriendInviteNative);
        }

        public static void start(bool needPauseUnity , GangSDKStartedCallback started, GangSDKStopedCallback stoped)
		{
            if (started != null)
            {
                startedCallback = started;
            }
            if (stoped != null)
            {
                stopedCallback = stoped;
            }

            if (isInited)
            {
                jumpGangSDK(needPauseUnity, gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
            }
            else
            {
                Debug.Log("GangSDK login failed. Please call login method to login first.");
            }
		}

        public static void startFriend(bool needPauseUnity, GangSDKStartedCallback started, GangSDKStopedCallback stoped)
		{
            if (started != null)
            {
                startedCallback = started;
            }
            if (stoped != null)
            {
                stopedCallback = stoped;
            }

            if (isInited)
            {
                jumpFriendGangSDK(needPauseUnity, gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
            }
            else
            {
                Debug.Log("GangSDK login failed. Please call login method to login first.");
            }
        }

        public static void startFriendList(bool needPauseUnity,GangSDKStartedCallback started, GangSDKStopedCallback stoped)
        {
            if (started != null)
            {
                startedCallback = started;
            }
            if (stoped != null)
            {
                stopedCallback = stoped;
            }

            if (isInited)
            {
                showFriendList(needPauseUnity, gangSDKStartedNativeCallback, gangSDKStopedNativeCallback);
            }
            else
            {
                Debug.Log("GangSDK login failed. Please call login method to login first.");
            }
        }

        public static void start(bool needPauseUnity)
        {
            start(needPauseUnity, null, null);
        }

        public static void startFriend(bool needPauseUnity)
        {
            startFriend(needPauseUnity, null, null);
        }

		public static void start()
		{
			start(true);
		}

		public static void startFriend()
		{
			startFriend(true);
		}

		public static void exit()
		{
#if UNITY_ANDROID
            using (AndroidJavaClass androidObj = new AndroidJavaClass("com.qm.gangsdkunity.GangSDKUnity"))
            {
                androidObj.CallStatic("exitGangSDK");
            }
#endif
		}

        public static void getFriendList(GangSDKGetFriendsSuccessCallback successCallback, GangSDKGetFriendsFailureCallback failureCallback)
        {
            getFriendsSuccessCallback = successCallback;
            getFriendsFailureCallback = failureCallback;
            getFriends(gangSDKGetFriendsSuccessNativeCallback, gangSDKGetFriendsFailureNativeCallback);
        }

        public static void addFriend(string friendid, GangSDKAddFriendSuccessCallback successCallback, GangSDKAddFriendFailureCallback failureCallback)
        {
            addFriendSuccessCallback = successCallback;
            addFriendFailureCallback = failureCallback;
            addFriend(friendid, gangSDKAddFriendSuccessNativeCallback, gangSDKAddFriendFailureNativeCallback);
        }

        public static void sendMessage(List<string> userids, GangFriendInviteBean message, GangSDKSendInviteMessageSuccessCallback successCallback, GangSDKSendInviteMessageFailureCallback failureCallback)
        {
            string jsonString = string.Empty;

            for(int i=0;i<userids.Count;i++)
            {
                string uid = userids[i];
                jsonString += uid;
                if(i!=userids.Count-1)
                {
                    jsonString += ",";
                }
            }

            string msg = objectToJsonString(message.toDictionary());
            Debug.Log("sendInviteMessage:" + msg);

            sendInviteMessageSuccessCallback = successCallback;
            sendInviteMessageFailureCallback = failureCallback;
            sendInviteMessage(jsonString, msg, gangSDKSendInviteMessageSuccessNativeCallback, gangSDKSendInviteMessageFailureNativeCallback);
       }

        public static void fixiPhoneX()
        {
        }

        public static void initAliPay(string alipayScheme)
        {
        }

        #endregion

        public static string objectToJsonString(object value)
        {
            if (value == null)return null;
            return Json.Serialize(value);
        }

        public static object jsonStringToObject(string JsonData)
        {
            if (JsonData == null) return null;
            return Json.Deserialize(JsonData);
        }
    }
}
