using System.IO;
using UnityEngine;

// Drives the game the way a player does through the host: a fresh save folder, the Login taps, the menu.
public static class Play
{
	public static string NewDataFolder()
	{
		// A random name under the temp folder gives each test its own save folder, so no profile
		// carries over between tests.
		string dir = Path.Combine(Path.GetTempPath(), "racing_test_" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}

	// Boots on the folder (a new one when null) and taps through the title until MainMenu is loaded.
	public static string ToMenu(string dir = null)
	{
		dir = dir ?? NewDataFolder();
		Game.Boot(dir);
		UnityEngine.Random.seed = 7;	// the same traffic, pickups and rolls on every run
		Game.Wait(10.5f);
		Game.Tap(null);
		Game.Wait(1f);
		Game.Tap(null);
		Game.Wait(1f);
		return dir;
	}

	// A profile past both tutorials, saved, then booted into MainMenu again.
	public static string ToMenuPastTutorial(System.Action<MyInfo> change = null)
	{
		string dir = ToMenu();
		MyInfo info = PlayerData.instance.myInfo;
		for (int i = 0; i < info.tt_InGame.Length; i++) info.tt_InGame[i] = true;
		for (int i = 0; i < info.tt_Robby.Length; i++) info.tt_Robby[i] = true;
		if (change != null) change(info);
		SaveDataManager.SavePlayerInfo(info);
		// Booting again on the same folder makes the game load the profile just saved, not the one
		// still in memory.
		return ToMenu(dir);
	}

	// From the menu: Ready, Start, the map, the item store's Start into InGame; with start, the briefing tapped and the
	// count run out.
	public static void ToRace(int map = 0, bool start = true)
	{
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Wait(1f);
		Game.Tap("ReadyWindow/Right/BtnStart");
		Game.Wait(1f);
		Game.Tap("MapSelectWindow/Center/BtnMap" + map);
		Game.Wait(1f);
		Game.Tap("MapSelectWindow/Center/SimplicityStore/GameStartBtn");
		Game.Wait(5f);
		// Without start the run stops at the briefing, before the tap on Loading that begins the
		// count.
		if (!start) return;
		Game.Tap("Loading");
		Game.Wait(4.5f);
	}
}
