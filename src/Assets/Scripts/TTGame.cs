/*
 * Runs a scripted in-race tutorial as a state machine that advances through lane-dodging steps,
 * energy collection, car destruction, fever and free driving. Start removes this object if the
 * saved tutorial flag is already set. Otherwise it puts SceneManager into tutorial mode. Update
 * polls the player each frame. Once a step is finished it calls InterimCheckFunc, which changes
 * state and restarts CheckFunc. CheckFunc clears the previous step's objects and starts the
 * spawner coroutine for the new state. Instruction panels pause play by setting Time.timeScale to
 * 0, and ClickNextMission resumes play based on objindex. OnClickNext resets the save data and
 * loads the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class TTGame : MonoBehaviour  
{
	/// <summary>
	/// InterimCheckFunc moves through these in the order 1_1, 1_2, 1_3, 1_4, 2, 3, 4, 5. The
	/// numeric values are never compared, only the identities. stateEnd is handled in CheckFunc and
	/// InterimCheckFunc.
	/// </summary>
	public enum State
	{
		None  = 0,
		state1_1 = 11,
		state1_2 = 12,
		state1_3 = 13,
		state1_4 = 14,
		state2 = 20,
		state3 = 30,
		state4 = 40,
		state5 = 50,
		stateEnd = 100
	}
	/// <summary>
	/// Starts at None, the enum default, which Update treats as "tutorial not yet begun".
	/// </summary>
	public State state;
	
	/// <summary>
	/// Copied from the saved flag in Start. While it is true, CheckFunc skips all stage setup.
	/// </summary>
	public bool isTTComplete = false;
	/// <summary>
	/// Set to true by each spawner coroutine once it has filled stageObjects. While true, Update
	/// watches for the player passing the last object. DestroyListObj clears it.
	/// </summary>
	public bool destroyCheck = false;
	public bool[] caseComplete = new bool[5];
	/// <summary>
	/// Gate for advancing the stage-1 steps and state4 in InterimCheckFunc. Spawners and FeverCheck
	/// set it to true.
	/// </summary>
	public bool interimCheck = true;
	
	public Transform player;
	private static TTGame _instance = null;
	 
	/// <summary>
	/// Finds the scene's TTGame on first access and caches it. Returns null if none exists.
	/// </summary>
	public static TTGame instance{
		get{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(TTGame)) as TTGame;
			}
			return _instance;
		}
	} 
	
	/// <summary>
	/// Objects spawned for the current step. Update takes the z of the last entry as the end of the
	/// step.
	/// </summary>
	public List<Transform> stageObjects;
	
	public GameObject oil;
	public GameObject puddle;
	public GameObject Booster;
	
	public PackedSprite leftArrow;
	public PackedSprite rightArrow;
	public PackedSprite forwardArrow;
	
	public UIButton btnBoost;
	public UIButton btnFever;
	
	/// <summary>
	/// Lane index chosen by CreEnergyFunc (0–4), which ArrowCheck2 steers toward. The starting
	/// value 5 makes ArrowCheck2 show the forward arrow until the first energy row spawns.
	/// </summary>
	private int rVal = 5;
	
	/// <summary>
	/// Compared against 10 in InterimCheckFunc to end stage 2. It is shown on count1 and zeroed by
	/// ObjectOff.
	/// </summary>
	public int chargeCount = 0;
	/// <summary>
	/// Refreshed from playerC.destroyCount every frame in state3. Stage 3 ends at 40.
	/// </summary>
	public int destroyCarCount = 0;
	public int currentLine = 0;
	
	public InGameUI ingameUI;
	
	public Vector3 currentPos;
	/// <summary>
	/// Used by SelectNpc and InitTarget. sDis is the best distance found so far and tDis is the
	/// last distance measured. Both restart at 300, so only NPCs between 80 and 300 units away can
	/// be chosen.
	/// </summary>
	private RaycastHit hit;
	private GameObject target;
	private bool isGetTarget;
	private float sDis = 300.0f;
	private float tDis = 300.0f;
	
	public PackedSprite fLeftRing;
	public PackedSprite fRightRing;
	public PackedSprite fFeverRing;
	public PackedSprite fBoosterRing;
	public PackedSprite fArrow;
	public PackedSprite bArrow;
	
	/// <summary>
	/// Stays false until BoosterCheck first runs. Until then, Update in state3 schedules
	/// BoosterCheck with a 2-second Invoke instead of calling it directly.
	/// </summary>
	public bool firstArrow;
	
	public TTMissionEffect missionEffect;
	public TTBoardEffect missionBoard;
	public PackedSprite missionText;
	
	public GameObject carimg;
	public GameObject energyimg;
	public GameObject freeDrive;
	
	public UIButton NextBtn;
	public UIButton NextBtn2;
	
	public GameObject endingPopup;
	
	public ImageNumber count1;
	public ImageNumber count2;
	
	public GameObject F1;
	public GameObject F2;
	
	public GameObject frame;
	public GameObject[] objText;
	/// <summary>
	/// Index of the objText panel currently shown. 9 is the intro, 0 the first lesson, 1–2 after
	/// stage 1, 3–5 after stage 2, 6–7 fever, 8 the final panel. ClickNextMission uses it to pick
	/// the next panel.
	/// </summary>
	private int objindex;
	
	/// <summary>
	/// Makes Update start CheckFunc from state None only once.
	/// </summary>
	private bool justOne;
	/// <summary>
	/// Makes sure ttTruckLine is requested only once in state5.
	/// </summary>
	private bool isTruckLine;
	
	public PackedSprite BackGround;
	
	void Start() 
	{
		// Index 0 of tt_InGame is the tutorial-done flag that OnClickNext sets.
		isTTComplete = PlayerData.instance.myInfo.tt_InGame[0];

		if(isTTComplete)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			// Life 0 and a 30-second lap timer are the settings each tutorial step restarts from.
			SceneManager.instance.ttmode = true;
			SceneManager.instance.playerC.currentLife = 0;
			SceneManager.instance.lapTime = 30.0f;
			
			SceneManager.instance.inGameUI.InitTTMode();
			
			btnBoost.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btnFever.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			
			objindex = 0;
			frame.SetActiveRecursively(false);
			
			for(int i = 0; i < objText.Length; i++)
			{
				objText[i].SetActiveRecursively(false);
			}
			
			BackGround.gameObject.SetActiveRecursively(false);
			
			// The button calls the method by its string name, so renaming ClickNextMission
			// silently breaks the Next button.
			NextBtn2.scriptWithMethodToInvoke = this;
			NextBtn2.methodToInvoke = "ClickNextMission";
			NextBtn2.SetInputDelegate(ButtonInputDelegate);
			
			NextBtn.gameObject.SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Public reset that zeroes both counters and chargeCount and hides every arrow, ring and
	/// disabled-button image.
	/// </summary>
	public void ObjectOff()
	{
		count1.Number = 0;
		count2.Number = 0;
		
		count1.gameObject.SetActiveRecursively(false);
		count2.gameObject.SetActiveRecursively(false);
		
		missionBoard.SetNumberAct(false);
		
		chargeCount = 0;
		
		leftArrow.gameObject.SetActiveRecursively(false);
		rightArrow.gameObject.SetActiveRecursively(false);
		forwardArrow.gameObject.SetActiveRecursively(false);
		
		fLeftRing.gameObject.SetActiveRecursively(false);
		fRightRing.gameObject.SetActiveRecursively(false);
		fFeverRing.gameObject.SetActiveRecursively(false);
		fBoosterRing.gameObject.SetActiveRecursively(false);
		
		ingameUI.BtnFeverDisable.gameObject.SetActiveRecursively(false);
		ingameUI.BtnBoostDisable.gameObject.SetActiveRecursively(false);
		
		F1.SetActiveRecursively(false);
		F2.SetActiveRecursively(false);
		fArrow.gameObject.SetActiveRecursively(false);
		bArrow.gameObject.SetActiveRecursively(false);
	}
	
  	void Update() 
	{	
 		// StartTutorial is what moves the state out of None, so without justOne this would restart
 		// CheckFunc on every frame after the first second.
 		if(state == State.None && !justOne && SceneManager.instance.playTime > 1.0f)
		{
			justOne = true;
			StartCoroutine("CheckFunc");	
		}
		
		if(destroyCheck)
		{
			player = SceneManager.instance.player.transform;
			
			// Example: puddles spawned at car z+200 and z+400 end the step once the player's z
			// passes car z+450. CheckFunc runs synchronously here because its only yield is at the
			// end. It therefore clears stageObjects and destroyCheck, and the next spawner refills
			// them, before the next frame.
			if(stageObjects[stageObjects.Count - 1].position.z + 50 < player.transform.position.z)
			{
				InterimCheckFunc();
			}
		}
		
		if(state == State.state2)
		{
			missionBoard.ActStart();
			energyimg.SetActiveRecursively(true);
			count1.gameObject.SetActiveRecursively(true);
			count2.gameObject.SetActiveRecursively(true);
			missionBoard.SetNumberAct(true);
			count1.Number = chargeCount;
			
			// Fixed target for the energy stage, matching the check in InterimCheckFunc.
			count2.Number = 10;
			
			// Called every frame, so CheckFunc restarts each frame during stage 2. The IsInvoking
			// guard in GetEnergyFunc keeps only one energy spawn pending.
			InterimCheckFunc();
			ArrowCheck2();
		}
		else if(state == State.state3)
		{
			energyimg.SetActiveRecursively(false);
			missionBoard.SetNumberAct(true);
			carimg.SetActiveRecursively(true);
			count1.gameObject.SetActiveRecursively(true);
			count2.gameObject.SetActiveRecursively(true);
			
			destroyCarCount = (int)SceneManager.instance.playerC.destroyCount;
			count1.Number = destroyCarCount;
			
			// Fixed target matching the destroyCarCount check in InterimCheckFunc.
			count2.Number = 40;
			
			
			NothingArrow();
			InitTarget();
			InterimCheckFunc();
			
			if(!firstArrow) 
				Invoke("BoosterCheck", 2.0f);
			else
				BoosterCheck();
		}
		else if(state == State.state4)
		{
			missionBoard.SetNumberAct(false);
			FeverCheck();
		}
		else if(state == State.state5)
		{
			// The truck line is requested only once the player is out of fever.
			if(SceneManager.instance.playerC.state == CarState.fever || isTruckLine)
				return;
			
			isTruckLine = true;
			SceneManager.instance.ttTruckLine();
		}
		
		if(state == State.state1_1 ||
		   state == State.state1_2 ||
		   state == State.state1_3 ||
		   state == State.state1_4)
		   {
			   	ArrowCheck();
		   }
	}
	
	/// <summary>
	/// Runs 2 seconds after the intro through Invoke. Invoke counts scaled time and FirstFrameStart
	/// sets timeScale to 0, so this fires only after the intro panel is dismissed. It shows panel 0
	/// and pauses again, and the else branch of ClickNextMission closes that panel.
	/// </summary>
	private void StartTutorial()
	{
		frame.SetActiveRecursively(true);
		objText[0].SetActiveRecursively(true);
		objindex = 0;
		NextBtn2.gameObject.SetActiveRecursively(true);
		Time.timeScale = 0;
		state = State.state1_1;
		missionBoard.ActStart();
		StartCoroutine("CheckFunc");
	}
	
	private void ArrowCheck()
	{
		currentPos = SceneManager.instance.playerC.carPos;
		
		// Casts 150 units along +z from a point 3 units ahead of the car and 0.2 up. Spawned
		// obstacles are tagged Npc so this ray reacts to them.
		if(Physics.Raycast(currentPos + (Vector3.up * 0.2f + Vector3.forward * 3), Vector3.forward, out hit, 150.0f))
		{
			if(hit.transform.tag == "Npc")
			{
				// Example: a car at x=10 facing a puddle gets the left arrow, and one at x=0 gets
				// the right arrow. A hit on anything not tagged Npc leaves the arrows unchanged.
				if(SceneManager.instance.playerC.carPos.x >= 3)
				{
					LeftArrow();
				}
				else
				{
					RightArrow();
				}
			}
		}
		else
		{
			ForwardArrow();
		}
	}
	
	/// <summary>
	/// Points toward the x band of the lane rVal names. Example: rVal 2 with the car at x=5 shows
	/// left, and at x=0 shows forward. Cases 0 and 4 test for exactly -10 and 10, so any other x
	/// shows the turn arrow. The value 5 shows forward and any other value hides all arrows.
	/// </summary>
	private void ArrowCheck2()
	{
		currentPos = SceneManager.instance.playerC.carPos;
		
		switch(rVal)
		{
			case 0:
				if(currentPos.x != -10)
				{
					LeftArrow();
				}
				else
				{
					ForwardArrow();
				}
					
				break;	
			case 1:
				if(currentPos.x > -4)
				{
					LeftArrow();
				}
				else if(currentPos.x < -6)
				{
					RightArrow();
				}
				else
				{
					ForwardArrow();
				}
									
				break;
			case 2:
				if(currentPos.x > 1)
				{
					LeftArrow();
				}
				else if(currentPos.x < -1)
				{
					RightArrow();
				}
				else
				{
					ForwardArrow();
				}
									
				break;
			case 3:
				if(currentPos.x > 6)
				{
					LeftArrow();
				}
				else if(currentPos.x < 4)
				{
					RightArrow();
				}
				else
				{
					ForwardArrow();
				}
									
				break;
			case 4:
				if(currentPos.x != 10)
				{
					RightArrow();
				}
				else
				{
					ForwardArrow();
				}
					
				break;
			case 5:
				ForwardArrow();
			
				break;
			default:
				NothingArrow();
					
				break;
		}
	}
	/// <summary>
	/// Once the player comes within 10 units behind the target's z, this drops the target and
	/// restores both distance caps to 300 so SelectNpc can choose again.
	/// </summary>
	private void InitTarget()
	{
		if(target != null)
		{
			if(isGetTarget)
			{
				player = SceneManager.instance.player.transform;
			
				if(target.transform.position.z - 10 < player.transform.position.z)
				{
					target = null;
					tDis = 300.0f;
					sDis = 300.0f; 
					isGetTarget = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Scans npcList indices 0 to currentNpcCount - 2. It keeps the nearest NPC whose distance lies
	/// between 80 and sDis. Example: NPCs at 50, 120 and 200 units give the one at 120, because 50
	/// is under the 80 minimum.
	/// </summary>
	private void SelectNpc()
	{
		if(SceneManager.instance.npcList != null)
		{
			for(int i = 0; i < (SceneManager.instance.currentNpcCount - 1); i++)
			{
				if(SceneManager.instance.npcList[i] != null)
				{
					tDis = Vector3.Distance(SceneManager.instance.npcList[i].transform.position, SceneManager.instance.player.transform.position);

					if(tDis <= sDis && tDis >= 80.0f)
					{
						sDis = tDis;
						target = SceneManager.instance.npcList[i];
					}
				}
			}
			
			NothingArrow();
			isGetTarget = true;
		}
	}
	
	/// <summary>
	/// Clears the previous step's objects first so that a repeated or new step starts from an empty
	/// stageObjects list.
	/// </summary>
	private IEnumerator CheckFunc()
	{
		DestroyListObj();
		
		if(!isTTComplete)
		{
			TTMissionText();
			
			switch(state)
			{
				case State.None:
					// Pauses on the intro panel. StartTutorial later sets state1_1 and restarts
					// this coroutine.
					FirstFrameStart();
					Invoke("StartTutorial", 2.0f);
				break;
				
				case State.state1_1:
					StartCoroutine("PuddleFunc");
					break;
				case State.state1_2:
					StartCoroutine("OilFunc");
					break;
				case State.state1_3:
					StartCoroutine("BTruckFunc");
					break;
				case State.state1_4:
					StartCoroutine("RTruckFunc");
					break;
				
				case State.state2:
					StartCoroutine("GetEnergyFunc");
					break;
				
				case State.state3:
					StartCoroutine("BoosterStage");
					break;
				
				case State.state4:
					StartCoroutine("FeverStage");
					break;
				// No spawner here, because Update drives state5 directly.
				case State.state5:
					break;
					
				case State.stateEnd:
					StartCoroutine("TTEndFunc");
					break;
			}
		}
		
		yield break;
	}
	
	/// <summary>
	/// Each advance resets both timers, uiLapTime in milliseconds and lapTime in seconds (30000/30,
	/// or 45000/45 entering state5). A failed stage-1, 2 or 3 check keeps the same state and reruns
	/// CheckFunc, which respawns that step.
	/// </summary>
	public void InterimCheckFunc()
	{
		switch(state)
		{
			case State.state1_1:
				if(interimCheck)
				{
					state = State.state1_2;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					StartCoroutine("CheckFunc");
				}
				else
				{
					state = State.state1_1;
					StartCoroutine("CheckFunc");
				}
				break;
			case State.state1_2:
				if(interimCheck)
				{
					state = State.state1_3;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					StartCoroutine("CheckFunc");
				}
				else
				{
					state = State.state1_2;
					StartCoroutine("CheckFunc");
				}
				break;
			case State.state1_3:
				if(interimCheck)
				{
					state = State.state1_4;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					StartCoroutine("CheckFunc");
				}
				else
				{
					state = State.state1_3;
					StartCoroutine("CheckFunc");
				}
				break;
			case State.state1_4:
				if(interimCheck)
				{
					state = State.state2;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					missionBoard.ActEnd();
					// MissionClear runs after the state changes, so it shows the panel for the new
					// state. Here that is objText[1] for state2.
					MissionClear();
					StartCoroutine("CheckFunc");
				}
				else
				{
					state = State.state1_4;
					StartCoroutine("CheckFunc");
				}
				break;
				
			case State.state2:
				if(chargeCount >= 10)
				{
					state = State.state3;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					missionBoard.ActStart();
					MissionClear();
					// Cancels the pending energy row. BoosterStage, started by CheckFunc for
					// state3, schedules a new one.
					CancelInvoke("CreEnergyFunc");
					StartCoroutine("CheckFunc");
				}
				else
				{
					state = State.state2;
					StartCoroutine("CheckFunc");
				}
				break;
				
			case State.state3:
				if(destroyCarCount >= 40)
				{
					carimg.SetActiveRecursively(false);
					state = State.state4;
					SceneManager.instance.uiLapTime = 30000;
					SceneManager.instance.lapTime = 30.0f;
					MissionClear();
					StartCoroutine("CheckFunc");
					count1.gameObject.SetActiveRecursively(false);
					count2.gameObject.SetActiveRecursively(false);
				}
				else
				{
					state = State.state3;
					StartCoroutine("CheckFunc");
				}
				break;
				
			case State.state4:
				// There is no else branch, so state4 never respawns. FeverCheck sets interimCheck
				// before calling this method.
				if(interimCheck)
				{
					state = State.state5;
					SceneManager.instance.uiLapTime = 45000;
					SceneManager.instance.lapTime = 45.0f;
					missionBoard.ActEnd();
					MissionClear();
					StartCoroutine("CheckFunc");
				}
				break;
				
			case State.state5:
				break;
				
			case State.stateEnd:
				// Shows the background that FadeOut fades in before the final panel.
				BackGround.gameObject.SetActiveRecursively(true);
				StartCoroutine("FadeOut");
				break;
		}
	}
	
	public void DestroyListObj()
	{	
		// Runs only after a spawner has set destroyCheck. Unity destroys the objects at the end of
		// the frame, but the list is emptied right away.
		if(!destroyCheck)
			return;
		
		if(stageObjects == null)
			return;
			
		if(stageObjects.Count <= 0)
			return;
			
		for(int i = 0; i < stageObjects.Count; i++)
		{
			Destroy(stageObjects[i].gameObject);
		}
		
		stageObjects.Clear();
		
		destroyCheck = false;
	}

	/// <summary>
	/// Places three puddles in a row 200 ahead at x -10, 0 and 10, then two at 400 ahead at x -5
	/// and 5. The farthest one is added last. All are tagged Npc for ArrowCheck, and the method
	/// returns without yielding.
	/// </summary>
	private IEnumerator PuddleFunc()
	{
		interimCheck = true;
		
		Vector3 vPos = SceneManager.instance.playerC.carPos;
		vPos.y = 0.1f;
		vPos.z += 200;
		int i = 0;
		
		while(i < 5)
		{
			if(i == 0)
			{
				vPos.x = -10;
				GameObject obj = Instantiate(puddle, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 1)
			{
				vPos.x = 0;
				GameObject obj = Instantiate(puddle, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 2)
			{
				vPos.x = 10;
				GameObject obj = Instantiate(puddle, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 3)
			{
				vPos.z += 200;
				vPos.x = -5;
				GameObject obj = Instantiate(puddle, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 4)
			{
				vPos.x = 5;
				GameObject obj = Instantiate(puddle, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			
			i++;
		}
		
		destroyCheck = true;
		
		yield break;
	}
	
	/// <summary>
	/// Same layout as PuddleFunc using the oil prefab.
	/// </summary>
	private IEnumerator OilFunc()
	{
		interimCheck = true;
		
		Vector3 vPos = SceneManager.instance.playerC.carPos;
		vPos.y = 0.1f;
		vPos.z += 200;
		int i = 0;
		
		while(i < 5)
		{
			if(i == 0)
			{
				vPos.x = -10;
				GameObject obj = Instantiate(oil, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 1)
			{
				vPos.x = 0;
				GameObject obj = Instantiate(oil, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 2)
			{
				vPos.x = 10;
				GameObject obj = Instantiate(oil, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 3)
			{
				vPos.x = -5;
				vPos.z += 200;
				GameObject obj = Instantiate(oil, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			else if(i == 4)
			{
				vPos.x = 5;
				GameObject obj = Instantiate(oil, vPos, transform.rotation) as GameObject;
				obj.tag = "Npc";
				stageObjects.Add(obj.transform);
			}
			
			i++;
		}
		
		destroyCheck = true;
		
		yield break;
	}
	
	/// <summary>
	/// Acts only on even loop indices, placing three cars[18] trucks 200 ahead at x -10, 0 and 10.
	/// Each keeps lane values 0, 2 or 4 from i.
	/// </summary>
	private IEnumerator BTruckFunc()
	{
		interimCheck = true;
		
		Vector3 vPos = SceneManager.instance.playerC.carPos;
		vPos.y = 0.1f;
		vPos.z += 200;
		int i = 0;
		
		while(i < 6)
		{
			if(i == 0)
			{
				vPos.x = -10;
				GameObject obj = Instantiate(PlayerData.instance.cars[18], vPos, transform.rotation) as GameObject;
				obj.name = "Line_" + obj.name;
				obj.tag = "Npc";
				
				Npc battleNpcC = obj.AddComponent<Npc>();
				
				// Disables Magnet children and turns the CarCollider child into a trigger with
				// CollisionCheck. That child must have a BoxCollider.
				for(int j = 0; j < obj.transform.GetChildCount(); j++)
				{
					Transform npcChild = obj.transform.GetChild(j);
					
					if(npcChild.name.Contains("Magnet"))
					{
						npcChild.gameObject.SetActiveRecursively(false);
					}
					else if(npcChild.name.Contains("CarCollider"))
					{
						npcChild.gameObject.AddComponent<CollisionCheck>();
						npcChild.GetComponent<BoxCollider>().isTrigger = true;
					}
				}
				
				battleNpcC.currentLine = i;
				battleNpcC.wantedLine = i;
				battleNpcC.aiType = 1;
				battleNpcC.maxSpeed = 100;
				battleNpcC.baseAccel = 10;
				battleNpcC.weight = 0;
				battleNpcC.boosterSpeed = 100;
				battleNpcC.boosterAccel = 70;
				battleNpcC.license = 1;
				battleNpcC.feverNpc = true;
				battleNpcC.destroyer = true;
				
				stageObjects.Add(obj.transform);
			}
			else if (i == 2)
			{
				vPos.x = 0;
				GameObject obj = Instantiate(PlayerData.instance.cars[18], vPos, transform.rotation) as GameObject;
				obj.name = "Line_" + obj.name;
				obj.tag = "Npc";
				
				Npc battleNpcC = obj.AddComponent<Npc>();
				
				for(int j = 0; j < obj.transform.GetChildCount(); j++)
				{
					Transform npcChild = obj.transform.GetChild(j);
					
					if(npcChild.name.Contains("Magnet"))
					{
						npcChild.gameObject.SetActiveRecursively(false);
					}
					else if(npcChild.name.Contains("CarCollider"))
					{
						npcChild.gameObject.AddComponent<CollisionCheck>();
						npcChild.GetComponent<BoxCollider>().isTrigger = true;
					}
				}
				
				battleNpcC.currentLine = i;
				battleNpcC.wantedLine = i;
				battleNpcC.aiType = 1;
				battleNpcC.maxSpeed = 100;
				battleNpcC.baseAccel = 10;
				battleNpcC.weight = 0;
				battleNpcC.boosterSpeed = 100;
				battleNpcC.boosterAccel = 70;
				battleNpcC.license = 1;
				battleNpcC.feverNpc = true;
				battleNpcC.destroyer = true;
				
				stageObjects.Add(obj.transform);
			}
			else if(i == 4)
			{
				vPos.x = 10;
				GameObject obj = Instantiate(PlayerData.instance.cars[18], vPos, transform.rotation) as GameObject;
				obj.name = "Line_" + obj.name;
				obj.tag = "Npc";
				
				Npc battleNpcC = obj.AddComponent<Npc>();
				
				for(int j = 0; j < obj.transform.GetChildCount(); j++)
				{
					Transform npcChild = obj.transform.GetChild(j);
					
					if(npcChild.name.Contains("Magnet"))
					{
						npcChild.gameObject.SetActiveRecursively(false);
					}
					else if(npcChild.name.Contains("CarCollider"))
					{
						npcChild.gameObject.AddComponent<CollisionCheck>();
						npcChild.GetComponent<BoxCollider>().isTrigger = true;
					}
				}
				
				battleNpcC.currentLine = i;
				battleNpcC.wantedLine = i;
				battleNpcC.aiType = 1;
				battleNpcC.maxSpeed = 100;
				battleNpcC.baseAccel = 10;
				battleNpcC.weight = 0;
				battleNpcC.boosterSpeed = 100;
				battleNpcC.boosterAccel = 70;
				battleNpcC.license = 1;
				battleNpcC.feverNpc = true;
				battleNpcC.destroyer = true;
				
				stageObjects.Add(obj.transform);
			}
			
			i++;
		}
		
		destroyCheck = true;
		
		yield break;
	}
	
	/// <summary>
	/// One cars[19] truck at x=10, 200 ahead. It starts on lane 2 and wants the player's lane at
	/// spawn time, with faster AI settings than BTruckFunc.
	/// </summary>
	private IEnumerator RTruckFunc()
	{
		interimCheck = true;
		
		Vector3 vPos = SceneManager.instance.playerC.carPos;
		vPos.y = 0.1f;
		vPos.z += 200;
		vPos.x = 10;
		
		GameObject obj = Instantiate(PlayerData.instance.cars[19], vPos, transform.rotation) as GameObject;
		obj.name = "Line_" + obj.name;
		obj.tag = "Npc";
		
		Npc battleNpcC = obj.AddComponent<Npc>();
		
		for(int j = 0; j < obj.transform.GetChildCount(); j++)
		{
			Transform npcChild = obj.transform.GetChild(j);
			
			if(npcChild.name.Contains("Magnet"))
			{
				npcChild.gameObject.SetActiveRecursively(false);
			}
			else if(npcChild.name.Contains("CarCollider"))
			{
				npcChild.gameObject.AddComponent<CollisionCheck>();
				npcChild.GetComponent<BoxCollider>().isTrigger = true;
			}
		}
		
		battleNpcC.currentLine = 2;
		battleNpcC.wantedLine = SceneManager.instance.playerC.currentLine;
		battleNpcC.aiType = 5;
		battleNpcC.maxSpeed = 250;
		battleNpcC.baseAccel = 32;
		battleNpcC.weight = 10;
		battleNpcC.boosterSpeed = 110;
		battleNpcC.boosterAccel = 70;
		battleNpcC.license = 3;
		battleNpcC.feverNpc = false;
		battleNpcC.destroyer = true;
		
		stageObjects.Add(obj.transform);
		
		destroyCheck = true;
		
		yield break;
	}
	
	/// <summary>
	/// Schedules one energy row in 3 seconds unless one is already pending. Because CheckFunc
	/// reruns every frame in stage 2, rows appear about every 3 seconds.
	/// </summary>
	private IEnumerator GetEnergyFunc()
	{
		if(!IsInvoking("CreEnergyFunc"))
			Invoke("CreEnergyFunc", 3);
			
		yield break;
	}
	
	/// <summary>
	/// Same scheduling as GetEnergyFunc, so energy rows keep coming during stage 3.
	/// </summary>
	private IEnumerator BoosterStage()
	{
		if(!IsInvoking("CreEnergyFunc"))
			Invoke("CreEnergyFunc", 3);
		
		yield break;
	}
	
	/// <summary>
	/// Random.Range over ints excludes 5, so the lane is 0–4, and lineOffsets needs at least 5
	/// entries. The rows are not added to stageObjects, so DestroyListObj leaves them alone.
	/// </summary>
	private void CreEnergyFunc()
	{
		rVal = Random.Range(0, 5);
		Vector3 vPos = Vector3.zero;
		vPos.z = SceneManager.instance.playerC.carPos.z;
		vPos.y = 0.1f;
		// Each loop adds 20 before spawning, so the four pieces sit at car z+200, +220, +240 and
		// +260.
		vPos.z += 180;
		
		for(int i = 0; i < 4; i++)
		{
			vPos.x = SceneManager.instance.playerC.lineOffsets[rVal];
			vPos.z += 20;
			GameObject obj = Instantiate(Booster, vPos, transform.rotation) as GameObject;
		}
	}
	
	/// <summary>
	/// Opens fever panel 6 and grants one fever use through ingameUI.FeverCount.
	/// </summary>
	private IEnumerator FeverStage()
	{
		frame.SetActiveRecursively(true);
		objText[6].SetActiveRecursively(true);
		objindex = 6;
		NextBtn2.gameObject.SetActiveRecursively(true);
		NothingArrow();
		ingameUI.FeverCount = 1;
		ingameUI.BtnFeverDisable.gameObject.SetActiveRecursively(true);
		yield break;
	}
	
	/// <summary>
	/// Pauses on the ending popup and routes its TTcItem button to OnClickNext by name.
	/// </summary>
	private IEnumerator TTEndFunc()
	{
		endingPopup.gameObject.SetActiveRecursively(true);
		Time.timeScale = 0.0f;
		endingPopup.transform.GetComponentInChildren<TTcItem>().btn.scriptWithMethodToInvoke = this;
		endingPopup.transform.GetComponentInChildren<TTcItem>().btn.methodToInvoke = "OnClickNext";
		endingPopup.transform.GetComponentInChildren<TTcItem>().btn.SetInputDelegate(ButtonInputDelegate);
		yield break;
	}
	
	/// <summary>
	/// Restores timeScale to 1 before loading, because timeScale is global and would otherwise stay
	/// 0 in MainMenu. The first tt_InGame write goes to data that CreateNewData then replaces. The
	/// second write, on the new data, is the one that gets saved. tt_Robby must have at least 9
	/// entries.
	/// </summary>
	private void OnClickNext()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		
		SceneManager.instance.gameEnd = true;
		EventManager.instance.Reset();
		SceneManager.instance.Reset(false);
		
		PlayerData.instance.myInfo.tt_InGame[0] = true;
		Time.timeScale = 1;
		
		SaveDataManager.DeletePlayerInfo();
		System.GC.Collect();
		PlayerData.instance.myInfo = SaveDataManager.CreateNewData();
		PlayerData.instance.CreateMyCarData();
		
		SceneManager.instance.ttmode = false;
		
		PlayerData.instance.myInfo.tt_InGame[0] = true;
		
		for(int i = 1; i <= 8; i++)
		{
			PlayerData.instance.myInfo.tt_Robby[i] = true;
		}
		
		PlayerData.instance.myInfo.money = 4000;
		
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
		
		Application.LoadLevel("MainMenu"); 
	}
	
	/// <summary>
	/// Each of these helpers enables at most one of the three lane arrows with its matching ring.
	/// Booster and fever hints are handled separately.
	/// </summary>
	private void LeftArrow()
	{
		leftArrow.gameObject.SetActiveRecursively(true);
		rightArrow.gameObject.SetActiveRecursively(false);
		forwardArrow.gameObject.SetActiveRecursively(false);
		fLeftRing.gameObject.SetActiveRecursively(true);
		fRightRing.gameObject.SetActiveRecursively(false);
	}
	
	private void RightArrow()
	{
		leftArrow.gameObject.SetActiveRecursively(false);
		rightArrow.gameObject.SetActiveRecursively(true);
		forwardArrow.gameObject.SetActiveRecursively(false);
		fLeftRing.gameObject.SetActiveRecursively(false);
		fRightRing.gameObject.SetActiveRecursively(true);
	}
	
	private void ForwardArrow()
	{
		leftArrow.gameObject.SetActiveRecursively(false);
		rightArrow.gameObject.SetActiveRecursively(false);
		forwardArrow.gameObject.SetActiveRecursively(true);
		fLeftRing.gameObject.SetActiveRecursively(false);
		fRightRing.gameObject.SetActiveRecursively(false);
	}
	
	private void NothingArrow()
	{
		leftArrow.gameObject.SetActiveRecursively(false);
		rightArrow.gameObject.SetActiveRecursively(false);
		forwardArrow.gameObject.SetActiveRecursively(false);
		fLeftRing.gameObject.SetActiveRecursively(false);
		fRightRing.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Shows the booster ring and arrow only while the player's booster is not in use.
	/// </summary>
	private void BoosterCheck()
	{
		firstArrow = true;
		
		if(SceneManager.instance.playerC.boosterC.useBooster)
		{
			fBoosterRing.gameObject.SetActiveRecursively(false);
			bArrow.gameObject.SetActiveRecursively(false);
		}
		else
		{
			fBoosterRing.gameObject.SetActiveRecursively(true);
			bArrow.gameObject.SetActiveRecursively(true);
		}
	}
	
	/// <summary>
	/// When fever begins, this hides the hint and advances state4 to state5. Until then the hint
	/// stays visible.
	/// </summary>
	private void FeverCheck()
	{
		if(SceneManager.instance.feverObject.GetComponent<FeverBackground>().feverStart)
		{
			interimCheck = true;
			fFeverRing.gameObject.SetActiveRecursively(false);
			fArrow.gameObject.SetActiveRecursively(false);
			InterimCheckFunc();
		}
		else
		{
			fFeverRing.gameObject.SetActiveRecursively(true);
			fArrow.gameObject.SetActiveRecursively(true);
		}
	}
		
	/// <summary>
	/// Press, no-change, or drag on an active button dims it to grey and plays the click sound. Any
	/// other event restores white.
	/// </summary>
	private void ButtonInputDelegate(ref POINTER_INFO ptr)
	{
		if((ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) || (ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		|| ((((UIButton)ptr.targetObj).controlState == UIButton.CONTROL_STATE.ACTIVE) && (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG))) 
		{
			SoundManager.instance.PlaySFX("CLICK0");
			((UIButton)ptr.targetObj).Color = new Color(0.5f, 0.5f, 0.5f, 1);
		}

		else
			((UIButton)ptr.targetObj).Color = new Color(1f, 1f, 1f, 1);
	}
	
	private IEnumerator IndemnificationFunc()
	{
		yield break;
	}
	
	/// <summary>
	/// Must run after state is updated, because it picks the panel by the new state. It pauses play
	/// for every state except state5.
	/// </summary>
	private void MissionClear()
	{
		switch(state)
		{
			case State.state2:
				frame.SetActiveRecursively(true);
				objText[1].SetActiveRecursively(true);
				objindex = 1;
				NextBtn2.gameObject.SetActiveRecursively(true);
			break;
			case State.state3:
				frame.SetActiveRecursively(true);
				objText[3].SetActiveRecursively(true);
				objindex = 3;
				NextBtn2.gameObject.SetActiveRecursively(true);
			break;
			
			case State.state5:
			break;
		}
		
		if(state != State.state5)
		{
			Time.timeScale = 0;
		}
		
		missionEffect.ActStart();
	}

	/// <summary>
	/// Intro panel 9. It pauses play until ClickNextMission closes it.
	/// </summary>
	public void FirstFrameStart()
	{
		frame.SetActiveRecursively(true);
		objText[9].SetActiveRecursively(true);
		objindex = 9;
		NextBtn2.gameObject.SetActiveRecursively(true);
		Time.timeScale = 0;
	}
	
	/// <summary>
	/// Chains panels as 1→2, 3→4→5 and 6→7, and the last panel of each chain resumes play. Panel 8
	/// finishes the tutorial through OnClickNext. Panel 0 and any other index fall to the final
	/// else.
	/// </summary>
	public void ClickNextMission()
	{
		// mission1
		if(objindex == 1)
		{
			objText[objindex].SetActiveRecursively(false);
			objText[2].SetActiveRecursively(true);
			objindex = 2;
		}
		else if(objindex == 2)
		{
			frame.SetActiveRecursively(false);
			objText[objindex].SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}
		
		// mission2
		else if(objindex == 3)
		{
			objText[objindex].SetActiveRecursively(false);
			objText[4].SetActiveRecursively(true);
			objindex = 4;
		}
		else if(objindex == 4)
		{
			objText[objindex].SetActiveRecursively(false);
			objText[5].SetActiveRecursively(true);
			objindex = 5;
		}
		else if(objindex == 5)
		{
			frame.SetActiveRecursively(false);
			objText[objindex].SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}
		
		// mission3
		else if(objindex == 6)
		{
			objText[objindex].SetActiveRecursively(false);
			objText[7].SetActiveRecursively(true);
			objindex = 7;
		}
		else if(objindex == 7)
		{
			frame.SetActiveRecursively(false);
			objText[objindex].SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}
		
		// last
		else if(objindex == 8)
		{
			Time.timeScale = 1;
			OnClickNext();
		}
		
		// first
		else if(objindex == 9)
		{
			frame.SetActiveRecursively(false);
			objText[objindex].SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}	
		else
		{
			frame.SetActiveRecursively(false);
			objText[objindex].SetActiveRecursively(false);
			NextBtn2.gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}
	}
	
	/// <summary>
	/// Resets the caption and hides both icons, then selects caption frame 0, 1 or 2 or the
	/// free-drive label by state. In state4 it also pauses play for the fever panel.
	/// </summary>
	private void TTMissionText()
	{
		missionText.PlayAnim(0);
		missionText.gameObject.transform.localPosition = new Vector3(0,0,-1);
		freeDrive.SetActiveRecursively(false);
		energyimg.SetActiveRecursively(false);
		carimg.SetActiveRecursively(false);
		
		if(state == State.state1_1 ||
		state == State.state1_2 ||
		state == State.state1_3 ||
		state == State.state1_4)
		{
			missionText.SetCurFrame(0);
		}
		else if(state == State.state2)
		{
			missionText.gameObject.SetActiveRecursively(false);
			energyimg.SetActiveRecursively(true);
		}
		else if(state == State.state3)
		{
			missionText.gameObject.SetActiveRecursively(true);
            missionText.gameObject.transform.localPosition = new Vector3(0,26,-1);
			energyimg.SetActiveRecursively(false);
			carimg.SetActiveRecursively(true);
			missionText.SetCurFrame(1);
		}
		else if(state == State.state4)
		{
			Time.timeScale = 0.0f;
			missionText.gameObject.transform.localPosition = new Vector3(0,0,-1);
			missionText.SetCurFrame(2);
		}
		else if(state == State.state5)
		{
			missionText.gameObject.SetActiveRecursively(false);
			freeDrive.SetActiveRecursively(true);
		}
		
		missionText.PauseAnim();
	}
	
	/// <summary>
	/// Alpha rises by half the frame time, so it reaches 0.5 after about one second of scaled time.
	/// Because it uses Time.deltaTime, it stalls while timeScale is 0.
	/// </summary>
	private IEnumerator FadeOut()
	{
		float scaleTime = 0;
		
		while(true)
		{
			scaleTime += Time.deltaTime / 2;
			BackGround.SetColor(new Color(255, 255, 255, scaleTime));
			
			if(scaleTime > 0.5f)
			{
				FinishTutorial();
				yield break;
			}
			
			yield return null;
		}
	}
		
	/// <summary>
	/// Shows final panel 8 and pauses. The next Next click goes through ClickNextMission to
	/// OnClickNext.
	/// </summary>
	private void FinishTutorial()
	{
		frame.SetActiveRecursively(true);
		objText[8].SetActiveRecursively(true);
		objindex = 8;
		NextBtn2.gameObject.SetActiveRecursively(true);
		Time.timeScale = 0;
	}
}
