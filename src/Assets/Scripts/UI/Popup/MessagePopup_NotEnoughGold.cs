/*
 * Gold shortage popup, shown the same way as the diamond one: Show freezes the text sprite on
 * frame nType and moves the popup in. On OK, type 0 opens the gold page through the top bar. Types
 * 1 and 2 buy game item 201 + nType with diamonds on the spot. Other types only hide the popup,
 * which every OK and Cancel does by moving it to x 1500.
 */
using UnityEngine;
public class MessagePopup_NotEnoughGold : MonoBehaviour {
	
	public UIButton BtnOK;
	public UIButton BtnCancel;
	
	public PackedSprite text;
	
	int  nType = 0;
	// Use this for initialization
	void Start () 
	{	
		BtnOK.scriptWithMethodToInvoke = this;
		BtnOK.methodToInvoke = "OnClickOK";
		BtnOK.SetInputDelegate(BtnInputDelegate);
		
		BtnCancel.scriptWithMethodToInvoke = this;
		BtnCancel.methodToInvoke = "OnClickCancel";
		BtnCancel.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void Show(int nType)
	{
		text.PlayAnim(0);
		text.SetCurFrame(nType);
		text.PauseAnim();
		
		text.SetSize(text.ImageSize.x, text.ImageSize.y);
		this.transform.localPosition = new Vector3(0, 0, 0);	
		this.nType = nType;
	}
	
	void OnClickOK()
	{
	
		switch(nType)
		{
		case 0:
			// This needs the window manager and its top bar to exist whenever nType is 0.
			WindowManager.instance.WndTop.OnClickGold();
			break;
		case 1:
		case 2:
			// Example: nType 1 uses item 202 and nType 2 uses item 203. If cash is below the
			// item's diamond price, the diamond shortage popup opens in type 0 instead. Otherwise
			// the price comes out of cash, the item's gold goes into money, and the save is
			// written. Both top bar counters are refreshed before the success toast.
			if(PlayerData.instance.myInfo.cash < DataManager.instance.GetGameItem(201 + nType).Price_Diamond)
			{
				PopupWindow.Instance.MessagePopup_NotEnoughDia.Show(0);
			}
			else
			{
				PlayerData.instance.myInfo.cash -= DataManager.instance.GetGameItem(201 + nType).Price_Diamond;
				PlayerData.instance.myInfo.money += DataManager.instance.GetGameItem(201 + nType).Add_Gold;
				SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
				WindowManager.instance.WndTop.textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
    			WindowManager.instance.WndTop.textGold.Text = ((int)PlayerData.instance.myInfo.money).ToString();
				PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);		
			}
			break;
		}

		
		this.transform.localPosition = new Vector3(1500,0,0);
	}
	
	void OnClickCancel()
	{
		this.transform.localPosition = new Vector3(1500,0,0);
	}
	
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
