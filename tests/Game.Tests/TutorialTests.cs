using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The two tutorials of a new profile: the lobby one (TTRobby) into the first race, the in-game one (TTGame) and the lobby
// steps after it, played through the scenes as host/ builds them.
public class TutorialTests
{
	static TTGame TT { get { return TTGame.instance; } }
	static Player Car { get { return SceneManager.instance.playerC; } }
	static MyInfo Info { get { return PlayerData.instance.myInfo; } }

	/// <summary>
	/// A null component counts as off, so an arrow that is not built is skipped.
	/// </summary>
	static bool On(Component c) { return c != null && c.gameObject.active; }

	// A new profile through the lobby tutorial's Next, Ready, Start and map 1 into the tutorial race's briefing.
	static void ToTutorialRace()
	{
		Play.ToMenu();
		foreach (string b in new[] { "t_Next_btn", "BtnReady", "BtnStart", "BtnMap0" })
		{
			Assert.True(Game.Tap(b));
			Game.Wait(1f);
		}
		Game.Wait(2f);
		Assert.Equal("InGame", Application.loadedLevelName);
	}

	// Plays as the tutorial shows it until done: taps its Next, steers by its arrows, boosts and fevers at its rings.
	// While wreck holds, it heads for the stage's first object instead (a puddle or a truck in the left lane).
	static void Drive(Func<bool> done, float seconds, Func<bool> wreck = null)
	{
		// The budget is in frames at 30 a second, so 10f allows 300 frames. The loop stops early
		// once done holds, and the assert after it fails if the budget ran out first.
		for (int f = 0; f < seconds * 30f && !done(); f++)
		{
			// Next comes first, since an open dialog would swallow the arrow and ring keys.
			if (On(TT.NextBtn2)) Game.Tap("NextBtn2");
			else if (wreck != null && wreck() && Car.carPos.x > TT.stageObjects[0].position.x + 2f) Game.Key("LeftArrow", 0f);
			else if (wreck != null && wreck()) Game.Frames(1);
			else if (On(TT.leftArrow)) Game.Key("LeftArrow", 0f);
			else if (On(TT.rightArrow)) Game.Key("RightArrow", 0f);
			else if (On(TT.bArrow)) Game.Key("UpArrow", 0f);
			else if (On(TT.fArrow)) Game.Key("Space", 0f);
			else Game.Frames(1);
		}
		Assert.True(done());
	}

	[Fact]
	public void LobbyTutorialLeadsIntoTheFirstRaceFreeOfOil()
	{
		Play.ToMenu();
		TTRobby r = TTRobby.instance;
		float oil = Info.oil;
		Assert.Equal(TTRobby.State.State1, r.state);
		r.back_Under.Color = new Color(1f, 1f, 1f, 0.5f);
		Assert.Equal(0.5f, r.back_Under.Color.a);
		Assert.True(r.caseimg[0].active && On(r.t_Next_btn));
		float readyZ = r.readyBtn.transform.position.z;
		Game.Tap("t_Next_btn");
		Assert.True(Info.tt_Robby[1] && r.arrow.active);
		Assert.Equal(readyZ - 300f, r.readyBtn.transform.position.z);	// brought before the arrow
		Game.Tap("BtnReady");
		Game.Wait(1f);
		Assert.Equal(TTRobby.State.State5, r.state);
		Assert.Equal(readyZ, r.readyBtn.transform.position.z);
		Game.Tap("BtnStart");
		Game.Wait(1f);
		Assert.Equal(TTRobby.State.State8, r.state);
		Assert.Equal(new Vector3(-240f, 55f, 288f), r.btnMap.transform.position);
		Game.Tap("BtnMap0");
		Game.Wait(1.5f);	// the oil sign's move, then the map is chosen
		Assert.True(Info.tt_Robby[2] && Info.tt_Robby[5] && Info.tt_Robby[8] && !r.arrow.active);
		Game.Wait(1.5f);
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.Equal(oil, Info.oil);
		Assert.True(SceneManager.instance.ttmode && TT != null);
	}

	// The race quit before its end: the next start goes back to the map arrow (tt_InGame[0] still false).
	[Fact]
	public void QuittingTheTutorialRaceResumesAtTheMap()
	{
		ToTutorialRace();
		Application.Quit();
		Play.ToMenu(Application.persistentDataPath);
		Assert.Equal(TTRobby.State.State8, TTRobby.instance.state);
		Game.Wait(1f);
		Assert.Equal(Window.Main.MapSelect, WindowManager.instance.curWnd);
		Game.Tap("BtnMap0");
		Game.Wait(3f);
		Assert.Equal("InGame", Application.loadedLevelName);
	}

