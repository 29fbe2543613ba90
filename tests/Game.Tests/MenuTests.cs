/*
 * Boots a profile past both tutorials into MainMenu through Play, closes the first-visit package
 * offer, then taps named objects and advances game time with Game.Wait, checking the top bar,
 * window changes, the oil refill, the options and the quit flow. Assertions go through the live
 * singletons (PlayerData, WindowManager, PopupWindow, SoundManager) and through the save read back
 * with SaveDataManager. Top and Info are properties rather than cached fields, so an assertion
 * made after Play.ToMenu reboots reads whatever instance is current then.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// The main menu: top bar, moving between windows, oil, options, quit.
public class MenuTests
{
	static TopMenuWindow Top { get { return WindowManager.instance.WndTop; } }
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }

	/// <summary>
	/// Fails with the object's name when Game.Tap reports it found nothing to tap, then gives half
	/// a second of game time for the window or popup to move.
	/// </summary>
	static void Tap(string name)
	{
		Assert.True(Game.Tap(name), name);
		Game.Wait(0.5f);
	}

	// A profile past the tutorials, in the menu, the first-visit package offer closed.
	static string ToMenu(Action<MyInfo> change = null)
	{
		string dir = Play.ToMenuPastTutorial(change);
		// Left open, the offer keeps BtnOption from opening the options, as the sliders test
		// checks after its restart.
		Tap("PackageBuy/BtnClose");
		return dir;
	}

	/// <summary>
	/// The month-first layout is what the oil and daily tests write into the profile; the fr-FR
	/// cases check the game still reads it on a day-first device.
	/// </summary>
	static string Stamp(DateTime t) { return t.ToString("MM/dd/yyyy HH:mm:ss"); }

	/// <summary>
	/// The small popup's text frame tells which message shows, compared against
	/// MessagePopup_s.MessageType values.
	/// </summary>
	static int Toast() { return PopupWindow.Instance.MessagePopup_Small.Text.CurrentFrame; }

	[Fact]
	public void TopBarShowsLevelGaugeMoneyOilAndCountdownWithTheLobbyMusic()
	{
		// Exp 45 at level 2 is half of the 90 needed for level 3, hence the 0.5 gauge and 50
		// percent; one minute into a seven-minute oil period leaves about six, so the countdown
		// shows 06:xx or 05:xx.
		ToMenu(i => { i.level = 2; i.exp = 45; i.cash = 12; i.money = 3400; i.oil = 4; i.oilTime = Stamp(DateTime.Now.AddMinutes(-1)); });
		Game.Wait(1.1f);
		Assert.Equal(2, Top.textLevel.Number);
		Assert.Equal(0.5f, Top.LevelGauge.Value, 3);
		Assert.Equal(50, Top.textPercent.Number);
		Assert.Equal("12", Top.textDia.Text);
		Assert.Equal("3400", Top.textGold.Text);
		// Of the ten slots, the first seven show the tank size and the first four the oil held.
		for (int i = 0; i < 10; i++)
		{
			Assert.Equal(i < 7, Top.OilMaxCount[i].gameObject.active);
			Assert.Equal(i < 4, Top.OilCount[i].gameObject.active);
		}
		Assert.Matches("^0[56]:[0-5][0-9]$", Top.textOil.Text);
		Assert.True(SoundManager.instance.BgmList["lobby1"].isPlaying);
	}

	[Fact]
	public void WindowsSlideOutBeforeTheNextAndBackReturnsToReady()
	{
		ToMenu();
		Assert.True(Game.Tap("BtnReady"));
		// The top bar's diamond button is disabled while the Mission window is still current.
		Assert.False(Top.Dia.controlIsEnabled);	// off while the Mission window slides out
		Assert.Equal(Window.Main.Mission, WindowManager.instance.GetCurrentWindow());
		Game.Wait(1f);
		Assert.Equal(Window.Main.Ready, WindowManager.instance.GetCurrentWindow());
		Assert.True(Top.Dia.controlIsEnabled);
		// Each trip is the button that opens a window, that window's name as
		// GetCurrentWindow().ToString() gives it, and its back button; each must end on Ready.
		string[][] trips = {
			new[] { "ReadyWindow/Right/BtnUpgrade", "Upgrade", "UpgradeWindow/Center/BtnBack" },
			new[] { "ReadyWindow/Right/BtnStore", "Store", "StoreWindow/Right/BtnBack" },
			new[] { "ReadyWindow/Right/BtnStart", "MapSelect", "MapSelectWindow/Center/BtnBack" },
		};
		foreach (string[] t in trips)
		{
			Tap(t[0]);
			Assert.Equal(t[1], WindowManager.instance.GetCurrentWindow().ToString());
			Tap(t[2]);
			Assert.Equal(Window.Main.Ready, WindowManager.instance.GetCurrentWindow());
		}
	}

	// One oil for each full seven minutes since oilTime, the part of a period already run kept toward the next: a check
	// that comes late (9 minutes) and a long absence (22 minutes, three periods).
	[Fact]
	public void OilComesBackAfterSevenMinutesAndIsSavedButNotPastTheTank()
	{
		ToMenu(i => { i.oil = 3; });
		// Nine minutes is one seven-minute period, so oil goes from 3 to 4 and the two extra
		// minutes count toward the next.
		Info.oilTime = Stamp(DateTime.Now.AddMinutes(-9));
		Game.Wait(1.1f);
		Assert.Equal(4f, Info.oil);
		Assert.True(Top.OilCount[3].gameObject.active);
		// Reading the save back shows the regained oil was written, not only held in memory.
		Assert.Equal(4f, SaveDataManager.LoadPlayerInfo().oil);
		Game.Wait(1f);
		Assert.Matches("^0[45]:[0-5][0-9]$", Top.textOil.Text);	// five minutes left of the next seven
		Info.oil = 3;
		// Twenty-two minutes is three periods (21), so 3 becomes 6 and the one minute left gives
		// 06:xx or 05:xx.
		Info.oilTime = Stamp(DateTime.Now.AddMinutes(-22));
		Game.Wait(1.1f);
		Assert.Equal(6f, Info.oil);
		Game.Wait(1f);
		Assert.Matches("^0[56]:[0-5][0-9]$", Top.textOil.Text);
		Info.oil = 7;
		// Seven fills the seven slots, so even thirty minutes adds nothing.
		Info.oilTime = Stamp(DateTime.Now.AddMinutes(-30));
		Game.Wait(1.1f);
		Assert.Equal(7f, Info.oil);
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");	// a device whose dates are day first
		try
		{
			Info.oil = 3;
			Info.oilTime = Stamp(DateTime.Now.AddMinutes(-9));
			Game.Wait(1.1f);
			Assert.Equal(4f, Info.oil);
		}
		finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
	}

	[Fact]
	public void OilButtonSellsARefillForDiamondsAndCancelCloses()
	{
		ToMenu(i => { i.cash = 12; i.oil = 3; });
		Assert.False(Top.OilRechargePopup.active);
		Tap("TopMenuWindow/Oil");
		Assert.True(Top.OilRechargePopup.active);
		Tap("OilRechargePopup/BtnCancel");
		Assert.False(Top.BtnOK.gameObject.active);	// the popup's buttons go with it
		Tap("TopMenuWindow/Oil");
		Tap("OilRechargePopup/BtnOK");
		// Expected diamonds and oil come from refill item 301's table price and count rather than
		// fixed numbers.
		Data_GameItem item = DataManager.instance.GetGameItem(301);
		Assert.Equal(12f - item.Price_Diamond, Info.cash);
		Assert.Equal(3f + item.Add_Count, Info.oil);
		// Above the tank of seven the text shows the excess with a plus: an Add_Count of 5 would
		// give 8 oil and "+1".
		Assert.Equal("+" + (3 + item.Add_Count - 7), Top.textOil.Text);
		Assert.True(Top.OilCount[6].gameObject.active);
		Assert.False(Top.OilRechargePopup.active);
		Assert.Equal((int)MessagePopup_s.MessageType.BuySuccess, Toast());
	}

	[Fact]
	public void EmptyTankOpensTheRefillAtStartAndTooFewDiamondsOpenThe18Package()
	{
		// With no oil the refill popup opens by itself; 4 diamonds are too few for it, so OK opens
		// the 18 package and takes nothing.
		ToMenu(i => { i.cash = 4; i.oil = 0; });
		Assert.True(Top.OilRechargePopup.active);
		Tap("OilRechargePopup/BtnOK");
		Assert.False(Top.OilRechargePopup.active);
		Assert.True(Top.diaPackage18.gameObject.active);
		Assert.Equal(4f, Info.cash);
		Assert.Equal(0f, Info.oil);
	}

	[Fact]
	public void FullTankRefusesTheRefillAndKeepsTheDiamonds()
	{
		// Oil above the tank makes the purchase fail, keeping the diamonds and leaving the popup
		// open.
		ToMenu(i => { i.cash = 12; i.oil = 999; });
		Tap("TopMenuWindow/Oil");
		Tap("OilRechargePopup/BtnOK");
		Assert.Equal((int)MessagePopup_s.MessageType.BuyFailed, Toast());
		Assert.Equal(12f, Info.cash);
		Assert.Equal(999f, Info.oil);
		Assert.True(Top.OilRechargePopup.active);
	}

	[Fact]
	public void SlidersSetTheVolumesAndTheProfileKeepsThemAfterARestart()
	{
		string dir = ToMenu();
		Tap("TopMenuWindow/Oil");
		Tap("BtnOption");
		Assert.False(Top.OilRechargePopup.active);	// the options close the refill popup
		// Slide reports whether it found the slider and moved it to the given value.
		Assert.True(UIManager.Slide(GameObject.Find("OptionPopup/sliderBGM"), 0.3f));
		Assert.True(UIManager.Slide(GameObject.Find("OptionPopup/sliderEffect"), 0.6f));
		Assert.Equal(0.3f, SoundManager.instance.BgmList["lobby1"].volume);
		Assert.Equal(0.6f, SoundManager.instance.SfxList["CLICK0"].volume);
		Tap("OptionPopup/BtnClose");
		Assert.False(Top.option.gameObject.active);
		// Restarting on the same folder shows the volumes came from the saved profile.
		Play.ToMenu(dir);
		Assert.True(Game.Tap("BtnOption"));
		Assert.False(Top.option.gameObject.active);	// not over the first-visit package offer
		Tap("PackageBuy/BtnClose");
		Tap("BtnOption");
		Assert.Equal(0.3f, Top.option.sliderBGM.Value);
		Assert.Equal(0.6f, Top.option.sliderEffect.Value);
		Assert.Equal(0.3f, SoundManager.instance.BgmList["lobby1"].volume);
	}

	[Fact]
	public void TermsPageOpensAndCloses()
	{
		ToMenu();
		Tap("BtnOption");
		TermWindow terms = Top.option.WndTerm;
		Tap("OptionPopup/BtnAccessTerms");
		// A local position at the origin, z 100, is the shown page; x 1500 after OK is the hidden
		// one.
		Assert.Equal(new Vector3(0f, 0f, 100f), terms.transform.localPosition);
		Assert.Equal(1, terms.listTerms.Count);
		Tap("WndTerm/BtnOK");
		Assert.Equal(1500f, terms.transform.localPosition.x);
	}

	[Fact]
	public void MemberLeaveDeletesTheSaveAndLoginMakesANewProfile()
	{
		ToMenu(i => { i.cash = 50; });
		Tap("BtnReady");	// the Ready window saves the profile every frame
		Game.Wait(1f);
		Tap("BtnOption");
		Tap("OptionPopup/BtnMemberLeave");
		Assert.Equal("Login", Application.loadedLevelName);
		// Leaving removes the save, so the next start on this folder goes through the new-profile
		// path.
		Assert.False(SaveDataManager.IsExistSaveData());
		Game.Wait(10f);
		Game.Tap(null);
		Game.Wait(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The new profile starts with no diamonds and the lobby tutorial again.
		Assert.Equal(0f, Info.cash);
		Assert.False(Info.tt_Robby[0]);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(TTRobby)));
	}

	[Fact]
	public void EscapeAsksToQuitAndOkSavesAndQuits()
	{
		ToMenu();
		MessagePopup_l ask = PopupWindow.Instance.MessagePopup_Large;
		Assert.True(Game.Key("Escape", 0f));
		Assert.Equal(Vector3.zero, ask.transform.localPosition);
		Assert.Equal((int)MessagePopup_l.MessageType.AppQuit, ask.Text.CurrentFrame);
		Tap("MessagePopup_Large/BtnCancel");
		Assert.Equal(1500f, ask.transform.localPosition.x);
		Assert.False(Engine.QuitRequested);
		Game.Key("Escape", 0f);
		// Money is changed after the popup opened, so the 777 read back from the save can only
		// come from OK's save.
		Info.money = 777;
		Assert.True(Game.Tap("MessagePopup_Large/BtnOK"));
		Assert.True(Engine.QuitRequested);
		Assert.Equal(777.0, SaveDataManager.LoadPlayerInfo().money);
	}
}
