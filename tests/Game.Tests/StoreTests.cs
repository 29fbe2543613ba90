/*
 * Tests the MainMenu store, exchange, diamond and package offers, and map select by tapping
 * objects by path; each tap is followed by a half-second wait. They then read the profile, window
 * positions, popups and the saved player info. Windows are placed by local x: a popup at x 0
 * counts as shown, and a store list at −102 is the active tab while one at 700 is off screen.
 * Purchases answer unpaid unless BaiduManager.testAnswerPaid is set, and phoneType 1 sends
 * purchases through PaymentWindow. Tests cover both the case where nothing is granted and what a
 * paid answer grants.
 */
using UnityEngine;
using Xunit;

// Store, packages and map select, played through the MainMenu scene as host/ builds it.
public class StoreTests
{
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }
	/// <summary>
	/// Looked up on each access and cast, so it tracks whichever instance WindowManager holds.
	/// </summary>
	static StoreWindow Store { get { return (StoreWindow)WindowManager.instance.GetWindow(Window.Main.Store); } }
	static MapSelectWindow Map { get { return (MapSelectWindow)WindowManager.instance.GetWindow(Window.Main.MapSelect); } }
	static Window.Main Current { get { return WindowManager.instance.GetCurrentWindow(); } }
	static float X(GameObject go) { return go.transform.localPosition.x; }
	static bool Shown(Component popup) { return popup.transform.localPosition.x == 0f; }
	static bool Active(string name) { return GameObject.Find(name) != null; }

	static bool Playing(string bgm) { return GameObject.Find("BGM/" + bgm).GetComponent<AudioSource>().isPlaying; }

	static void Tap(string name)
	{
		// Game.Tap reports whether the object was found; the path is passed as the assertion
		// message.
		Assert.True(Game.Tap(name), name);
		Game.Wait(0.5f);
	}

	// A button that shares its name with another (the rows of a list): touched as the host touches a named one.
	static void Tap(UIButton button)
	{
		// Goes by object reference, because a lookup by name could hit a different row with the
		// same name.
		Assert.True(UIManager.Tap(button.gameObject));
		Game.Wait(0.5f);
	}

	static void ToMapSelect()
	{
		// Mission window to Ready, then Start leads to map select.
		Tap("MissionWindow/Left/BtnReady");
		Tap("ReadyWindow/Right/BtnStart");
		Assert.Equal(Window.Main.MapSelect, Current);
	}

	[Fact]
	public void StoreOpensOnItsTabAndBackReturnsToTheWindowItCameFrom()
	{
		Play.ToMenuPastTutorial();
		Tap("TopMenuWindow/Gold");
		Assert.Equal(Window.Main.Store, Current);
		// Opening from the gold counter shows list 2; tab 0 swaps lists 0 and 2.
		Assert.Equal(-102f, X(Store.List[2]));
		Assert.Equal(700f, X(Store.List[0]));
		Tap("StoreWindow/Right/BtnTap0");
		Assert.Equal(-102f, X(Store.List[0]));
		Assert.Equal(700f, X(Store.List[2]));
		Tap("StoreWindow/Right/BtnBack");
		// Back returns to the Mission window the store was opened from.
		Assert.Equal(Window.Main.Mission, Current);

		ToMapSelect();
		Tap("MapSelectWindow/Center/BtnBack");
		Tap("ReadyWindow/Right/BtnStore");
		Assert.Equal(Window.Main.Store, Current);
		// Opened from Ready, the store shows list 1 and Back returns to Ready.
		Assert.Equal(-102f, X(Store.List[1]));
		Tap("StoreWindow/Right/BtnBack");
		Assert.Equal(Window.Main.Ready, Current);
	}

	[Fact]
	public void ItemsAreBoughtForGoldOneAtATimeAndTooLittleGoldSaysSo()
	{
		Play.ToMenuPastTutorial(i => { i.money = 1000; i.currentMission.Clear(); i.currentMission.Add(new MissionInfo { ID = 701, type = 7, accure = 1 }); });
		Tap("TopMenuWindow/Gold");
		Tap("StoreWindow/Right/BtnTap0");
		Tap("ItemStore/BtnItem3");
		Assert.Equal("500", GameObject.Find("ItemStore/TextPrice").GetComponent<SpriteText>().Text);
		Tap("ItemStore/BtnBuy");
		// 1000 minus the 500 price leaves 500, and item 3 adds one to expIncCnt.
		Assert.Equal(500.0, Info.money);
		Assert.Equal(1f, Info.expIncCnt);
		Assert.Equal("1", GameObject.Find("ItemStore/Count3").GetComponent<SpriteText>().Text);
		Assert.Equal("500", WindowManager.instance.WndTop.textGold.Text);
		Assert.Equal(new Vector3(0f, 0f, 200f), SceneManager.instance.popupMissionComplete.transform.localPosition);
		Tap("ItemStore/BtnItem4");
		Tap("ItemStore/BtnBuy");
		// Gold stays at 500 and the count at 0, so item 4 costs more than what is left, and the
		// not-enough-gold popup shows.
		Assert.Equal(500.0, Info.money);
		Assert.Equal(0f, Info.timeIncCnt);
		Assert.True(Shown(PopupWindow.Instance.MessagePopup_NotEnoughGold));
	}

	[Fact]
	public void ExchangeTurnsDiamondsIntoGoldAndOilUpTo999AndTooFewOpenTheOffers()
	{
		Play.ToMenuPastTutorial(i => i.cash = 15);
		Tap("TopMenuWindow/Gold");
		Tap("ExchangeStore/BtnBuy");
		// 10 of the 15 diamonds buy 10000 gold; the second buy with 5 left spends nothing.
		Assert.Equal(5f, Info.cash);
		Assert.Equal(10000.0, Info.money);
		Tap("ExchangeStore/BtnBuy");
		Assert.Equal(5f, Info.cash);
		Assert.True(Shown(PopupWindow.Instance.MessagePopup_NotEnoughDia));
		Tap("MessagePopup_NotEnoughDia/BtnCancel");
		Tap("ExchangeStore/BtnDia3");
		Tap("ExchangeStore/BtnBuy");
		// Option 3 spends the last 5 diamonds, and oil rises to 14.
		Assert.Equal(0f, Info.cash);
		Assert.Equal(14f, Info.oil);
		Assert.Equal("+7", WindowManager.instance.WndTop.textOil.Text);
		Tap("ExchangeStore/BtnBuy");
		// With no diamonds left, buying opens the 18 package instead.
		Assert.True(Active("DiaPackageBuy18"));
		Tap("DiaPackageBuy18/BtnClose");	// closing it opens the diamond tab

		Tap("StoreWindow/Right/BtnTap2");
		Info.cash = 10;
		Info.oil = 995;
		Tap("ExchangeStore/BtnBuy");
		// 995 plus the option's oil is capped at 999; the second buy at the cap spends no
		// diamonds, so cash stays 10 − 5 = 5.
		Assert.Equal(999f, Info.oil);
		Tap("ExchangeStore/BtnBuy");
		Assert.Equal(999f, Info.oil);
		Assert.Equal(5f, Info.cash);
	}

	[Fact]
	public void RealMoneyOffersAnswerUnpaidAndGrantNothing()
	{
		Play.ToMenuPastTutorial();
		Tap("TopMenuWindow/Dia");
		for (int i = 0; i < 4; i++)
		{
			// The four diamond buttons share names, so each is tapped by reference.
			Tap(((DiaStore)Object.FindObjectOfType(typeof(DiaStore))).BtnDia[i]);
			Tap("DiaStore/BtnBuy");
		}
		Tap("StoreWindow/Right/BtnTap2");
		Tap("ExchangeStore/BtnDia3");
		Tap("ExchangeStore/BtnBuy");
		Tap("DiaPackageBuy18/BtnBuy");
		Assert.False(Active("DiaPackageBuy18"));
		Tap("StoreWindow/Right/BtnBack");
		Tap("TopMenuWindow/BtnPackage");
		Tap("PackageBuy/BtnBuy");
		Assert.False(Active("PackageBuy"));
		ToMapSelect();
		Tap("BtnMap1");
		Tap("BtnMap2");
		Assert.False(Active("SimplicityStore"));
		// Tapping map 2 leaves no pending click and opens no item store.
		Assert.False(Map.thisClick);
		Assert.Equal(0f, Info.cash);
		Assert.False(Info.bBoughtDia);
		Assert.False(Info.myCarList.ContainsKey("10306"));
		Assert.Equal(1f, Info.mapBuy);
	}

	[Fact]
	public void OnATabletPaymentWindowAsksFirstAndShowsTheAnswer()
	{
		Play.ToMenuPastTutorial();
		// With phoneType 1, a buy first opens PaymentWindow.
		BaiduManager.instance.phoneType = 1;
		PaymentWindow pay = PaymentWindow.instance;
		Tap("TopMenuWindow/Dia");
		Tap("DiaStore/BtnBuy");
		// The payment window sits at z −4 and pauses the game until it is answered.
		Assert.Equal(new Vector3(0f, 0f, -4f), pay.transform.localPosition);
		Assert.Equal(0f, Time.timeScale);
		Tap("PaymentWindow/BtnBuy");
		Assert.True(pay.FailText.gameObject.active);
		Game.Wait(2.5f);
		// About 2.5 s after the answer, the window moves off to x 1500 and time runs again.
		Assert.Equal(1500f, X(pay.gameObject));
		Assert.Equal(1f, Time.timeScale);

		// the 18 package goes straight to payment; in the menu a failure says so and the game goes on
		Tap("StoreWindow/Right/BtnTap2");
		Tap("ExchangeStore/BtnDia3");
		Tap("ExchangeStore/BtnBuy");
		Tap("DiaPackageBuy18/BtnBuy");
		Assert.Equal(2, PopupWindow.Instance.MessagePopup_Small.Text.CurrentFrame);
		Game.Wait(2.5f);
		Assert.Equal(1f, Time.timeScale);

		Tap("StoreWindow/Right/BtnBack");
		ToMapSelect();
		Tap("BtnMap1");
		// The map button stays disabled while its payment is open and is enabled again after the
		// answer.
		Assert.False(Map.BtnMap[0].controlIsEnabled);
		Tap("PaymentWindow/BtnBuy");
		Assert.False(Map.thisClick);
		Assert.True(Map.BtnMap[0].controlIsEnabled);
		Assert.False(Info.bBoughtDia);
		Assert.Equal(1f, Info.mapBuy);
	}

	// A paid pack's diamonds are credited by the payment wrapper; the store marks bBoughtDia, saves and shows them.
	[Fact]
	public void APaidAnswerGrantsWhatTheCodeGrants()
	{
		Play.ToMenuPastTutorial();
		BaiduManager.testAnswerPaid = true;
		// The flag is static, so finally resets it even when an assertion fails; later tests then
		// answer unpaid again.
		try
		{
			Tap("TopMenuWindow/Dia");
			Tap("DiaStore/BtnBuy");
			Assert.True(Info.bBoughtDia);
			// The saved profile, not just the live one, holds the 20 diamonds.
			Assert.Equal(20f, SaveDataManager.LoadPlayerInfo().cash);
			Assert.Equal("20", WindowManager.instance.WndTop.textDia.Text);
			Tap("StoreWindow/Right/BtnBack");
			Tap("TopMenuWindow/BtnPackage");
			Tap("PackageBuy/BtnBuy");
			Assert.True(Info.myCarList.ContainsKey("10306"));
			Assert.Equal(500000.0, Info.money);
			Assert.Equal(1f, Info.timeIncCnt);
			Assert.Equal(10f, Info.MAX_CHARGE_OIL);
			Assert.Equal(14f, Info.oil);
			Assert.False(Active("TopMenuWindow/BtnPackage"));
			ToMapSelect();
			Tap("BtnMap1");
			Assert.True(Active("SimplicityStore"));
			Assert.Equal(1, Map.selectedMap);
			// With the default phone type, a map tap opens the item store for map 1 but buys
			// nothing.
			Assert.Equal(1f, Info.mapBuy);	// the phone path leaves the map unbought

			Tap("MapSelectWindow/Center/BtnBack");
			BaiduManager.instance.phoneType = 1;
			Tap("ReadyWindow/Right/BtnStart");
			Tap("BtnMap1");
			Tap("PaymentWindow/BtnBuy");
			// The PaymentWindow route with a paid answer changes mapBuy from 1 to 8.
			Assert.Equal(8f, Info.mapBuy);
		}
		finally { BaiduManager.testAnswerPaid = false; }
	}

	[Fact]
	public void Map1StartSpendsOneOilShowsTheBriefingAndLoadsTheRace()
	{
		Play.ToMenuPastTutorial(i => i.money = 1000);
		ToMapSelect();
		Tap("BtnMap0");
		Assert.True(Active("SimplicityStore"));
		// The first buy takes item 3 for 500 gold.
		Tap("SimplicityStore/BtnBuy");
		Assert.Equal(1f, Info.expIncCnt);
		Assert.Equal(500.0, Info.money);
		Tap("SimplicityStore/BtnItem4");
		Tap("SimplicityStore/BtnBuy");
		Assert.Equal(500.0, Info.money);
		Assert.Equal(4, PopupWindow.Instance.MessagePopup_Small.Text.CurrentFrame);
		Tap("SimplicityStore/GameStartBtn");
		Assert.False(Active("SimplicityStore"));
		// Starting map 1 costs one oil: 7 becomes 6, while the tutorial race below keeps 7.
		Assert.Equal(6f, Info.oil);
		while (X(Map.loading.sprite.gameObject) == 1000f) Game.Frames(1);
		Assert.Equal(Info.currentMission[0].ID / 100 - 1, Map.loading.spriteMission[0].CurrentFrame);
		Assert.Equal(Info.tipValue, Map.loading.spriteTip.CurrentFrame);
		Assert.True(Playing("drive1") || Playing("drive2"));
		Assert.False(Playing("lobby1"));
		Game.Wait(1f);
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Equal(0, SceneManager.instance.selectMapIndex);
		Assert.StartsWith("Map1_", ((MapManager)Object.FindObjectOfType(typeof(MapManager))).transform.GetChild(0).name);
	}

	[Fact]
	public void MapButtonsAskForOilOpenOwnedMapsAndTheTutorialRaceIsFree()
	{
		Play.ToMenuPastTutorial(i => { i.oil = 0; i.mapBuy = 8; });
		ToMapSelect();
		Tap("BtnMap0");
		Assert.Equal(3, PopupWindow.Instance.MessagePopup_Small.Text.CurrentFrame);
		// With no oil, the map shows a message and opens the oil recharge popup instead of the
		// item store.
		Assert.True(WindowManager.instance.WndTop.OilRechargePopup.gameObject.active);
		Assert.False(Active("SimplicityStore"));

		Info.oil = 1;
		Tap("BtnMap1");
		Assert.True(Active("SimplicityStore"));
		Tap("SimplicityStore/GameStartBtn");
		Game.Wait(2f);
		Assert.Equal(1, SceneManager.instance.selectMapIndex);
		// Map 2 is owned here, and its start spends the only oil.
		Assert.Equal(0f, Info.oil);

		// tt_InGame[0] false marks the tutorial race as still due, and that start costs no oil.
		Play.ToMenuPastTutorial(i => i.tt_InGame[0] = false);
		ToMapSelect();
		Tap("BtnMap0");
		Game.Wait(2f);
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Equal(7f, Info.oil);
	}

	// The race runs out its 45 s; the continue costs diamonds the player lacks, so the 18 package is offered. Back from
	// the payment screen, the offer comes again.
	[Fact]
	public void TheContinueOfferAnswersUnpaidAndTheReturnBringsThePromptBack()
	{
		Play.ToMenuPastTutorial();
		ToMapSelect();
		Tap("BtnMap0");
		Tap("SimplicityStore/GameStartBtn");
		Game.Wait(2f);
		Tap("Loading");
		// Polls once a second, for up to 60 s, for the race's end and the continue offer.
		for (int n = 0; n < 60 && !Active("ContinueEffect"); n++) Game.Wait(1f);
		Tap("ContinueEffect/BtnContinue");
		Assert.True(Active("DiaPackageBuy18Continue"));
		Tap("DiaPackageBuy18Continue/btnBuy");
		Assert.False(Active("DiaPackageBuy18Continue"));
		// The unpaid answer leaves cash at 0, and the offer is shown again.
		Assert.Equal(0f, Info.cash);
		Assert.True(Active("ContinueEffect"));
	}
}