	[Fact]
	public void InGameTutorialStagesEndWithTheProfileItMakes()
	{
		ToTutorialRace();
		// This is set only to check that the profile the race makes replaces it (0 at the end).
		Info.cash = 5;
		Game.Tap("Loading");
		List<TTGame.State> seen = new List<TTGame.State>();
		// Each poll records the current state once, in the order first seen. Only states present
		// at some poll reach the list checked at the end.
		Func<TTGame.State, Func<bool>> at = s => () => { if (!seen.Contains(TT.state)) seen.Add(TT.state); return TT.state == s; };
		Drive(at(TTGame.State.state1_1), 10f);
		Assert.True(TT.frame.active && TT.objText[0].active);
		// into a puddle: the stage comes again
		float end = TT.stageObjects[TT.stageObjects.Count - 1].position.z;
		// The car passes 60 units beyond the last object while interimCheck holds, that is,
		// without clearing the stage.
		Drive(() => Car.carPos.z > end + 60f, 10f, () => TT.interimCheck);
		Assert.Equal(TTGame.State.state1_1, TT.state);
		// A repeated stage puts its objects more than 150 units ahead of the car.
		Assert.True(TT.stageObjects[0].position.z > Car.carPos.z + 150f);
		Drive(at(TTGame.State.state1_3), 20f);
		// into a truck: the car is wrecked and the stage comes again with new trucks ahead
		Drive(() => Car.state == CarState.destroy, 10f, () => true);
		Drive(() => Car.state == CarState.run, 5f);
		Assert.Equal(TTGame.State.state1_3, TT.state);
		Assert.Equal(3, TT.stageObjects.Count);
		Assert.True(TT.stageObjects[0].position.z > Car.carPos.z + 150f);
		Drive(at(TTGame.State.state2), 40f);
		Drive(() => TT.chargeCount > 0, 20f);
		Assert.Equal(TT.chargeCount, TT.count1.Number);
		Assert.Equal(10, TT.count2.Number);
		Drive(at(TTGame.State.state3), 40f);
		Drive(() => Car.destroyCount > 0, 20f);
		Assert.Equal(40, TT.count2.Number);
		Drive(at(TTGame.State.stateEnd), 150f);
		Drive(() => TT.objText[8].active, 5f);
		Assert.Equal(new[] { TTGame.State.None, TTGame.State.state1_1, TTGame.State.state1_2, TTGame.State.state1_3, TTGame.State.state1_4,
			TTGame.State.state2, TTGame.State.state3, TTGame.State.state4, TTGame.State.state5, TTGame.State.stateEnd }, seen.ToArray());
		Game.Tap("NextBtn2");
		Game.Wait(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Info.tt_InGame[0] && !Info.tt_Robby[0] && !Info.tt_Robby[10]);
		for (int i = 1; i <= 8; i++) Assert.True(Info.tt_Robby[i]);
		Assert.Equal(4000.0, Info.money);
		Assert.Equal(0f, Info.cash);	// a new profile: what the run held is gone
		Assert.Equal(TTRobby.State.State10, TTRobby.instance.state);
	}

	[Fact]
	public void LobbyTutorialAfterTheRaceEndsWithThePackageOffer()
	{
		// the profile TTGame.OnClickNext saves
		string dir = Play.ToMenu();
		Info.tt_InGame[0] = true;
		for (int i = 1; i <= 8; i++) Info.tt_Robby[i] = true;
		Info.money = 4000;
		SaveDataManager.SavePlayerInfo(Info);
		Play.ToMenu(dir);
		TTRobby r = TTRobby.instance;
		Assert.Equal(Window.Main.Ready, WindowManager.instance.curWnd);
		// steps and panels pair by index: state 10 shows caseimg[6], state 16 shows caseimg[12].
		int[] steps = { 10, 13, 14, 15, 16 }, panels = { 6, 9, 10, 11, 12 };
		for (int i = 0; i < steps.Length; i++)
		{
			Assert.Equal((TTRobby.State)steps[i], r.state);
			Assert.True(r.caseimg[panels[i]].active && r.t_frame2.gameObject.active);
			// Cash is still 0 when the tap that leaves state 16 comes. Only that step's panel
			// shows 10.
			Assert.Equal(steps[i] == 16 ? 10f : 0f, Info.cash);
			Assert.True(Game.Tap("t_Next_btn"));
			Game.Wait(0.5f);
		}
		Assert.Equal("10", WindowManager.instance.WndTop.textDia.Text);
		MissionWindow mission = (MissionWindow)WindowManager.instance.GetWindow(Window.Main.Mission);
		Assert.True(mission.popupPackage.gameObject.active);
		Assert.True(Array.TrueForAll(Info.tt_Robby, b => b) && !On(r.t_Next_btn));
		// the menu as for any player, and the next start without the tutorial
		Game.Tap("PackageBuy/BtnClose");
		Game.Tap("BtnReady");
		Game.Wait(1f);
		Assert.Equal(Window.Main.Ready, WindowManager.instance.curWnd);
		Play.ToMenu(dir);
		// With every tt_Robby flag set, the lobby builds no TTRobby.
		Assert.Null(TTRobby.instance);
		Assert.Equal(10f, Info.cash);
		Game.Tap("PackageBuy/BtnClose");
		Game.Tap("BtnReady");
		Game.Wait(1f);
		Game.Tap("BtnStart");
		Game.Wait(1f);
		Game.Tap("BtnMap0");
		Assert.True(((MapSelectWindow)WindowManager.instance.GetWindow(Window.Main.MapSelect)).SimplicityStore.active);
	}
}
