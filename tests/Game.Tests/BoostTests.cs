using System;
using UnityEngine;
using Xunit;

// The race's booster, fever, pickups, bosses, bought items and bonus mission, played through the InGame scene.
public class BoostTests
{
	static SceneManager SM { get { return SceneManager.instance; } }
	static InGameUI Hud { get { return SceneManager.instance.inGameUI; } }
	static Player Car { get { return SceneManager.instance.playerC; } }

	// A profile past the tutorials (changed by the setup), through Ready, map 1 and the item store into a started race.
	static void ToRace(Action<MyInfo> change = null)
	{
		Play.ToMenuPastTutorial(change);
		Play.ToRace();
		Assert.True(SM.gameStart);
	}

	/// <summary>
	/// Polls every quarter second of game time, so it can run up to 0.25 s past the limit. The last
	/// assert fails the test if done never holds.
	/// </summary>
	static void Until(Func<bool> done, float seconds)
	{
		for (float t = 0f; t < seconds && !done(); t += 0.25f) Game.Wait(0.25f);
		Assert.True(done());
	}

	// One of EventManager's pooled items (active or not), put on the road at the given offset from the player.
	static GameObject Place(string name, float x, float z)
	{
		// Takes the first match under EventManager. If there is none, the next line throws. Only z
		// is measured from the car; x is the world x.
		GameObject item = Engine.AllObjects.Find(g => g.name.StartsWith(name) && g.transform.parent == EventManager.instance.transform);
		item.SetActiveRecursively(true);
		item.transform.position = new Vector3(x, 0f, Car.transform.position.z + z);
		return item;
	}

	// Keeps to the lane of the target and, once it is close ahead, presses the key (boost or fever), until done.
	static void Chase(Func<Transform> target, string key, Func<bool> done, float seconds)
	{
		// Each round is 0.2 s of game time: a lane key held 0.1 s or a 0.1 s wait, then another
		// 0.1 s wait.
		for (float t = 0f; t < seconds && !done(); t += 0.2f)
		{
			Transform aim = target();
			Vector3 d = aim == null ? Vector3.zero : aim.position - Car.transform.position;
			// Pressed only in run state with the target 0 to 60 ahead, so a boost or fever is not
			// spent again while one runs. A null target gives d = 0, and the round just waits.
			if (key != null && Car.state == CarState.run && d.z > 0f && d.z < 60f) Game.Key(key, 0f);
			if (Math.Abs(d.x) > 2.5f) Game.Key(d.x < 0f ? "LeftArrow" : "RightArrow", 0.1f);
			else Game.Wait(0.1f);
			Game.Wait(0.1f);
		}
		Assert.True(done(), "chase: " + Car.state + " at " + Car.transform.position);
	}

	static Transform NearestAhead<T>(Func<T, bool> wanted) where T : Component
	{
		Transform best = null;
		foreach (T c in UnityEngine.Object.FindObjectsOfType(typeof(T)))
		{
			float dz = c.transform.position.z - Car.transform.position.z;
			// Targets 5 or less ahead are ignored, so the one the car is already on is not chosen
			// again.
			if (dz > 5f && wanted(c) && (best == null || dz < best.position.z - Car.transform.position.z)) best = c.transform;
		}
		return best;
	}

	static Transform NearestNpcAhead() { return NearestAhead<Npc>(npc => !npc.destroyer); }

