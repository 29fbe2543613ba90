using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The start (host/) and the title: splash, tap to start with a new or saved profile, Escape.
public class LoginTests : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Each test captures what the game writes; Dispose puts the real writer back for the next
	/// test.
	/// </summary>
	public LoginTests() { Console.SetOut(output); }
	public void Dispose() { Console.SetOut(console); }

	static Login Title() { return UnityEngine.Object.FindObjectOfType(typeof(Login)) as Login; }
	static bool On(Component c) { return c.gameObject.active; }
	static bool Playing(string clip) { GameObject go = GameObject.Find(clip); return go != null && go.GetComponent<AudioSource>().isPlaying; }

	// The three scenes as the host builds them, driven by a player from the title into a race, run without error.
	[Fact]
	public void PlayerRunsFromTitleIntoARaceWithoutError()
	{
		Play.ToMenuPastTutorial();
		Play.ToRace();
		string log = output.ToString();
		Assert.Contains("[scene] Login", log);
		Assert.Contains("[scene] MainMenu", log);
		Assert.Contains("[scene] InGame", log);
		// Any exception the game logged fails the run.
		Assert.DoesNotContain("Exception", log);
		Assert.True(SceneManager.instance.gameStart);
	}

	// The README's start command: the title with the blinking "touch"; at the end of input the game quits as it does.
	[Fact]
	public void HostStartShowsTheTitleAndQuitsAtEndOfInput()
	{
		// Cleared in the finally so later tests do not start on this folder.
		Environment.SetEnvironmentVariable("RACING_DATA_DIR", Play.NewDataFolder());
		Console.SetIn(new StringReader("wait 10.5\nshow\nwait 0.3\nshow touchObject\n"));
		// Main is static and not public, so it is reached by reflection.
		try { typeof(Game).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null); }
		finally { Environment.SetEnvironmentVariable("RACING_DATA_DIR", null); }
		// Segments 2 and 4 hold the output of the two show commands.
		string[] shown = output.ToString().Split("> ");
		Assert.Contains("logo  sprite", shown[2]);
		Assert.Contains("splash  playing", shown[2]);
		string touch1 = Array.Find(shown[2].Split('\n'), l => l.Contains("touch  sprite"));
		string touch2 = Array.Find(shown[4].Split('\n'), l => l.Contains("touch  sprite"));
		Assert.NotNull(touch1);
		// The touch sprite's line differs 0.3 seconds later, so its state changes over time.
		Assert.NotEqual(touch1, touch2);	// it blinks
		Assert.True(Engine.QuitRequested);
		Assert.Contains("OnStatistics play_time", shown[4]);	// SceneManager.OnApplicationQuit ran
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
		// A tap during the splash does not start loading the tables.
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
		// The splash steps take 9 seconds until the touch shows (0.2 + 0.8 + 2 + 2 + 1.5 + 2.5);
		// 10.5 leaves a margin.
		Game.Wait(10.5f);
		Game.Tap(null);
		Assert.True(DataManager.instance.loadingStart);
		Game.Wait(1f);
		Assert.True(DataManager.instance.dataLoad);
		Assert.Equal("Login", Application.loadedLevelName);
		// Nothing is written until the second tap makes the profile.
		Assert.False(File.Exists(file));
		Game.Tap(null);
		Game.Wait(1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		MyInfo info = PlayerData.instance.myInfo;
		Assert.Equal(new[] { "10101" }, info.myCarList.Keys);
		Assert.Equal(10101, info.currentCar.carID);
		Assert.Equal(12, info.missionType.Count);
		// Each slot is 0 or a mission of its own hundreds: slot 4 holds a 5xx.
		for (int i = 0; i < 12; i++) Assert.True(info.myMissionLevel[i] == 0 || info.myMissionLevel[i] / 100 == i + 1);
		Assert.Equal(3, info.currentMission.Count);	// the menu took its three from the 12 types
		// All 31 titles start at -1, not reached.
		Assert.Equal(31, info.successfulTiltle.FindAll(t => t == -1).Count);
		string saved = File.ReadAllText(file, System.Text.Encoding.Unicode);
		// The file is read as UTF-16; the key absent in the raw text and present after decrypting
		// shows it is stored encrypted.
		Assert.DoesNotContain("myCarList", saved);
		Assert.Contains("\"myCarList\":{\"10101\"", JsonEncript.Decrypt(saved));
		Assert.DoesNotContain("Exception", output.ToString());
	}

	// A change made in the menu is saved and comes back when the game starts again on the same folder.
	[Fact]
	public void SavedProfileComesBackWithTheChange()
	{
		string dir = Play.ToMenuPastTutorial(i => i.money = 100000);
		Game.Tap("MissionWindow/Left/BtnReady");
		Game.Wait(1f);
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

	// The sound manager stays one: kept when a script reads it before its Awake runs, and a second one made by a scene
	// that holds its own goes even when nothing has read the first.
	[Fact]
	public void SoundManagerStaysOneWhenReadBeforeItsAwakeOrMadeTwice()
	{
		Engine.Reset();
		Engine.BeginBuild();
		SoundManager first = new GameObject("SoundManager").AddComponent<SoundManager>();
		Assert.Same(first, SoundManager.instance);
		Engine.EndBuild();
		// Unity's bool test: the first object still exists once the build ends.
		Assert.True(first);
		Engine.Reset();
		first = new GameObject("SoundManager").AddComponent<SoundManager>();
		// A second one made while the first stands is removed, leaving one.
		new GameObject("SoundManager").AddComponent<SoundManager>();
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(SoundManager)));
		Assert.Same(first, SoundManager.instance);
	}
}
