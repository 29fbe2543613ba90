using System;
using UnityEngine;
using Xunit;

// The race end in the InGame scene: pause and its buttons, the continue offer, the result with its rewards,
// restart and back to the menu.
public class RaceEndTests
{
	static SceneManager SM { get { return SceneManager.instance; } }
	static InGameUI Hud { get { return SceneManager.instance.inGameUI; } }
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }
	static ResultWindow Result { get { return SceneManager.instance.inGameUI.WndResult; } }

	// A saved profile past the tutorials (level 1, no gold, full oil, no best score; changed by the setup), through
	// Ready, map 1 and the item store into a started race.
	static void ToRace(Action<MyInfo> change = null)
	{
		Play.ToMenuPastTutorial(info =>
		{
			info.level = 1; info.exp = 0; info.money = 0; info.cash = 0; info.oil = 7; info.bestScore = 0; info.myTitle = 0;
			if (change != null) change(info);
		});
		// The menu opens with the package offer on top; it is closed before Ready can be tapped.
		Game.Tap("PackageBuy/BtnClose");
		Play.ToRace();
		Assert.True(SM.gameStart);
	}

	static bool WaitFor(Func<bool> done, float seconds)
	{
		// Polls every half second up to the limit. The last done() call counts a condition met on
		// the final wait, and a limit of zero checks once without waiting.
		for (float t = 0f; t < seconds && !done(); t += 0.5f) Game.Wait(0.5f);
		return done();
	}

	// Drives on until the race is over (time-out or crash) and the continue offer is up.
	static void ToOffer()
	{
		Assert.True(WaitFor(() => Hud.ContinueEff.gameObject.active, 60f));
		Game.Wait(0.5f);
	}

	/// <summary>
	/// Popups sit off-screen and are shown by moving them to exactly x 0. Any other x counts as
	/// hidden.
	/// </summary>
	static bool Shown(Component popup) { return popup.transform.localPosition.x == 0f; }

	// Declines the offer and waits for the result to settle: level-ups, mission and title popups tapped away.
	static void ToResultButtons()
	{
		Game.Tap("ContinueEffect/BtnCancel");
		// Each poll taps away whichever popup is up. The wait ends only when Ready is enabled and
		// no title popup remains, and fails after 20 s.
		Assert.True(WaitFor(() =>
		{
			if (Shown(PopupWindow.Instance.LevelUp)) Game.Tap("PopupWindow/LevelUp/BtnBuy");
			if (Shown(PopupWindow.Instance.MessagePopup_Title)) Game.Tap("PopupWindow/MessagePopup_Title/BtnOK");
			if (SM.popupMissionComplete.transform.localPosition.x == 0f) Game.Tap("MissionCompletePopup/BtnClose");
			return Result.BtnReady.controlIsEnabled && !Shown(PopupWindow.Instance.MessagePopup_Title);
		}, 20f));
	}

	[Fact]
	public void PauseStopsTheRaceAndItsButtonsContinueRestartOrLeave()
	{
		ToRace();
		Game.Tap("InGameUI/BtnPause");
		Assert.Equal(0f, Time.timeScale);
		float lap = SM.lapTime;
		Game.Wait(1f);
		Assert.Equal(lap, SM.lapTime);
		Game.Tap("PausePopup/BtnContinue");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("PausePopup"));
		Game.Wait(1f);
		// The lap clock counts down, so a running race shows less than it did before.
		Assert.True(SM.lapTime < lap);

		// Escape pauses like the pause button, so the pause popup's buttons can be tapped next.
		Game.Key("Escape", 0f);
		Game.Tap("PausePopup/BtnRestart");
		Game.Tap("PopupWindow/MessagePopup_Large/BtnOK");
		Assert.Equal(5f, Info.oil);	// one for the race, one for the restart
		// A restart sets the clock back to the full 45 s.
		Assert.Equal(45f, SM.lapTime);
		Assert.Equal(1f, Time.timeScale);
		Game.Wait(4.5f);
		Assert.True(SM.lapTime < 45f && SM.gameStart);

		Game.Key("Escape", 0f);
		Game.Tap("PausePopup/BtnLobby");
		Game.Tap("PopupWindow/MessagePopup_Large/BtnOK");
		Game.Wait(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ContinueWithEnoughDiamondsGivesThirtySecondsAndAFever()
	{
		ToRace(info => info.cash = 5);
		ToOffer();
		Assert.True(SM.gameEnd);
		float need = DataManager.instance.GetMission_Title(0).NeedScore;	// the share still to go to the first title
		// The share still to go, in percent, is never below 1. For example, a need of 1000 and a
		// score of 250 give 75, and a score at or past the need gives 1.
		Assert.Equal((int)Mathf.Max(1f, (need - Hud.Score) / need * 100f), Hud.ContinueEff.RemainNumber.Number);
		Game.Tap("ContinueEffect/BtnContinue");
		// The continue takes all 5 diamonds; with 4 it opens the package instead.
		Assert.Equal(0f, Info.cash);
		Assert.False(Hud.ContinueEff.gameObject.active);
		Assert.True(SM.gameStart && !SM.gameEnd && SM.continueItemUse);
		Assert.True(SM.fever);
		Assert.Equal(30f, SM.lapTime);
		Assert.True(SM.player.active);
		Game.Wait(1f);
		// A second later the saved profile holds the spent diamonds too.
		Assert.Equal(0f, SaveDataManager.LoadPlayerInfo().cash);
	}

	[Fact]
	public void ContinueWithTooFewDiamondsOpensThePackageAndDecliningGivesTheResult()
	{
		ToRace(info => info.cash = 4);
		ToOffer();
		Game.Tap("ContinueEffect/BtnContinue");
		Assert.True(Hud.ContinueEff.DiaPackage18.gameObject.active);
		Assert.Equal(4f, Info.cash);
		Game.Tap("DiaPackageBuy18Continue/btnBuy");	// answered unpaid; back from the payment screen, the offer again
		Assert.False(Hud.ContinueEff.DiaPackage18.gameObject.active);
		Assert.Equal(4f, Info.cash);
		Assert.True(Hud.ContinueEff.gameObject.active);
		Game.Tap("ContinueEffect/BtnContinue");
		Game.Tap("DiaPackageBuy18Continue/btnClose");
		Assert.True(Hud.ContinueEff.gameObject.active);
		Assert.False(SM.gameStart);
		ToResultButtons();
		Assert.Equal(4f, Info.cash - (Info.level - 1f));	// a diamond for each level-up
	}

	[Fact]
	public void CrashedCarIsOfferedTheContinueAndDrivesAgain()
	{
		ToRace(info => info.cash = 5);
		SM.playerC.MyDestroy();
		ToOffer();
		// A crash ends the race with pEndType 0.
		Assert.Equal(0, SM.pEndType);
		Game.Tap("ContinueEffect/BtnContinue");
		Assert.True(SM.player.active);
		Game.Wait(2f);
		Assert.True(SM.playerC.state == CarState.run || SM.playerC.state == CarState.fever);
	}

	[Fact]
	public void ResultBanksScoreGoldAndExpWithLevelUpMissionAndTitle()
	{
		ToRace(info =>
		{
			info.exp = 39f;	// a second of driving levels up
			info.playCount = 2;
			info.currentMission.Clear();
			info.currentMission.Add(new MissionInfo { ID = 201, type = 2, accure = 3 });
		});
		SM.comboScore += 700000f;	// a race good for the first title
		Hud.GetCoinItem(100f);
		ToOffer();
		int score = Hud.Score, gold = Hud.Gold;
		Game.Tap("ContinueEffect/BtnCancel");
		// Declining banks the score and gold at once, before any popup is tapped.
		Assert.Equal(score, Info.bestScore);
		Assert.Equal(gold, Info.money);
		float played = SM.playTime;
		Assert.True(WaitFor(() => Shown(PopupWindow.Instance.LevelUp), 5f));
		Game.Tap("PopupWindow/LevelUp/BtnBuy");
		Assert.Equal(2f, Info.level);
		Assert.Equal(1f, Info.cash);
		Assert.True(WaitFor(() => SM.popupMissionComplete.transform.localPosition.x == 0f, 5f));
		Game.Tap("MissionCompletePopup/BtnReceive0");
		Game.Tap("MissionCompletePopup/BtnClose");
		Assert.True(WaitFor(() => Shown(PopupWindow.Instance.MessagePopup_Title), 2f));
		Assert.Equal(gold + 600.0 + 2000.0, Info.money);	// mission 201's and title 1's gold
		ToResultButtons();
		int titles = 0;
		while (DataManager.instance.GetMission_Title(titles).NeedScore <= score) titles++;
		Assert.Equal(titles, (int)Info.myTitle);
		MyInfo saved = SaveDataManager.LoadPlayerInfo();
		Assert.Equal(Info.money, saved.money);
		Assert.Equal(2f, saved.level);
		Assert.Equal((float)score, saved.bestScore);
		// For example, 45 s played gives 39 + 45 - 40 + 10 = 54, where 40 is the exp used up by
		// the level-up.
		Assert.Equal(39f + played - 40f + 10f, saved.exp, 0.01f);	// and mission 201's 10
	}

	[Fact]
	public void ResultReadyGoesToTheMenuWithGoldAndExpKept()
	{
		ToRace();
		Hud.GetCoinItem(100f);
		ToOffer();
		ToResultButtons();
		double money = Info.money;
		float exp = Info.exp, level = Info.level;
		Game.Tap("ResultWindow/ObjResult/BtnReady");
		Game.Wait(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(money, Info.money);	// banked once
		Assert.Equal(((int)money).ToString(), WindowManager.instance.WndTop.textGold.Text);
		Assert.Equal((int)level, WindowManager.instance.WndTop.textLevel.Number);
		Play.ToMenu(Application.persistentDataPath);
		Assert.Equal(money, Info.money);
		Assert.Equal(exp, Info.exp);
		Assert.Equal(level, Info.level);
	}

	[Fact]
	public void ResultRestartRacesAgainForOneOilAndBanksOnlyTheNewGold()
	{
		ToRace();
		Hud.GetCoinItem(100f);
		ToOffer();
		ToResultButtons();
		double money = Info.money;
		Game.Tap("ResultWindow/ObjResult/BtnRestart");
		Assert.Equal(5f, Info.oil);
		Assert.Equal(0, Hud.Gold);
		Assert.Equal(45f, SM.lapTime);
		Game.Wait(4.5f);
		Assert.True(SM.gameStart && !SM.gameEnd);
		ToOffer();
		int gold = Hud.Gold;
		ToResultButtons();
		Assert.Equal(money + gold, Info.money);
	}

	// A restart stops the last race's score counter: below the best score the combo score grows by one counter's step
	// a frame, as in the first race.
	[Fact]
	public void RestartedRaceScoresWithOneCounter()
	{
		// A best score far out of reach keeps both races below it, where the combo score grows by
		// the plain step.
		ToRace(info => info.bestScore = 100000000);
		float step = ComboStep();
		Game.Tap("InGameUI/BtnPause");
		Game.Wait(0.5f);
		Game.Tap("PausePopup/BtnRestart");
		Game.Tap("PopupWindow/MessagePopup_Large/BtnOK");
		Game.Wait(4.5f);
		Assert.Equal(step, ComboStep());
	}

	// The smallest growth of the combo score in a frame (a combo adds more).
	static float ComboStep()
	{
		// If the score never grows in the 30 frames, MaxValue is returned, and two such runs
		// compare equal.
		float step = float.MaxValue;
		for (int i = 0; i < 30; i++)
		{
			float combo = SM.comboScore;
			Game.Frames(1);
			if (SM.comboScore > combo) step = Math.Min(step, SM.comboScore - combo);
		}
		return step;
	}

	[Fact]
	public void RestartWithoutOilOnlyShowsNotEnoughOil()
	{
		ToRace(info => info.oil = 1);
		// Entering the race spent the only oil.
		Assert.Equal(0f, Info.oil);
		Game.Tap("InGameUI/BtnPause");
		Game.Tap("PausePopup/BtnRestart");
		Assert.True(Shown(PopupWindow.Instance.MessagePopup_Small));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("PausePopup") != null);
		Game.Tap("PausePopup/BtnContinue");
		ToOffer();
		ToResultButtons();
		// Moving the popup off-screen makes the later check see a new showing, not the one left
		// from the pause.
		PopupWindow.Instance.MessagePopup_Small.transform.localPosition = new Vector3(1500f, 0f, 0f);
		Game.Tap("ResultWindow/ObjResult/BtnRestart");
		Assert.True(Shown(PopupWindow.Instance.MessagePopup_Small));
		Assert.True(SM.gameEnd && !SM.gameStart);
		Assert.Equal(0f, Info.oil);
	}

	// ResultWindow at the top level (DT_LvExp.Count): the last level-up and a later result both reach the buttons.
	[Fact]
	public void ResultAtTheTopLevelStillReachesItsButtons()
	{
		int top = DataManager.instance.DT_LvExp.Count;
		// One exp short of the top level's need, so this race reaches the top. The second race
		// then has no level past it to reach.
		ToRace(info => { info.level = top - 1; info.exp = DataManager.instance.GetLvExp(top).Exp - 1; });
		ToOffer();
		ToResultButtons();
		Assert.Equal((float)top, Info.level);
		Game.Tap("ResultWindow/ObjResult/BtnRestart");
		Game.Wait(4.5f);
		ToOffer();
		ToResultButtons();
		Assert.Equal((float)top, Info.level);
	}
}