	[Fact]
	public void BoostButtonAndUpKeyUseABoostThatDestroysTheCarsItTouches()
	{
		ToRace();
		int count = Hud.BoostCount;
		Game.Tap("InGameUI/BtnBoost");
		Assert.Equal(CarState.booster, Car.state);
		Assert.Equal(count - 1, Hud.BoostCount);
		Assert.Equal(1f, Car.currentCombo);
		// The Up key is tried only once the tapped boost is over.
		Until(() => Car.state == CarState.run, 10f);
		Game.Key("UpArrow", 0f);
		Assert.Equal(CarState.booster, Car.state);
		Assert.Equal(count - 2, Hud.BoostCount);
		Chase(NearestNpcAhead, "UpArrow", () => Car.destroyCount > 0f, 20f);
		Assert.True(Car.currentCombo >= 1f);
		Assert.Equal("1.0", Hud.TimeAddEff.Text.Text);
		// Keys 1 to 3 are the kinds a boost can destroy here.
		Assert.True(SM.npcDestroyCount[1] + SM.npcDestroyCount[2] + SM.npcDestroyCount[3] >= 1f);
	}

	[Fact]
	public void FeverButtonAndSpaceStartAFeverThatStopsTheClock()
	{
		// The tap leaves no fever, so the Space fever at the end is bought, and it takes all three
		// diamonds.
		ToRace(info => info.cash = 3);
		Game.Tap("InGameUI/BtnFever");
		Assert.Equal(CarState.fever, Car.state);
		Assert.True(SM.fever);
		Assert.Equal(0, Hud.FeverCount);
		float lap = SM.lapTime;
		Game.Wait(2f);
		// An unchanged lap time after 2 s shows the clock stood still during the fever.
		Assert.Equal(lap, SM.lapTime);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Npc)), npc => ((Npc)npc).feverNpc);
		Game.Wait(Car.feverTime);
		Assert.False(SM.fever);
		Assert.NotEqual(CarState.fever, Car.state);
		// Until asserts; if the car is still crashed after 1 s, the test fails here rather than at
		// the Space key.
		Until(() => !Car.carCrash, 1f);	// a car hit in the boost after the fever holds the keys for a moment
		Game.Key("Space", 0f);
		Assert.Equal(CarState.fever, Car.state);
		Assert.Equal(0f, PlayerData.instance.myInfo.cash);
	}

	[Fact]
	public void BoughtItemsAreUsedUpAtTheStartAndShown()
	{
		ToRace(info => info.expIncCnt = info.boosterNoDelayCnt = info.boosterTimeIncCnt = info.destroyScoreIncCnt = info.timeIncCnt = 2);
		MyInfo my = PlayerData.instance.myInfo;
		// Each count set to 2 must be down to 1: one of each is used when the race starts.
		foreach (float left in new[] { my.expIncCnt, my.boosterNoDelayCnt, my.boosterTimeIncCnt, my.destroyScoreIncCnt, my.timeIncCnt })
			Assert.Equal(1f, left);
		Assert.Equal(99f, Car.itemUse_Exp2x);
		Assert.Equal(66f, Car.itemUse_DestroyScoreInc);
		Assert.Equal(2.5f, Car.boosterDurationTime);
		Assert.True(SM.lapTime > 70f);
		// One shown frame per bought item, in the order 0 to 4.
		for (int i = 0; i < 5; i++) Assert.Equal(i, Hud.StoreItem[i].CurrentFrame);
		Game.Tap("InGameUI/BtnBoost");
		Game.Tap("InGameUI/BtnBoost");
		Assert.Equal(CarState.booster, Car.state);
		Assert.Equal(1, Hud.BoostCount);
	}

	// A restart uses up the next longer-booster item on the car's own booster time, not on the last race's.
	[Fact]
	public void RestartUsesTheNextBoosterTimeItemAfresh()
	{
		ToRace(info => info.boosterTimeIncCnt = 2);
		Assert.Equal(2.5f, Car.boosterDurationTime);
		Game.Tap("InGameUI/BtnPause");
		Game.Tap("PausePopup/BtnRestart");
		Game.Tap("PopupWindow/MessagePopup_Large/BtnOK");
		Assert.Equal(0f, PlayerData.instance.myInfo.boosterTimeIncCnt);
		Assert.Equal(2.5f, Car.boosterDurationTime);
	}

	// The exp x2 item doubles the exp the result gives for the time played (no mission on the profile to add its own).
	[Fact]
	public void ExpItemDoublesTheExpOfTheRace()
	{
		ToRace(info => { info.expIncCnt = 1; info.currentMission.Clear(); });
		SM.lapTime = 0.5f;	// a short race
		Until(() => Hud.ContinueEff.gameObject.active, 10f);
		Game.Tap("ContinueEffect/BtnCancel");
		// Read after Cancel, before the result screen awards exp; the 5 s wait lets it do so.
		float played = SM.playTime;
		Game.Wait(5f);
		// Compared to 2 decimals.
		Assert.Equal(2f * played, PlayerData.instance.myInfo.exp, 2);
	}

	// A class 4 car, whose licence's bonus mission is "use the fever once" (50000): briefed as 0 / 1, met by a fever, the
	// banner slides up and the reward is in the score.
	[Fact]
	public void BonusMissionIsBriefedAndItsRewardCountsOnceMet()
	{
		ToRace(info =>
		{
			MyCar car = new MyCar();
			car.Set(DataManager.instance.GetCar(10401));
			info.myCarList["10401"] = car;
			info.curCarIndex = 10401;
		});
		Loading brief = UnityEngine.Object.FindObjectOfType(typeof(Loading)) as Loading;
		Assert.Equal("0 / 1", brief.targetBonusValue.Text);
		Assert.Equal(3, brief.spriteBonusMission.CurrentFrame);
		Assert.Equal(0, SM.GetBonusMissionReward());
		float y = Hud.BonusMission.transform.localPosition.y;
		int score = Hud.Score;
		Game.Tap("InGameUI/BtnFever");
		Game.Wait(0.3f);
		Assert.Equal(50000, SM.GetBonusMissionReward());
		Assert.True(Hud.Score - score >= 50000);
		float up = Hud.BonusMission.transform.localPosition.y;
		Assert.True(up > y && up < -212f, "up " + up);	// still sliding up
		Game.Wait(1.5f);
		float down = Hud.BonusMission.transform.localPosition.y;
		Assert.True(down > y && down < -212f, "down " + down);	// after a second shown, sliding back
	}

	// The random box's magnet pulls energy (1 gold) and coins (10 and 100 gold) from two lanes away and collects them.
	[Fact]
	public void MagnetPullsEnergyAndCoins()
	{
		ToRace();
		EventManager.instance.MagnetEvent();
		int gold = Hud.Gold;
		foreach (string name in new[] { "Energy", "Coin", "BigCoin" })
		{
			// The item goes on the road side opposite the car's, so it starts two lanes away.
			GameObject item = Place(name, Car.transform.position.x > 0f ? -9.6f : 9.6f, 15f);
			Game.Wait(1f);
			Assert.False(item.active, name);
		}
		// 1 + 10 + 100 = 111 from the three placed items.
		Assert.True(Hud.Gold >= gold + 111);	// and what the road held
	}

	// Driving through the item patterns: five energies charge the boost the start used, a coin pays 10 gold.
	[Fact]
	public void EnergyChargesABoostAndCoinsPayGold()
	{
		ToRace();
		// Spends a boost so the energies have one to charge.
		Game.Tap("InGameUI/BtnBoost");
		int count = Hud.BoostCount;
		Assert.Equal(0, Hud.BoostChargeGauge.CurrentFrame);
		Chase(() => NearestAhead<TriggerEvent>(e => e.type == TriggerType.BoosterItem), null, () => Hud.BoostCount > count, 30f);
		// Frame 5 is the full gauge after five energies.
		Assert.Equal(5, Hud.BoostChargeGauge.CurrentFrame);
		int gold = Hud.Gold;
		// Each energy pays 1 gold, so five give at least 5.
		Assert.True(gold >= 5);
		Chase(() => NearestAhead<TriggerEvent>(e => e.type == TriggerType.Coin1), null, () => Hud.Gold >= gold + 10, 30f);
	}

	[Fact]
	public void OilSplashesTheScreenAndAPuddleSpinsTheCar()
	{
		ToRace();
		Place("Oil", Car.transform.position.x, 40f);
		Until(() => Hud.OilEff.gameObject.active, 2f);
		// The oil effect must be gone again 1 s after InitEffect.
		Hud.OilEff.InitEffect();
		Game.Wait(1f);
		Assert.False(Hud.OilEff.gameObject.active);
		int line = Car.currentLine;
		// The puddle still spins the car in a boost: the state is back to run, the combo is 0 and
		// the car is one lane over.
		Game.Tap("InGameUI/BtnBoost");
		Place("Puddle", Car.transform.position.x, 40f);
		Until(() => Car.clashPuddle, 2f);
		Assert.Equal(CarState.run, Car.state);
		Assert.Equal(0f, Car.currentCombo);
		Assert.Equal(1, Math.Abs(Car.currentLine - line));
	}

	// The random box gives, by chance, a shield, 50 gold, a magnet, a coin bonus pattern or a speed-up.
	[Fact]
	public void RandomBoxGivesEachOfItsFiveOutcomes()
	{
		ToRace();
		int gold = Hud.Gold;
		// The box is random. With 40 draws and five equal outcomes, the chance one never comes is
		// at most 5 × (4/5)^40 ≈ 0.0007.
		for (int i = 0; i < 40; i++) Hud.GetRandomItem();
		Assert.True(Car.protect);
		Assert.True(Car.magnetObject.active);
		Assert.True(Car.speedUp);
		Assert.True(EventManager.instance.coinBonusEnable);
		// Other gold in the race comes only from the box here, so the gain is a multiple of its
		// 50.
		Assert.Equal(0, (Hud.Gold - gold) % 50);
		Assert.True(Hud.Gold > gold);
		Assert.Equal(40f, Car.randomItemGetCount);
	}

	[Fact]
	public void BoostLevelGoesUpEveryThirtyCombo()
	{
		ToRace();
		ImageNumber number = Hud.Combo.numCombo1;	// no combo shown yet: its colour is kept for the digits to come
		number.fontColor = new Color(1f, 1f, 1f, 0.5f);
		number.Number = 3;
		Assert.Equal(0.5f, number.conImage[0].Color.a);
		// The level is the combo divided by 30, rounded down: 29 → 0, 30 → 1, 59 → 1, 60 → 2, 90 →
		// 3.
		int[] combo = { 29, 30, 59, 60, 89, 90 };
		int[] level = { 0, 1, 1, 2, 2, 3 };
		for (int i = 0; i < combo.Length; i++)
		{
			Car.currentCombo = combo[i];
			Car.UseBoost(0);
			Assert.Equal(level[i], Car.boosterC.index);
			Assert.Equal(level[i], Hud.ComboMultipleEff.Multiple.CurrentFrame);
		}
	}

	// A car destroyed in the boost adds a second to it (up to the booster time) and counts by its kind: 1/2/3 key 1,
	// 6 (booster car) key 2, 4/5 (destroyers) key 3; a dodger (3) also pays 30 gold.
	[Fact]
	public void DestroyedCarsExtendTheBoostAndCountByTheirKind()
	{
		ToRace();
		Game.Tap("InGameUI/BtnBoost");
		float[] before = { SM.npcDestroyCount[1], SM.npcDestroyCount[2], SM.npcDestroyCount[3], SM.npcDestroyCount[4] };
		int gold = Hud.Gold;
		// Set to 0.5 so a destroy's added second shows as 1.5. The second destroy then hits the
		// cap of boosterDurationTime.
		Car.boosterC.durationTime = 0.5f;
		Car.NpcDestroyBoost(1);
		Assert.Equal(1.5f, Car.boosterC.durationTime, 3);
		Car.NpcDestroyBoost(3);
		Assert.Equal(Car.boosterDurationTime, Car.boosterC.durationTime);
		Car.NpcDestroyBoost(6);
		Car.NpcDestroyBoost(5);
		// Key 1 gains from kinds 1 and 3, key 2 from 6 and key 3 from 5. Key 4 must also gain one
		// from these calls.
		float[] added = { 2f, 1f, 1f, 1f };
		for (int key = 1; key <= 4; key++) Assert.Equal(before[key - 1] + added[key - 1], SM.npcDestroyCount[key]);
		// Only the dodger (kind 3) pays, so the gain is exactly 30.
		Assert.Equal(gold + 30, Hud.Gold);
	}

	[Fact]
	public void FreeFeverComesAtTwentyThenFiftyThenEightyHits()
	{
		ToRace();
		foreach (int hits in new[] { 20, 50, 80 })
		{
			Hud.Pang(1);	// hits made by the boost after a fever count too: the gauge shows them
			// Starts from the hits the gauge already shows (value × threshold, rounded), so the
			// hit that fills it is the one at 889. For 50 that is 49 hits, 0.98 on the gauge.
			for (int i = (int)Math.Round(Hud.FeverGauge.Fever_Red.Value * hits); i < hits - 1; i++) Hud.Pang(1);
			Assert.False(SM.fever);
			// Compared to 3 decimals.
			Assert.Equal((hits - 1f) / hits, Hud.FeverGauge.Fever_Red.Value, 3);
			Hud.Pang(1);
			Assert.True(SM.fever);
			Assert.Equal(CarState.fever, Car.state);
			Game.Wait(Car.feverTime + 1f);
			Assert.False(SM.fever);
		}
	}

	// With none left: item 221 (boost) and 231 (fever) sell for diamonds when there are enough, else the package opens.
	[Fact]
	public void EmptyBoostAndFeverSellForDiamondsOrOpenThePackage()
	{
		// Four diamonds: the bought boost takes 2, and the 2 left are too few for the fever, so
		// its package opens instead.
		ToRace(info => info.cash = 4);
		Hud.BoostCount = 0;
		Hud.OnClickBoost();
		Assert.Equal(2f, PlayerData.instance.myInfo.cash);
		Assert.Equal(4, Hud.BoostCount);
		Assert.Equal(CarState.booster, Car.state);
		Hud.FeverCount = 0;
		Hud.OnClickFever();
		Assert.Equal(2f, PlayerData.instance.myInfo.cash);
		Assert.True(Hud.DiaPackage.gameObject.active);
		// The package opening leaves the diamonds unspent and the car out of fever.
		Assert.NotEqual(CarState.fever, Car.state);
		Assert.Equal(2, Hud.bNfVal);
		// answered unpaid: back from the payment screen the race waits in the pause popup, whose Continue runs it on
		Game.Wait(0.5f);
		Assert.True(Game.Tap("DiaPackageBuy18/BtnBuy"));
		Assert.False(Hud.DiaPackage.gameObject.active);
		Assert.True(Hud.Pause.gameObject.active);
		Game.Wait(0.5f);
		Game.Tap("PausePopup/BtnContinue");
		// A timeScale of 1 again shows the race runs on after Continue.
		Assert.Equal(1f, Time.timeScale);
	}

	// The first boss comes at its table time with its banner; hit in the fever it gives its score and, the first time
	// ever, 5 diamonds once its banner is over.
	[Fact]
	public void FirstBossMetAndDestroyedInAFeverGivesFiveDiamonds()
	{
		ToRace();
		Until(() => Boss.instance != null, 15f);
		// The boss must appear at its table time, to the whole second.
		Assert.Equal(SM.bossList[0].AppearTime, SM.playTime, 0);
		Assert.Equal(SM.bossList[0].Index, BossTextShow.instance.CarName.CurrentFrame);
		Chase(() => Boss.instance.transform, "Space", () => SM.bossScore > 0f, 15f);
		Assert.Equal(50000f, SM.bossScore);
		// The first-kill diamonds come only once the boss's banner object is gone, so the test
		// waits for it.
		Until(() => BossDirection.instance == null, 10f);
		Assert.Equal(5f, PlayerData.instance.myInfo.cash);
		Assert.True(PlayerData.instance.myInfo.isBossKill);
	}

	// After the first, a boss gives its table's diamonds (by its chance) or else its gold, and its score.
	[Fact]
	public void LaterBossPaysItsDiamondsOrItsGold()
	{
		ToRace(info => info.isBossKill = true);
		Until(() => Boss.instance != null, 15f);
		Boss.instance.isCrash = true;	// as CollisionCheck does when the car touches it in booster or fever
		Boss.instance.DestroyedByCrash(1);
		Until(() => BossDirection.instance == null, 10f);
		MyInfo my = PlayerData.instance.myInfo;
		Assert.Equal(50000f, SM.bossScore);
		// Exactly one of the two: 1 diamond or 1000 gold.
		Assert.True(my.cash == 1f ^ my.money == 1000f);
		// The diamond or gold indicator must match which of the two was paid.
		Assert.Equal(my.cash == 1f, IndeDia.instance.dstate != IndeDia.dState.None);
		Assert.Equal(my.money == 1000f, IndeGold.instance.gstate != IndeGold.gState.None);
	}

	// A car the boss wrecks is counted once, however often the boss runs into the wreck.
	[Fact]
	public void CarWreckedByABossIsCountedOnce()
	{
		ToRace();
		// Waits past the intro so the boss is driving when the car is put in its way.
		Until(() => Boss.instance != null && Boss.instance.bossState != Boss.BossState.Intro, 20f);
		Npc npc = null;
		foreach (Npc n in UnityEngine.Object.FindObjectsOfType(typeof(Npc)))
		{
			// Keeps the first active, unlifted car that is not a destroyer. Every other car is
			// switched off.
			if (npc == null && n.gameObject.active && !n.destroyer && n.liftUp == 0f) npc = n;
			else n.gameObject.SetActiveRecursively(false);	// no other car in the boss's way
		}
		float kills = Kills();
		for (int i = 0; i < 5; i++)
		{
			// Index of the boss's rounded x among the lane offsets; a boss between lanes gives -1.
			npc.currentLine = Array.IndexOf(npc.lineOffsets, (float)Math.Round(Boss.instance.transform.position.x));	// in the boss's lane
			// Five times over: onto the boss, then 50 ahead. Each return must not count the wreck
			// again.
			npc.transform.position = Boss.instance.transform.position;
			Game.Frames(1);
			npc.transform.position = Boss.instance.transform.position + new Vector3(0f, 0f, 50f);
			Game.Frames(1);
		}
		Assert.Equal(kills + 1f, Kills());
	}

	static float Kills()
	{
		float kills = 0f;
		foreach (float k in SM.npcDestroyCount.Values) kills += k;
		return kills;
	}

	[Fact]
	public void BonusMissionRewardCountsOnlyOnceItsCountIsReached()
	{
		ToRace();
		Action<float>[] counters = {
			v => Car.destroyCount = v, v => Car.maxCombo = v, v => Car.boosterUseCount = v,
			v => Car.feverUseCount = v, v => Car.randomItemGetCount = v, v => Car.continueUse = v };
		// Mission types 1 to 6 index the counters in order.
		for (int type = 1; type <= 6; type++)
		{
			SM.currentBonusMission = new Data_Mission_Bonus { Type_Mission = type, AccureCnt = 3, Reward = 7000 };
			counters[type - 1](2f);
			// One short of AccureCnt gives no reward; reaching it gives the full 7000.
			Assert.Equal(0, SM.GetBonusMissionReward());
			counters[type - 1](3f);
			Assert.Equal(7000, SM.GetBonusMissionReward());
			// Resets this type's counter, so the next type is judged on its own counter alone.
			counters[type - 1](0f);
		}
	}
}
