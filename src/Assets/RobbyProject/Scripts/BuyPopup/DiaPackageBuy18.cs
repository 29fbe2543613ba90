/*
 * A diamond-package purchase popup that pauses the game while it is open outside MainMenu. Start
 * links the buttons and calls Init, which resets resultVal and sets timeScale to 0. OnClickBuy
 * blocks repeat clicks with thisClick. It then either hands off to PaymentWindow when phoneType is
 * 1, or calls BuyDia, which buys item 109. BuyDia's callback receives true only for a purchase
 * made outside MainMenu. Closing the popup always resumes time; a purchase resumes it only in
 * MainMenu or when freePass is set.
 */
using UnityEngine;

public class DiaPackageBuy18 : MonoBehaviour
{
	public UIButton BtnBuy;
	public UIButton BtnClose;
	
	public InGameUI ingameUI;
	public ContinueEffect continueEff;

	int resultVal;

	// Use this for initialization
	public void Start()
	{
		BtnBuy.scriptWithMethodToInvoke = this;
		BtnBuy.methodToInvoke = "OnClickBuy";
		BtnBuy.SetInputDelegate(BtnInputDelegate);
		
		BtnClose.scriptWithMethodToInvoke = this;
		BtnClose.methodToInvoke = "OnClickClose";
		BtnClose.SetInputDelegate(BtnInputDelegate);
		
		Init();

		thisClick = false;
	}

	public void Init()
	{
		resultVal = 0;

		// Skipped when time is already paused; MainMenu is never paused here.
		if ( Time.timeScale != 0.0f && Application.loadedLevelName != "MainMenu" ) {
			Time.timeScale = 0.0f;
		}
	}

	/// <summary>
	/// Replaces BtnBuy's press-scale delegate, so the buy button stops scaling and onComplte(true)
	/// fires on every PRESS event.
	/// </summary>
	public void WaitAction(System.Action<bool> onComplte)
	{
		BtnBuy.SetInputDelegate((ref POINTER_INFO pointer) => {
			if(pointer.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				onComplte(true);
			}
		});
	}

	public void ShowPopup ()
	{
		this.transform.localPosition = new Vector3 (0f, 0f, 5f);

	}
	
	// Update is called once per frame
	void Update()
	{

	}
	
	public delegate void onComplete_Delegate(bool bRet);
	public static onComplete_Delegate onDelegate;

	public bool thisClick = false;
	
	public void OnClickBuy()
	{
		// The flag drops a second click while one is in progress; each exit path below clears it
		// again.
		if( !thisClick )
			thisClick = true;
		else
			return;

		// When phoneType is 1, PaymentWindow.Init(4) runs instead of the store call, and the popup
		// hides right away.
		if( BaiduManager.instance.phoneType == 1 )
		{
			PaymentWindow.instance.Init(4);
			this.gameObject.SetActiveRecursively(false);
			thisClick = false;
			return;
		}

		// Only a true result, meaning a purchase outside MainMenu, reaches ingameUI.PaymentResult.
		BuyDia(delegate(bool ret) {
			
			if( ret )
			{
				ingameUI.PaymentResult();
			}
		});

	}
	
	public void BuyDia(onComplete_Delegate onDelegate)
	{
		BaiduManager.instance.OnBuyItem(109, result => {
			if (result) {
				PlayerData.instance.myInfo.bBoughtDia = true;
				SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

				if ( Application.loadedLevelName == "MainMenu" )
				{	
					WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
					
					PopupWindow.Instance.MessagePopup_Small.Show(
					MessagePopup_s.MessageType.BuySuccess, 1.0f);

					// In MainMenu the top bar and message are updated here, so the caller gets
					// false and does nothing more.
					onDelegate( false );
				}
				else
				{
					onDelegate( true );
				}
				
				this.gameObject.SetActiveRecursively(false);

				// Outside MainMenu, a successful purchase resumes time only when freePass is set;
				// otherwise the game stays paused.
				if ( BaiduManager.instance.freePass == true )
				{
					Time.timeScale = 1.0f;
				}
			}
			else
			{
				this.gameObject.SetActiveRecursively(false);
			}
					
			
			if ( Application.loadedLevelName == "MainMenu" )
			{
				Time.timeScale = 1.0f;
			}

		});

		// Cleared as soon as OnBuyItem returns; whether the result callback has run by then
		// depends on BaiduManager.
		thisClick = false;

	}

	void OnClickClose()
	{
		// In InGame, bNfVal is reset to 0; in any other scene, the top bar's OnClickDia is called
		// instead.
		if (Application.loadedLevelName == "InGame")
		{
			ingameUI.bNfVal = 0;
		}
		else
		{
			WindowManager.instance.WndTop.OnClickDia();
		}

		this.gameObject.SetActiveRecursively(false);

		Time.timeScale = 1.0f;
		
		// If InGame has not started yet, closing the popup brings back the continue prompt.
		if ( SceneManager.instance.gameStart == false && Application.loadedLevelName == "InGame" )
		{
			SceneManager.instance.ShowContinueAgain();
		}

		thisClick = false;

	}

	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
			ptr.targetObj.transform.localScale = new Vector3 (0.8f, 0.8f, 1.0f);
		} else {
			ptr.targetObj.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}
}
