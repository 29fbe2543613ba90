/*
 * Runs a vehicle's flame and booster effects and a boost countdown timer. Initialize finds the
 * fire_L and fire_R children. Only when the parent is tagged Player does it also create, under
 * each flame, four hidden duration-effect variants and one hidden normal-run flame. While the game
 * runs, Update counts durationTime down; once the time is used up it hides the duration effects
 * and clears useBooster. Initialize must run before the other methods, because they read the
 * arrays it fills.
 */
using UnityEngine;

public class Booster : MonoBehaviour {
	public bool useBooster;
	public float durationTime;
	private GameObject boostUpgrade;
	/// <summary>
	/// Passed to BoostDurationSet each frame through BoosterUpdate, but only with enable false,
	/// where kind is ignored.
	/// </summary>
	public int index = -1;
	public GameObject[] normal = new GameObject[2];		// 불꽃.
	private GameObject[] boostFire = new GameObject[2];	// 부스터.
	private GameObject[] boostDuration = new GameObject[2];
	private GameObject[] boostDuration2 = new GameObject[2];
	private GameObject[] boostDuration3 = new GameObject[2];
	private GameObject[] boostDuration4 = new GameObject[2];
	
	private static Booster _instance = null;
	/// <summary>
	/// Looked up on first access and then cached; if no Booster exists in the scene, this returns
	/// null.
	/// </summary>
	public static Booster instance {
		get {
			if (_instance == null)	_instance = FindObjectOfType( typeof(Booster) ) as Booster;
			
			return _instance;
		}
	}
	
	public void Initialize() {
		useBooster = false;
		durationTime = 0.0f;

		if (transform.FindChild("fire_L"))			boostFire[0] = transform.FindChild("fire_L").gameObject;
		if (transform.FindChild("fire_R"))			boostFire[1] = transform.FindChild("fire_R").gameObject;

		// Requires a parent. For non-player parents the duration arrays stay null, so
		// BoostDurationSet returns at once for them.
		if (transform.parent.tag == "Player") {
			GameObject normalObj = Resources.Load("Effect/NormalRun") as GameObject;
			for (int i=0; i<2; i++) {
				if (boostFire[i] != null) {
			        Vector3 pos = Vector3.zero;
					boostDuration[i]				= Instantiate(Resources.Load("Effect/Player_BoosterDuration")) as GameObject;
					pos = boostFire[i].transform.position;	pos.z -= 0.2f;
					boostDuration[i].transform.localPosition		= pos;
					boostDuration[i].transform.parent				= boostFire[i].transform;
					boostDuration[i].SetActiveRecursively(false);

					if (transform.parent.tag == "Player") {
						boostDuration2[i]				= Instantiate(Resources.Load("Effect/Player_BoosterDuration2")) as GameObject;
						pos = boostFire[i].transform.position;	pos.z -= 0.2f;
						boostDuration2[i].transform.localPosition		= pos;
						boostDuration2[i].transform.parent				= boostFire[i].transform;
						boostDuration2[i].SetActiveRecursively(false);

						boostDuration3[i]				= Instantiate(Resources.Load("Effect/Player_BoosterDuration3")) as GameObject;
						pos = boostFire[i].transform.position;	pos.z -= 0.2f;
						boostDuration3[i].transform.localPosition		= pos;
						boostDuration3[i].transform.parent				= boostFire[i].transform;
						boostDuration3[i].SetActiveRecursively(false);

						boostDuration4[i]				= Instantiate(Resources.Load("Effect/Player_BoosterDuration4")) as GameObject;
						pos = boostFire[i].transform.position;	pos.z -= 0.2f;
						boostDuration4[i].transform.localPosition		= pos;
						boostDuration4[i].transform.parent				= boostFire[i].transform;
						boostDuration4[i].SetActiveRecursively(false);
					}

					normal[i]				= Instantiate(normalObj) as GameObject;
					pos = boostFire[i].transform.position;	pos.y += 0.25f;	pos.z -= 4.0f;
					normal[i].transform.localPosition		= pos;
					normal[i].transform.parent				= boostFire[i].transform;
					normal[i].SetActiveRecursively(false);
				}
			}

			// 업그레이드.
			if (boostUpgrade == null) {
				boostUpgrade = Resources.Load("Effect/Player_BoosterUpgrade") as GameObject;
			}
		}
	}
	
