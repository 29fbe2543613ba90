/*
 * Drives the car-selection screen shown before a race: it reads the car the background carousel
 * points at, fills stat bars, prices, ability icons and buttons from the data tables, and handles
 * browsing, buying, upgrading and starting. Start wires every button to a handler named by string,
 * restores the last played car and fills the panel once; Update then refreshes the panel every
 * frame through SetCarInfo, so whatever car the background holds is always what is shown. State
 * and fActTime come from the Window base and drive a slide-in and slide-out; Close disables input,
 * and when the slide-out ends, Update shows the window stored in ShowWnd. A purchase spends gold
 * or diamonds, adds a MyCar to the player's car list, saves, and adds the car to the carousel's
 * list 1, the list OnClickStart searches before a race may begin.
 */
using UnityEngine;

public class ReadyWindow : Window
{
	public UIButton BtnAllCar;
	public SpriteText textAllCarCount;
	public UIButton	BtnMyCar;
	public SpriteText textMyCarCount;
	public UIProgressBar[]	BarAblility;
	public UIProgressBar[]	BarAblilityUpgrade;
	public UIProgressBar[]	BarAblilityMax;
	public SpriteText[]		textAbility;
	public GameObject Left;
	public GameObject Right;
	public GameObject Bottom;

	public PackedSprite InfoBG;
	public PackedSprite	Name;
	public PackedSprite	Class;
	public UIButton BtnPrev;
	public UIButton BtnNext;
	public UIButton	BtnBuy;
	public PackedSprite 	TextPackage;
	public PackedSprite 	TextBG;
	public PackedSprite 	IconNew_MyCar;

	public ImageNumber	HeartCount;

	public GameObject	IconDia;
	public SpriteText	TextPrice;
	public GameObject	IconGold;
	public SpriteText	TextGoldPrice;

	public UIButton BtnUpgrade;

	public GameObject	MissionRewardCar;
	public GameObject	Locked;

	public UIButton BtnHome;
	public UIButton BtnStore;
	public UIButton BtnStart;
	public UIButton BtnPurchase;
	
	/// <summary>
	/// Countdown for the pulse on the upgrade bars: it falls by one per second, and at 0.4 or below
	/// it resets to 1, so one pulse lasts about 0.6 s.
	/// </summary>
	float	fGaugeAlphaTime = 1f;

	/// <summary>
	/// Rows for the shown car, cached by SetCarInfo; OnClickBuy reads selectCar and selectCarItem,
	/// and a null selectCarItem makes it do nothing.
	/// </summary>
	private Data_Car	selectCar = null;
	private Data_GameItem	selectCarItem = null;
	private Data_Engine		selectEngine = null;
	private Data_BoosterTime	selectBoosterTime = null;
	private Data_BoosterCnt		selectBoosterCnt = null;
	
	public PackedSprite[]	Ability;
	
	/// <summary>
	/// The diamond-package popup that opens when diamonds run short, picked from prefabs in Start.
	/// </summary>
	public DiaPackageBuy18 diaPackage;
	public DiaPackageBuy18[] prefabs;

	#region Initialize

