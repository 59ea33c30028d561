/*
 * Bridges Unity to an Android push plugin. The static methods forward calls to a Java class
 * through AndroidJavaClass. Results come back as JSON strings to onMessageReceived on the instance
 * kept alive across scenes, which parses them and raises pushCallback. initMiPush must run first,
 * because it creates the plugin handle that every other static call uses. The two enums give the
 * numeric codes that the JSON cmd and result fields are mapped onto.
 */
using System.Collections.Generic;

using UnityEngine;
using LitJson;

using XLJson;

public class XLMiPush : MonoBehaviour
{
	//枚举类型
	public enum XLMiPushResult:int
	{
		SUCCESS = 0,    //操作成功
		FAIL = 1,       //操作失败
	}

	//枚举类型
	public enum XLMiPushCMD:int
	{
		UNKNOWN = 0,              // 0          — 未知命令
		REGISTER = 1,             // 1   NA     — 动态注册
		SET_ALIAS = 2,            // 2          — 设置别名，收到消息的成功结果
		UNSET_ALIAS = 3,          // 3          — 取消别名，收到消息的成功结果
		SET_ACCOUNT = 4,          // 4          — 设置账号，收到消息的成功结果
		UNSET_ACCOUNT = 5,        // 5          — 取消账号，收到消息的成功结果
		SUBSCRIBE_TOPIC = 6,      // 6          — 订阅主题，收到消息的成功结果
		UNSUBSCRIBE_TOPIC = 7,    // 7          — 退订主题，收到消息的成功结果
		SET_ACCEPT_TIME = 8,      // 8          — 设置接收消息事件，收到消息的成功结果
		PassThroughMessage = 9,   // 9   NA     — 透传消息
		NotificationClicked = 10, // 10  NA     — 通知被点击
		NotificationArrived = 11, // 11  NA     — 通知到达，只有应用在前台时候才会有该命令
		PermissionDenied = 12,    // 12  NA     — 没有权限
	}

	/// <summary>
	/// Receivers get the mapped command, a success or fail result and the JSON data object. data is
	/// never null when the event is raised, because it fires only when data parsed as a dictionary.
	/// </summary>
	public delegate void MiPushCallback(XLMiPushCMD cmd, XLMiPushResult result, Dictionary<string, object> data);
	public static event MiPushCallback pushCallback;

	/// <summary>
	/// Holds the first instance to wake. Later copies leave it unchanged but still mark their own
	/// GameObject to survive scene loads.
	/// </summary>
	private static XLMiPush instance = null;
	/// <summary>
	/// Set by initMiPush. Every other static method calls through it, so they all need initMiPush
	/// to have run first.
	/// </summary>
	private static AndroidJavaClass plugin;

	private XLMiPush(){}
	private void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		DontDestroyOnLoad(gameObject);//这个方法是保证游戏不被卸载
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Expects a JSON object with integer cmd and result and an object data, e.g.
	/// {"cmd":2,"result":0,"data":{}} raises SET_ALIAS with SUCCESS. A non-object root, a missing
	/// key or a wrong type skips the event and logs the warning below.
	/// </summary>
	private void onMessageReceived(string paramsStr)
	{
		Debug.Log("onMessageReceived:"+paramsStr);
		object jsonObj = Json.Deserialize(paramsStr);
		bool succeed = false;
		if (jsonObj is Dictionary<string, object>) {
			Dictionary< string, object > dict = (Dictionary< string, object >)jsonObj;
			if (dict.ContainsKey("cmd") && dict.ContainsKey("result")) {
				object cmdObj = dict["cmd"];
				object resultObj = dict["result"];
				// The boxed values must be exactly int; a value boxed as any other type is treated
				// as malformed.
				if (cmdObj is int && resultObj is int) {
					XLMiPushCMD cmd = XLMiPushCMD.UNKNOWN;
					// Codes outside 1 to 12 map to UNKNOWN rather than being cast, so an
					// out-of-range number never becomes an undefined enum value.
					switch ((int)cmdObj) {
					case 1: cmd = XLMiPushCMD.REGISTER; break;
					case 2: cmd = XLMiPushCMD.SET_ALIAS; break;
					case 3: cmd = XLMiPushCMD.UNSET_ALIAS; break;
					case 4: cmd = XLMiPushCMD.SET_ACCOUNT; break;
					case 5: cmd = XLMiPushCMD.UNSET_ACCOUNT; break;
					case 6: cmd = XLMiPushCMD.SUBSCRIBE_TOPIC; break;
					case 7: cmd = XLMiPushCMD.UNSUBSCRIBE_TOPIC; break;
					case 8: cmd = XLMiPushCMD.SET_ACCEPT_TIME; break;
					case 9: cmd = XLMiPushCMD.PassThroughMessage; break;
					case 10: cmd = XLMiPushCMD.NotificationClicked; break;
					case 11: cmd = XLMiPushCMD.NotificationArrived; break;
					case 12: cmd = XLMiPushCMD.PermissionDenied; break;
					default: cmd = XLMiPushCMD.UNKNOWN; break;
					}

					// Only 0 counts as SUCCESS; any other code, e.g. 3, becomes FAIL.
					XLMiPushResult result = (int)resultObj == 0 ? XLMiPushResult.SUCCESS : XLMiPushResult.FAIL;

					Dictionary<string, object> data = null;
					// A message without a data object, or with data of another type, raises no
					// event even when cmd and result are valid.
					if (dict.ContainsKey("data")) {
						object dataObj = dict["data"];
						if (dataObj is Dictionary<string, object>) {
							data = (Dictionary< string, object >)dataObj;

							pushCallback(cmd, result, data);
							succeed = true;
						}
					}
				}
			}
		}

		if (!succeed) {
			Debug.LogWarning("XLMiPush parse data error.");
		}
	}

	public static void initMiPush(string appId, string appKey)
	{
		// Creates the handle that the other static methods depend on, then starts the plugin with
		// the app credentials.
		plugin = new AndroidJavaClass ("com.xl.mipush.XLMiPush");
		plugin.CallStatic ("initMiPush", appId, appKey);
	}

	public static void setAlias(string alias)
	{
		plugin.CallStatic ("setAlias", alias);
	}

	public static void unsetAlias(string alias)
	{
		plugin.CallStatic ("unsetAlias", alias);
	}

	public static void setAccount(string account)
	{
		plugin.CallStatic ("setAccount", account);
	}

	public static void unsetAccount(string account)
	{
		plugin.CallStatic ("unsetAccount", account);
	}

	public static void subscribe(string topic)
	{
		plugin.CallStatic ("subscribe", topic);
	}

	public static void unsubscribe(string topic)
	{
		plugin.CallStatic ("unsubscribe", topic);
	}

	public static void showAppSetting(){
		plugin.CallStatic ("showAppSetting");
	}
}
