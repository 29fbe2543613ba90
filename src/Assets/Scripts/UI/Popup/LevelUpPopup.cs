/*
 * Level-up popup that stacks repeated showings. Each Show adds one to a pending count and moves
 * the popup to (0,0). Each OK click takes one off the count, grants one diamond (cash), refreshes
 * the top bar if there is one, and saves. The popup stays shown while the count is above zero. The
 * background effect turns one degree per frame.
 */
using UnityEngine;
public delegate void OnClickOK();

public class LevelUpPopup : MonoBehaviour {
	
	public PackedSprite effect;
	public UIButton BtnBuy;
	public OnClickOK onClickOK ;
	int count;
	// Use this for initialization
	void Start () {
		BtnBuy.scriptWithMethodToInvoke = this;
		BtnBuy.methodToInvoke = "OnClickOK";
		BtnBuy.SetInputDelegate(BtnInputDelegate);
		
	}
	
	// Update is called once per frame
	void Update () {
		effect.transform.localRotation *= Quaternion.Euler(0,0,1);
	}
	
	void OnClickOK()
	{
		// Example: two Show calls give a count of 2. The first OK leaves 1, so the popup is moved
		// back to (0,0). The second OK leaves 0, so it stays parked at x 1500.
		count--;
		SoundManager.instance.PlaySFX("CLICK0");				
		if(onClickOK != null)
		{
			onClickOK();
			onClickOK = null;	// set for this level-up only (the result screen sets it again for its next one)
		}
		PlayerData.instance.myInfo.cash+=1;
		// The top bar is refreshed only when a window manager exists. Cash is still added and
		// saved without one.
		if(WindowManager.instance != null)
		{
			WindowManager.instance.WndTop.textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
		}
		transform.localPosition = new Vector3(1500,0,-5);
		if(count > 0)
		{
			transform.localPosition = new Vector3(0,0,-5);
		}
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
	}
	
	public void Show()
	{
		count++;
		transform.localPosition = new Vector3(0,0,-5);		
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
