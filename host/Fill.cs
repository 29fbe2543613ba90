// The generic filler: after a scene's or prefab's objects are made, every Unity-serialized
// field of a game script that the host left unset is filled the plain way. Art and controls get a blank placeholder
// child named after the field; a field of a game script type that stands on its own in a scene gets the scene's object
// (or stays null when the scene has none); other game script types get a placeholder child carrying that script.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Fill
{
	/// <summary>
	/// Game scripts are the types in SceneManager's assembly. Engine and library types fall outside
	/// it. That ends the base-type walk and keeps those types out of scene lookup and refilling.
	/// </summary>
	static readonly Assembly game = typeof(SceneManager).Assembly;

	// Fields the game sets itself at run time, finds by itself, or never reads: left as they are.
	static readonly HashSet<string> skip = new HashSet<string> {
		"SceneManager.player", "SceneManager.playerC", "SceneManager.inGameUI", "SceneManager.popupMissionComplete",
		"SceneManager.feverObject", "ReadyWindow.diaPackage", "TopMenuWindow.diaPackage18", "ContinueEffect.DiaPackage18",
		"InGameUI.DiaPackage", "BuyCarPopup.diaPackage", "ExchangeStore.diaPackage18", "WindowManager.currentWindow",
		"MissionListItem.parent", "FeverBackground.player", "TTGame.player", "TTDistroy.player", "Billboard.mainCamera",
		"EventManager.elements", "EventManager.energys", "EventManager.explosionResource", "EventManager.clashResource",
		"EventManager.bossExplosion", "EventManager.byCrashAnimation", "BoosterBase.base1", "BoosterBase.base2",
		"BoosterBase.meshObject", "BossBoosterBase.base1", "BossBoosterBase.base2", "BossBoosterBase.meshObject",
		"PlayerBoosterDuration.child1", "PlayerBoosterDuration.child2", "MessagePopup_s.col", "DiaStore.BtnDia",
		"DiaStore.Icon", "DiaStore.Text", "DiaStore.Selected", "DiaPackageBuy18.continueEff",
		"DiaPackageBuy18Continue.continueEffect", "MissionCompletePopup.script", "InGameUI.boosterTimer",
		"Npc.skullObjectBlink", "Boss.bossBoosterBaseC", "Boss.normal", "Boss.BossSpeedObj", "Boss.exclamationMark",
		"Booster.normal", "Car.magnetObject", "Car.animations", "Car.body", "Car.bodyPivot", "Car.boxCollider",
		"Car.boosterC", "Player.eventEatEffect", "Player.boosterBaseC",
	};

	// Array sizes the code indexes (an array not listed stays as Unity would load it: empty, or as the code made it).
	public static readonly Dictionary<string, int> sizes = new Dictionary<string, int> {
		{ "Loading.spriteMission", 3 }, { "Loading.targetValue", 3 },
		{ "TopMenuWindow.OilMaxCount", 10 }, { "TopMenuWindow.OilCount", 10 },
		{ "ReadyWindow.BarAblility", 5 }, { "ReadyWindow.BarAblilityUpgrade", 5 }, { "ReadyWindow.BarAblilityMax", 5 },
		{ "ReadyWindow.textAbility", 5 }, { "ReadyWindow.Ability", 3 },
		{ "UpgradeWindow.IconMax", 3 }, { "UpgradeWindow.TextEngineValue", 2 }, { "UpgradeWindow.TextBoosterValue", 2 },
		{ "UpgradeWindow.TextRemainTimeValue", 2 }, { "UpgradeWindow.Arrow", 3 }, { "UpgradeWindow.UpgradeBar2", 3 },
		{ "UpgradeWindow.UpgradeBar6", 3 }, { "UpgradeWindow.BtnUpgrade", 3 }, { "UpgradeWindow.TextGold", 3 },
		{ "MapSelectWindow.BtnMap", 3 }, { "StoreWindow.BtnTap", 3 }, { "StoreWindow.SelectImage", 3 },
		{ "ItemStore.BtnItem", 5 }, { "ItemStore.Selected", 5 }, { "ItemStore.Count", 5 },
		{ "SimplicityStore.BtnItem", 5 }, { "SimplicityStore.Selected", 5 }, { "SimplicityStore.Count", 5 },
		{ "ExchangeStore.BtnDia", 4 }, { "ExchangeStore.Selected", 4 },
		{ "DiaListItem.BtnDia", 3 }, { "DiaListItem.Icon", 3 }, { "DiaListItem.Text", 3 }, { "DiaListItem.Selected", 3 },
		{ "MissionCompletePopup.Text", 3 }, { "MissionCompletePopup.BtnReceive", 3 },
		{ "DailyCheck.Icon", 8 }, { "BuyCarPopup.BackgroundImages", 3 }, { "ResultWindow.text", 13 },
		{ "InGameUI.HeartEff", 3 }, { "InGameUI.StoreItem", 5 },
		{ "StartCountEffect.StartCount_Left", 3 }, { "StartCountEffect.StartCount_Right", 3 },
		{ "TTRobby.caseimg", 13 }, { "TTGame.objText", 10 },
		{ "MapManager.skyboxs", 3 }, { "ReadyWindow.prefabs", 2 }, { "TopMenuWindow.prefabs", 2 },
		{ "ExchangeStore.prefabs", 2 }, { "InGameUI.prefabs", 2 }, { "BuyCarPopup.prefabs", 2 }, { "ContinueEffect.prefabs", 2 },
	};

	// Script types that stand as their own object in a scene or prefab: a field of such a type points to that object.
	static readonly HashSet<Type> placed = new HashSet<Type> {
		typeof(SceneManager), typeof(PlayerData), typeof(SoundManager), typeof(DataManager), typeof(PopupWindow),
		typeof(EventManager), typeof(MapManager), typeof(InGameUI), typeof(Loading), typeof(WindowManager),
		typeof(TopMenuWindow), typeof(MissionWindow), typeof(ReadyWindow), typeof(StoreWindow), typeof(MapSelectWindow),
		typeof(UpgradeWindow), typeof(Background), typeof(OptionPopup), typeof(CarUpgradePopup), typeof(PackageBuy),
		typeof(DiaPackageBuy18), typeof(DiaPackageBuy18Continue), typeof(PaymentWindow), typeof(MoveController),
		typeof(BoosterTimmer), typeof(TTGame), typeof(TTRobby), typeof(MissionCompletePopup), typeof(ContinueEffect), typeof(ResultWindow), typeof(PausePopup),
	};

	// What a script's own object must carry besides it (the code gets it from its own object).
	static readonly Dictionary<Type, Type[]> companions = new Dictionary<Type, Type[]> {
		{ typeof(OilEffect), new[] { typeof(PackedSprite) } }, { typeof(RandomItemEffect), new[] { typeof(PackedSprite) } },
		{ typeof(PangEffect), new[] { typeof(PackedSprite) } }, { typeof(KwangEffect), new[] { typeof(PackedSprite) } },
		{ typeof(HeartEffect), new[] { typeof(PackedSprite), typeof(MeshRenderer) } },
		{ typeof(TitleListItem), new[] { typeof(UIListItemContainer) } }, { typeof(MissionListItem), new[] { typeof(UIListItemContainer) } },
	};

	// Marks a field whose placeholder is a UI control: it gets a box collider of control size, for taps and rays.
	static bool IsControl(Type t) { return typeof(AutoSpriteControlBase).IsAssignableFrom(t) || t == typeof(UIScrollList); }

	// Fills every game script in the tree of root; scene maps a placed script type to the scene's object of it.
	public static void Tree(GameObject root, Dictionary<Type, List<Component>> scene)
	{
		// Inactive objects are included, so scripts under a hidden window are filled before
		// anything turns them on.
		foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Script(mb, scene);
	}

	public static void Script(MonoBehaviour mb, Dictionary<Type, List<Component>> scene)
	{
		for (Type t = mb.GetType(); t != null && t.Assembly == game; t = t.BaseType)
		{
			// DeclaredOnly visits each field once, under the class that declares it. Keys in skip
			// and sizes therefore name the declaring class, not a subclass.
			foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// This is the rule Unity serializes by: an instance field that is public or
				// [SerializeField], not readonly, and not [NonSerialized].
				if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				string key = t.Name + "." + f.Name;
				if (skip.Contains(key)) continue;
				Type ft = f.FieldType;
				object v = f.GetValue(mb);
				int size;
				if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
				{
					Array a = v as Array;
					// A listed length wins. An array of another length is replaced by a new one of
					// that length, and its old elements are dropped. An array of the right length
					// is kept, and only its unset slots are filled.
					if (sizes.TryGetValue(key, out size) && (a == null || a.Length != size)) a = Array.CreateInstance(ft.GetElementType(), size);
					if (a == null) a = Array.CreateInstance(ft.GetElementType(), 0);
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) as UnityEngine.Object == null) a.SetValue(Make(ft.GetElementType(), f.Name + i, i, mb.gameObject, scene), i);
					f.SetValue(mb, a);
				}
				else if (ft.IsArray && sizes.TryGetValue(key, out size) && (v == null || ((Array)v).Length != size))
					f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), size));
				else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && v as UnityEngine.Object == null)
					f.SetValue(mb, Make(ft, f.Name, 0, mb.gameObject, scene));
				else if (ft == typeof(string) && v == null)
					f.SetValue(mb, "");
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null)
					f.SetValue(mb, Activator.CreateInstance(ft));
			}
		}
	}

	/// <summary>
	/// Order matters here. A scene object is preferred over any placeholder, and a placed type with
	/// none in the scene stays null instead of getting a copy of its own.
	/// </summary>
	static object Make(Type t, string name, int index, GameObject owner, Dictionary<Type, List<Component>> scene)
	{
		if (t.Assembly == game)
		{
			List<Component> found;
			// Slots take the scene's objects in turn: with two found, slots 0, 1, 2 get objects 0,
			// 1, 0. A list here must not be empty, because % by zero throws.
			if (scene.TryGetValue(t, out found)) return found[index % found.Count];
			if (placed.Contains(t)) return null;
		}
		if (t == typeof(GameObject)) return Child(name, owner);
		if (t == typeof(Transform)) return Child(name, owner).transform;
		if (typeof(Component).IsAssignableFrom(t))
		{
			GameObject go = Child(name, owner);
			Component c = go.AddComponent(t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t);
			if (IsControl(t)) go.AddComponent<BoxCollider>().size = new Vector3(80f, 40f, 1f);
			// Game.ScreenPoint only looks through orthographic cameras.
			if (c is Camera) ((Camera)c).orthographic = true;
			Type[] with;
			if (companions.TryGetValue(t, out with)) foreach (Type w in with) go.AddComponent(w);
			// A new game script is filled in turn, with its own placeholders under its own object.
			if (t.Assembly == game) Script((MonoBehaviour)c, scene);
			return c;
		}
		// Other asset types are built directly, with non-public constructors allowed, and named
		// after the field.
		UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(t, true);
		o.name = name;
		return o;
	}

	// A blank child, laid out on a grid under its owner so that no two placeholders of one owner share a point.
	public static GameObject Child(string name, GameObject owner)
	{
		// k is the child count before this child is added. There are eight columns 40 apart, from
		// x -140 to 140, and six rows 24 down: k = 9 gives (-100, -24). From k = 48 on, points
		// repeat those of k - 48.
		int k = owner.transform.childCount;
		GameObject go = new GameObject(name);
		go.transform.parent = owner.transform;
		go.transform.localPosition = new Vector3(-140f + k % 8 * 40f, -(k / 8 % 6) * 24f, 0f);
		return go;
	}
}
