/*
 * Luxury package offer tied to car 10306. Once that car is owned, Start, ShowPopup and OnClickBuy
 * hide the top bar's package button. ShowPopup opens the in-game version only when tt_InGame[0] is
 * set, and that mode decides whether hiding moves the popup or deactivates it. A successful
 * purchase callback calls GetLuxury, which grants the car, gold, boosters and oil and refreshes
 * the main menu. Update pulses two effects' alpha and sweeps a shine across the buy button.
 */
using UnityEngine;
using System.Globalization;

public class PackageBuy : MonoBehaviour 
{
	public UIButton BtnBuy;
	public UIButton BtnClose;
	/// <summary>
	/// Direction of the alpha pulse: true fades out, false fades in.
	/// </summary>
	bool bEffectDir = true;
	public PackedSprite Effect;
	public PackedSprite Effect2;
	public Material BtnEffect;
	float fDelay = 0;
	/// <summary>
	/// Set only by ShowPopup. While it is true, hiding moves the popup to x 1000 instead of
	/// deactivating the object.
	/// </summary>
	private bool isInGamePopup = false;
	/// <summary>
	/// Blocks a second purchase while one is pending. OnClickClose and a failed callback clear it.
	/// </summary>
	public bool thisclick = false;
	// Use this for initialization
	void Start () 
	{
		BtnBuy.scriptWithMethodToInvoke = this;
		BtnBuy.methodToInvoke = "OnClickBuy";
		BtnBuy.SetInputDelegate(BtnInputDelegate);
		
		BtnClose.scriptWithMethodToInvoke = this;
		BtnClose.methodToInvoke = "OnClickClose";
		BtnClose.SetInputDelegate(BtnInputDelegate);
		// An offset of 1 is where the sweep starts, and Update scrolls it down from there.
		BtnEffect.mainTextureOffset = new Vector2(1, 0);
		
		
		if(PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
		{
			if(WindowManager.instance != null)
			{
				WindowManager.instance.WndTop.BtnPackage.gameObject.SetActiveRecursively(false);
			}
							
			return;			
		}
	}
	
	public void ShowPopup()
	{
			if(PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
			{
				WindowManager.instance.WndTop.BtnPackage.gameObject.SetActiveRecursively(false);
				return;
			}
			else if(PlayerData.instance.myInfo.tt_InGame[0] == false)
			{
				Debug.Log(PlayerData.instance.myInfo.tt_InGame[0]);
				return;
			}
			else
			{
				this.transform.localPosition = new Vector3(0, 0, 8);
				isInGamePopup = true;
			}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(bEffectDir)
		{
			// Alpha falls by 1 per second to 0.2, then rises back to 1, so one pulse takes about
			// 1.6 seconds. Only Effect's alpha is checked, and Effect2 takes the same steps.
			Effect.Color -= new Color(0, 0, 0, Time.deltaTime);
			Effect2.Color -= new Color(0, 0, 0, Time.deltaTime);
			if(Effect.Color.a <= 0.2f)
				bEffectDir = false;
		}
		else
		{
			Effect.Color += new Color(0, 0, 0, Time.deltaTime);
			Effect2.Color += new Color(0, 0, 0, Time.deltaTime);
			if(Effect.Color.a >= 1.0f)
				bEffectDir = true;
		}
		
		fDelay += Time.deltaTime;
		// Each cycle waits 2 seconds, then moves the offset left at 4 per second from 1 to below
		// -2. That takes about 0.75 seconds before the offset and the timer reset.
		if(fDelay > 2)
		{
			BtnEffect.mainTextureOffset -= new Vector2(Time.deltaTime * 4, 0);
			if(BtnEffect.mainTextureOffset.x < -2)
			{
				fDelay = 0;
				BtnEffect.mainTextureOffset = new Vector2(1, 0);
			}
		}
	}
	
	void OnClickBuy()
	{
		if(PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
		{
			WindowManager.instance.WndTop.BtnPackage.gameObject.SetActiveRecursively(false);
			return;			
		}
		else
		{
			// A second click before the flag is cleared returns here without starting another
			// purchase.
			if(thisclick == false)
			{
				thisclick = true;
			}
			else
			{
				return;
			}
			if(BaiduManager.instance.phoneType == 1)
			{
				// On this path thisclick stays true until OnClickClose clears it.
				PaymentWindow.instance.Init(5);
				if(isInGamePopup == false)
				{
					this.gameObject.SetActiveRecursively(false);
				}
				else
				{
					this.transform.localPosition = new Vector3(1000, 0, 5);
				}
			}
			else
			{			
				// On success, the mission check may first bring the mission complete popup
				// forward. Then the package is granted, the ready window's car counts are
				// refreshed, the toast is shown, isBuyCar is set and the data is saved. A failure
				// only clears thisclick. In both cases the popup is hidden according to
				// isInGamePopup.
				BaiduManager.instance.OnBuyItem(241, (bool ret) => {
					if(ret)
					{
						if(SceneManager.instance.MainMissionCheck())
						{
							SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0,0,200);
						}
						GetLuxury();
						if(WindowManager.instance != null)
						{
							ReadyWindow readywindow = WindowManager.instance.GetWindow(Window.Main.Ready) as ReadyWindow;				
							if( readywindow != null )
							{
								// The text shows the carLists[1] count over the carLists[0] count.
								readywindow.textAllCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString() + " / " + WindowManager.instance.background.carLists[0].Count.ToString();
								readywindow.textMyCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString();
								readywindow.SetBuyCar();
							}
						}	
						PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);	
						if(PlayerData.instance.myInfo.isBuyCar == false)
						{
							PlayerData.instance.myInfo.isBuyCar = true;
						}
						SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
					}
					else
					{
						thisclick = false;
					}
					if(isInGamePopup == false)
					{
						this.gameObject.SetActiveRecursively(false);
					}
					else
					{
						this.transform.localPosition = new Vector3(1000, 0, 5);
					}
				} );	
			}
		}
	}
	
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this must only run while car 10306 is not yet
	/// in myCarList.
	/// </summary>
	public void GetLuxury()
	{
		MyCar myCar = new MyCar();
		myCar.Set(DataManager.instance.GetCar(10306));
		PlayerData.instance.myInfo.myCarList.Add(myCar.carID.ToString(),myCar);
		
		
		// Grants 500000 gold and one of each booster count, raises the oil cap to at least 10, and
		// adds item 301's oil count.
		PlayerData.instance.myInfo.money += 500000;
		PlayerData.instance.myInfo.expIncCnt += 1;
		PlayerData.instance.myInfo.boosterNoDelayCnt += 1;
		PlayerData.instance.myInfo.boosterTimeIncCnt += 1;
		PlayerData.instance.myInfo.destroyScoreIncCnt += 1;
		PlayerData.instance.myInfo.timeIncCnt += 1;
		if(PlayerData.instance.myInfo.MAX_CHARGE_OIL < 10.0f)
		{
			PlayerData.instance.myInfo.MAX_CHARGE_OIL = 10.0f;
		}
		Data_GameItem itemOil = DataManager.instance.GetGameItem(301);
		PlayerData.instance.myInfo.oil += itemOil.Add_Count;
		// Stamps oilTime with the current local time in the fixed format MM/dd/yyyy HH:mm:ss,
		// using invariant culture.
		PlayerData.instance.myInfo.oilTime = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
		
		// Player data changes in any scene, but the UI updates below run only in the MainMenu
		// scene. Saving is left to the caller.
		if(Application.loadedLevelName != "MainMenu")
		{
			return;
		}
		
		
		{
			if(PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
			{
				WindowManager.instance.WndTop.BtnPackage.gameObject.SetActiveRecursively(false);
			}
			WindowManager.instance.background.AddMyCar(10306);
			WindowManager.instance.WndTop.BtnPackage.gameObject.SetActiveRecursively(false);			
			WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();

			WindowManager.instance.WndTop.UpdateOilUI();
			// Oil above the cap is shown as the excess; for example, 13 oil with a cap of 10 shows
			// +3. Oil exactly at the cap clears the text, and below the cap the text keeps what
			// UpdateOilUI set.
			if(PlayerData.instance.myInfo.oil > PlayerData.instance.myInfo.MAX_CHARGE_OIL)
			{
				WindowManager.instance.WndTop.textOil.Color = new Color(1,1,1,1);
				WindowManager.instance.WndTop.textOil.Text = "+" + (PlayerData.instance.myInfo.oil -PlayerData.instance.myInfo.MAX_CHARGE_OIL).ToString();
			}
			else if(PlayerData.instance.myInfo.oil == PlayerData.instance.myInfo.MAX_CHARGE_OIL)
			{
				WindowManager.instance.WndTop.textOil.Text = "";				
			}
			
		StoreWindow storeWindow = WindowManager.instance.GetWindow(Window.Main.Store) as StoreWindow;	
		
		// This expects the store window and the first entry of its list to exist in the main menu.
		storeWindow.List[0].GetComponent<ItemStore>().Update_Store();
			
		}
	}
	
	public void OnClickClose()
	{
		// Closing lets the buy button start a purchase again.
		thisclick = false;
		if(isInGamePopup == false)
		{
			this.gameObject.SetActiveRecursively(false);
		}
		else
		{
			this.transform.localPosition = new Vector3(1000, 0, 8);
		}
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
