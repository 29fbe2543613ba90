using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start (host/) and the title: splash, tap to start with a new or saved profile, Escape, the Login re-entry.
public class LoginTests : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	public LoginTests() { Console.SetOut(output); }
	public void Dispose() { Console.SetOut(console); }

	static Login Title() { return UnityEngine.Object.FindObjectOfType(typeof(Login)) as Login; }
	static bool On(Component c) { return c.gameObject.active; }
	static bool Playing(string clip) { GameObject go = GameObject.Find(clip); return go != null && go.GetComponent<AudioSource>().isPlaying; }

	// The three scenes as the host builds them, driven by a player from the title into a race, run without error.
	// A new player goes into the tutorial race; past the tutorials the map's store comes first.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlayerRunsFromTitleIntoARaceWithoutError(bool pastTutorial)
	{
		if (pastTutorial) Play.ToMenuPastTutorial();
		else Play.ToMenu();
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Tap("BtnStart");
		Game.Tap("BtnMap0");
		Game.Wait(3);
		if (pastTutorial) Assert.True(Game.Tap("GameStartBtn"));
		Game.Wait(3);
		Assert.Equal("InGame", Application.loadedLevelName);
		Game.Tap("Loading");
		Game.Wait(5);
		string log = output.ToString();
		Assert.Contains("[scene] Login", log);
		Assert.Contains("[scene] MainMenu", log);
		Assert.Contains("[scene] InGame", log);
		Assert.DoesNotContain("Exception", log);
		Assert.True(SceneManager.instance.gameStart);
	}

	// The README's start command: the title with the blinking "touch"; at the end of input the game quits as it does.
	[Fact]
	public void HostStartShowsTheTitleAndQuitsAtEndOfInput()
	{
		Environment.SetEnvironmentVariable("RACING_DATA_DIR", Play.NewDataFolder());
		Console.SetIn(new StringReader("wait 10.5\nshow\nwait 0.3\nshow touchObject\n"));
		try { typeof(Game).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); }
		finally { Environment.SetEnvironmentVariable("RACING_DATA_DIR", null); }
		string[] shown = output.ToString().Split("> ");
		Assert.Contains("logo  sprite", shown[2]);
		Assert.Contains("splash  playing", shown[2]);
		string touch1 = Array.Find(shown[2].Split('\n'), l => l.Contains("touch  sprite"));
		string touch2 = Array.Find(shown[4].Split('\n'), l => l.Contains("touch  sprite"));
		Assert.NotNull(touch1);
		Assert.NotEqual(touch1, touch2);	// it blinks
		Assert.True(Engine.QuitRequested);
		Assert.Contains("OnStatistics play_time", shown[4]);	// SceneManager.OnApplicationQuit ran
	}

	// A command the host cannot carry out says why and the game goes on.
	[Fact]
	public void HostCommandsItCannotCarryOutSayWhyAndTheGameGoesOn()
	{
		Game.Boot(Play.NewDataFolder());
		Assert.True(Game.Run("tap NoSuchThing"));
		Assert.True(Game.Run("key NoSuchKey"));
		Assert.True(Game.Run("wait soon"));
		Assert.True(Game.Run("slide BtnNone 1"));
		Assert.True(Game.Run("fly"));
		string log = output.ToString();
		Assert.Contains("tap: no active object 'NoSuchThing'", log);
		Assert.Contains("key: no key 'NoSuchKey'", log);
		Assert.Contains("not a number: 'soon'", log);
		Assert.Contains("slide: no active object 'BtnNone'", log);
		Assert.Contains("unknown command 'fly'", log);
		float t = Time.time;
		Assert.True(Game.Run("wait 1"));
		Assert.InRange(Time.time - t, 0.99f, 1.01f);
		Assert.False(Game.Run("quit"));
	}

	// First entry: baidu, dragonfly, caution with camera fades; then the logo, BGM "splash" and the blinking touch.
	// A tap before the title does nothing; Escape quits.
	[Fact]
	public void SplashThenTitleWithBlinkingTouch()
	{
		Game.Boot(Play.NewDataFolder());
		Game.Wait(0.2f);
		Assert.True(iTween.cameraFadeAlpha > 0f);
		Game.Wait(0.8f);
		Login login = Title();
		Assert.True(On(login.baidu) && !On(login.dragonfly) && !On(login.caution) && !On(login.leaveLogo));
		Assert.Equal(Color.white, login.loginCam.backgroundColor);
		Game.Tap(null);
		Assert.False(DataManager.instance.loadingStart);
		Game.Wait(2f);
		Assert.True(!On(login.baidu) && On(login.dragonfly));
		Game.Wait(2f);
		Assert.True(!On(login.dragonfly) && On(login.caution));
		Assert.Equal(Color.black, login.loginCam.backgroundColor);
		Game.Wait(1.5f);
		Assert.True(!On(login.caution) && On(login.logo) && !login.touchObject.active);
		Assert.True(Playing("BGM/splash"));
		Game.Wait(2.5f);
		Assert.True(login.touchObject.active);
		float a = login.touch.Color.a;
		Game.Wait(0.3f);
		Assert.NotEqual(a, login.touch.Color.a);
		Assert.Equal("Login", Application.loadedLevelName);
		Game.Key("Escape", 0f);
		Assert.True(Engine.QuitRequested);
	}

	// Tap to start on an empty folder: the first tap loads every table, the next makes, saves (encrypted) and opens
	// the new profile in MainMenu.
	[Fact]
	public void TapToStartOnAnEmptyFolderMakesAndSavesANewProfile()
	{
		string dir = Play.NewDataFolder();
		string file = Path.Combine(dir, "racing_data");
		Game.Boot(dir);
		Game.Wait(10.5f);
		Game.Tap(null);
		Assert.True(DataManager.instance.loadingStart);
		Game.Wait(1f);
		Assert.True(DataManager.instance.dataLoad);
		Assert.Equal("Login", Application.loadedLevelName);
		Assert.False(File.Exists(file));
		Game.Tap(null);
		Game.Wait(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		MyInfo info = PlayerData.instance.myInfo;
		Assert.Equal(new[] { "10101" }, info.myCarList.Keys);
		Assert.Equal(10101, info.currentCar.carID);
		Assert.Equal(12, info.missionType.Count);
		for (int i = 0; i < 12; i++) Assert.True(info.myMissionLevel[i] == 0 || info.myMissionLevel[i] / 100 == i + 1);
		Assert.Equal(3, info.currentMission.Count);	// the menu took its three from the 12 types
		Assert.Equal(31, info.successfulTiltle.FindAll(t => t == -1).Count);
		string saved = File.ReadAllText(file, System.Text.Encoding.Unicode);
		Assert.DoesNotContain("myCarList", saved);
		Assert.Contains("\"myCarList\":{\"10101\"", JsonEncript.Decrypt(saved));
		Assert.DoesNotContain("Exception", output.ToString());
	}

	// The Login tap loads every table through DataManager: each lookup finds its row, an id no table holds gives null.
	[Fact]
	public void LoginTapLoadsEveryTable()
	{
		Play.ToMenu();
		DataManager dm = DataManager.instance;
		Assert.Equal(16, dm.LT_Car.Count);
		Assert.Equal(10101, dm.LT_Car[0].ID);
		Assert.NotNull(dm.GetEngine(12030));
		Assert.NotNull(dm.GetBoosterCnt(22030));
		Assert.NotNull(dm.GetBoosterTime(32030));
		Assert.NotNull(dm.GetCarAbility(dm.GetCar(10203).Ability_1));
		Assert.NotNull(dm.GetGameItem(211));
		Assert.NotNull(dm.GetMission_Title(30));
		Assert.NotNull(dm.GetMission_Main(1201));
		Assert.NotNull(dm.GetMission_Bonus(4));
		Assert.NotNull(dm.GetLvExp(2));
		Assert.NotNull(dm.GetBattleNpc(99, 1));
		Assert.NotNull(dm.GetBattleNpcAI(1));
		Assert.NotNull(dm.GetBoss(5));
		Assert.NotNull(dm.GetDifficulty(1));
		Assert.NotEmpty(dm.DT_Pattern);
		Assert.NotEmpty(dm.DT_PatternTree);
		Assert.Null(dm.GetCar(99999));
		Assert.Null(dm.GetMission_Title(31));
		Assert.Null(dm.GetBoss(6));
		Assert.Null(dm.GetGameItem(1));
	}

	// A change made in the menu is saved and comes back when the game starts again on the same folder.
	[Fact]
	public void SavedProfileComesBackWithTheChange()
	{
		string dir = Play.ToMenuPastTutorial(i => i.money = 100000);
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Tap("ReadyWindow/Right/BtnNext");
		Game.Tap("ReadyWindow/Right/BtnBuy");
		Game.Wait(1f);
		double money = PlayerData.instance.myInfo.money;
		Assert.True(money < 100000);
		Play.ToMenu(dir);
		MyInfo info = PlayerData.instance.myInfo;
		Assert.Equal(money, info.money);
		Assert.Equal(2, info.myCarList.Count);
		Assert.True(info.isBuyCar && info.tt_Robby[0] && info.tt_InGame[0]);
		Assert.Equal(31, info.successfulTiltle.Count);
	}

	// Login entered again in the same run (after a member leave): the leaveLogo screen instead of the splash, one
	// set of managers, and a single tap (the tables are in) starts a new profile.
	[Fact]
	public void LoginEnteredAgainShowsLeaveLogo()
	{
		string dir = Play.ToMenu();
		SaveDataManager.DeletePlayerInfo();
		Application.LoadLevel("Login");
		Game.Wait(1f);
		Login login = Title();
		Assert.True(On(login.leaveLogo) && !On(login.baidu) && !On(login.dragonfly) && !On(login.caution));
		Game.Wait(4f);
		Assert.True(!On(login.leaveLogo) && login.touchObject.active && Playing("BGM/splash"));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(SceneManager)));
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(DataManager)));
		Game.Tap(null);
		Game.Wait(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(File.Exists(Path.Combine(dir, "racing_data")));
	}
}
