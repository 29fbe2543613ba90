/*
 * Popup offering a diamond purchase during a continue check. Start routes each button's click by
 * method name to OnClickBuy or OnClickClose, and gives both buttons the shared press-scale
 * handler. Buying sets the scene's continueCheck flag. It then either opens the payment window, or
 * asks the purchase manager to buy item 109 and acts on its callback.
 */
using UnityEngine;

public class DiaPackageBuy18Continue : MonoBehaviour {
	public UIButton btnBuy;
	public UIButton btnClose;
	public ContinueEffect continueEffect;
	// Use this for initialization
	void Start () {
		// The click is routed by method name, so renaming OnClickBuy means changing this string
		// too.
		btnBuy.scriptWithMethodToInvoke = this;
		btnBuy.methodToInvoke = "OnClickBuy";
		btnBuy.SetInputDelegate(BtnInputDelegate);
		
		btnClose.scriptWithMethodToInvoke = this;
		btnClose.methodToInvoke = "OnClickClose";
		btnClose.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void OnClickBuy()
	{
		// This is set before either branch, so it stays true even if the purchase later fails.
		SceneManager.instance.continueCheck = true;
		if(BaiduManager.instance.phoneType == 1)
		{
			PaymentWindow.instance.Init(4);			
		}
		else
		{
			// A true result records bBoughtDia, saves, deactivates the popup and finishes the
			// view. A false result only deactivates the popup.
			BaiduManager.instance.OnBuyItem(109,(bool ret)=>
			{
				if(ret)
				{
					PlayerData.instance.myInfo.bBoughtDia = true;
					SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
					gameObject.SetActiveRecursively(false);
					SceneManager.instance.ViewFinish();
				}
				
				else
				{
					gameObject.SetActiveRecursively(false);
				}					
			});
		}
	}
	void OnClickClose()
	{
		gameObject.SetActiveRecursively(false);
		SceneManager.instance.ViewFinish();
	}
	
	/// <summary>
	/// Both buttons share this handler. PRESS, NO_CHANGE and DRAG shrink the touched button to 0.8
	/// scale, and any other event restores full size.
	/// </summary>
	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			ptr.targetObj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );
		}
		else
		{
			ptr.targetObj.transform.localScale = Vector3.one;
		}
	}
}
