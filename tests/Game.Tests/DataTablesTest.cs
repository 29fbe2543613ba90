using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTablesTest
{
	[Fact]
	public void DataLoadFillsEveryTableAndUnknownIdsGiveNull()
	{
		Engine.Reset();
		DataManager dm = new GameObject("DataManager").AddComponent<DataManager>();
		bool done = false;
		dm.StartCoroutine(dm.DataLoad(() => { done = true; }));
		for (int i = 0; i < 10 && !done; i++) Engine.Step(0.02f);
		Assert.True(done && dm.loadingStart);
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
		Assert.Null(dm.GetCar(99999));
		Assert.Null(dm.GetMission_Title(31));
		Assert.Null(dm.GetBoss(6));
		Assert.Null(dm.GetGameItem(1));
	}
}
