/*
 * Tests the InGame race by loading it through ToRace, which goes past the tutorial to the briefing
 * and can also start the race. They then check state on the shared SceneManager, player car and
 * HUD singletons. Until polls a condition against game time, Npcs scans the scene for traffic, and
 * InFront takes one NPC and places it ahead of the car to force a bump. Each test relies on
 * Game.Wait advancing the game clock, so the seconds given are game time that the assertions are
 * tied to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The race in the InGame scene: briefing and count, driving, traffic, crashes, the HUD, time out; the rules
// of gears, speed caps, lanes, bumps against destroyers and the score.
public class RaceTests
{
	static SceneManager SM { get { return SceneManager.instance; } }
	static InGameUI Hud { get { return SceneManager.instance.inGameUI; } }
	static Player Car { get { return SceneManager.instance.playerC; } }

	// A profile past the tutorials that holds maps 2 and 3 (mapBuy 89), through Ready and the map's item store to the
	// briefing; with start, the briefing is tapped and the count run out.
	// (Tests that drive long make the car unbeatable: a destroyer met by chance would end the race early.)
	static void ToRace(int map = 0, bool start = true, Action<MyInfo> change = null)
	{
		// change runs after mapBuy is set, so a caller can override it.
		Play.ToMenuPastTutorial(info => { info.mapBuy = 89; if (change != null) change(info); });
		Play.ToRace(map, start);
		Assert.Equal("InGame", Application.loadedLevelName);
		// When start is false, the check passes whatever gameStart holds, so only the scene load
		// is asserted.
		Assert.True(SM.gameStart || !start);
	}

	/// <summary>
	/// Polls every 0.1 s and checks done once more at the end, so a condition first met on the last
	/// wait still counts; on timeout it returns false rather than throwing, and callers assert on
	/// it.
	/// </summary>
	static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.1f) Game.Wait(0.1f);
		return done();
	}

	/// <summary>
	/// Builds a new list on each call, so cars spawned or removed since the last call are
	/// reflected.
	/// </summary>
	static List<Npc> Npcs() { return new List<Npc>(Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(Npc)), o => (Npc)o)); }

	// A running NPC put just ahead of the player in its lane, slower, so that the two boxes meet.
	static Npc InFront(bool destroyer)
	{
		// Only an NPC with destroyCheck false and liftUp 0 is picked; waits up to 10 s for one to
		// exist.
		Assert.True(Until(() => Npcs().Exists(n => !n.destroyCheck && n.liftUp == 0), 10f));
		Npc npc = Npcs().Find(n => !n.destroyCheck && n.liftUp == 0);
		npc.destroyer = destroyer;
		// Both lane fields are set and moveLine cleared so the NPC neither steers nor drifts out
		// of the player's lane.
		npc.currentLine = npc.wantedLine = Car.currentLine;
		npc.moveLine = false;
		// 3 units ahead and 0.1 up, with its velocity zeroed, so the faster player closes the gap
		// at once.
		npc.transform.position = Car.transform.position + new Vector3(0f, 0.1f, 3f);
		npc.rigidbody.velocity = Vector3.zero;
		return npc;
	}

	[Fact]
	public void BriefingShowsMissionsAndTipThenATapCountsDownAndTheCarRuns()
	{
		ToRace(0, false);
		Loading loading = (Loading)UnityEngine.Object.FindObjectOfType(typeof(Loading));
		MyInfo info = PlayerData.instance.myInfo;
		Assert.Equal(info.tipValue, loading.spriteTip.CurrentFrame);
		Assert.Equal(info.currentMission[0].ID / 100 - 1, loading.spriteMission[0].CurrentFrame);
		Assert.Equal("0 / " + SM.currentBonusMission.AccureCnt, loading.targetBonusValue.Text);
		Assert.False(SM.gameStart);
		Game.Tap("Loading");
		Assert.False(loading.collider.enabled);
		Assert.Equal(CarState.standby, Car.state);
		Game.Wait(2f);
		Assert.False(SM.gameStart);
		Assert.Equal(0f, Car.rigidbody.velocity.z);
		Game.Wait(1.5f);
		Assert.True(SM.gameStart);
		Assert.Equal(CarState.run, Car.state);
		Game.Wait(1f);
		Assert.True(Car.rigidbody.velocity.z > 5f);
	}

	[Fact]
	public void CarGearsUpToTheEngineTopSpeedAndHoldsItOnTheLoopingRoad()
	{
		ToRace();
		Car.unbeatable = true;
		// step is the speed one physics step of baseAccel adds, in km/h (×3.6); with baseAccel 10
		// and a 0.02 s step it is 0.72, the slack allowed over the cap.
		float top = 0f, prev = 0f, step = Car.baseAccel * Time.fixedDeltaTime * 3.6f;
		// 120 samples at 0.1 s give 12 s of driving.
		for (int i = 0; i < 120; i++)
		{
			Game.Wait(0.1f);
			Assert.True(Car.rigidbody.velocity.z >= 0f);
			Assert.True(Car.currentSpeed <= Car.currentMaxSpeed + step || Car.currentSpeed < prev);	// over the cap it slows
			// Top speed is recorded only in the last gear.
			if (Car.currentGear == Car.numberOfGear) top = Mathf.Max(top, Car.currentSpeed);
			prev = Car.currentSpeed;
		}
		Assert.Equal(5, Car.numberOfGear);
		Assert.True(top > Car.maxSpeed - 8f);
		Assert.True(Car.transform.position.z > 500f);
		Camera cam = Camera.main;
		// The camera must trail the car by at most 30 units.
		Assert.InRange(cam.transform.position.z, Car.transform.position.z - 30f, Car.transform.position.z);
		Assert.True(Until(() => Car.transform.position.z > 1000f, 20f));
		// Once past z 1000, every road piece named Map must have been moved on beyond z 700.
		foreach (Transform map in MapManager.instance.transform)
			if (map.name.StartsWith("Map")) Assert.True(map.position.z > 700f);
	}

	[Fact]
	public void ArrowsAndButtonsChangeOneLaneAtATimeWithinTheFive()
	{
		ToRace();
		Game.Key("LeftArrow", 0f);
		Game.Wait(1f);
		// Lanes are 5 units apart: the middle lane is x 0 and lanes 0 to 4 span x −10 to 10.
		Assert.Equal(-5f, Car.transform.position.x);
		Game.Tap("MoveController/BtnRight");
		Game.Wait(1f);
		Assert.Equal(0f, Car.transform.position.x);
		Game.Key("RightArrow", 4f);
		// Holding the key for 4 s still stops at lane 4, one lane per press.
		Assert.Equal(4, Car.currentLine);
		Assert.Equal(10f, Car.transform.position.x);
		Game.Key("LeftArrow", 6f);
		Assert.Equal(0, Car.currentLine);
		Assert.Equal(-10f, Car.transform.position.x);
	}

	[Fact]
	public void TrafficComesAheadAndBehindLineCarsEverySevenSecondsAndFarCarsLeave()
	{
		ToRace();
		Car.unbeatable = true;
		Assert.True(Until(() => Npcs().Exists(n => n.carPos.z > Car.carPos.z + 150f), 8f));
		// Waits until play time is just past 7.2 s, the first seven-second wave of line cars; Max
		// avoids a negative wait.
		Game.Wait(Mathf.Max(0f, 7.2f - SM.playTime));
		List<Npc> line = Npcs().FindAll(n => n.name.StartsWith("Line_") && n.transform.position.z > Car.transform.position.z + 150f);
		Assert.InRange(line.Count, 3, 5);
		Game.Wait(20f);
		// Cars not yet flagged destroyCheck must stay within 60 behind and 360 ahead of the
		// player.
		foreach (Npc n in Npcs().FindAll(n => !n.destroyCheck))
			Assert.InRange(n.carPos.z, Car.carPos.z - 60f, Car.carPos.z + 360f);
	}

	[Fact]
	public void BumpBreaksTheComboADestroyerCostsAHeartThenEndsTheRace()
	{
		ToRace();
		// A combo of 5 makes the reset to 0 visible.
		Car.currentCombo = 5;
		Npc npc = InFront(false);
		Game.Wait(0.3f);
		Assert.Equal(0f, Car.currentCombo);
		// UnityEngine.Object converts to false once destroyed, so this asserts that a plain NPC
		// survives the bump.
		Assert.True(npc);
		Assert.Equal(CarState.run, Car.state);
		Game.Wait(2f);
		// One heart left: the first destroyer takes it to 0, and the second destroys the car.
		Car.currentLife = 1;
		InFront(true);
		Game.Wait(0.3f);
		Assert.Equal(0, Car.currentLife);
		Assert.Equal(CarState.run, Car.state);
		Game.Wait(2f);
		InFront(true);
		Game.Wait(0.3f);
		Assert.Equal(CarState.destroy, Car.state);
		Assert.False(Car.gameObject.active);
		Assert.True(Until(() => Hud.ContinueEff.gameObject.active, 5f));
	}

	// A dodger (aiType 3) sees the player coming up close behind in its lane and leaves the lane.
	[Fact]
	public void DodgerSeesThePlayerCloseBehindAndLeavesItsLane()
	{
		ToRace();
		Npc npc = InFront(false);
		npc.aiType = 3;
		npc.aiCheck = true;	// its AI runs from 1.1 s after it came
		// Moved 20 ahead of the car after InFront placed it 3 ahead; it must start changing lane
		// within 0.5 s.
		npc.transform.position = Car.transform.position + new Vector3(0f, 0.1f, 20f);
		Assert.True(Until(() => npc.moveLine, 0.5f));
	}

	[Fact]
	public void HudShowsClockSpeedScoreGoldAndNextTitle()
	{
		ToRace();
		Car.unbeatable = true;
		Game.Wait(5f);
		// The clock reads "00'" plus whole seconds as two digits, e.g. lapTime 40.3 gives "00'40";
		// only the first five characters are compared.
		Assert.Equal("00'" + ((int)SM.lapTime).ToString("00"), Hud.TimeNumber.Text.Substring(0, 5));
		Assert.Equal(Color.white, Hud.TimeNumber.Color);
		Assert.Equal(((int)Car.currentSpeed).ToString(), Hud.SpeedNumber.Number.ToString());
		Assert.True(Hud.Score > 0);
		Assert.Equal(Hud.Gold.ToString(), Hud.GoldNumber.Text);
		Assert.Equal(1, Hud.NextTitle.CurrentFrame);
		Assert.Equal(DataManager.instance.GetMission_Title(0).NeedScore.ToString("#,#"), Hud.NextTitleScore.Text);
		// Below 9.5 s the clock turns red and the time_out sound plays.
		Assert.True(Until(() => SM.lapTime < 9.5f, 40f));
		Assert.Equal(Color.red, Hud.TimeNumber.Color);
		Assert.True(SoundManager.instance.GetSFXSource("time_out").isPlaying);
	}

	[Fact]
	public void AtTimeOutTheCarStopsAndTheRaceEnds()
	{
		ToRace();
		Car.unbeatable = true;
		Assert.True(Until(() => SM.gameEnd, 50f));
		Assert.Equal("00'00.00", Hud.TimeNumber.Text);
		Game.Wait(2f);
		Assert.Equal(CarState.stop, Car.state);
		Assert.Equal(0f, Car.rigidbody.velocity.z);
		Assert.False(SM.gameStart);
		Assert.True(Hud.ContinueEff.gameObject.active);
	}

	[Fact]
	public void MapTwoRunsWithItsRoadAndCarsAndScoreDestroysHalfAsMuchAgain()
	{
		ToRace(1, true, info => info.level = 11);
		Assert.Equal(1, SM.selectMapIndex);
		foreach (Transform t in MapManager.instance.transform)
			if (t.name.StartsWith("Map")) Assert.StartsWith("Map2_", t.name);
		Assert.True(Until(() => Npcs().Count > 3, 10f));
		Assert.True(Npcs().TrueForAll(n => n.name.Contains("Japan")));
		SM.npcDestroyCount[1] = 2; SM.npcDestroyCount[2] = 1; SM.npcDestroyCount[3] = 1;
		SM.bossScore = 0f;
		// The car is stopped so that carPos.z, read after the wait, is the same one the HUD score
		// used.
		Car.state = CarState.stop;
		Game.Wait(0.3f);
		// Type 1 counts 1000 each, type 2 5000, and type 3 10000 times carDestroyScore, all ×1.5;
		// with carDestroyScore 1 that is (2000+5000+10000)×1.5 = 25500.
		float destroy = (2 * 1000 + 5000 + 10000 * Car.ability.carDestroyScore) * 1.5f;
		// Distance past z 100 scores 100 per unit, plus combo, bonus mission reward and destroys;
		// the HUD adds 10% and then multiplies by scoreAdd.
		float calc = (Car.carPos.z - 100f) * 100f + SM.comboScore + SM.GetBonusMissionReward() + destroy;
		Assert.Equal((int)((calc + calc * 0.1f) * Car.ability.scoreAdd), Hud.Score);
	}
}
