/*
 * Checks missions, titles, level-ups and the daily reward by seeding a saved profile with Menu,
 * driving it with UpgradeOnce and Race, and asserting on the profile, the popups and the mission
 * window. Mission ids are the chain's number times one hundred plus the step, so 501 is step one
 * of chain index 4, and myMissionLevel holds each chain's next id or 0 once it has none. Popups
 * count as shown when their local x is 0, and every check reads the singletons afresh through the
 * static properties.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

// Missions, titles, level-ups and the daily reward (MissionWindow, MissionListItem, TitleListItem, the mission,
// level-up and title popups, DailyCheck, SceneManager's mission and title rules).
public class MissionTests
{
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }
	static MissionWindow Missions { get { return (MissionWindow)WindowManager.instance.GetWindow(Window.Main.Mission); } }
	static MissionCompletePopup Complete { get { return SceneManager.instance.popupMissionComplete; } }
	/// <summary>
	/// Hidden popups sit off to the side, at x 1000 or 1500 in these tests.
	/// </summary>
	static bool Shown(Component c) { return c.transform.localPosition.x == 0f; }
	/// <summary>
	/// GameObject.Find skips inactive objects, so this is false for a hidden or missing object.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }

	// A saved profile past the tutorials with these current missions (in this order) and changes, opened in the menu.
	static string Menu(int[] missions, Action<MyInfo> change = null)
	{
		return Play.ToMenuPastTutorial(info =>
		{
			info.currentMission.Clear();
			// For each id the chain index is id / 100 - 1, e.g. 501 gives index 4, whose next
			// level is 502 when the table has it, else 0 for an ended chain.
			foreach (int id in missions)
			{
				info.currentMission.Add(Mission(id));
				info.myMissionLevel[id / 100 - 1] = DataManager.instance.GetMission_Main(id + 1) != null ? id + 1 : 0;
			}
			// Runs after the seeding, so a change can override the mission levels just set.
			if (change != null) change(info);
		});
	}

	static MissionInfo Mission(int id)
	{
		Data_Mission_Main m = DataManager.instance.GetMission_Main(id);
		// Copies type, target count and description from the mission table, so the seeded rows
		// match what the game itself would offer.
		return new MissionInfo { ID = id, type = m.Type_Mission, accure = m.AccureCnt, desc = m.Desc };
	}

	static void Own(MyInfo info, int id)
	{
		MyCar car = new MyCar();
		car.Set(DataManager.instance.GetCar(id));
		// The car list is keyed by the car id as a string, as with "10101" in a new profile.
		info.myCarList[id.ToString()] = car;
	}

	// Ready, Upgrade and one engine upgrade (counts for the car-upgrade missions).
	static void UpgradeOnce()
	{
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Wait(1f);
		Game.Tap("ReadyWindow/Right/BtnUpgrade");
		Game.Wait(1f);
		Game.Tap("UpgradeWindow/Center/BtnUpgrade0");
	}

	// Ready, map 1 and a race driven to its end, the continue offer declined with the race's score as given (none: as
	// driven); the result's level-ups and titles tapped away until its buttons or the mission-complete popup come up.
	static void Race(int score = -1)
	{
		// ToMenuPastTutorial leaves the package offer open, and it has to go before Ready can be
		// tapped.
		Game.Tap("PackageBuy/BtnClose");
		Play.ToRace(0, false);
		Game.Tap("Loading");
		// Waits at most 70 seconds of game time for the continue offer, the sign the race has
		// ended.
		for (int i = 0; i < 140 && !SceneManager.instance.inGameUI.ContinueEff.gameObject.active; i++) Game.Wait(0.5f);
		// Setting the score before declining gives the result that score, e.g. 1600000 to reach
		// the score titles.
		if (score >= 0) SceneManager.instance.inGameUI.Score = score;
		Game.Tap("ContinueEffect/BtnCancel");
		ResultWindow result = SceneManager.instance.inGameUI.WndResult;
		// Settled means the result's Ready button is enabled with no title popup over it, or the
		// mission-complete popup is up.
		Func<bool> settled = () => result.BtnReady.controlIsEnabled && !Shown(PopupWindow.Instance.MessagePopup_Title) || Shown(Complete);
		// Up to 30 seconds, tapping away any level-up or title popup each round so the result can
		// go on.
		for (int i = 0; i < 60 && !settled(); i++)
		{
			Game.Wait(0.5f);
			if (Shown(PopupWindow.Instance.LevelUp)) Game.Tap("PopupWindow/LevelUp/BtnBuy");
			if (Shown(PopupWindow.Instance.MessagePopup_Title)) Game.Tap("PopupWindow/MessagePopup_Title/BtnOK");
		}
		Assert.True(settled());
	}

	[Fact]
	public void MissionWindowListsTitlesAndMissionsAndItsTabsSwitch()
	{
		// Three titles marked 0 (already paid), mission 601 done and two plays counted toward 201.
		Menu(new[] { 101, 201, 301 }, info =>
		{
			info.bestScore = 1600000f;
			for (int i = 0; i < 3; i++) info.successfulTiltle[i] = 0;
			info.successfulMission.Add(601);
			info.playCount = 2f;
		});
		Assert.Equal(31, Missions.ListTitle.Count);
		Assert.Equal(3, Missions.curTitle.CurrentFrame);
		Assert.Equal(1600000, Missions.CurHighScore.Number);
		TitleListItem[] titles = Missions.ListTitle.GetComponentsInChildren<TitleListItem>();
		foreach (TitleListItem t in titles)
		{
			int id = t.TitleIcon.CurrentFrame;
			Assert.Equal(id < 3, t.Complete.gameObject.active);
			Assert.Equal(id == 2 ? 1f : 0.5f, t.Background.Color.r);
		}
		MissionListItem[] rows = Missions.ListMission.GetComponentsInChildren<MissionListItem>();
		// Four rows: the three current missions and the done 601; row 1 is 201 at 2 of 3 plays,
		// and row 3, the done one, shows frame 5 for chain index 5.
		Assert.Equal(4, rows.Length);
		Assert.Equal("2 / 3", rows[1].targetValue.Text);
		Assert.False(rows[1].BtnReceive.controlIsEnabled);
		Assert.True(rows[3].BtnReceive.controlIsEnabled);
		Assert.Equal(5, rows[3].spriteText.CurrentFrame);
		Assert.True(Missions.IconNew_Mission.gameObject.active);

		Game.Wait(1f);
		Game.Tap("MissionWindow/Left/BtnMission");
		// The shown tab sits at x 0 and the other at -1000.
		Assert.Equal(0f, Missions.ListMission.transform.localPosition.x);
		Assert.Equal(-1000f, Missions.ListTitle.transform.localPosition.x);
		Assert.False(Missions.IconNew_Mission.gameObject.active);
		Game.Tap("MissionWindow/Left/BtnTitle");
		Assert.Equal(0f, Missions.ListTitle.transform.localPosition.x);
	}

	[Fact]
	public void RaceAndUpgradeCountForTheirMissionsAndACompletedOneShowsThePopup()
	{
		// Two plays already counted, so this race completes 201 in row 0; 101 and 501 stay open.
		Menu(new[] { 201, 101, 501 }, info => { info.playCount = 2f; info.money = 50000; });
		Race();
		Assert.True(Shown(Complete));
		Assert.True(Complete.BtnReceive[0].gameObject.active);
		Assert.False(Complete.BtnReceive[1].gameObject.active);
		// The play count is reset once its mission completes.
		Assert.Equal(0f, Info.playCount);
		Assert.InRange(Info.playTime, 44f, 46f);
		Assert.Equal(0f, Info.destroyCount);	// no destroy mission: not counted
		Game.Tap("MissionCompletePopup/BtnClose");
		// Close keeps the completed mission unclaimed.
		Assert.Equal(new[] { 201 }, Info.successfulMission);
		Game.Tap("ResultWindow/ObjResult/BtnReady");
		Game.Wait(2f);

		// Back in the menu, 201 is replaced and three missions are current again.
		Assert.DoesNotContain(Info.currentMission, m => m.ID == 201);
		Assert.Equal(3, Info.currentMission.Count);
		int row = Info.currentMission.FindIndex(m => m.ID == 501);
		UpgradeOnce();
		Assert.True(Shown(Complete));
		// Frame 4 is chain index 4, the upgrade mission 501 in its own row.
		Assert.Equal(4, Complete.Text[row].CurrentFrame);
		Assert.True(Complete.BtnReceive[row].gameObject.active);
	}

	[Fact]
	public void ClaimingPaysGoldAndExpLevelsUpAndOffersTheNextMission()
	{
		// The claim adds 15 exp: 30 + 15 is 45, level 2 takes 40 and 5 stay.
		Menu(new[] { 501, 201, 101 }, info => { info.money = 50000; info.exp = 30f; });
		UpgradeOnce();
		Game.Tap("MissionCompletePopup/BtnReceive0");
		Assert.Equal(50500, Info.money);
		Assert.Equal(2f, Info.level);
		Assert.Equal(5f, Info.exp);
		Assert.True(Shown(PopupWindow.Instance.LevelUp));
		Assert.Equal("1000", PopupWindow.Instance.MessagePopup_Mission.TextGold.Text);
		Assert.False(Complete.BtnReceive[0].controlIsEnabled);
		Game.Tap("PopupWindow/LevelUp/BtnBuy");
		// OK on the level-up popup gives one diamond.
		Assert.Equal(1f, Info.cash);
		Assert.False(Shown(PopupWindow.Instance.LevelUp));
		Game.Tap("MissionCompletePopup/BtnClose");
		Assert.Equal(1000f, Complete.transform.localPosition.x);
		Assert.Empty(Info.successfulMission);
		Assert.Equal(3, Info.currentMission.Count);
		Assert.DoesNotContain(Info.currentMission, m => m.ID == 501);
		Assert.True(Info.myMissionLevel[4] == 502 || Info.currentMission.Exists(m => m.ID == 502));	// the type's next one

		// the popup's Close keeps an unclaimed one for the list, where it is claimed
		Menu(new[] { 501, 201, 101 }, info => info.money = 50000);
		UpgradeOnce();
		Game.Tap("MissionCompletePopup/BtnClose");
		Assert.Equal(new[] { 501 }, Info.successfulMission);
		double gold = Info.money;
		Assert.True(Missions.IconNew_Mission.gameObject.active);
		Game.Tap("UpgradeWindow/Center/BtnBack");
		Game.Wait(1f);
		Game.Tap("ReadyWindow/Right/BtnHome");
		Game.Wait(1f);
		Game.Tap("MissionWindow/Left/BtnMission");
		Assert.Equal(4, Missions.ListMission.Count);
		// The fourth row, after the three current missions, holds the kept 501.
		Game.Tap("MissionListItem(Clone)/BtnReceive#4");
		Assert.Empty(Info.successfulMission);
		Assert.Equal(gold + 1000, Info.money);
		Assert.Equal(3, Missions.ListMission.Count);
		Assert.False(Missions.IconNew_Mission.gameObject.active);
	}

	[Fact]
	public void TitlesReachedByScoreArePaidOnceInTheMenuAndMarkedComplete()
	{
		string dir = Menu(new[] { 601, 701, 1201 }, info =>
		{
			info.bestScore = 1600000f;
			for (int i = 0; i < 3; i++) info.successfulTiltle[i] = 1;	// reached in a race, the result left before their popups
		});
		// The three titles marked 1 are paid on entering the menu (2000 gold, 10 oil, car 10102)
		// and set to 0; the fourth, still -1, is not reached.
		Assert.Equal(2000, Info.money);
		Assert.Equal(10f, Info.oil);
		Assert.True(Info.myCarList.ContainsKey("10102"));
		Assert.Equal(new[] { 0, 0, 0, -1 }, Info.successfulTiltle.GetRange(0, 4));
		Assert.Equal(3f, Info.myTitle);
		Assert.Equal("2000", WindowManager.instance.WndTop.textGold.Text);
		Assert.False(Missions.IconNew_Mission.gameObject.active);	// no mission to claim
		// A reboot on the same folder pays nothing twice.
		Play.ToMenu(dir);
		Assert.Equal(2000, Info.money);
		Assert.Equal(10f, Info.oil);
	}

	[Fact]
	public void ATitleCarAlreadyOwnedIsPaidInGoldOnceFromTheResult()
	{
		// Owning the title's car beforehand: the car count stays two and leaving the result adds
		// no more gold.
		Menu(new[] { 601, 701, 1201 }, info => Own(info, 10102));
		Race(1600000);
		Assert.Equal(1600000f, Info.bestScore);
		Assert.Equal(new[] { 0, 0, 0, -1 }, Info.successfulTiltle.GetRange(0, 4));
		Assert.Equal(2, Info.myCarList.Count);
		double gold = Info.money;
		Game.Tap("ResultWindow/ObjResult/BtnReady");
		Game.Wait(2f);
		Assert.Equal(gold, Info.money);
		Assert.Equal(3f, Info.myTitle);
	}

	[Fact]
	public void DailyRewardPaysTheStreakDayOnce()
	{
		string dir = Menu(new[] { 601, 701, 1201 });
		DailyCheck daily = (DailyCheck)UnityEngine.Object.FindObjectOfType(typeof(DailyCheck));
		Assert.Equal(0f, daily.transform.localPosition.x);
		Assert.Equal("1", daily.DayNum.Text);
		Game.Tap("DailyCheck/btnDGet");
		// The second tap pays nothing; day 1 adds one to each of the two counters and hides the
		// panel.
		Game.Tap("DailyCheck/btnDGet");
		Assert.Equal(1f, Info.expIncCnt);
		Assert.Equal(1f, Info.timeIncCnt);
		Assert.Equal(1000f, daily.transform.localPosition.x);
		Play.ToMenu(dir);
		Assert.False(Active("DailyCheck"));

		// the next day: day 2 pays 3000 gold, also when the menu was opened before without taking it, and on a device
		// whose dates are day first
		Info.beforeDay = DateTime.Today.AddDays(-1).ToString("MM/dd/yyyy HH:mm:ss");
		SaveDataManager.SavePlayerInfo(Info);
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try
		{
			Play.ToMenu(dir);
			Play.ToMenu(dir);
			Assert.Equal("2", GameObject.Find("DailyCheck/DayNum").GetComponent<SpriteText>().Text);
			Game.Tap("DailyCheck/btnDGet");
			Assert.Equal(3000, Info.money);
		}
		finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
	}

	[Fact]
	public void AMissedDayStartsTheStreakAgainFromDayOne()
	{
		Menu(new[] { 601, 701, 1201 }, info =>
		{
			// Three days back with a three-day streak: the streak starts over, paying day 1's
			// booster and clearing day 2's mark.
			info.beforeDay = DateTime.Today.AddDays(-3).ToString("MM/dd/yyyy HH:mm:ss");
			info.cAttend = 3;
			for (int i = 1; i <= 3; i++) info.dailyCheck[i] = true;
		});
		Assert.Equal("1", GameObject.Find("DailyCheck/DayNum").GetComponent<SpriteText>().Text);
		Game.Tap("DailyCheck/btnDGet");
		Assert.Equal(1f, Info.boosterNoDelayCnt);
		Assert.False(Info.dailyCheck[2]);
	}

	[Fact]
	public void OneClaimGivesSeveralLevelUpsEachOKADiamondAndStopsAtTheLastLevel()
	{
		Menu(new[] { 501, 201, 101 }, info => { info.money = 50000; info.exp = 270f; });
		UpgradeOnce();
		Game.Tap("MissionCompletePopup/BtnReceive0");	// 285 exp: 40 + 90 + 150 for levels 2-4, 5 left
		Assert.Equal(4f, Info.level);
		Assert.Equal(5f, Info.exp);
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Shown(PopupWindow.Instance.LevelUp));
			Game.Tap("PopupWindow/LevelUp/BtnBuy");
		}
		Assert.False(Shown(PopupWindow.Instance.LevelUp));
		// Three level-ups, one diamond each.
		Assert.Equal(3f, Info.cash);

		// claimed from the list into the table's last level (10): the claim ends and is not offered again
		Menu(new[] { 201, 101, 301 }, info => { info.level = 9f; info.exp = 810f; info.successfulMission.Add(501); });
		Game.Wait(1f);
		Game.Tap("MissionWindow/Left/BtnMission");
		Game.Tap("MissionListItem(Clone)/BtnReceive#4");
		Assert.Equal(10f, Info.level);
		Assert.Empty(Info.successfulMission);
		Assert.Equal(3, Missions.ListMission.Count);
	}

	[Fact]
	public void ALevelUpInTheMenuAfterLeavingARaceByPauseGivesOneLevel()
	{
		Menu(new[] { 501, 601, 701 }, info => { info.money = 50000; info.exp = 30f; });
		Race();	// its level-up at the result is OK'd
		Assert.Equal(2f, Info.level);
		Game.Tap("ResultWindow/ObjResult/BtnRestart");
		Game.Wait(8f);
		Game.Tap("InGameUI/BtnPause");
		Game.Tap("PausePopup/BtnLobby");
		Game.Tap("PopupWindow/MessagePopup_Large/BtnOK");
		Game.Wait(3f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// With one level gained in the race, 85 + 15 is 100, and level 3 takes 90, leaving 10.
		Info.exp = 85f;	// toward level 3 (90)
		UpgradeOnce();
		Game.Tap("MissionCompletePopup/BtnReceive0");
		Game.Tap("PopupWindow/LevelUp/BtnBuy");
		Assert.Equal(3f, Info.level);
		Assert.Equal(10f, Info.exp);
	}

	[Fact]
	public void WhenTheChainsEndTheLastMissionsStayClaimableAndTheAllClearPaysOnce()
	{
		// Only 502 and 202 are current; ten plays complete 202 at once, while 502 needs one more
		// upgrade.
		string dir = Menu(new[] { 502, 202 }, info =>
		{
			for (int i = 0; i < 12; i++) info.myMissionLevel[i] = 0;	// every chain offered to its end
			info.playCount = 10f;
			info.upgradeCount = 4f;
			info.money = 50000;
		});
		Assert.True(Info.missionEnd);
		Assert.True(Shown(PopupWindow.Instance.MissionAllClear));
		Game.Tap("PopupWindow/MissionAllClear/BtnBuy");
		// The all-clear pays 100 diamonds, and a reboot neither shows it nor pays it again.
		Assert.Equal(100f, Info.cash);
		Assert.True(Shown(Complete));	// 202 done: its row only
		Assert.Equal(new[] { false, true, false }, Array.ConvertAll(Complete.BtnReceive, b => b.gameObject.active));
		Game.Tap("MissionCompletePopup/BtnClose");
		Assert.Equal(new[] { 202 }, Info.successfulMission);
		Assert.Single(Info.currentMission);	// nothing left to offer

		UpgradeOnce();
		Assert.Equal(new[] { true, false, false }, Array.ConvertAll(Complete.BtnReceive, b => b.gameObject.active));
		Game.Tap("MissionCompletePopup/BtnClose");
		Assert.Equal(new[] { 202, 502 }, Info.successfulMission);
		Assert.Empty(Info.currentMission);
		Play.ToMenu(dir);
		Assert.False(Shown(PopupWindow.Instance.MissionAllClear));
		Assert.Equal(100f, Info.cash);
		// The list keeps the two unclaimed missions as its only rows.
		Assert.Equal(2, Missions.ListMission.Count);
	}

	// Two rows held and every other chain ended but one: the open row gets the one left. An ended chain drawn twice
	// would leave it empty (the draws are random: each chain left in turn gives other draws).
	[Fact]
	public void EndedChainsAreNotOfferedAndTheOneLeftIs()
	{
		// Chain index left, from 4 to 11, is the only one not ended, starting at step 1, e.g. 501
		// for index 4; 201 and 401 hold the other rows, and the fixed seed in Play.ToMenu makes
		// each run's draws repeat.
		for (int left = 4; left < 12; left++)
		{
			Menu(new[] { 201, 401 }, info =>
			{
				for (int i = 0; i < 12; i++) { info.myMissionLevel[i] = i == left ? i * 100 + 101 : 0; info.missionType[i] = i + 1; }
			});
			Assert.Equal(new[] { 201, 401, left * 100 + 101 }, Info.currentMission.ConvertAll(m => m.ID));
		}
	}
}