	void Update() {
		if (!SceneManager.instance.gameStart || SceneManager.instance.gameEnd) return;

		BoosterUpdate(index);

		// BoosterUpdate subtracts time before this check. From 0.01 with a 0.016 frame step, the
		// time drops to -0.006 and the boost ends on that same frame; the effects are hidden on
		// the next frame.
		if (useBooster && durationTime <= 0.0f) {
			useBooster = false;
		}
	}

	void BoosterUpdate(int index) {
		if (durationTime > 0.0f) {
			durationTime -= Time.deltaTime;
		}

		else {
			BoostDurationSet ( index , false );
		}
	}

	public void Stop() {
		useBooster = false;
		durationTime = 0.0f;

		for (int i=0; i<2; i++) {
			// BoostDurationSet already covers both sides, so each pass hides every variant on both
			// flames.
			if (transform.parent.tag == "Player") BoostDurationSet ( 0 , false);
			else {
				if (boostDuration[i])	boostDuration[i].SetActiveRecursively(false);
			}
		}
	}
	
	public void Reset() {
		useBooster = false;
		durationTime = 0.0f;

		BoostDurationSet ( 0 , false );

		for (int i=0; i<2; i++) {
			if (normal[i])	normal[i].SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Starts only the timer and shows no effect; the caller picks a variant with BoostDurationSet.
	/// </summary>
	public void NpcBooster(float time) {
		useBooster = true;
		durationTime = time;
	}
	
	/// <summary>
	/// Shows both normal-run flames; Reset hides them again.
	/// </summary>
	public void NormalUse() {
		for (int i=0; i<2; i++) {
			if (normal[i])	normal[i].SetActiveRecursively(true);
		}
	}

	public void BoostDurationSet ( int kind , bool enable) {
		for (int i=0; i<2; i++) {
			// If any variant is missing on a side, the method returns and leaves that side and all
			// later sides as they are.
			if (boostDuration[i] == null || boostDuration2[i] == null || boostDuration3[i] == null || boostDuration4[i] == null) return;

			if (enable) {
				// Each kind from 0 to 3 shows its own variant and hides the other three. Any other
				// kind with enable true changes nothing.
				if (kind == 0) {
					boostDuration[i]	.SetActiveRecursively(true);
					boostDuration2[i]	.SetActiveRecursively(false);
					boostDuration3[i]	.SetActiveRecursively(false);
					boostDuration4[i]	.SetActiveRecursively(false);
				}
				else if (kind == 1) {
					boostDuration2[i]	.SetActiveRecursively(true);
					boostDuration[i]	.SetActiveRecursively(false);
					boostDuration3[i]	.SetActiveRecursively(false);
					boostDuration4[i]	.SetActiveRecursively(false);
				}
				else if (kind == 2) {
					boostDuration3[i]	.SetActiveRecursively(true);
					boostDuration[i]	.SetActiveRecursively(false);
					boostDuration2[i]	.SetActiveRecursively(false);
					boostDuration4[i]	.SetActiveRecursively(false);
				}
				else if (kind == 3) {
					boostDuration4[i]	.SetActiveRecursively(true);
					boostDuration[i]	.SetActiveRecursively(false);
					boostDuration2[i]	.SetActiveRecursively(false);
					boostDuration3[i]	.SetActiveRecursively(false);
				}
			}

			else {
				boostDuration[i]	.SetActiveRecursively(false);
				boostDuration2[i]	.SetActiveRecursively(false);
				boostDuration3[i]	.SetActiveRecursively(false);
				boostDuration4[i]	.SetActiveRecursively(false);
			}
		}
	}

	public void BoosterUpgrade() {
		// Needs the player setup from Initialize, because boostUpgrade and boostDuration[0] are
		// only set for players. Each call adds a new copy, and this method never removes it.
		if (boostFire[0]) {
			GameObject obj = Instantiate(boostUpgrade) as GameObject;
			if (obj) {
				obj.transform.parent = boostFire[0].transform;
				Vector3 pos = boostDuration[0].transform.position;
				// Keeps the height and depth of the left duration effect, takes the booster's own
				// x, and moves 0.75 back on z.
				pos.x = transform.position.x;
				pos.z -= 0.75f;
				obj.transform.position = pos;
			}
		}
	}
}