	void Start()
	{
		// A phoneType of 1 takes prefabs[1]; any other value takes prefabs[0], so the array needs
		// at least two entries.
		if (BaiduManager.instance.phoneType == 1)
			diaPackage = prefabs[1];
		else
			diaPackage = prefabs[0];
		
		// The handler is named by a string, so these strings must match the method names exactly;
		// BtnInputDelegate only adds the shrink-on-press effect.
		BtnAllCar.scriptWithMethodToInvoke = this;
		BtnAllCar.methodToInvoke = "OnClickAllCar";
		BtnAllCar.SetInputDelegate(BtnInputDelegate);
		
		BtnMyCar.scriptWithMethodToInvoke = this;
		BtnMyCar.methodToInvoke = "OnClickMyCar";
		BtnMyCar.SetInputDelegate(BtnInputDelegate);
		
		BtnHome.scriptWithMethodToInvoke = this;
		BtnHome.methodToInvoke = "OnClickHome";
		BtnHome.SetInputDelegate(BtnInputDelegate);

		BtnStore.scriptWithMethodToInvoke = this;
		BtnStore.methodToInvoke = "OnClickStore";
		BtnStore.SetInputDelegate(BtnInputDelegate);

		BtnStart.scriptWithMethodToInvoke = this;
		BtnStart.methodToInvoke = "OnClickStart";
		BtnStart.SetInputDelegate(BtnInputDelegate);
		
		// BtnPurchase and BtnBuy both lead to OnClickBuy.
		BtnPurchase.scriptWithMethodToInvoke = this;
		BtnPurchase.methodToInvoke = "OnClickBuy";
		BtnPurchase.SetInputDelegate(BtnInputDelegate);

		BtnPrev.scriptWithMethodToInvoke = this;
		BtnPrev.methodToInvoke = "OnClickPrev";
		BtnPrev.SetInputDelegate(BtnInputDelegate);
		
		BtnNext.scriptWithMethodToInvoke = this;
		BtnNext.methodToInvoke = "OnClickNext";
		BtnNext.SetInputDelegate(BtnInputDelegate);
		
		BtnBuy.scriptWithMethodToInvoke = this;
		BtnBuy.methodToInvoke = "OnClickBuy";
		BtnBuy.SetInputDelegate(BtnInputDelegate);
		
		BtnUpgrade.scriptWithMethodToInvoke = this;
		BtnUpgrade.methodToInvoke = "OnClickUpgrade";
		BtnUpgrade.SetInputDelegate(BtnInputDelegate);
		
		// Cleared before LastPlayCar moves the carousel; SetCarInfo then loads the rows for the
		// restored car.
		selectCar = null;
		selectCarItem = null;
		WindowManager.instance.background.LastPlayCar();
		
		SetCarInfo();
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		// Shows list 1's count over list 0's count, e.g. "3 / 20".
		textAllCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString() + " / " + WindowManager.instance.background.carLists[0].Count.ToString();
		textMyCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString();
		// Resizes the name sprite to the image size of the animation it has just switched to.
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);
		
		// The active tab is drawn full white and the other at half grey; OnClickAllCar and
		// OnClickMyCar swap the two.
		BtnAllCar.Color = new Color(1,1,1,1);
		BtnMyCar.Color = new Color(0.5f, 0.5f, 0.5f, 1);
		
		// The new-car flag is used up here, so the badge shows on this entry only until another
		// purchase sets it again.
		if(PlayerData.instance.isNewMyCar)
		{
			PlayerData.instance.isNewMyCar = false;
			IconNew_MyCar.gameObject.SetActiveRecursively(true);
		}
		else
		{
			IconNew_MyCar.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Repeats Start's refresh for a car bought elsewhere, without rewiring buttons, resetting tab
	/// colours or touching the new-car badge.
	/// </summary>
	public void SetBuyCar()
	{
		WindowManager.instance.background.LastPlayCar();
		
		SetCarInfo();
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		textAllCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString() + " / " + WindowManager.instance.background.carLists[0].Count.ToString();
		textMyCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString();
		
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);
	}

	#endregion

	#region Process

