// The prefabs the scenes point to, built as the editor would hold them: Login's manager prefabs, PlayerData's cars,
// EventManager's items, MapManager's road pieces, the list items, and the Resources prefabs the code loads by path.
// Each is a prefab asset (Engine.MakePrefab): not in the scene, cloned by the game's own Instantiate calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
	static readonly Dictionary<Type, List<Component>> none = new Dictionary<Type, List<Component>>();

	public static GameObject Obj(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// Fills the tree and takes it out of the scene.
	static GameObject Done(GameObject root)
	{
		Fill.Tree(root, none);
		Engine.MakePrefab(root);
		return root;
	}

	// Login.Prefab_Manager_List: the managers that outlive the scenes (each calls DontDestroyOnLoad).
	public static GameObject[] Managers()
	{
		GameObject sm = Obj("SceneManager", null, typeof(SceneManager));
		sm.GetComponent<SceneManager>().feverResource = Done(Obj("FeverBackground", null, typeof(FeverBackground), typeof(MeshRenderer), typeof(UVSprite)));
		sm.GetComponent<SceneManager>().startPosition = new Vector3(0f, 0f, 100f);	// on the start line (MapManager's StartPoint), where CalcScore counts distance from
		GameObject pd = Obj("PlayerData", null, typeof(PlayerData));
		pd.GetComponent<PlayerData>().cars = Cars();
		GameObject popups = Obj("PopupWindow", null, typeof(PopupWindow));
		popups.transform.position = Scenes.UIPosition;
		Fill.Tree(popups, none);
		foreach (Transform t in popups.transform) t.localPosition = new Vector3(1500f, 0f, 0f);
		Box(popups.GetComponent<PopupWindow>().MessagePopup_Small.gameObject, new Vector3(0f, 0f, 0f), false);
		return new GameObject[] {
			Done(sm), Done(Obj("DataManager", null, typeof(DataManager))), Done(pd), Done(Sound()),
			Done(Obj("BaiduManager", null, typeof(BaiduManager))), Done(popups),
		};
	}

	// SoundManager: "BGM", "SFX" and "VOICE" hold an AudioSource for each clip name the code plays.
	static GameObject Sound()
	{
		GameObject root = Obj("SoundManager", null, typeof(SoundManager));
		string[][] groups = {
			new[] { "BGM", "splash", "lobby1", "drive1", "drive2" },
			new[] { "SFX", "CLICK0", "Click_Start", "car_move1", "car_booster1", "car_booster2", "car_booster3", "car_booster4",
				"car_crash", "car_explode2", "car_explode3", "car_oil", "car_oil4", "get_item_coin", "get_item_bigcoin",
				"get_item_random", "random_sheld", "random_magnet", "random_speed", "pang", "kwang", "time_out",
				"distance_5000", "distance_10000", "distance_20000", "distance_30000", "distance_40000", "distance_50000",
				"distance_60000", "distance_70000", "distance_80000", "distance_90000", "distance_100000" },
			new[] { "VOICE", "READY_1", "READY_2", "READY_3", "end_byebye1", "snd_fevertime", "snd_barabara", "snd_nice",
				"snd_burning", "snd_scandal", "snd_amazing", "snd_powerful", "snd_incredible", "snd_unbelievable", "snd_monster" },
		};
		foreach (string[] g in groups)
		{
			GameObject group = Obj(g[0], root);
			for (int i = 1; i < g.Length; i++)
			{
				AudioSource a = Obj(g[i], group, typeof(AudioSource)).GetComponent<AudioSource>();
				a.clip = new AudioClip { name = g[i] };
				a.loop = g[0] == "BGM";
				a.playOnAwake = false;
			}
		}
		return root;
	}

	// PlayerData.cars: the player cars in Data_Car order (indexes 0-15), then the models the code picks by index
	// (16 blue car, 18 skull truck, 19 red truck, 21/22 the blue cars of maps 1/2) or by name (Data_BattleNpc.Name and
	// the Japan/Premium names). The bosses use player car models (Data_Boss.Index).
	public static List<GameObject> Cars()
	{
		List<GameObject> cars = new List<GameObject>();
		TextAsset table = (TextAsset)Resources.Load("Table/Data_Car");
		foreach (Data_Car row in JsonFx.Json.JsonReader.Deserialize<List<Data_Car>>(table.text)) cars.Add(Car(row.Name, true, false));
		string[] npcs = { "BlueCar", "RedCar", "SkullTruck", "RedTruck", "YellowCar", "BlueJapan", "BluePremium", "BoosterCar",
			"RedJapan", "YellowJapan", "BoosterJapan", "RedPremium", "YellowPremium", "BoosterPremium" };
		foreach (string n in npcs) cars.Add(Car(n, false, n.Contains("Truck")));
		return cars;
	}

	static GameObject Car(string name, bool player, bool truck)
	{
		GameObject car = Obj(name, null, typeof(Rigidbody));
		Vector3 size = truck ? new Vector3(3f, 3.5f, 9f) : new Vector3(2.4f, 1.6f, 4.6f);
		GameObject body = Obj("body", car, typeof(MeshRenderer));
		body.tag = "Body";
		Obj("fire_L", body).transform.localPosition = new Vector3(-0.6f, 0.5f, -size.z / 2f);
		Obj("fire_R", body).transform.localPosition = new Vector3(0.6f, 0.5f, -size.z / 2f);
		GameObject col = Obj("CarCollider", car);
		Box(col, size, false).center = new Vector3(0f, size.y / 2f, 0f);
		if (player)
		{
			Box(Obj("Magnet", car, typeof(MagnetItem)), new Vector3(12f, 4f, 12f), true);
			Obj("CameraLock", car).tag = "CameraLook";
		}
		if (truck)
		{
			Obj("TailLamp_L", car, typeof(MeshRenderer)).transform.localPosition = new Vector3(-1f, 1f, -4.5f);
			Obj("TailLamp_R", car, typeof(MeshRenderer)).transform.localPosition = new Vector3(1f, 1f, -4.5f);
			Obj("Back", car, typeof(MeshRenderer), typeof(ObjectBlink)).transform.localPosition = new Vector3(0f, 2f, -4.5f);
		}
		return Done(car);
	}

	// EventManager.elements: energy, random box, oil, puddle, coin, big coin.
	public static GameObject[] Elements()
	{
		return new GameObject[] {
			Item("Energy", TriggerType.BoosterItem, new Vector3(2f, 2f, 2f), typeof(ObjectUpDown)),
			Item("RandomBox", TriggerType.RandomItem, new Vector3(3f, 3f, 3f), typeof(ObjectRotate)),
			Item("Oil", TriggerType.Oil, new Vector3(6f, 1f, 8f), null),
			Item("Puddle", TriggerType.Puddle, new Vector3(6f, 1f, 8f), null),
			Item("Coin", TriggerType.Coin1, new Vector3(2f, 2f, 2f), typeof(ObjectRotate)),
			Item("BigCoin", TriggerType.Coin10, new Vector3(4f, 4f, 4f), typeof(ObjectRotate)),
		};
	}

	public static GameObject Item(string name, TriggerType type, Vector3 size, Type motion, params Type[] extra)
	{
		GameObject item = Obj(name, null, typeof(TriggerEvent));
		foreach (Type t in extra) item.AddComponent(t);
		item.GetComponent<TriggerEvent>().type = type;
		Box(item, size, true);
		if (type == TriggerType.Oil || type == TriggerType.Puddle)
			Obj("Attention", item, typeof(MeshRenderer), typeof(Billboard)).transform.localPosition = new Vector3(0f, 3f, 0f);
		else item.tag = "AssistTrigger";
		GameObject model = Obj("Model", item, typeof(MeshRenderer));
		if (motion != null) model.AddComponent(motion);
		return Done(item);
	}

	// MapManager.mapList: three road pieces for each of the three maps (index map*3 + piece).
	public static List<GameObject> Maps()
	{
		List<GameObject> maps = new List<GameObject>();
		for (int i = 0; i < 9; i++) maps.Add(Done(Obj("Map" + (i / 3 + 1) + "_" + (i % 3 + 1), null, typeof(MeshRenderer))));
		return maps;
	}

	// Prefabs a scene's script points to: built with the scene, as plain prefab assets.
	public static GameObject Prefab(string name, params Type[] components) { return Done(Obj(name, null, components)); }

	// Resources.Load of a non-table path (Engine.PrefabProvider): the prefab of that name, made once.
	public static UnityEngine.Object Resource(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		if (path.StartsWith("Animation/")) return new AnimationClip { name = name };
		Engine.BeginBuild();
		try
		{
			GameObject go = Obj(name, null);
			switch (name)
			{
			case "BoosterBase": case "BossBoosterBase":
				go.AddComponent(name == "BoosterBase" ? typeof(BoosterBase) : typeof(BossBoosterBase));
				Obj("boost_base1", go, typeof(ParticleEmitter), typeof(ParticleAnimator));
				Obj("boost_base2", go, typeof(ParticleAnimator));
				for (int i = 1; i <= 4; i++) Obj("Mesh" + i, go, typeof(MeshRenderer));
				break;
			case "Player_BoosterDuration": case "Player_BoosterDuration2": case "Player_BoosterDuration3": case "Player_BoosterDuration4":
				go.AddComponent<PlayerBoosterDuration>();
				Obj("1", go, typeof(ParticleEmitter));
				Obj("2", go, typeof(ParticleEmitter));
				break;
			case "BossDirection":
				BossDirection direction = go.AddComponent<BossDirection>();
				direction.istate = BossDirection.directState.Start;
				direction.bg = Obj("bg", go, typeof(PackedSprite), typeof(DirectionScale)).GetComponent<PackedSprite>();
				break;
			case "Exclamation": go.AddComponent<Exclamation>(); break;
			case "BossSpeed": go.AddComponent<BossCurrentSpeed>(); break;
			case "Fever":
				Obj("FeverLand", go, typeof(ParticleEmitter));
				Obj("fever1", go, typeof(ParticleEmitter));
				Obj("ap_f", go, typeof(ParticleEmitter));
				break;
			case "CarClash":
				go.AddComponent<Animation>().clip = new AnimationClip { name = "CarClash" };
				go.AddComponent<MeshRenderer>();
				break;
			case "Explosion": case "NpcExplosion": case "BossExplosion":
				Obj("Fire", go, typeof(ParticleEmitter));
				Obj("Smoke", go, typeof(ParticleEmitter));
				if (name == "Explosion") go.AddComponent<DestroyThisTimed>();
				break;
			case "BoosterPointEat": case "Spark":
				go.AddComponent<ParticleEmitter>();
				go.AddComponent<EnableThisTimed>().enableTime = 0.5f;
				break;
			case "ShieldEffect": case "ProtectiveCoat":
				go.AddComponent<MeshRenderer>();
				go.AddComponent<EffectSetting>().kind = name == "ShieldEffect" ? EffectKind.kind1 : EffectKind.kind2;
				break;
			default:
				go.AddComponent<ParticleEmitter>();
				break;
			}
			return Done(go);
		}
		finally { Engine.EndBuild(); }
	}
}
