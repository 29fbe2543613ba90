using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Choosing, buying and upgrading cars in MainMenu (ReadyWindow, Background, UpgradeWindow, the popups).
public class CarTests
{
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }
	static ReadyWindow Ready { get { return (ReadyWindow)WindowManager.instance.GetWindow(Window.Main.Ready); } }
	static UpgradeWindow Upgrade { get { return (UpgradeWindow)WindowManager.instance.GetWindow(Window.Main.Upgrade); } }
	/// <summary>
	/// Compared against car IDs throughout, so the background's current index is a car ID, not a
	/// list position.
	/// </summary>
	static int Shown { get { return WindowManager.instance.background.GetCurCarIndex(); } }

	// A saved profile past the tutorials with this gold, diamonds and extra cars, opened on the Ready window. Its three
	// current missions: 101 (play a minute), 201 (play 3 races) and the one given.
	static void ToReady(double gold, float dia, int mission, params int[] cars)
	{
		Play.ToMenuPastTutorial(info =>
		{
			info.money = gold;
			info.cash = dia;
			foreach (int id in cars) Own(info, id);
			// Cleared first so the profile holds exactly these three missions, in this order.
			info.currentMission.Clear();
			foreach (int id in new[] { 101, 201, mission })
			{
				Data_Mission_Main m = DataManager.instance.GetMission_Main(id);
				info.currentMission.Add(new MissionInfo { ID = id, type = m.Type_Mission, accure = m.AccureCnt });
			}
		});
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Wait(1f);
	}

	static MyCar Own(MyInfo info, int id)
	{
		MyCar car = new MyCar();
		car.Set(DataManager.instance.GetCar(id));
		// Keyed by the ID as text, which the save and every ContainsKey check below use; a second
		// call for the same ID replaces the car.
		info.myCarList[id.ToString()] = car;
		return car;
	}

	// Taps Next in the all-cars list until the car is shown.
	static void ShowCar(int id)
	{
		// At most 17 taps, one more than the 16 cars, so a car missing from the list fails the
		// assert instead of looping forever.
		for (int i = 0; i < 17 && Shown != id; i++) Game.Tap("ReadyWindow/Right/BtnNext");
		Assert.Equal(id, Shown);
	}

	static bool Active(string name) { return GameObject.Find(name) != null; }

	[Fact]
	public void BrowsingShowsEveryCarWithItsStatsAndTheOwnedOneRaces()
	{
		ToReady(0, 0, 301, 10102);
		// The starter car 10101 and the given 10102, out of the 16 in the table.
		Assert.Equal("2 / 16", Ready.textAllCarCount.Text);
		List<int> ids = DataManager.instance.LT_Car.ConvertAll(c => c.ID);
		// Ready opens on whichever car it likes, so the walk is measured from there and wraps with
		// % 16.
		int start = ids.IndexOf(Shown);
		for (int i = 1; i <= 16; i++)	// Next walks the whole table and wraps
		{
			Game.Tap("ReadyWindow/Right/BtnNext");
			Assert.Equal(ids[(start + i) % 16], Shown);
			// The name animation is named by the car ID.
			Assert.Equal(Shown.ToString(), Ready.Name.CurrentAnim);
		}
		ShowCar(10401);
		// 10401 is not owned: its diamond price shows with Purchase in place of Start.
		Assert.Equal(3, Ready.HeartCount.Number);
		Assert.Equal("3", Ready.Class.CurrentAnim);
		Assert.Equal("100", Ready.TextPrice.Text);
		Assert.True(Active("ReadyWindow/Right/IconDia/TextPrice") && Active("ReadyWindow/Right/BtnPurchase") && !Active("ReadyWindow/Right/BtnStart"));
		Game.Tap("ReadyWindow/Right/BtnPrev");
		Assert.Equal(10306, Shown);
		// 10306 is sold only in a package, so the package text stands in for a price.
		Assert.True(Active("ReadyWindow/Right/TextPackage"));

		// My Car returns to the current car, which is still 10102.
		Game.Tap("ReadyWindow/Right/BtnMyCar");
		Assert.Equal(10102, Shown);
		Game.Wait(0.1f);
		// base 240+100, upgraded the same, maximum at the limit (engine 11022 + booster count 21022): 270+120
		Assert.Equal("340", Ready.textAbility[0].Text);
		// The maximum bar is 390 on a scale of 900, about 0.433, compared to three places.
		Assert.Equal(390f / 900f, Ready.BarAblilityMax[0].Value, 3);
		// Nothing upgraded yet, so the upgraded bar equals the base bar.
		Assert.Equal(Ready.BarAblility[0].Value, Ready.BarAblilityUpgrade[0].Value);
		Assert.Equal(10102, Info.currentCar.carID);
		// Showing an owned car makes it the current one.
		Game.Tap("ReadyWindow/Right/BtnNext");
		Assert.Equal(10101, Shown);
		Assert.Equal(10101, Info.currentCar.carID);
	}

	[Fact]
	public void BuyingWithGoldAddsTheCarAndTooLittleGoldChangesNothing()
	{
		ToReady(9000, 60, 601);
		ShowCar(10102);
		Game.Tap("ReadyWindow/Right/BtnBuy");
		// 10102 costs 3000: 9000 - 3000.
		Assert.Equal(6000, Info.money);
		Assert.True(Info.myCarList.ContainsKey("10102") && Info.isBuyCar);
		Assert.Equal("2 / 16", Ready.textAllCarCount.Text);
		Assert.True(Active("ReadyWindow/Right/BtnUpgrade") && Active("ReadyWindow/Right/BtnStart"));
		// The purchase is saved at once, not only when leaving.
		Assert.True(SaveDataManager.LoadPlayerInfo().myCarList.ContainsKey("10102"));

		ShowCar(10201);	// 8000 gold: short by 2000, the popup offers item 202 (50 diamonds for 55000 gold)
		Game.Tap("ReadyWindow/Right/BtnBuy");
		MessagePopup_NotEnoughGold popup = PopupWindow.Instance.MessagePopup_NotEnoughGold;
		Assert.Equal(Vector3.zero, popup.transform.localPosition);
		// Frame 1 is the car-purchase wording; the upgrade test sees frame 0.
		Assert.Equal(1, popup.text.CurrentFrame);
		Assert.Equal(6000, Info.money);
		Assert.False(Info.myCarList.ContainsKey("10201"));
		Assert.Equal("2 / 16", Ready.textAllCarCount.Text);
		Game.Tap("PopupWindow/MessagePopup_NotEnoughGold/BtnOK");
		// Item 202 applied: 6000 + 55000 gold, 60 - 50 diamonds.
		Assert.Equal(61000, Info.money);
		Assert.Equal(10f, Info.cash);
		// Lets the popup slide away so Buy is reached again.
		Game.Wait(1.5f);
		Game.Tap("ReadyWindow/Right/BtnBuy");
		Assert.True(Info.myCarList.ContainsKey("10201"));
		// mission 601 "buy a car": checked before isBuyCar is set, so it shows from the next check on
		Assert.Equal(new Vector3(0f, 0f, 200f), SceneManager.instance.popupMissionComplete.transform.localPosition);

		ShowCar(10305);	// short again with 10 diamonds: the exchange answers with the not-enough-diamond popup
		Game.Tap("ReadyWindow/Right/BtnBuy");
		Game.Tap("PopupWindow/MessagePopup_NotEnoughGold/BtnOK");
		Assert.Equal(Vector3.zero, PopupWindow.Instance.MessagePopup_NotEnoughDia.transform.localPosition);
		// 61000 - 8000 for 10201; the failed exchange spent nothing.
		Assert.Equal(53000, Info.money);
		Assert.Equal(10f, Info.cash);
	}

	[Fact]
	public void BuyingWithDiamondsAddsTheCarAndTooFewOpenThePackage()
	{
		ToReady(0, 120, 301);
		ShowCar(10401);
		Game.Tap("ReadyWindow/Right/BtnBuy");
		// 10401 costs 100 diamonds: 120 - 100.
		Assert.Equal(20f, Info.cash);
		Assert.True(Info.myCarList.ContainsKey("10401"));
		Assert.Equal("2", Ready.textMyCarCount.Text);

		ShowCar(10402);	// 150 diamonds
		Assert.False(Active("DiaPackageBuy18"));
		Game.Tap("ReadyWindow/Right/BtnBuy");
		Assert.True(Active("DiaPackageBuy18"));
		// Too few diamonds spends nothing and adds no car.
		Assert.Equal(20f, Info.cash);
		Assert.False(Info.myCarList.ContainsKey("10402"));

		ShowCar(10306);	// KEA comes only in the luxury package
		Game.Tap("ReadyWindow/Right/BtnBuy");
		Assert.True(Active("PackageBuy"));
		Assert.False(Info.myCarList.ContainsKey("10306"));
	}

	[Fact]
	public void UpgradingGoesUpToTheLimitWhereMaxStopsIt()
	{
		ToReady(1600, 0, 502, 10102);
		ShowCar(10102);
		Game.Tap("ReadyWindow/Right/BtnUpgrade");
		Game.Wait(1f);
		Assert.Equal(Window.Main.Upgrade, WindowManager.instance.GetCurrentWindow());
		// Engine levels cost 500, then 1000: 1600 - 500 - 1000 leaves the 100 checked below.
		Assert.Equal("500", Upgrade.TextGold[0].Text);
		Game.Tap("UpgradeWindow/Center/BtnUpgrade0");
		Assert.Equal(11021, Info.myCarList["10102"].engineID);
		Assert.Equal("1000", Upgrade.TextGold[0].Text);
		Game.Tap("UpgradeWindow/Center/BtnUpgrade0");
		Assert.Equal(11022, Info.myCarList["10102"].engineID);
		Assert.Equal(100, Info.money);
		// upgradeCount counts levels, here two.
		Assert.Equal(2f, Info.upgradeCount);
		Assert.True(Info.isCarUpgrade);
		Assert.True(Active("UpgradeWindow/Center/IconMax0"));
		Assert.False(Active("UpgradeWindow/Center/BtnUpgrade0"));
		Assert.Equal(1f, Upgrade.UpgradeBar2[0].Value);

		Game.Tap("UpgradeWindow/Center/BtnBack");	// the limit holds when the window opens again
		Game.Wait(1f);
		// Engine at 11022 adds 30 to the base 240, plus the 100: 270 + 100.
		Assert.Equal("370", Ready.textAbility[0].Text);
		Game.Tap("ReadyWindow/Right/BtnUpgrade");
		Game.Wait(1f);
		Assert.False(Active("UpgradeWindow/Center/BtnUpgrade0"));
		Assert.Equal(11022, SaveDataManager.LoadPlayerInfo().myCarList["10102"].engineID);

		Game.Tap("UpgradeWindow/Center/BtnUpgrade1");	// 500 gold, 100 left: nothing changes, the gold store is offered
		Assert.Equal(21020, Info.myCarList["10102"].boosterCntID);
		Assert.Equal(100, Info.money);
		// Frame 0, the upgrade wording; its OK leads to the Store, not to an exchange.
		Assert.Equal(0, PopupWindow.Instance.MessagePopup_NotEnoughGold.text.CurrentFrame);
		Game.Tap("PopupWindow/MessagePopup_NotEnoughGold/BtnOK");
		Game.Wait(1f);
		Assert.Equal(Window.Main.Store, WindowManager.instance.GetCurrentWindow());
	}

	[Fact]
	public void TheStarterCarKeepsItsUpgradesWhileOtherCarsAreShown()
	{
		ToReady(2000, 0, 301, 10102);
		ShowCar(10101);
		Game.Tap("ReadyWindow/Right/BtnUpgrade");
		Game.Wait(1f);
		Game.Tap("UpgradeWindow/Center/BtnUpgrade2");
		Game.Tap("UpgradeWindow/Center/BtnUpgrade2");
		Assert.Equal(500, Info.money);	// 500 + 1000: 500 + 500 if the first level were undone
		Assert.Equal(31012, Info.myCarList["10101"].boosterTimeID);
		Game.Tap("UpgradeWindow/Center/BtnBack");
		Game.Wait(1f);
		ShowCar(10102);
		ShowCar(10101);
		Assert.Equal(31012, Info.myCarList["10101"].boosterTimeID);
		// The other car keeps its base booster time.
		Assert.Equal(31020, Info.myCarList["10102"].boosterTimeID);
		Assert.Equal("3", Ready.textAbility[3].Text);
	}

	// The shown owned car goes on to map select and into the race with its upgraded parts.
	[Fact]
	public void StartRacesTheShownOwnedCarWithItsUpgrades()
	{
		Play.ToMenuPastTutorial(info =>
		{
			MyCar car = Own(info, 10102);
			car.engineID = 11022;
			car.boosterCntID = 21021;
			Own(info, 10401);
			info.curCarIndex = 10102;	// raced last; the garage opens on the newest car, and shows that model alone
		});
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Wait(1f);
		Assert.Equal(10401, Shown);
		int models = 0;
		// Counts the active models under the car holder, where only one may be shown.
		foreach (Transform t in WindowManager.instance.background.TransCar.transform) if (t.gameObject.active) models++;
		Assert.Equal(1, models);
		ShowCar(10201);
		Assert.False(Active("ReadyWindow/Right/BtnStart"));
		ShowCar(10102);
		Game.Tap("ReadyWindow/Right/BtnStart");
		Assert.Equal(1, Info.lastPlayIndex);	// 10102, the second of all cars, not the newest owned
		Game.Wait(1f);
		Assert.Equal(Window.Main.MapSelect, WindowManager.instance.GetCurrentWindow());
		Game.Tap("BtnMap0");
		Game.Tap("GameStartBtn");
		Game.Wait(5f);
		Assert.Equal("InGame", Application.loadedLevelName);
		Player player = SceneManager.instance.playerC;
		Assert.Equal("Coupe(Clone)", player.name);
		// Engine 11022 gives the 270 shown as the maximum on the Ready window.
		Assert.Equal(270f, player.maxSpeed);
		Assert.Equal(110f, player.boosterSpeed);
		Assert.Equal(4, (int)player.boosterCount);
	}

	[Fact]
	public void MenuStartSuggestsUpgradingAnUntunedCarWhenGoldAllows()
	{
		// 4000 gold is exactly the first engine level of 10401, shown as its price below.
		Play.ToMenuPastTutorial(info => { Own(info, 10401); info.curCarIndex = 10401; info.money = 4000; });
		Assert.True(Active("CarUpgradePopup"));
		Game.Tap("CarUpgradePopup/BtnOK");
		Game.Wait(1.5f);
		Assert.False(Active("CarUpgradePopup"));
		Assert.Equal(Window.Main.Upgrade, WindowManager.instance.GetCurrentWindow());
		Assert.Equal("4000", Upgrade.TextGold[0].Text);

		// One gold short of that price: no suggestion.
		Play.ToMenuPastTutorial(info => { Own(info, 10401); info.curCarIndex = 10401; info.money = 3999; });
		Assert.False(Active("CarUpgradePopup"));
		// Engine already past its base: no suggestion.
		Play.ToMenuPastTutorial(info => { Own(info, 10401).engineID = 14011; info.curCarIndex = 10401; info.money = 9000; });
		Assert.False(Active("CarUpgradePopup"));
		Play.ToMenuPastTutorial(info => info.money = 9000);	// the starter car is never suggested
		Assert.False(Active("CarUpgradePopup"));
	}

	// A race without a new title, a rally car held: the result offers the 10405 for 300 diamonds. (Level 2: no level-up
	// at the result; no fail counted yet, as after an earlier offer.)
	[Fact]
	public void TheCarOfferAfterAFailedRaceSellsForDiamonds()
	{
		Play.ToMenuPastTutorial(info => { Own(info, 10401); info.cash = 300; info.level = 2; info.continuousUpdateFailCount = 0; });
		// The first-visit package offer covers the menu until closed.
		Game.Tap("PackageBuy/BtnClose");
		Play.ToRace();
		InGameUI hud = SceneManager.instance.inGameUI;
		// Waits up to 60 seconds for the continue prompt that ends the race.
		for (int i = 0; i < 120 && !hud.ContinueEff.gameObject.active; i++) Game.Wait(0.5f);
		Game.Tap("ContinueEffect/BtnCancel");
		BuyCarPopup offer = hud.WndResult.BuyCarPopup;
		// Waits up to 20 seconds for the offer to slide in to x 0.
		for (int i = 0; i < 40 && offer.transform.localPosition.x != 0f; i++) Game.Wait(0.5f);
		Assert.Equal(new Vector3(0f, 0f, 8f), offer.transform.localPosition);
		Game.Tap("BuyCarPopup/BtnMove");
		Assert.True(Info.myCarList.ContainsKey("10405"));
		Assert.Equal(0f, Info.cash);
		Assert.NotEqual(0f, offer.transform.localPosition.x);
	}
}