	void Update()
	{
		switch(state)
		{
		case State.Act_Show:
			// fActTime falls at 5 per second, and the lerp factor is 1 - fActTime²; at fActTime
			// 0.5 the factor is 0.75, so Left sits at x = -600 + 0.75 × 393 ≈ -305. The motion
			// eases out as it nears the end.
			fActTime -= Time.deltaTime * 5f;
			Left.transform.localPosition = Vector3.Lerp(new Vector3(-600, 6, 0), new Vector3(-207, 6, 0), 1 - fActTime * fActTime);
			Bottom.transform.localPosition = Vector3.Lerp(new Vector3(0, -300, 0), new Vector3(0, -201, 0), 1 - fActTime * fActTime);
			
			// Snaps to the exact end positions, then turns back on the controls that Close
			// disabled; Right jumps into place with no animation.
			if(fActTime < 0)
			{
				Left.transform.localPosition = new Vector3(-207, 6, 0);
				Bottom.transform.localPosition = new Vector3(0, -201, 0);
				state = State.Act_None;
				
				WindowManager.instance.WndTop.Dia.controlIsEnabled = true;
				WindowManager.instance.WndTop.Gold.controlIsEnabled = true;
				WindowManager.instance.WndTop.Oil.controlIsEnabled = true;
				WindowManager.instance.WndTop.BtnOption.controlIsEnabled = true;
				
				BtnUpgrade.controlIsEnabled = true;
				BtnHome.controlIsEnabled = true;
				BtnStore.controlIsEnabled = true;
				BtnStart.controlIsEnabled = true;
				
				BtnPrev.controlIsEnabled = true;
				BtnNext.controlIsEnabled = true;
				BtnBuy.controlIsEnabled = true;
				
				Right.transform.localPosition = new Vector3(175, 0, 0);
			}
			break;
			
		case State.Act_Close:
			// The reverse of the show branch: fActTime rises, and the factor drops toward 0, which
			// Lerp clamps once fActTime passes 1.
			fActTime += Time.deltaTime * 5f;
			Left.transform.localPosition = Vector3.Lerp(new Vector3(-600, 6, 0), new Vector3(-207, 6, 0), 1 - fActTime * fActTime);
			Bottom.transform.localPosition = Vector3.Lerp(new Vector3(0, -300, 0), new Vector3(0, -201, 0), 1 - fActTime * fActTime);

			// Only after the panels are off screen does the next window open, through the ShowWnd
			// that Close passed to the base.
			if(fActTime > 1)
			{
				Left.transform.localPosition = new Vector3(-600, 6, 0);
				Bottom.transform.localPosition = new Vector3(0, -300, 0);
				state = State.Act_None;
				Right.transform.localPosition = new Vector3(700, 0, 0);
				
				WindowManager.instance.Show(ShowWnd);
			}
			break;
		}
		
		fGaugeAlphaTime -= Time.deltaTime;

		// For the first 0.3 s of each cycle the bars darken by deltaTime per frame, for the next
		// 0.3 s they brighten by the same amount, then they snap back to white.
		if(fGaugeAlphaTime > 0.7f)
		{
			for(int i=0; i<BarAblilityUpgrade.Length; i++)
				BarAblilityUpgrade[i].Color += new Color(-Time.deltaTime , -Time.deltaTime , -Time.deltaTime,1);
		}
		else if(fGaugeAlphaTime > 0.4f)
		{
			for(int i=0; i<BarAblilityUpgrade.Length; i++)
				BarAblilityUpgrade[i].Color += new Color(Time.deltaTime , Time.deltaTime , Time.deltaTime,1);
		}
		else
		{
			for(int i=0; i<BarAblilityUpgrade.Length; i++)
				BarAblilityUpgrade[i].Color = new Color(1,1,1,1);
			fGaugeAlphaTime = 1f;
		}
		
		
		// Refreshes the whole panel every frame, so it follows the carousel even when no button on
		// this window moved it.
		SetCarInfo();

		// The alpha drops by one per second; once it goes below zero it resets to opaque white, so
		// the text blinks about once a second.
		TextBG.Color -= new Color(0,0,0,Time.deltaTime);
		if(TextBG.Color.a < 0)
			TextBG.Color = new Color(1,1,1,1);
	}
	
	public override void Show()
	{
		base.Show();

	}

	/// <summary>
	/// Turns off input on this window and on the top bar before the slide-out, so nothing can be
	/// clicked mid-animation; Update's show branch turns it back on.
	/// </summary>
	public override void Close(Main WndShow)
	{
		WindowManager.instance.WndTop.Dia.controlIsEnabled = false;
		WindowManager.instance.WndTop.Gold.controlIsEnabled = false;
		WindowManager.instance.WndTop.Oil.controlIsEnabled = false;
		WindowManager.instance.WndTop.BtnOption.controlIsEnabled = false;
		
		BtnUpgrade.controlIsEnabled = false;
		BtnHome.controlIsEnabled = false;
		BtnStore.controlIsEnabled = false;
		BtnStart.controlIsEnabled = false;
		BtnPrev.controlIsEnabled = false;
		BtnNext.controlIsEnabled = false;
		BtnBuy.controlIsEnabled = false;

		base.Close(WndShow);
	}

