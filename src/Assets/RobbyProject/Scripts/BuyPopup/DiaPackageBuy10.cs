/*
 * A package purchase popup. Start links the buy and close buttons to named handlers and to a
 * shared press-scale delegate. A successful purchase of item 108 through BaiduManager sets
 * bBoughtDia, saves player info, refreshes the top bar's dia text and shows a success message. It
 * then hides both this popup and BtnPackage.
 */
using UnityEngine;

public class DiaPackageBuy10 : MonoBehaviour
{
	
	public UIButton BtnBuy;
	public UIButton BtnClose;
	public UIButton BtnPackage;

	/// <summary>
	/// Set only by ShowPopup; decides whether closing deactivates the popup or just moves it out of
	/// view.
	/// </summary>
	bool isInGamePopup = false;

	// Use this for initialization
	void Start()
	{
		BtnBuy.scriptWithMethodToInvoke = this;
		BtnBuy.methodToInvoke = "OnClickBuy";
		BtnBuy.SetInputDelegate(BtnInputDelegate);
		
		BtnClose.scriptWithMethodToInvoke = this;
		BtnClose.methodToInvoke = "OnClickClose";
		BtnClose.SetInputDelegate(BtnInputDelegate);
	}

	public void ShowPopup ()
	{
		this.transform.localPosition = new Vector3 (0f, 0f, 5f);
		
		isInGamePopup = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	void OnClickBuy()
	{
		BaiduManager.instance.OnBuyItem(108, result => {
			if (result) {
				PlayerData.instance.myInfo.bBoughtDia = true;
				SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
				
				WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
				
				PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);
				
				BtnPackage.gameObject.SetActiveRecursively(false);
				this.gameObject.SetActiveRecursively(false);
			}
			
		});

		
	}

	void OnClickClose()
	{
		// If ShowPopup was never called, the popup is deactivated. Otherwise it stays active and
		// is parked at x 1000, so ShowPopup can bring it back just by setting its position.
		if (!isInGamePopup) {
			this.gameObject.SetActiveRecursively(false);
		}
		else {
			this.transform.localPosition = new Vector3(1000f, 0f, 5f);
		}
	}

	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		// The button shrinks to 0.8 scale while pressed, held or dragged; any other event, such as
		// release, restores scale 1.0.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
			ptr.targetObj.transform.localScale = new Vector3 (0.8f, 0.8f, 1.0f);
		} else {
			ptr.targetObj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}
}
