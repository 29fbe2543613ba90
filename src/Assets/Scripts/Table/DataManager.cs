/*
 * Reads each JSON table from Resources with JsonFx, keys its rows into dictionaries and serves
 * them through lookup methods that return null for a missing key. DataLoad is a coroutine that
 * spreads the parsing over four frames, yielding after each group of tables. It calls onComplete
 * only after the last group, so a lookup made before then may find its table still empty. Most
 * tables key rows by ID, but levels key by Level, battle NPCs by a composite number and bosses by
 * row order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

// Holds the game's tables (Resources/Table/<Data_X>), loaded once by Login and kept across scenes.
public class DataManager : MonoBehaviour
{
	private static DataManager _instance = null;
	public static DataManager instance
	{
		get
		{
			if (_instance == null)
			{
				// Searches the scene on the first call, and again on any later call while none has
				// been found; stays null when no DataManager exists.
				_instance = FindObjectOfType(typeof(DataManager)) as DataManager;
			}
			return _instance;
		}
	}

	public bool dataLoad = false;
	/// <summary>
	/// Set true as soon as DataLoad begins; nothing in this class clears it.
	/// </summary>
	public bool loadingStart = false;

	public Dictionary<int, Data_Car> DT_Car = new Dictionary<int, Data_Car>();
	public List<Data_Car> LT_Car = new List<Data_Car>();		// in the order of PlayerData.cars
	public Dictionary<int, Data_Pattern> DT_Pattern = new Dictionary<int, Data_Pattern>();
	public Dictionary<int, Data_PatternTree> DT_PatternTree = new Dictionary<int, Data_PatternTree>();
	public Dictionary<int, Data_Mission_Title> DT_Mission_Title = new Dictionary<int, Data_Mission_Title>();
	public Dictionary<int, Data_LvExp> DT_LvExp = new Dictionary<int, Data_LvExp>();
	public Dictionary<int, Data_BattleNpcAI> DT_BattleNpcAI = new Dictionary<int, Data_BattleNpcAI>();
	public Dictionary<int, Data_Difficulty> DT_Difficulty = new Dictionary<int, Data_Difficulty>();

	Dictionary<int, Data_Engine> DT_Engine = new Dictionary<int, Data_Engine>();
	Dictionary<int, Data_BoosterCnt> DT_BoosterCnt = new Dictionary<int, Data_BoosterCnt>();
	Dictionary<int, Data_BoosterTime> DT_BoosterTime = new Dictionary<int, Data_BoosterTime>();
	Dictionary<int, Data_CarAbility> DT_CarAbility = new Dictionary<int, Data_CarAbility>();
	Dictionary<int, Data_GameItem> DT_GameItem = new Dictionary<int, Data_GameItem>();
	Dictionary<int, Data_Mission_Main> DT_Mission_Main = new Dictionary<int, Data_Mission_Main>();
	List<Data_Mission_Bonus> LT_Mission_Bonus = new List<Data_Mission_Bonus>();
	Dictionary<int, Data_BattleNpc> DT_BattleNpc = new Dictionary<int, Data_BattleNpc>();	// key: group(LicenseLv) * 100 + AIType
	Dictionary<int, Data_Boss> DT_Boss = new Dictionary<int, Data_Boss>();					// key: appearance order 1..5

	void Awake()
	{
		// Keeps this object and its filled tables when a new scene loads.
		DontDestroyOnLoad(this);
	}

	public IEnumerator DataLoad(System.Action onComplete)
	{
		loadingStart = true;

		LT_Car = Load<Data_Car>("Data_Car");
		foreach (Data_Car data in LT_Car)
			DT_Car[data.ID] = data;
		// Gives control back for one frame between groups of tables.
		yield return null;

		foreach (Data_Engine data in Load<Data_Engine>("Data_Engine"))
			DT_Engine[data.ID] = data;
		foreach (Data_BoosterCnt data in Load<Data_BoosterCnt>("Data_BoosterCnt"))
			DT_BoosterCnt[data.ID] = data;
		foreach (Data_BoosterTime data in Load<Data_BoosterTime>("Data_BoosterTime"))
			DT_BoosterTime[data.ID] = data;
		foreach (Data_CarAbility data in Load<Data_CarAbility>("Data_CarAbility"))
			DT_CarAbility[data.ID] = data;
		foreach (Data_GameItem data in Load<Data_GameItem>("Data_GameItem"))
			DT_GameItem[data.ID] = data;
		yield return null;

		foreach (Data_Mission_Title data in Load<Data_Mission_Title>("Data_Mission_Title"))
			DT_Mission_Title[data.ID] = data;
		foreach (Data_Mission_Main data in Load<Data_Mission_Main>("Data_Mission_Main"))
			DT_Mission_Main[data.ID] = data;
		LT_Mission_Bonus = Load<Data_Mission_Bonus>("Data_Mission_Bonus");
		foreach (Data_LvExp data in Load<Data_LvExp>("Data_LvExp"))
			DT_LvExp[data.Level] = data;
		yield return null;

		foreach (Data_BattleNpc data in Load<Data_BattleNpc>("Data_BattleNpc"))
			DT_BattleNpc[data.LicenseLv * 100 + data.AIType] = data;
		foreach (Data_BattleNpcAI data in Load<Data_BattleNpcAI>("Data_BattleNpcAI"))
			DT_BattleNpcAI[data.ID] = data;
		foreach (Data_Boss data in Load<Data_Boss>("Data_Boss"))
			DT_Boss[DT_Boss.Count + 1] = data;
		foreach (Data_Difficulty data in Load<Data_Difficulty>("Data_Difficulty"))
			DT_Difficulty[data.ID] = data;
		foreach (Data_Pattern data in Load<Data_Pattern>("Data_Pattern"))
			DT_Pattern[data.ID] = data;
		foreach (Data_PatternTree data in Load<Data_PatternTree>("Data_PatternTree"))
			DT_PatternTree[data.ID] = data;
		yield return null;

		// Runs only once all four groups have been stored.
		onComplete();
	}

	List<T> Load<T>(string tableName)
	{
		TextAsset asset = Resources.Load("Table/" + tableName) as TextAsset;
		// A missing asset, or one that is not a TextAsset, leaves asset null and throws here.
		return JsonReader.Deserialize<List<T>>(asset.text);
	}

	T Find<T>(Dictionary<int, T> table, int id) where T : class
	{
		T data = null;
		// TryGetValue leaves data at null when the key is absent.
		table.TryGetValue(id, out data);
		return data;
	}

	public Data_Car GetCar(int id) { return Find(DT_Car, id); }
	public Data_Engine GetEngine(int id) { return Find(DT_Engine, id); }
	public Data_BoosterCnt GetBoosterCnt(int id) { return Find(DT_BoosterCnt, id); }
	public Data_BoosterTime GetBoosterTime(int id) { return Find(DT_BoosterTime, id); }
	public Data_CarAbility GetCarAbility(int id) { return Find(DT_CarAbility, id); }
	public Data_GameItem GetGameItem(int id) { return Find(DT_GameItem, id); }
	public Data_Mission_Title GetMission_Title(int id) { return Find(DT_Mission_Title, id); }
	public Data_Mission_Main GetMission_Main(int id) { return Find(DT_Mission_Main, id); }
	public Data_LvExp GetLvExp(int level) { return Find(DT_LvExp, level); }
	/// <summary>
	/// Builds the same key as DataLoad, so group 3 with aiType 1 reads key 301.
	/// </summary>
	public Data_BattleNpc GetBattleNpc(int group, int aiType) { return Find(DT_BattleNpc, group * 100 + aiType); }
	public Data_BattleNpcAI GetBattleNpcAI(int id) { return Find(DT_BattleNpcAI, id); }
	public Data_Boss GetBoss(int order) { return Find(DT_Boss, order); }
	public Data_Difficulty GetDifficulty(int id) { return Find(DT_Difficulty, id); }

	// one of the bonus missions of the car's licence, picked at random for each race
	public Data_Mission_Bonus GetMission_Bonus(int license)
	{
		// Class must equal license exactly; the int form of Random.Range excludes its upper bound,
		// so every index from 0 to Count - 1 can be picked.
		List<Data_Mission_Bonus> list = LT_Mission_Bonus.FindAll(data => data.Class == license);
		// Returns null when no row matches the licence.
		if (list.Count == 0)
			return null;
		return list[Random.Range(0, list.Count)];
	}
}