	#endregion
	
	void OnClickAllCar()
	{
		// Rebuilds the carousel from list 0; the name sprite uses the car index, as text, as its
		// animation name.
		WindowManager.instance.background.InitCarList(0);
		
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);
		
		BtnAllCar.Color = new Color(1,1,1,1);
		BtnMyCar.Color = new Color(0.5f, 0.5f, 0.5f, 1);
		
		SetCarInfo();
	}
	
	void OnClickMyCar()
	{
		WindowManager.instance.background.InitCarList(1);
		
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);

		BtnAllCar.Color = new Color(0.5f, 0.5f, 0.5f, 1);
		BtnMyCar.Color = new Color(1,1,1,1);
		
		SetCarInfo();
		// Viewing the owned list also hides the new-car badge.
		IconNew_MyCar.gameObject.SetActiveRecursively(false);
	}
	
	void OnClickHome()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		Close(Main.Mission);
		// Moves the background as well, so it matches the Mission window being opened.
		WindowManager.instance.background.Move(Main.Mission);
	}
	
	void OnClickStore()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		WindowManager.instance.background.Hide();
		
		StoreWindow wnd = WindowManager.instance.GetWindow(Main.Store) as StoreWindow;
		// Records this window as the store's prevWnd, but writes it only when the value differs.
		if(wnd.prevWnd != WindowManager.instance.GetCurrentWindow())
			wnd.prevWnd = WindowManager.instance.GetCurrentWindow();
		wnd.SetTap(1);
		
		Close(Main.Store);
	}
	
	void OnClickStart()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		
		bool isCheck = false;
		// Linear search of list 1 for an entry whose Key equals the current car index; without a
		// match, a buy-car popup is shown and the window stays open.
		for(int i=0; i<WindowManager.instance.background.carLists[1].Count; i++)
		{
			if(WindowManager.instance.background.carLists[1][i].Key == WindowManager.instance.background.GetCurCarIndex())
			{
				isCheck = true;
				break;
			}
		}
		
		if(!isCheck)
		{
			PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuyCar, 1);
		}
		else
		{
			WindowManager.instance.background.Hide();
			// The chosen car is stored so that LastPlayCar can restore it the next time this
			// window starts.
			WindowManager.instance.background.SetLastPlayCar(WindowManager.instance.background.GetCurCarIndex());
			Close(Main.MapSelect);
		}
	}
	
	void OnClickPrev()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		WindowManager.instance.background.Prev();
		
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);
		
		SetCarInfo();
		
		// The class icon frame comes from the car index: 10305 - 10000 = 305, and 305 / 100 = 3 by
		// integer division, so frame 2 plays.
		int carProperty = WindowManager.instance.background.GetCurCarIndex() - 10000;
		carProperty = carProperty / 100;
		Class.PlayAnim(carProperty - 1);
	}

	void OnClickNext()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		WindowManager.instance.background.Next();
		
		Name.PlayAnim(WindowManager.instance.background.GetCurCarIndex().ToString());
		Name.SetSize(Name.ImageSize.x, Name.ImageSize.y);
		
		SetCarInfo();

		int carProperty = WindowManager.instance.background.GetCurCarIndex() - 10000;
		carProperty = carProperty / 100;
		Class.PlayAnim(carProperty - 1);
	}
	
	void SetCarInfo()
	{
		// Returns early when either table has no row for the index, leaving the panel as the
		// previous car left it.
		selectCar = DataManager.instance.GetCar(WindowManager.instance.background.GetCurCarIndex());
		if(selectCar == null)
			return;
		
		selectCarItem = DataManager.instance.GetGameItem(WindowManager.instance.background.GetCurCarIndex());
		if(selectCarItem == null)
			return;
		
		selectEngine = DataManager.instance.GetEngine(selectCar.Engine);
		selectBoosterTime = DataManager.instance.GetBoosterTime(selectCar.BoosterTime);
		selectBoosterCnt = DataManager.instance.GetBoosterCnt(selectCar.BoosterCnt);
		
		// Each bar is normalised by a fixed divisor; booster time is multiplied by 5 and divided
		// by 37.5, so a time of 3 gives a bar value of 0.4. The text fields show the raw values.
		BarAblility[0].Value	= (selectEngine.Speed_Max + selectBoosterCnt.Speed_Max)/900f;
		BarAblility[1].Value	= (selectEngine.Speed_Acc + selectBoosterCnt.Speed_Acc)/130f;
		BarAblility[2].Value	= selectCar.Handle/28f;
		BarAblility[3].Value	= selectBoosterTime.BoosterTime*5f/37.5f;
		BarAblility[4].Value	= (float)(selectBoosterCnt.BoosterCnt)/15f;
		
		textAbility[0].Text		= (selectEngine.Speed_Max + selectBoosterCnt.Speed_Max).ToString();
		textAbility[1].Text		= (selectEngine.Speed_Acc + selectBoosterCnt.Speed_Acc).ToString();
		textAbility[2].Text		= (selectCar.Handle).ToString();
		textAbility[3].Text		= (selectBoosterTime.BoosterTime).ToString();
		textAbility[4].Text		= (selectBoosterCnt.BoosterCnt).ToString();
		
		// Class 1 shows zero hearts.
		HeartCount.Number = selectCar.Class - 1;
		
		Data_Engine _selectMaxEngine = null;
		Data_BoosterTime _selectMaxBoosterTime = null;
		Data_BoosterCnt _selectMaxBoosterCnt = null;
		
		// The max bars use the table row found by adding the car's limit to its base ID, e.g.
		// engine 5 with engineLimit 3 reads engine 8. Handling has no limit, so its max bar equals
		// the base bar.
		_selectMaxEngine = DataManager.instance.GetEngine(selectCar.Engine + selectCar.engineLimit);
		_selectMaxBoosterTime = DataManager.instance.GetBoosterTime(selectCar.BoosterTime + selectCar.boosterTimeLimit);
		_selectMaxBoosterCnt = DataManager.instance.GetBoosterCnt(selectCar.BoosterCnt + selectCar.boosterCntLimit);
		
		BarAblilityMax[0].Value	= (_selectMaxEngine.Speed_Max + _selectMaxBoosterCnt.Speed_Max)/900f;
		BarAblilityMax[1].Value	= (_selectMaxEngine.Speed_Acc + _selectMaxBoosterCnt.Speed_Acc)/130f;
		BarAblilityMax[2].Value	= selectCar.Handle/28f;
		BarAblilityMax[3].Value	= _selectMaxBoosterTime.BoosterTime*5f/37.5f;
		BarAblilityMax[4].Value	= (float)(_selectMaxBoosterCnt.BoosterCnt)/15f;
		
		int carProperty = WindowManager.instance.background.GetCurCarIndex() - 10000;
		carProperty = carProperty / 100;
		Class.PlayAnim(carProperty - 1);
		
		// Shown by default; only the owned branch hides it.
		Locked.SetActiveRecursively(true);
		
		MyCar car;
		// The player's cars are keyed by car index as a string.
		if(PlayerData.instance.myInfo.myCarList.TryGetValue(WindowManager.instance.background.GetCurCarIndex().ToString(), out car))
		{
			BtnUpgrade.gameObject.SetActiveRecursively(true);
			BtnBuy.gameObject.SetActiveRecursively(false);
			IconDia.SetActiveRecursively(false);
			IconGold.SetActiveRecursively(false);
			TextPackage.gameObject.SetActiveRecursively(false);
			
			// Makes the shown owned car the current car; the save below stores it with the rest of
			// the player info.
			PlayerData.instance.myInfo.curCarIndex = car.carID;
			
			Data_Engine _selectEngine = null;
			Data_BoosterTime _selectBoosterTime = null;
			Data_BoosterCnt _selectBoosterCnt = null;
			
			// Upgrade bars and texts come from the part IDs installed on the owned car, and the
			// texts overwrite the base values written above.
			_selectEngine = DataManager.instance.GetEngine(car.engineID);
			_selectBoosterTime = DataManager.instance.GetBoosterTime(car.boosterTimeID);
			_selectBoosterCnt = DataManager.instance.GetBoosterCnt(car.boosterCntID);
			
			BarAblilityUpgrade[0].Value	= (_selectEngine.Speed_Max + _selectBoosterCnt.Speed_Max)/900f;
			BarAblilityUpgrade[1].Value	= (_selectEngine.Speed_Acc + _selectBoosterCnt.Speed_Acc)/130f;
			BarAblilityUpgrade[2].Value	= selectCar.Handle/28f;
			BarAblilityUpgrade[3].Value	= _selectBoosterTime.BoosterTime*5f/37.5f;
			BarAblilityUpgrade[4].Value	= (float)(_selectBoosterCnt.BoosterCnt)/15f;
			
			textAbility[0].Text		= (_selectEngine.Speed_Max + _selectBoosterCnt.Speed_Max).ToString();
			textAbility[1].Text		= (_selectEngine.Speed_Acc + _selectBoosterCnt.Speed_Acc).ToString();
			textAbility[2].Text		= (selectCar.Handle).ToString();
			textAbility[3].Text		= (_selectBoosterTime.BoosterTime).ToString();
			textAbility[4].Text		= (_selectBoosterCnt.BoosterCnt).ToString();
			
			SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
			
			MissionRewardCar.SetActiveRecursively(false);
			
			Locked.SetActiveRecursively(false);
			BtnStart.gameObject.SetActiveRecursively(true);
			BtnStart.Color = new Color(1,1,1,1);
			BtnPurchase.gameObject.SetActiveRecursively(false);
		}
		else
		{
			BtnUpgrade.gameObject.SetActiveRecursively(false);
			BtnBuy.gameObject.SetActiveRecursively(true);
			TextPackage.gameObject.SetActiveRecursively(false);
			
			// For a car the player does not own, the price icon depends on Price_Gold: 0 shows the
			// diamond price, a positive value shows the gold price, and a negative value shows
			// neither. KEA shows the package label instead.
			if(selectCar.ID != (int)CAR_ID.KEA)
			{
				if(selectCarItem.Price_Gold == 0)
				{
					IconDia.SetActiveRecursively(true);
					IconGold.SetActiveRecursively(false);
					TextPrice.Text = selectCarItem.Price_Diamond.ToString();
				}
				else if(selectCarItem.Price_Gold > 0)
				{
					IconDia.SetActiveRecursively(false);
					IconGold.SetActiveRecursively(true);
					TextGoldPrice.Text = selectCarItem.Price_Gold.ToString();
				}
				else
				{
					IconDia.SetActiveRecursively(false);
					IconGold.SetActiveRecursively(false);
				}
			}
			else
			{
				TextPackage.gameObject.SetActiveRecursively(true);
				BtnBuy.gameObject.SetActiveRecursively(true);
				IconDia.SetActiveRecursively(false);
				IconGold.SetActiveRecursively(false);
			}
			
			// Zeroed so only the base and max bars show for cars the player does not own.
			BarAblilityUpgrade[0].Value	= 0;
			BarAblilityUpgrade[1].Value	= 0;
			BarAblilityUpgrade[2].Value	= 0;
			BarAblilityUpgrade[3].Value	= 0;
			BarAblilityUpgrade[4].Value	= 0;
			
			BtnStart.gameObject.SetActiveRecursively(false);
			BtnPurchase.gameObject.SetActiveRecursively(true);
		}
		
		// An ability ID of 0 means an empty slot, which is hidden, except that MURAC shows fixed
		// frames 15 and 16 in its first two slots.
		if(selectCar.Ability_1 == 0)
		{
			if(selectCar.ID == (int)CAR_ID.MURAC)
			{
				Ability[0].gameObject.SetActiveRecursively(true);
				Ability[0].PlayAnim(0);
				Ability[0].SetCurFrame(15);
				Ability[0].PauseAnim();
				Ability[0].SetSize(Ability[0].ImageSize.x, Ability[0].ImageSize.y);
			}
			else
			{
				Ability[0].gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			Ability[0].gameObject.SetActiveRecursively(true);
			Data_CarAbility _selectAbility =  DataManager.instance.GetCarAbility(selectCar.Ability_1);
			Ability[0].PlayAnim(0);
			// Plays, jumps to frame ID - 1, then pauses, so ability ID 4 freezes on frame 3.
			Ability[0].SetCurFrame(_selectAbility.ID - 1);
			Ability[0].PauseAnim();
			Ability[0].SetSize(Ability[0].ImageSize.x, Ability[0].ImageSize.y);
		}
		
		if(selectCar.Ability_2 == 0)
		{
			if(selectCar.ID == (int)CAR_ID.MURAC)
			{
				Ability[1].gameObject.SetActiveRecursively(true);
				Ability[1].PlayAnim(0);
				Ability[1].SetCurFrame(16);
				Ability[1].PauseAnim();
				Ability[1].SetSize(Ability[1].ImageSize.x, Ability[1].ImageSize.y);
			}
			else
			{
				Ability[1].gameObject.SetActiveRecursively(false);
			}
		}
		else
		{		
			Ability[1].gameObject.SetActiveRecursively(true);
			Data_CarAbility _selectAbility =  DataManager.instance.GetCarAbility(selectCar.Ability_2);	
			Ability[1].PlayAnim(0);
			Ability[1].SetCurFrame(_selectAbility.ID - 1);
			Ability[1].PauseAnim();
			Ability[1].SetSize(Ability[1].ImageSize.x, Ability[1].ImageSize.y);
		}
		
		if(selectCar.Ability_3 == 0)
		{
			Ability[2].gameObject.SetActiveRecursively(false);
		}
		else
		{
			Ability[2].gameObject.SetActiveRecursively(true);
			Data_CarAbility _selectAbility =  DataManager.instance.GetCarAbility(selectCar.Ability_3);
			Ability[2].PlayAnim(0);
			Ability[2].SetCurFrame(_selectAbility.ID - 1);
			Ability[2].PauseAnim();
			Ability[2].SetSize(Ability[2].ImageSize.x, Ability[2].ImageSize.y);
		}
	}
	
	void OnClickBuy()
	{
		// Does nothing until SetCarInfo has found an item row; any BuyType other than 1 or 2 also
		// does nothing.
		if(selectCarItem != null) 
		{
			SoundManager.instance.PlaySFX("CLICK0");
			
			if(selectCar.ID == (int)CAR_ID.KEA)	// KEA
			{
				// KEA is not bought here: if the player does not own it, the mission window's
				// package popup opens.
				if(!PlayerData.instance.myInfo.myCarList.ContainsKey(selectCar.ID.ToString()) && WindowManager.instance != null)
				{
					MissionWindow wnd = WindowManager.instance.GetWindow(Main.Mission) as MissionWindow;
					wnd.popupPackage.gameObject.SetActiveRecursively(true);
				}
			}
			else if(selectCarItem.BuyType == 1)
			{
				if( PlayerData.instance.myInfo.money >= selectCarItem.Price_Gold)
				{
					// Checked again after the funds test, so an owned car is neither charged nor
					// added twice.
					if(!PlayerData.instance.myInfo.myCarList.ContainsKey(selectCar.ID.ToString()))
					{
						PlayerData.instance.myInfo.money -= selectCarItem.Price_Gold;
						WindowManager.instance.WndTop.textGold.Text = ((int)PlayerData.instance.myInfo.money).ToString();
						
						// The new MyCar is filled from the car's data and keyed by its carID as a
						// string, the same key SetCarInfo looks up.
						MyCar buyCar = new MyCar();
						buyCar.Set(selectCar);
						PlayerData.instance.myInfo.myCarList.Add(buyCar.carID.ToString(),buyCar);
						IconNew_MyCar.gameObject.SetActiveRecursively(true);
						// Refreshes the panel at once, so it switches to the owned layout before
						// the popup appears.
						SetCarInfo();
						
						// When MainMissionCheck returns true, the mission-complete popup is moved
						// to (0, 0, 200).
						if(SceneManager.instance.MainMissionCheck())
							SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0,0,200);
						
						if(!PlayerData.instance.myInfo.isBuyCar)
						{
							PlayerData.instance.myInfo.isBuyCar = true;
						}
						SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
						
						PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1);
						// Adds the car to the carousel's list 1 after the save; the counts are
						// read from the lists afterward, so they include the new car.
						WindowManager.instance.background.AddMyCar(WindowManager.instance.background.GetCurCarIndex());
						textAllCarCount.Text 			= WindowManager.instance.background.carLists[1].Count.ToString() + " / " + WindowManager.instance.background.carLists[0].Count.ToString();
						textMyCarCount.Text 			= WindowManager.instance.background.carLists[1].Count.ToString();
					}
				}
				else
				{
					// The shortfall picks the popup variant: price 1,500,000 with 200,000 gold
					// gives 1,300,000 over the 1,200,000 limit, so variant 2 opens.
					if(selectCarItem.Price_Gold - PlayerData.instance.myInfo.money <= 1200000)
						PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(1);
					else
						PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(2);
				}
			}
			else if(selectCarItem.BuyType == 2)
			{
				if(PlayerData.instance.myInfo.cash >= selectCarItem.Price_Diamond)
				{
					if(!PlayerData.instance.myInfo.myCarList.ContainsKey(selectCar.ID.ToString()))
					{
						PlayerData.instance.myInfo.cash -= selectCarItem.Price_Diamond;
						WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
						
						MyCar buyCar = new MyCar();
						buyCar.Set(selectCar);
						
						PlayerData.instance.myInfo.myCarList.Add(buyCar.carID.ToString(),buyCar);
						IconNew_MyCar.gameObject.SetActiveRecursively(true);
						SetCarInfo();

						if(SceneManager.instance.MainMissionCheck())
							SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0,0,200);
						
						if(!PlayerData.instance.myInfo.isBuyCar)
						{
							PlayerData.instance.myInfo.isBuyCar = true;
						}
						SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
						
						PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1);
						WindowManager.instance.background.AddMyCar(WindowManager.instance.background.GetCurCarIndex());
						textAllCarCount.Text 			= WindowManager.instance.background.carLists[1].Count.ToString() + " / " + WindowManager.instance.background.carLists[0].Count.ToString();
						textMyCarCount.Text 			= WindowManager.instance.background.carLists[1].Count.ToString();
					}
				}
				else
				{
					// Short of diamonds, the package chosen in Start opens instead.
					diaPackage.gameObject.SetActiveRecursively(true);
				}
			}
		}
	}

	/// <summary>
	/// Asks the upgrade window to load its car info, refreshes this panel, then closes toward the
	/// upgrade window.
	/// </summary>
	public void OnClickUpgrade()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		UpgradeWindow wnd = WindowManager.instance.GetWindow(Main.Upgrade) as UpgradeWindow;
		wnd.SetCarUpgradeInfo();
		SetCarInfo();
		
		Close(Main.Upgrade);
	}
	
	/// <summary>
	/// Sets a base bar directly; SetCarInfo rewrites all five base bars on the next Update.
	/// </summary>
	public void SetAbility(int nIdx, float fCurValue)
	{
		BarAblility[nIdx].Value = fCurValue;
	}

	void BtnInputDelegate( ref POINTER_INFO ptr )
	{
		// Press, hold and drag shrink the button to 0.8; any other event restores full size.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
