/*
 * Runs the scripted in-game tutorial as a state machine that shows panels from tutorialCase,
 * points arrows at controls, and freezes the game with Time.timeScale = 0 while a panel waits for
 * input. Callers and this class's own coroutines call SetState, which only raises isT_State. On
 * the next Update, a switch runs the one-time setup for the new state. While paused, Update uses
 * real time to enable panel buttons after a delay. While running, it polls game counters to move
 * on. Button clicks and CompletCase resume play and start CaseChek, which waits and then picks the
 * next state from the state active when it began.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TTIngame : MonoBehaviour
{
	/// <summary>
	/// Found lazily by searching the scene the first time it is read, then cached. It stays null if
	/// no TTIngame exists.
	/// </summary>
	private static TTIngame _instance = null;
	public static TTIngame instance {
		get {
			if(_instance == null) {
				_instance = UnityEngine.Object.FindObjectOfType(typeof(TTIngame)) as TTIngame;
			}
			return _instance;
		}
	}

    public UIButton btnStore;
    public UIButton btnNext;

	public GameObject feverBtn;
	public GameObject boosterBtn;
	public GameObject moveBtnL;
	public GameObject moveBtnR;
	public GameObject titleObj;

	/// <summary>
	/// Indexed directly by tutorial step. Update and SetState also use index 13, so the array
	/// assigned in the inspector needs at least 14 entries.
	/// </summary>
	public GameObject[] tutorialCase = new GameObject[13];
	public GameObject[] tArrow = new GameObject[2];
	public bool isTTComplete = false;
	public bool pause = false;
	public bool isarrow = true;
	public bool isbtnState = false;
	/// <summary>
	/// Only entry 0 is read, in Start, to decide whether the tutorial runs at all. Entry 12 is set
	/// when the final panel opens.
	/// </summary>
	public bool[] caseComplete = new bool[13];
	public float pauseEndTime = 3.0f;

	private int count = 0;
	/// <summary>
	/// Destroy count captured on entering state10, so progress is measured from that point rather
	/// than from game start.
	/// </summary>
	private int startDestroyCount = -1;
	private bool isClickmove = true;
	private bool state11 = false;
    private bool tTruck = false;
 	private bool isAnituto = false;
	/// <summary>
	/// Shifts objects along z. Each shift is paired with the opposite shift at a later step, which
	/// puts the object back where it started.
	/// </summary>
	private Vector3 hideOffset = new Vector3(0f, 0f, 485f);

	/// <summary>
	/// Steps 5 and 6 have no setup case in Update. AniTuto sits between state3 and state4.
	/// </summary>
	public enum State
	{
		None,
		state1,
		state2,
		state3,
		state4,
		state5,
		state6,
		state7,
		state8,
		state9,
		state10,
		state11,
		state12,
		state13,
		AniTuto,
	}


	public State state = State.None;
	/// <summary>
	/// Set by SetState and cleared by Update once that state's setup has run, so each setup runs
	/// exactly once per change.
	/// </summary>
	public bool isT_State = false;
	/// <summary>
	/// Real-time stamp of when a paused panel opened. Game time is frozen while paused, so
	/// Time.time and WaitForSeconds cannot measure the delay.
	/// </summary>
	private float realTime = 0;
	private float sec = 0;
	/// <summary>
	/// Frame index 0..27 of the AniTuto icon, advanced by hand because the animation cannot tick
	/// with timeScale at 0.
	/// </summary>
	private int tutoIndex = 0;
	private float frameTime = 0;

	/// <summary>
	/// If the tutorial is already done, the component destroys itself. Otherwise it hides every
	/// panel and arrow, turns on tutorial mode, and locks the fever and booster controls until
	/// their steps.
	/// </summary>
	void Start ()
	{
		PlayerData.instance.TutorialCheck(1);
		for (int i = 0; i < tutorialCase.Length; i++) {
			tutorialCase[i].gameObject.SetActiveRecursively(false);
		}

		tArrow[0].gameObject.SetActiveRecursively(false);
		tArrow[1].gameObject.SetActiveRecursively(false);
        tTruck = false;
		isTTComplete = caseComplete[0];

		if(isTTComplete)
		{
			Destroy(gameObject);
		}
		else
		{
			titleObj.SetActiveRecursively(false);
			SceneManager.instance.ttmode = true;
			SceneManager.instance.inGameUI.FeverBtnOnOff(false);
			boosterBtn.GetComponent<UIButton>().SetControlState( UIButton.CONTROL_STATE.DISABLED );
		}
	}

	/// <summary>
	/// Nothing here runs once isTTComplete is true.
	/// </summary>
	void Update ()
	{
		if(!isTTComplete)
		{
			if(isarrow==false)
			{
				// Pulses both arrows between scale 1.0 and 1.2. fixedDeltaTime is a fixed setting
				// unaffected by timeScale, so the pulse keeps going while paused. For example, if
				// it is 0.02 the step is 0.004 per frame, or 50 frames per direction.
				tArrow[0].gameObject.transform.localScale -= new Vector3(0.2f * Time.fixedDeltaTime, 0.2f * Time.fixedDeltaTime, 0);
				tArrow[1].gameObject.transform.localScale -= new Vector3(0.2f * Time.fixedDeltaTime, 0.2f * Time.fixedDeltaTime, 0);
				if(tArrow[0].gameObject.transform.localScale.x <= 1.0f && tArrow[1].gameObject.transform.localScale.x <= 1.0f)
				{
					isarrow=true;
				}
			}else if(isarrow==true)
			{
				tArrow[0].gameObject.transform.localScale += new Vector3(0.2f * Time.fixedDeltaTime, 0.2f * Time.fixedDeltaTime, 0);
				tArrow[1].gameObject.transform.localScale += new Vector3(0.2f * Time.fixedDeltaTime, 0.2f * Time.fixedDeltaTime, 0);
				if(tArrow[0].gameObject.transform.localScale.x >= 1.2f && tArrow[1].gameObject.transform.localScale.x >= 1.2f)
				{
					isarrow=false;
				}
			}

			// Paused branch: all timing here uses realtimeSinceStartup.
			if(Time.timeScale == 0)
			{
				if(state == State.state2)
				{
					if(Time.realtimeSinceStartup - realTime > 2)
					{
						tutorialCase[1].transform.GetComponentInChildren<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.NORMAL);
					}
				}
				else if(state == State.AniTuto)
				{
					// frameTime of 0 means no frame is timing yet. Every 0.065 s the index
					// advances and wraps after 27, so 28 frames take about 1.8 s.
					if(frameTime == 0)
					{
						frameTime = Time.realtimeSinceStartup;
					}else if(Time.realtimeSinceStartup - frameTime >= 0.065f)
					{
						frameTime = 0;
						++tutoIndex;
						if(tutoIndex > 27)
						{
							tutoIndex = 0;
						}
					}
					tutorialCase[13].GetComponent<TTcItem>().icon.SetFrame(0, tutoIndex);
					if(Time.realtimeSinceStartup - realTime > 3)
					{
						tutorialCase[13].GetComponent<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.NORMAL);
					}
				}
				else if(state == State.state4)
				{
					// Case 3 has two stages. While objBG is shown, btn is enabled after 1 s. After
					// Case4OnClick hides objBG and resets realTime, btn2 is enabled 1 s later.
					if(tutorialCase[3].transform.GetComponentInChildren<TTcItem>().objBG.gameObject.active)
					{
						if(Time.realtimeSinceStartup - realTime > 1)
						{
							tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.NORMAL);
						}
					}else{
						if(Time.realtimeSinceStartup - realTime > 1)
						{
							tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn2.SetControlState( UIButton.CONTROL_STATE.NORMAL);
						}
					}
				}
			}else if(isT_State == false)
			{
				// Runs only while the game clock runs and no state change is pending. This waits
				// for the player to destroy at least one object after closing the animation panel.
				if(state == State.AniTuto)
				{
					if(SceneManager.instance.playerC.destroyCount >= 1)
					{
						SetState(State.state4);
					}
				}
				else if(state == State.state3)
				{
					// Started on every running frame in state3. The isAnituto flag in CaseChek
					// lets only the first coroutine to finish switch to AniTuto.
					StartCoroutine("CaseChek");
				}
				else if(state == State.state10)
				{
					// Strictly more than 6 destroys are needed. If startDestroyCount is 10, the
					// state changes at a count of 17.
					if(SceneManager.instance.playerC.destroyCount - startDestroyCount > 6)
					{
						SetState(State.state11);
						tutorialCase[9].gameObject.SetActiveRecursively(false);
					}
				}else if(state == State.state11)
				{
					// count is raised by BoosterCount, so the third booster use (count 3) moves on
					// to state12.
					if(count > 2)
					{
						count = 0;
						SetState(State.state12);
						tutorialCase[10].gameObject.SetActiveRecursively(false);
					}
				}
			}

			// Applies the setup for a state chosen by SetState, one frame after the change.
			if(isTTComplete == false && isT_State == true)
			{
				#region
				isT_State = false;

				switch(state)
				{
				// Hides the move buttons again, shows case 0 with its icon held on frame 0, points
				// at the booster and unlocks it, then pauses.
				case State.state3:
					tArrow[1].gameObject.SetActiveRecursively(false);

					moveBtnL.gameObject.transform.localPosition += hideOffset;
					moveBtnR.gameObject.transform.localPosition += hideOffset;

					tutorialCase[1].gameObject.SetActiveRecursively(false);
					tutorialCase[0].gameObject.SetActiveRecursively(true);
					tutorialCase[0].transform.GetComponentInChildren<TTcItem>().icon.PlayAnim(0);
					tutorialCase[0].transform.GetComponentInChildren<TTcItem>().icon.SetCurFrame(0);
					tutorialCase[0].transform.GetComponentInChildren<TTcItem>().icon.PauseAnim();

					tArrow[0].gameObject.SetActiveRecursively(true);
					tArrow[0].gameObject.transform.localPosition = new Vector3( 190, 88, 0);
                    boosterBtn.GetComponent<UIButton>().SetControlState( UIButton.CONTROL_STATE.NORMAL );
					boosterBtn.transform.position -= hideOffset;
					Time.timeScale = 0;
					SceneManager.instance.ttmode = false;
					break;
				// Routes case 1's button to OnClick and keeps it disabled until Update sees 2 real
				// seconds pass.
				case State.state2:
					tutorialCase[2].gameObject.SetActiveRecursively(false);
					tutorialCase[1].gameObject.SetActiveRecursively(true);
					tutorialCase[1].transform.GetComponentInChildren<TTcItem>().btn.scriptWithMethodToInvoke = this;
					tutorialCase[1].transform.GetComponentInChildren<TTcItem>().btn.methodToInvoke = "OnClick";
					tutorialCase[1].transform.GetComponentInChildren<TTcItem>().btn.SetInputDelegate( ButtonInputDelegate );
					tutorialCase[1].transform.GetComponentInChildren<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.DISABLED);

					realTime = Time.realtimeSinceStartup;
					Time.timeScale = 0;
					break;
				// Setup for state1 is deferred 2 s by TutoStart, with the game still running.
				case State.state1:
					StartCoroutine(TutoStart());
					break;
				// Brings case 3's first panel in, routes btn to Case4OnClick and btn2 to OnClick,
				// then pauses with btn disabled until Update enables it.
				case State.state4:
					tutorialCase[3].gameObject.SetActiveRecursively(true);
					boosterBtn.transform.position += hideOffset;

					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn.scriptWithMethodToInvoke = this;
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn.methodToInvoke = "Case4OnClick";
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn.SetInputDelegate( ButtonInputDelegate );
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn2.scriptWithMethodToInvoke = this;
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn2.methodToInvoke = "OnClick";
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn2.SetInputDelegate( ButtonInputDelegate );

					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().uiObj[0].gameObject.transform.localPosition -= hideOffset;
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().obj.gameObject.SetActiveRecursively(false);
					tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.DISABLED);

					realTime = Time.realtimeSinceStartup;
					Time.timeScale = 0;
					break;
				// Turns the fever control on, shows case 4 with an arrow at the fever button, and
				// pauses until CompletCase(4).
				case State.state7:
					tutorialCase[0].gameObject.SetActiveRecursively(false);
					tutorialCase[6].gameObject.SetActiveRecursively(false);
					SceneManager.instance.inGameUI.FeverBtnOnOff(true);

					tutorialCase[4].gameObject.SetActiveRecursively(true);
					tutorialCase[4].transform.GetComponentInChildren<TTcItem>().icon.PlayAnim(0);
					tutorialCase[4].transform.GetComponentInChildren<TTcItem>().icon.SetCurFrame(0);
					tutorialCase[4].transform.GetComponentInChildren<TTcItem>().icon.PauseAnim();

					tArrow[1].gameObject.SetActiveRecursively(true);
					tArrow[1].gameObject.transform.localPosition = new Vector3( -190, 86, 0);
					feverBtn.gameObject.transform.localPosition -= hideOffset;
					Time.timeScale = 0;
					break;
				// Shows case 7 and starts the 12 s wait in CaseChek that triggers the truck line.
				case State.state8:
					tutorialCase[4].gameObject.SetActiveRecursively(false);
					tutorialCase[7].gameObject.SetActiveRecursively(true);
					tutorialCase[7].transform.GetComponentInChildren<TTcItem>().icon.PlayAnim(0);
					tutorialCase[7].transform.GetComponentInChildren<TTcItem>().icon.SetCurFrame(0);
					tutorialCase[7].transform.GetComponentInChildren<TTcItem>().icon.PauseAnim();
					StartCoroutine("CaseChek");
					break;
				// Pauses with an arrow. OnClick in state9 hides case 8 and resumes.
				case State.state9:
					tutorialCase[7].gameObject.SetActiveRecursively(false);

					tArrow[1].gameObject.SetActiveRecursively(true);
					tArrow[1].gameObject.transform.localPosition = new Vector3( 235, -130, 0);

					realTime = Time.realtimeSinceStartup;
					Time.timeScale = 0;
					break;
				case State.state10:
					SceneManager.instance.inGameUI.FeverBtnOnOff(true);
					// Cast to int for the later difference taken in Update.
					startDestroyCount = (int)SceneManager.instance.playerC.destroyCount;
					StartCoroutine("CaseChek");
					break;
				case State.state11:
					tutorialCase[9].gameObject.SetActiveRecursively(false);
					count = 0;
					StartCoroutine("CaseChek");
					break;
				case State.state12:
					tutorialCase[10].gameObject.SetActiveRecursively(false);
					SceneManager.instance.inGameUI.ttfeverExperience();
					StartCoroutine("CaseChek");
					break;
				// Final step: clears earlier tips, records completion in saved data, and wires the
				// last button to OnClickNext.
				case State.state13:
					tutorialCase[9].gameObject.SetActiveRecursively(false);
					tutorialCase[10].gameObject.SetActiveRecursively(false);
					tutorialCase[11].gameObject.SetActiveRecursively(false);

					tutorialCase[12].gameObject.SetActiveRecursively(true);

					PlayerData.instance.myInfo.tt_InGame[8] = true;
					caseComplete[12] = true;

					tutorialCase[12].transform.GetComponentInChildren<TTcItem>().btn.scriptWithMethodToInvoke = this;
					tutorialCase[12].transform.GetComponentInChildren<TTcItem>().btn.methodToInvoke = "OnClickNext";
					tutorialCase[12].transform.GetComponentInChildren<TTcItem>().btn.SetInputDelegate( ButtonInputDelegate );
					break;
				// Wires the button to OnClick and keeps it disabled until 3 real seconds pass. The
				// icon frames are stepped in the paused branch above.
				case State.AniTuto:
					tutorialCase[13].gameObject.SetActiveRecursively(true);
					tutorialCase[13].GetComponent<TTcItem>().btn.scriptWithMethodToInvoke = this;
					tutorialCase[13].GetComponent<TTcItem>().btn.methodToInvoke = "OnClick";
					tutorialCase[13].GetComponent<TTcItem>().btn.SetInputDelegate( ButtonInputDelegate );
					tutorialCase[13].GetComponent<TTcItem>().btn.SetControlState( UIButton.CONTROL_STATE.DISABLED);

					realTime = Time.realtimeSinceStartup;
					Time.timeScale = 0;
					break;
				};
				#endregion
			}
		}
	}

	/// <summary>
	/// Finishes the step shown in tutorialCase[index]. It resumes play, freezes the icon on frame
	/// 1, hides any active arrow, and starts CaseChek so the current state advances. Index 4 also
	/// turns the fever control off and moves the fever button to a fixed spot.
	/// </summary>
	public void CompletCase(int index)
	{
		if(Time.timeScale == 0)
		{
			Time.timeScale = 1;
		}

		if(index == 0)
		{
			tutorialCase[index].transform.GetComponentInChildren<TTcItem>().objBG.gameObject.SetActiveRecursively( false );
		}else if(index == 4)
		{
			SceneManager.instance.inGameUI.FeverBtnOnOff(false);
			feverBtn.transform.localPosition = new Vector3(-270, 15, 0);
			tutorialCase[index].transform.GetComponentInChildren<TTcItem>().objBG.gameObject.SetActiveRecursively( false );
		}
			SoundManager.instance.PlaySFX("CLICK0");

		tutorialCase[index].transform.GetComponentInChildren<TTcItem>().icon.SetCurFrame(1);
		tutorialCase[index].transform.GetComponentInChildren<TTcItem>().icon.PauseAnim();
		if(tArrow[0].gameObject.active)
		{
			tArrow[0].gameObject.SetActiveRecursively(false);
		}
		if(tArrow[1].gameObject.active)
		{
			tArrow[1].gameObject.SetActiveRecursively(false);
		}

		// Started by name so TipOff can stop it with StopCoroutine("CaseChek").
		StartCoroutine("CaseChek");
	}

	/// <summary>
	/// Both move buttons call this. isClickmove lets only the first press resume play and start
	/// CaseChek, which in state1 leads to state2.
	/// </summary>
	private void OnClickL()
	{
		if(isClickmove)
		{
			isClickmove = false;

			Time.timeScale = 1;
			tutorialCase[2].GetComponent<TTcItem>().objBG.gameObject.SetActiveRecursively( false );

			StartCoroutine("CaseChek");
		}

	}

	/// <summary>
	/// Waits 2 s of game time, then shows case 2, reveals both move buttons with arrows over them,
	/// wires the buttons to OnClickL, and pauses.
	/// </summary>
	IEnumerator TutoStart()
	{
		yield return(new WaitForSeconds(2));

		tutorialCase[2].gameObject.SetActiveRecursively(true);
		tutorialCase[2].transform.GetComponentInChildren<TTcItem>().icon.PlayAnim(0);
		tutorialCase[2].transform.GetComponentInChildren<TTcItem>().icon.SetCurFrame(0);
		tutorialCase[2].transform.GetComponentInChildren<TTcItem>().icon.PauseAnim();

		tArrow[0].gameObject.SetActiveRecursively(true);
		tArrow[1].gameObject.SetActiveRecursively(true);
		tArrow[0].gameObject.transform.localPosition = new Vector3( 190, -86, 0);
		tArrow[1].gameObject.transform.localPosition = new Vector3( -190, -86, 0);

		moveBtnL.gameObject.transform.localPosition -= hideOffset;
		moveBtnR.gameObject.transform.localPosition -= hideOffset;

		moveBtnL.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
		moveBtnL.GetComponent<UIButton>().methodToInvoke = "OnClickL";
		moveBtnL.GetComponent<UIButton>().SetInputDelegate( ButtonInputDelegate );
		moveBtnR.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
		moveBtnR.GetComponent<UIButton>().methodToInvoke = "OnClickL";
		moveBtnR.GetComponent<UIButton>().SetInputDelegate( ButtonInputDelegate );

		Time.timeScale = 0;
	}

	/// <summary>
	/// Ends the tutorial. It stops the game and deletes the saved player, then builds fresh data
	/// marked as past the in-game step and lobby steps 1 to 8. It saves that data and loads the
	/// main menu.
	/// </summary>
	void OnClickNext()
	{
		SoundManager.instance.PlaySFX("CLICK0");

		SceneManager.instance.gameEnd = true;
		SceneManager.instance.Reset(false);
		PlayerData.instance.myInfo.tt_InGame[0] = true;
		Time.timeScale = 1;

		SaveDataManager.DeletePlayerInfo();
 		GC.Collect();

		PlayerData.instance.myInfo = SaveDataManager.CreateNewData();
        PlayerData.instance.CreateMyCarData();

		PlayerData.instance.myInfo.tt_InGame[0] = true;

		for(int i=1; i<9; i++)
        {
            PlayerData.instance.myInfo.tt_Robby[i] = true;
		}

		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

        Application.LoadLevel("MainMenu");
	}

	/// <summary>
	/// Setting the current state again does nothing, so a state's setup cannot be re-run by
	/// repeated calls.
	/// </summary>
	public void SetState(State s)
	{
		if(s == this.state)	return;
		isT_State = true;
		state = s;
	}

	/// <summary>
	/// Swaps case 3 from its first panel to its second: hides objBG and uiObj[0], shows obj and
	/// uiObj[1], and disables btn2 while the delay restarts.
	/// </summary>
	private void Case4OnClick()
	{
		tutorialCase[3].transform.GetComponentInChildren<TTcItem>().objBG.gameObject.SetActiveRecursively( false );
		tutorialCase[3].transform.GetComponentInChildren<TTcItem>().uiObj[0].gameObject.transform.localPosition += hideOffset;
		tutorialCase[3].transform.GetComponentInChildren<TTcItem>().obj.gameObject.SetActiveRecursively(true);
		tutorialCase[3].transform.GetComponentInChildren<TTcItem>().uiObj[1].gameObject.transform.localPosition -= hideOffset;
		tutorialCase[3].transform.GetComponentInChildren<TTcItem>().btn2.SetControlState( UIButton.CONTROL_STATE.DISABLED);
		realTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Shared handler for several panel buttons. The current state decides which panel closes and
	/// whether CaseChek runs next.
	/// </summary>
	private void OnClick()
	{
		SoundManager.instance.PlaySFX("CLICK0");

		if(state == State.state2)
		{
			tutorialCase[1].gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
			StartCoroutine("CaseChek");
		}else if(state == State.state9)
		{
			tutorialCase[8].gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}else if(state == State.AniTuto)
		{
			tutorialCase[13].gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
		}else if(state == State.state4)
		{
			tutorialCase[3].transform.GetComponentInChildren<TTcItem>().uiObj[1].gameObject.transform.localPosition += hideOffset;
			tutorialCase[3].gameObject.SetActiveRecursively(false);
			Time.timeScale = 1;
			StartCoroutine("CaseChek");
		}

	}

	/// <summary>
	/// The branch is picked from the state when the coroutine starts. If the state changes during
	/// the wait, the original branch still finishes. WaitForSeconds uses game time, so callers
	/// resume play before starting it.
	/// </summary>
	IEnumerator CaseChek()
	{
		if(state == State.state1)
		{
			yield return(new WaitForSeconds(2));
			SetState(State.state2);
		}else if(state == State.state3)
		{
			yield return(new WaitForSeconds(1));

			if(isAnituto==false)
			{
				isAnituto = true;
				SetState(State.AniTuto);
			}
		}else if(state == State.state2)
		{
			SceneManager.instance.ttBuleCar();
			yield return(new WaitForSeconds(1.5f));
			SetState(State.state3);
		}else if(state == State.state4)
		{
			yield return(new WaitForSeconds(2));
			SetState(State.state7);
		}else if(state == State.state7)
		{
			yield return(new WaitForSeconds(2));
			SetState(State.state8);
		}else if(state == State.state8)
		{
			// The 12 s delay only counts while timeScale is above 0. tTruck makes the shield
			// removal and truck line happen once even if several coroutines reach this point.
			yield return(new WaitForSeconds(12));
			if(tTruck == false)
			{
				tTruck = true;
				EventManager.instance.RemoveShildEvent();

				SceneManager.instance.ttTruckLine();
			}
		}else if(state == State.state10)
		{
			yield return(new WaitForSeconds(1));
			tutorialCase[9].gameObject.SetActiveRecursively(true);
		}else if(state == State.state11)
		{
			yield return(new WaitForSeconds(2));
			// state11 shows case 10 only the first time, however many coroutines arrive.
			if(state11 == false)
			{
				state11 = true;
				tutorialCase[10].gameObject.SetActiveRecursively(true);
			}
		}else if(state == State.state12)
		{
			yield return(new WaitForSeconds(5));
			tutorialCase[11].gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Hides the last tip panels and stops every CaseChek started by name, so no pending wait shows
	/// a panel or changes the state afterwards.
	/// </summary>
	public void TipOff()
	{
		tutorialCase[10].gameObject.SetActiveRecursively(false);
		tutorialCase[11].gameObject.SetActiveRecursively(false);
		tutorialCase[12].gameObject.SetActiveRecursively(false);
		StopCoroutine("CaseChek");
	}

	/// <summary>
	/// Counts booster uses during state11. It is reset to 0 on entering state11 and again when
	/// state12 starts.
	/// </summary>
	public void BoosterCount()
	{
		count += 1;
	}

	// 버튼 눌렀을때와 뗐을때의 이벤토나 트윈을 손쉽게 조절하기 위해 만든 Delegate
	private void ButtonInputDelegate( ref POINTER_INFO ptr)
	{
		// Tints the button grey on press, on no change, and on a drag while it is ACTIVE. Any
		// other event restores white, and only a press plays the click sound.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS
		|| ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
		|| ( ( (UIButton)ptr.targetObj ).controlState == UIButton.CONTROL_STATE.ACTIVE && ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ) )
		{
			if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ) SoundManager.instance.PlaySFX("CLICK0");
			( (UIButton)ptr.targetObj ).Color = new Color( .5f, .5f, .5f, 1 );

		}else
			( (UIButton)ptr.targetObj ).Color = new Color( 1, 1, 1, 1 );
	}
}
