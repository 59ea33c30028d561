/*
 * Adjusts a fixed set of RectTransforms under a root for a taller iPhone X screen. For each screen
 * it sets the header's height and moves the top edge of the content area down below it, sometimes
 * also pushing the bottom edge out. Every node is found by a hard-coded path, so renaming or
 * moving a node makes its Find return null, and the following GetComponent throws. All values are
 * written as absolutes, so calling it twice gives the same layout as calling it once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 登录&主界面：iPhoneX适配
/// </summary>
public class LoginFitScreen
{
	/// <summary>
	/// No path is null-checked, so the first missing node stops the method, and later screens are
	/// left unadjusted.
	/// </summary>
	public static void FitiPhoneX(Transform transform)
	{
		//主界面
		Transform uppanel = transform.Find("UIRoot/MainPanel/UpPanel");
		// Raises the bottom edge of UpPanel by 138, the same height given to BottomPanel on the
		// next lines, so page content ends where the bottom buttons begin.
		uppanel.GetComponent<RectTransform>().offsetMin = new Vector2(0, 138);
		Transform bottomPanel = transform.Find("UIRoot/MainPanel/BottomPanel");
		// With sizeDelta, x of 0 adds no width beyond the anchors' span, and y sets the height.
		bottomPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 138);

		//百科：最上层是顶栏黑色半透，中间是扫描，下方是列表。扫描区域增高，列表变矮
		Transform encyclopedia = transform.Find("UIRoot/MainPanel/UpPanel/Encyclopedia");
		Transform nav = encyclopedia.Find("NavigationBar");
		// Encyclopedia: the navigation bar becomes 158 high and the scan image 390, and the list's
		// top edge moves 538 down from its anchor.
		nav.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform scanner = encyclopedia.Find("SearchImage");
		scanner.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 390);
		Transform list = encyclopedia.Find("ScrollRect");
		list.GetComponent<RectTransform>().offsetMax = new Vector2(list.GetComponent<RectTransform>().offsetMax.x, -538);
		// A negative offsetMin y moves the list's bottom edge 219 below its anchor, lengthening it
		// downward.
		list.GetComponent<RectTransform>().offsetMin = new Vector2(list.GetComponent<RectTransform>().offsetMin.x, -219);

		//游戏信息
		Transform info = transform.Find("UIRoot/MainPanel/UpPanel/Info");
		Transform infoNav = info.Find("NavigationBar");
		infoNav.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform infoScroll = info.Find("ScrollRect");
		// The list top is moved down 158, the same as the navigation bar height above it, and its
		// bottom extends 20 further down.
		infoScroll.GetComponent<RectTransform>().offsetMax = new Vector2(infoScroll.GetComponent<RectTransform>().offsetMax.x, -158);
		infoScroll.GetComponent<RectTransform>().offsetMin = new Vector2(infoScroll.GetComponent<RectTransform>().offsetMin.x, -20);

		//等待段位匹配PK
		Transform pk = transform.Find("UIRoot/MainPanel/UpPanel/PK");
		Transform topRoot = pk.Find("TopRoot");
		// PK: the top area becomes 190 high, and both lists below it start 415 down.
		topRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 190);
		Transform scrollView = pk.Find("Loop Vertical Scroll Rect");
		scrollView.GetComponent<RectTransform>().offsetMax = new Vector2(scrollView.GetComponent<RectTransform>().offsetMax.x, -415);
		Transform scrollView2 = pk.Find("iOSTempList");
		scrollView2.GetComponent<RectTransform>().offsetMax = new Vector2(scrollView2.GetComponent<RectTransform>().offsetMax.x, -415);

		//好友
		Transform friend = transform.Find("UIRoot/MainPanel/UpPanel/Gang/Friend");
		Transform friendTitle = friend.Find("ImageHeader");
		friendTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform content = friend.Find("Loop Vertical Scroll Rect");
		// Friend: the list top sits 178 down, 20 more than the 158 header, and its bottom extends
		// 20 further down.
		content.GetComponent<RectTransform>().offsetMax = new Vector2(content.GetComponent<RectTransform>().offsetMax.x, -178);
		content.GetComponent<RectTransform>().offsetMin = new Vector2(content.GetComponent<RectTransform>().offsetMin.x, -20);

		//ReUse界面
		//登录
		Transform loginRoot = transform.Find("UIRoot/ReUseUI/Login");
		Transform loginNav = loginRoot.Find("NavigationBar");
		loginNav.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform loginPanel = loginRoot.Find("LoginPanel");
		// The login panel top moves down 158, matching the navigation bar height.
		loginPanel.GetComponent<RectTransform>().offsetMax = new Vector2(loginPanel.GetComponent<RectTransform>().offsetMax.x, -158);

		//推荐好友
		Transform recommendObj = transform.Find("UIRoot/ReUseUI/RecommendRecord");
		Transform recommendTitle = recommendObj.Find("ImageHeader");
		recommendTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform recommendContent = recommendObj.Find("Loop Vertical Scroll Rect");
		// The recommend list starts 228 down, below its 158-high header.
		recommendContent.GetComponent<RectTransform>().offsetMax = new Vector2(recommendContent.GetComponent<RectTransform>().offsetMax.x, -228);

		//比赛界面
		Transform competition = transform.Find("UIRoot/ReUseUI/Competition");
		Transform competitionTitle = competition.Find("ImageTitleBg");
		competitionTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 158);
		Transform scrollView3 = competition.Find("Loop Vertical Scroll Rect");
		// Competition: the three content views share the same 190 top offset under the 158-high
		// title.
		scrollView3.GetComponent<RectTransform>().offsetMax = new Vector2(scrollView3.GetComponent<RectTransform>().offsetMax.x, -190);
		Transform scrollView4 = competition.Find("Detail Scroll View");
		scrollView4.GetComponent<RectTransform>().offsetMax = new Vector2(scrollView4.GetComponent<RectTransform>().offsetMax.x, -190);
		Transform scrollView5 = competition.Find("Schedule");
		scrollView5.GetComponent<RectTransform>().offsetMax = new Vector2(scrollView5.GetComponent<RectTransform>().offsetMax.x, -190);

		//Support界面
		Transform support = transform.Find("UIRoot/ReUseUI/Support");
		Transform supportTitle = support.Find("ImageHeader");
		// Support uses a 160-high header, with its scroll view starting 246 down.
		supportTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
		Transform supportScrollView = support.Find("Scroll View");
		supportScrollView.GetComponent<RectTransform>().offsetMax = new Vector2(supportScrollView.GetComponent<RectTransform>().offsetMax.x, -246);

		//Friend界面
		Transform friendList = transform.Find("UIRoot/ReUseUI/Friend");
		Transform friendListTitle = friendList.Find("ImageHeader");
		friendListTitle.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 160);
		Transform listScrollView = friendList.Find("Loop Vertical Scroll Rect");
		// Friend list: the list starts 180 down, 20 more than its 160-high header.
		listScrollView.GetComponent<RectTransform>().offsetMax = new Vector2(listScrollView.GetComponent<RectTransform>().offsetMax.x, -180);
	}
}
