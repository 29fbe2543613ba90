// The three scenes (Login, MainMenu, InGame) as the editor would hold them, and no more: the root objects with their
// scripts in the order their Start calls need, which ones start inactive or hidden off screen, the links between
// scene objects that the code does not make itself, and the prefabs the scripts point to. Engine.SceneBuilder.
// The UI lives under an orthographic UI camera beside the road (UIPosition), whose view still holds the world point
// the lobby tutorial moves the map button to (TTRobby, State8); the rest is left to the filler.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public static readonly Vector3 UIPosition = new Vector3(-500f, 0f, 0f);

	static Dictionary<Type, List<Component>> scene;
	static List<GameObject> roots, hidden;
	static GameObject cam;

	public static void Build(string name)
	{
		scene = new Dictionary<Type, List<Component>>();
		roots = new List<GameObject>();
		hidden = new List<GameObject>();
		cam = Root("UICamera", typeof(Camera), typeof(Resolution), typeof(AudioListener));
		cam.transform.position = UIPosition + new Vector3(0f, 0f, -500f);
		Camera c = cam.GetComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 240f;
		Root("UIManager", typeof(UIManager));
		switch (name)
		{
		case "Login": Login(); break;
		case "MainMenu": MainMenu(); break;
		case "InGame": InGame(); break;
		default: Debug.LogError("Scene '" + name + "' couldn't be loaded"); break;
		}
		foreach (GameObject r in roots) Fill.Tree(r, scene);
		foreach (GameObject h in hidden) h.SetActiveRecursively(false);
	}

	static GameObject Root(string name, params Type[] components)
	{
		GameObject go = Prefabs.Obj(name, null, components);
		roots.Add(go);
		Register(go, components);
		return go;
	}

	// A UI object: under the UI camera, in front of it.
	static GameObject UI(string name, params Type[] components)
	{
		GameObject go = Prefabs.Obj(name, cam, components);
		go.transform.localPosition = new Vector3(0f, 0f, 500f);
		Register(go, components);
		return go;
	}

	static T UI<T>(string name) where T : Component { return UI(name, typeof(T)).GetComponent<T>(); }

	static void Register(GameObject go, Type[] components)
	{
		foreach (Type t in components)
		{
			if (t.Assembly != typeof(SceneManager).Assembly) continue;
			if (!scene.ContainsKey(t)) scene[t] = new List<Component>();
			scene[t].Add(go.GetComponent(t));
		}
	}

	static T Off<T>(T c) where T : Component { hidden.Add(c.gameObject); return c; }

	static void Art(GameObject g) { g.AddComponent<PackedSprite>(); }

	static void At(Component c, float x, float y, float z) { c.transform.localPosition = new Vector3(x, y, z); }

	// The controls the filler made under a script's object go onto the panel that slides them, as the editor holds them.
	static void Gather(Component owner, GameObject panel, params GameObject[] keep)
	{
		List<GameObject> stay = new List<GameObject>(keep);
		stay.Add(panel);
		List<Transform> children = new List<Transform>();
		foreach (Transform t in owner.transform) children.Add(t);
		foreach (Transform t in children)
		{
			if (stay.Contains(t.gameObject)) continue;
			Vector3 p = t.localPosition;
			t.parent = panel.transform;
			t.localPosition = p;
		}
	}

	static T Part<T>(string name, GameObject owner) where T : Component
	{
		return Prefabs.Obj(name, owner, typeof(T)).GetComponent<T>();
	}

	static Camera MainCamera(params Type[] components)
	{
		GameObject go = Root("Main Camera", components);
		go.tag = "MainCamera";
		Camera c = go.AddComponent<Camera>();
		go.transform.position = new Vector3(0f, 5f, -20f);
		return c;
	}

	// Title screen: splash logos, then the title with the blinking "touch"; Prefab_Manager_List makes the managers.
	static void Login()
	{
		GameObject go = UI("Login", typeof(Login));
		Login login = go.GetComponent<Login>();
		login.loginCam = cam.GetComponent<Camera>();
		login.Prefab_Manager_List = Prefabs.Managers();
		login.baidu = Off(Part<PackedSprite>("baidu", go));
		login.dragonfly = Off(Part<SimpleSprite>("dragonfly", go));
		login.caution = Off(Part<PackedSprite>("caution", go));
		login.leaveLogo = Off(Part<PackedSprite>("leaveLogo", go));
		login.titleBG = Part<PackedSprite>("titleBG", go);
		login.titleBG.color = new Color(1f, 1f, 1f, 0f);
		login.logo = Off(Part<PackedSprite>("logo", go));
		login.logo_white = Off(Part<PackedSprite>("logo_white", go));
		login.bigThunder = Off(Part<PackedSprite>("bigThunder", go));
		login.thunder = Off(Part<PackedSprite>("thunder", go));
		login.touchObject = Prefabs.Obj("touchObject", go, typeof(BoxCollider));
		login.touchObject.GetComponent<BoxCollider>().size = new Vector3(960f, 640f, 1f);
		At(login.touchObject.transform, 0f, -150f, -10f);
		login.touch = Part<PackedSprite>("touch", login.touchObject);
		hidden.Add(login.touchObject);
	}

	// Lobby: the top bar and the five windows of WindowManager, the car showroom, the popups and the lobby tutorial.
	static void MainMenu()
	{
		MainCamera();
		Background bg = Root("Background", typeof(Background)).GetComponent<Background>();
		OptionPopup option = Off(UI<OptionPopup>("OptionPopup"));
		Fill.Script(option, scene);
		At(option.WndTerm, 1500f, 0f, 0f);	// the terms wait at their closed position (TermWindow.OnClickOK)
		Off(UI<CarUpgradePopup>("CarUpgradePopup"));
		Off(UI<DiaPackageBuy18>("DiaPackageBuy18"));
		Off(UI<DiaPackageBuy18>("DiaPackageBuy18_iPad"));
		Off(UI<PackageBuy>("PackageBuy"));
		At(UI<PaymentWindow>("PaymentWindow"), 1500f, 0f, 0f);
		MissionComplete();
		TopMenuWindow top = UI<TopMenuWindow>("TopMenuWindow");
		At(top, 0f, 300f, 500f);
		MissionWindow mission = UI<MissionWindow>("MissionWindow");
		mission.listItemTitle = ListItem<TitleListItem>("TitleListItem");
		mission.listItemMission = ListItem<MissionListItem>("MissionListItem");
		ReadyWindow ready = UI<ReadyWindow>("ReadyWindow");
		StoreWindow store = UI<StoreWindow>("StoreWindow");
		GameObject items = Prefabs.Obj("ItemStore", store.gameObject, typeof(ItemStore));
		GameObject dias = Prefabs.Obj("DiaStore", store.gameObject, typeof(DiaStore));
		GameObject exchange = Prefabs.Obj("ExchangeStore", store.gameObject, typeof(ExchangeStore));
		store.List = new GameObject[] { items, dias, exchange };
		At(dias.transform, 700f, 0f, -1f);
		At(exchange.transform, 700f, 0f, -1f);
		dias.GetComponent<DiaStore>().listItemPrefab = ListItem<DiaListItem>("DiaListItem");
		MapSelectWindow map = UI<MapSelectWindow>("MapSelectWindow");
		map.oilSubtrack = Prefabs.Obj("oilSubtrack", map.gameObject, typeof(MeshRenderer));
		map.loading = Prefabs.Obj("Loading", map.gameObject, typeof(Loading), typeof(BoxCollider)).GetComponent<Loading>();
		map.SimplicityStore = Prefabs.Obj("SimplicityStore", map.gameObject, typeof(SimplicityStore), typeof(StoreToStart));
		map.SimplicityStore.GetComponent<StoreToStart>().mapSelectWindow = map;
		map.SimplicityStore.GetComponent<StoreToStart>().obj = map.SimplicityStore;
		hidden.Add(map.SimplicityStore);
		UpgradeWindow upgrade = UI<UpgradeWindow>("UpgradeWindow");
		WindowManager wm = UI<WindowManager>("WindowManager");
		wm.window = new Window[] { mission, ready, store, map, upgrade };
		wm.background = bg;
		At(UI<DailyCheck>("DailyCheck"), 1500f, 0f, 0f);
		At(UI<DiaPackageBuy10>("DiaPackageBuy10"), 1000f, 0f, 5f);
		UI<btnOff>("btnOff");
		TTRobby tt = UI<TTRobby>("TTRobby");
		foreach (Window w in wm.window) Fill.Script(w, scene);
		hidden.Add(mission.IconNew_Mission.gameObject);	// the code shows it while claimable missions wait
		ready.TextPrice.transform.parent = ready.IconDia.transform;	// each price shows with its money's icon
		ready.TextGoldPrice.transform.parent = ready.IconGold.transform;
		tt.readyBtn = mission.BtnReady.gameObject;
		tt.startBtn = ready.BtnStart.gameObject;
		tt.btnMap = map.BtnMap[0].gameObject;
		Fill.Script(tt, scene);
		Art(tt.arrow); foreach (GameObject g in tt.caseimg) Art(g);	// the tutorial's arrow and panels are pictures
		Fill.Script(top, scene);
		for (int i = 0; i < top.OilCount.Length; i++)
		{
			top.OilCount[i].transform.parent = top.OilMaxCount[i].transform;
			At(top.OilCount[i].transform, 0f, 0f, -1f);
		}
		// the oil refill popup holds its OK and Cancel buttons and waits inactive
		top.BtnOK.transform.parent = top.OilRechargePopup.transform;
		top.BtnCancel.transform.parent = top.OilRechargePopup.transform;
		hidden.Add(top.OilRechargePopup);
		Gather(mission, mission.Left);
		Gather(ready, ready.Right, ready.Left, ready.Bottom);
		Gather(store, store.Right, store.Left, store.Bottom);
		Gather(map, map.Center, map.Bottom);
		Gather(upgrade, upgrade.Center, upgrade.Bottom);
		Fill.Script(map.loading, scene);
		Gather(map.loading, map.loading.sprite.gameObject);
		At(map.loading.sprite.transform, 1000f, 0f, 200f);
		// hidden windows wait off screen (their Close positions); the Mission window slides in at start
		At(mission.Left.transform, -620f, -38f, 0f); At(mission.Right.transform, 370f, 0f, 0f);
		At(ready.Left.transform, -600f, 6f, 0f); At(ready.Bottom.transform, 0f, -300f, 0f); At(ready.Right.transform, 700f, 0f, 0f);
		At(store.Left.transform, -500f, 0f, 0f); At(store.Right.transform, 700f, 0f, 0f); At(store.Bottom.transform, -309f, -300f, 0f);
		At(map.Center.transform, 800f, 0f, 0f); At(map.Bottom.transform, -315f, -300f, 0f);
		At(upgrade.Center.transform, 800f, 0f, 0f); At(upgrade.Bottom.transform, -319f, -300f, 0f);
	}

	// The mission-complete popup waits off screen; its receive rows wait inactive until a mission check shows them.
	static void MissionComplete()
	{
		MissionCompletePopup popup = UI<MissionCompletePopup>("MissionCompletePopup");
		At(popup, 1000f, 0f, 200f);
		Fill.Script(popup, scene);
		foreach (UIButton b in popup.BtnReceive) hidden.Add(b.gameObject);
	}

	// A list item prefab (UIScrollList.CreateItem clones it): the item script and its container.
	static T ListItem<T>(string name) where T : Component
	{
		return Prefabs.Prefab(name, typeof(T), typeof(UIListItemContainer)).GetComponent<T>();
	}

	// The race: road, items, HUD, briefing (Loading), pause, continue offer, result, and the in-game tutorial.
	static void InGame()
	{
		Camera main = MainCamera(typeof(PlayerCamera));
		MapManager mm = Root("MapManager", typeof(MapManager)).GetComponent<MapManager>();
		mm.mapList = Prefabs.Maps();
		mm.startPoint = Prefabs.Prefab("StartPoint", typeof(MeshRenderer));
		Root("EventManager", typeof(EventManager)).GetComponent<EventManager>().elements = Prefabs.Elements();
		MissionComplete();
		Off(UI<DiaPackageBuy18>("DiaPackageBuy18"));
		Off(UI<DiaPackageBuy18>("DiaPackageBuy18_iPad"));
		Off(UI<DiaPackageBuy18Continue>("DiaPackageBuy18Continue"));
		Off(UI<DiaPackageBuy18Continue>("DiaPackageBuy18Continue_iPad"));
		Off(UI<PausePopup>("PausePopup"));
		Off(UI<ContinueEffect>("ContinueEffect"));
		At(UI<PackageBuy>("PackageBuy"), 1000f, 0f, 8f);
		ResultWindow result = UI<ResultWindow>("ResultWindow");
		InGameUI hud = UI<InGameUI>("InGameUI");
		hud.CamUI = cam.GetComponent<Camera>();
		hud.CamMain = main;
		MoveController move = UI<MoveController>("MoveController");
		Fill.Script(move, scene);
		At(move.BtnLeft, -300f, -200f, 0f);	// the steering buttons in the bottom corners, clear of the HUD's buttons
		At(move.BtnRight, 300f, -200f, 0f);
		UI("BoosterTimmer", typeof(BoosterTimmer), typeof(MeshRenderer));
		UI("SpeedGauge", typeof(SpeedGaugeEffect));
		UI("IndeDia", typeof(IndeDia));
		UI("IndeGold", typeof(IndeGold));
		UI("BossTextShow", typeof(BossTextShow));
		At(UI<TitlePopup>("TitlePopup"), -1000f, 0f, -200f);
		At(UI<PaymentWindow>("PaymentWindow"), 1500f, 0f, 0f);
		Loading loading = UI<Loading>("Loading");
		loading.gameObject.AddComponent<BoxCollider>().size = new Vector3(960f, 640f, 10f);
		At(loading, 0f, 0f, 400f);
		TTGame tt = UI<TTGame>("TTGame");
		tt.oil = Prefabs.Item("TTOil", TriggerType.Oil, new Vector3(6f, 1f, 8f), null, typeof(TTDistroy));
		tt.puddle = Prefabs.Item("TTPuddle", TriggerType.Puddle, new Vector3(6f, 1f, 8f), null, typeof(TTDistroy));
		tt.Booster = Prefabs.Item("TTEnergy", TriggerType.BoosterItem, new Vector3(2f, 2f, 2f), typeof(TTAni), typeof(TTDistroy));
		tt.endingPopup = Prefabs.Obj("endingPopup", tt.gameObject);
		Prefabs.Obj("EndingPanel", tt.endingPopup, typeof(TTcItem));
		hidden.Add(tt.endingPopup);
		Fill.Script(hud, scene);
		Off(hud.OilEff);	// the oil splash shows itself when the car drives through oil
		Fill.Script(result, scene);
		tt.btnBoost = hud.BtnBoost;
		tt.btnFever = hud.BtnFever;
		Fill.Script(tt, scene);
		Art(tt.frame); foreach (GameObject g in tt.objText) Art(g);	// the stage texts and their frame are pictures
		foreach (GameObject g in new[] { tt.energyimg, tt.carimg, tt.freeDrive }) { Art(g); hidden.Add(g); }	// the board's goals wait for their stage
		Fill.Script(loading, scene);
		Gather(loading, loading.sprite.gameObject);
		At(loading.sprite.transform, 0f, 0f, 200f);
		Gather(result, result.ObjResult, result.BackgroundUnder);
		At(result.BuyCarPopup, 1000f, 0f, 8f);	// the car offer waits off screen until SetPopupIndex
		At(result.BackgroundUnder.transform, -2000f, 0f, 1f);
		At(result.ObjResult.transform, 1000f, 35f, 0f);
	}
}
