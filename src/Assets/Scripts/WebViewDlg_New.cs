/*
 * Full-screen web page dialog. A factory method creates it, and Start attaches a WebViewObject
 * below the nav bar and loads a remote URL or a local page copied out of StreamingAssets. A
 * spinner runs until the load ends, fails or 30 seconds pass. ReturnBtnClick restores the caller,
 * portrait orientation and canvas resolution, then destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WebViewDlg_New : MonoBehaviour {

	public string Url;
	private WebViewObject webViewObject;
	public Text textTitle;
	public Transform transCall;//生成该界面的父按钮
	public Transform navBar;
	public Image loadingImage;
	private RectTransform rectTran;
	private int rotateSpeed = 5;
	private float loadingWaitTime = 0;
	private int i;
	public static float defaultMatchWidthOrHeight = 0;
	public static bool isForceLandscape = false;


	public void ReturnBtnClick(){
		if(transCall)
			transCall.gameObject.SetActive (true);
		Transform webViewObj =  this.transform.Find ("WebView");
		if(webViewObj != null){
			WebViewObject webView =  webViewObj.GetComponent<WebViewObject> ();
			if(webView != null){
			    webView.ClearCookies ();
			}
			GameObject.DestroyImmediate (webView.gameObject);

		}
		// Undoes any forced landscape and resets the 750 × 1334 reference resolution.
		SysInfo.SetScreenOrientation( ScreenOrientation.Portrait);
		if(transform.root.GetComponent<CanvasScaler>())
			transform.root.GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (750f, 1334);
		isForceLandscape = false;
		Destroy (this.gameObject);
	}
	

	// Use this for initialization
	IEnumerator Start () {
		webViewObject = this.transform.Find ("WebView").gameObject.AddComponent<WebViewObject> ();
		rectTran = loadingImage.GetComponent<RectTransform>();
		ShowLoadingDlg ();
		// Page messages are ignored. An error closes the spinner and shows the message, and a
		// finished load closes the spinner and asks the page for its user agent.
		webViewObject.Init (
			msg => { 
				return;
			},false,string.Empty,
			msg => {
				CloseLoadingDlg();
				CommonFunc.ShowMessage("加载出错："+msg,0,null);
			},
			msg => {
				CloseLoadingDlg();
				//加载连接结束时 获取客户端请求的useragent
				webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
			},true);
		int navBarHeight = Mathf.FloorToInt (navBar.GetComponent<RectTransform> ().sizeDelta.y);
		if (CommonFunc.IsiPhoneX && !isForceLandscape) {
			// The nav bar height is in 1334-high reference units, scaled to pixels with integer
			// math: 128 on a 2436-pixel screen gives 233. iPhone X in portrait adds 60.
			webViewObject.SetMargins (0,navBarHeight * Screen .height / 1334 + 60,0, 0);
			FitiPhoneX ();
		} else {
			webViewObject.SetMargins (0,navBarHeight * Screen .height / 1334,0, 0);
		}

		webViewObject.SetVisibility (true);
		if(Url.StartsWith ("http")){
			webViewObject.LoadURL (Url.Replace(" ", "%20"));
		}else{
			// For a local page, each extension in turn replaces .html in Url, so help.html first
			// copies help.jpg and help.js into persistentDataPath, then loads help.html from
			// there.
			string[] exts = new string[]{
				".jpg", ".js", ".html"  // should be last
			};
			foreach (var ext in exts) {
				string url = Url.Replace(".html", ext);
				string src = System.IO.Path.Combine (Application.streamingAssetsPath, url);
				string dst = System.IO.Path.Combine (Application.persistentDataPath, url);
				byte[] result = null;
				if (src.Contains ("://")) {
					var www = new WWW (src);
					yield return www;
					result = www.bytes;
					www.Dispose();
				} else {
					result = System.IO.File.ReadAllBytes (src);
				}
				System.IO.File.WriteAllBytes (dst, result);
				if (ext == ".html") {
					webViewObject.LoadURL ("file://" + dst.Replace(" ", "%20"));
					break;
				}
			}
		}
		yield break;
	}
	
	public static void CreatWebView(Transform transCall,string url,string title,GameObject prefab,Transform trans){
		GameObject dlg = GameObject.Instantiate (prefab);
		dlg.name = "WebView";
		dlg.GetComponent<WebViewDlg_New> ().Url = url;
		dlg.GetComponent<WebViewDlg_New> ().transCall = transCall;
		dlg.GetComponent<WebViewDlg_New> ().textTitle.text = title;
		dlg.transform.SetParent(trans,false);
		// Hidden here and shown again by ReturnBtnClick.
		transCall.gameObject.SetActive (false);
	}
	
	public static void CreatPushWebView(string url,string title,GameObject prefab,Transform trans){
		GameObject dlg = GameObject.Instantiate (prefab);
		dlg.name = "WebView";
		dlg.GetComponent<WebViewDlg_New> ().Url = url;
        if(string.IsNullOrEmpty(title))
        {
            title = "哇哦桌游";
        }
		dlg.GetComponent<WebViewDlg_New> ().textTitle.text = title;
		dlg.transform.SetParent(trans,false);
		// There is no calling button here, so ReturnBtnClick's transCall check skips it.
		dlg.transform.SetAsLastSibling ();
	}
	
	public string UTF8String (string input){
		System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding ();
		// A UTF-8 round trip: valid text comes back unchanged, while lone surrogates become
		// U+FFFD.
		return utf8.GetString (utf8.GetBytes (input));
	}

	void FitiPhoneX(){
		navBar.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 158);
		Transform webView = this.transform.Find ("WebView");
		webView.GetComponent<RectTransform> ().offsetMax = new Vector2(webView.GetComponent<RectTransform> ().offsetMax.x, -158 );
		webView.GetComponent<RectTransform> ().offsetMin = new Vector2(webView.GetComponent<RectTransform> ().offsetMin.x, -20 );
	}

	void Update(){
		loadingWaitTime += Time.deltaTime;
		// CloseLoadingDlg sets the timer to 30, so the next frame lands here and the spinner
		// stops. Otherwise the spinner turns 30 degrees every fifth frame.
		if (loadingWaitTime > 30) {
			CloseLoadingDlg ();
		} else {
			i ++;
			if (i % rotateSpeed == 0) {
				rectTran.Rotate (Vector3.forward, 30);
			}
		}
	}

	public void ShowLoadingDlg(){
		loadingImage.gameObject.SetActive (true);
		loadingWaitTime = 0;
	}

	public void CloseLoadingDlg(){
		loadingImage.gameObject.SetActive (false);
		loadingWaitTime = 30;
	}

}
