/*
 * Builds a popup for unlocking a game with gold or diamonds. CreatUnlockDlg instantiates the
 * prefab, fills discounted or full-price buttons from GameUnlockCostData, wires the two callbacks
 * and parents the popup under the pop-window layer. Each button click runs its callback and then
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class UnlockGameDlg : MonoBehaviour {	
	public Text textLabel;//弹框描述
	public Text stoneDiscountPrice;//钻石购买价格
	public Text stoneDiscount;//钻石打折信息
	public Text stoneButtonOriginPrice;//钻石原价
	public Text stoneOriginPrice;//没打折时的钻石价格
	public Text goldDiscountPrice;//金币打折价格
	public Text goldDiscount;//金币打折信息
	public Text goldButtonOriginPrice;//金币原价
	public Text goldOriginPrice;//没打折时的金币价格
	public GameObject stoneButton;//带折扣的钻石按钮
	public GameObject goldButton;//带折扣的金币按钮
	public GameObject stoneOriginButton;//不带折扣的钻石按钮
	public GameObject goldOriginButton;//不带折扣的金币按钮
	public delegate void GoldAction ();
	public event GoldAction GoldActions;
	public delegate void StoneAction ();
	public event StoneAction StoneActions;

	/// <summary>
	/// Runs the diamond callback if one is set, then destroys the popup, so each dialog handles one
	/// choice.
	/// </summary>
	public void OnClick_Stone(){
		if (StoneActions != null) {
			StoneActions ();
		}
		Destroy (this.gameObject);
	}

	public void OnClick_Gold(){
		if(GoldActions != null){
			GoldActions ();
		}
		Destroy (this.gameObject);

	}
	public void OnClick_Cancel(){
		Destroy (this.gameObject);
	}

	internal static void CreatUnlockDlg(GameObject prefab, GameUnlockCostData data, GoldAction goldActionCallback, StoneAction stoneActionCallback) {
		GameObject dlgObj = GameObject.Instantiate (prefab);
		dlgObj.name = "UnlockGameDlg";
		UnlockGameDlg dlg = dlgObj.GetComponent<UnlockGameDlg> ();

		// The prefab's default description stays when discountcontent is null or empty.
		if (!string.IsNullOrEmpty(data.discountcontent)) {
            Debug.Log("data.discountcontent"+data.discountcontent);
			dlg.textLabel.text =data.discountcontent;
		}

		// A discount in [0, 1) shows the discounted button: goldprice 100 at 0.75 shows 75,
		// original 100 and 7.5折. A discount of 1 or a negative value shows the plain-price button.
		if (data.golddiscount >= 0 && data.golddiscount < 1) {
			dlg.goldButton.SetActive (true);
			dlg.goldOriginButton.SetActive (false);
			dlg.goldDiscountPrice.text = Mathf.Floor((float)(data.goldprice * (float)data.golddiscount)).ToString();
			dlg.goldButtonOriginPrice.text = data.goldprice.ToString();
			dlg.goldDiscount.text = string.Format ("{0}折",(data.golddiscount * 10).ToString("0.0"));
		} else {
			dlg.goldButton.SetActive (false);
			dlg.goldOriginButton.SetActive (true);
			dlg.goldOriginPrice.text = data.goldprice.ToString ();
		}

		if (data.stonediscount >= 0 && data.stonediscount < 1) {
			dlg.stoneButton.SetActive (true);
			dlg.stoneOriginButton.SetActive (false);
			// The price is floored: 99 at 0.8 gives 79.2, shown as 79 with 8.0折. A discount of 0
			// shows 0.
			dlg.stoneDiscountPrice.text = Mathf.Floor((float)(data.stoneprice * (float)data.stonediscount)).ToString ();
			dlg.stoneButtonOriginPrice.text = data.stoneprice.ToString ();
			dlg.stoneDiscount.text = string.Format ("{0}折",(data.stonediscount * 10).ToString("0.0"));
		} else {
			dlg.stoneButton.SetActive (false);
			dlg.stoneOriginButton.SetActive (true);
			dlg.stoneOriginPrice.text = data.stoneprice.ToString ();
		}
		// Assignment replaces any earlier handlers; a null callback leaves the click only closing
		// the popup.
		dlg.StoneActions =  stoneActionCallback;
		dlg.GoldActions = goldActionCallback;
		dlgObj.transform.SetParent(UIRootManager.Instance.transPopWindow,false);
	}

}
