/*
 * Runs the lobby tutorial as numbered steps. Start resumes at the first step not yet recorded in
 * the player's tt_Robby flags, and Update shows the frame, image, arrow or Next button that the
 * current step needs. A step moves on either through OnClickNext or when a window or map selection
 * changes. Progress is written to both tt_Robby and caseComplete and saved at key steps. Update
 * only acts while t_State is true, which SetState sets; otherwise it hides the frames every frame.
 */
using UnityEngine;

public class TTRobby : MonoBehaviour
{
    /// <summary>
    /// Step values equal their tt_Robby and caseComplete indexes, which is why Start can cast an
    /// index straight to State.
    /// </summary>
    public enum State : int
    {
        None = 0,

        State1,
        State2,
        State3,
        State4,

        State5,
        State6,
        State7,
        State8,

        State9,
        State10,
        State11,
        State12,

        State13,
        State14,
        State15,
        State16,
        State17,
    }

    public PackedSprite t_frame1;
    public PackedSprite t_frame2;

    public UIButton t_Next_btn;

	public SlicedSprite back_Under;

	public GameObject[] caseimg;
	public GameObject arrow;

	private static TTRobby _instance = null;
	public static TTRobby instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(TTRobby)) as TTRobby;
			}
			return _instance;
		}
	}

	public bool isTutorialComplete;
	
	/// <summary>
	/// One slot for each State value from None to State17; slot 0 marks the whole tutorial as done.
	/// </summary>
	public bool[] caseComplete = new bool[18];

	int sec = 1;

	
	public GameObject btnMap;
	public GameObject readyBtn;
	public GameObject startBtn;


    void Start()
    {
		// Completion is read from caseComplete[0] after this call; if it is set, the object
		// removes itself before wiring anything.
		PlayerData.instance.TutorialCheck(0);
		isTutorialComplete = caseComplete[0];

		if(isTutorialComplete == true)
		{
			Destroy(this.gameObject);
			return;
		}
		else
		{

			// Index 0 is the overall flag, so the scan starts at 1. Example: with tt_Robby[1..7]
			// true and [8] false, the MapSelect window is closed, the background hidden and the
			// tutorial resumes at State8.
			for(int i = 0; i < PlayerData.instance.myInfo.tt_Robby.Length; i++)
			{
				if(i > 0)
				{
					if(PlayerData.instance.myInfo.tt_Robby[i] != true)
					{
						// If tt_InGame[0] is set, Ready is closed and the code below resumes at
						// State10; otherwise the tutorial goes back to State8 and the scan stops.
						if(i == 10)
						{
							if(PlayerData.instance.myInfo.tt_InGame[0] == true)
							{
								WindowManager.instance.Close(Window.Main.Ready);
							}
							else
							{
								WindowManager.instance.Close(Window.Main.MapSelect);
								WindowManager.instance.background.Hide();
								SetState(TTRobby.State.State8);
								break;
							}
						}
						else if(i == 8)
						{
							WindowManager.instance.Close(Window.Main.MapSelect);
							WindowManager.instance.background.Hide();
						}
						else if(i == 1 || i == 2 || i >= 13)
						{
							WindowManager.instance.Close(Window.Main.Mission);
						}
	
						SetState((TTRobby.State)i);
					
						break;
					}	
				}
			}

			// Wires the Next button to OnClickNext by name and to the tint delegate.
			t_Next_btn.GetComponent<UIButton>().scriptWithMethodToInvoke = this;
			t_Next_btn.GetComponent<UIButton>().methodToInvoke = "OnClickNext";

			t_Next_btn.SetInputDelegate(ButtonInputDelegate);
	
			// Everything starts hidden; Update shows what the current step needs on the next
			// frame.
			for(int a = 0; a < caseimg.Length; a++)
			{
				caseimg[a].gameObject.SetActiveRecursively(false);
			}
	
			arrow.gameObject.SetActiveRecursively( false );
	
			ButtonStateOff();
			SetOFF();
			back_Under.gameObject.SetActiveRecursively( false );
	
			// Resuming at State9 requires tt_InGame[0]; without it the step falls back to State8
			// with the map selection cleared.
			if(state == State.State9)
			{
				if(PlayerData.instance.myInfo.tt_InGame[0] == false)
				{
					SetState(State.State8);
					WindowManager.instance.Close(Window.Main.MapSelect);
					SceneManager.instance.selectMapIndex = -1;
				}
				else
				{
					if(PlayerData.instance.myInfo.tt_InGame[0] == true)
						SetState(State.State9);
				}
				
				
			}
		}
		
		// Cleared so that State8 only reacts to a map chosen after this point.
		SceneManager.instance.selectMapIndex = -1;
	}
	
	private void SetOFF()
	{
		t_frame1.gameObject.SetActiveRecursively( false );
		t_frame2.gameObject.SetActiveRecursively( false );

		// Clearing btnState lets the next step that needs the Next button show it again.
		btnState = false;
	}

	public bool t_State;

	public State state;

    void Update()
    {
		if(isTutorialComplete == false)
		{
			if(t_State == true)
			{
				switch (state)
				{
					case State.State1:
	
						SetFrame(true);
	
						caseimg[0].gameObject.SetActiveRecursively( true );

						if(btnState == false)
						{
							ButtonStateOn(sec);
						}
					
						break;
					case State.State2:
	
						arrow.gameObject.SetActiveRecursively( true );
						// setPosition pairs each z offset with its undo: the button shifts by -300
						// once on entry and by +300 when the step completes, which sets the flag
						// again for the next step.
						if(setPosition == true)
						{
							setPosition = false;
							readyBtn.gameObject.transform.position +=new Vector3(0,0,-300);
						}
						arrow.gameObject.transform.localPosition = new Vector3(0,-500,-10);
	
						SetOFF();
						back_Under.gameObject.SetActiveRecursively( false );

						// This step ends when the Ready window becomes current, not on a button
						// press.
						if(WindowManager.instance.curWnd == Window.Main.Ready)
						{
							PlayerData.instance.myInfo.tt_Robby[2] = true;
							caseComplete[2] = true;

							setPosition = true;
							readyBtn.gameObject.transform.position +=new Vector3(0,0,300);

							arrow.gameObject.SetActiveRecursively( false );
							SetState(State.State5);
						}
	
	
						break;
					case State.State5:
	
						SetOFF();
	
						if(setPosition == true)
						{
							setPosition = false;
							startBtn.gameObject.transform.position +=new Vector3(0,0,-300);
						}
						
						arrow.gameObject.SetActiveRecursively( true );
						arrow.gameObject.transform.localPosition = new Vector3(300,-100,-10);
		
						back_Under.gameObject.SetActiveRecursively( false );

						// Same pattern for the start button, ending when MapSelect becomes
						// current.
						if(WindowManager.instance.curWnd == Window.Main.MapSelect)
						{
							PlayerData.instance.myInfo.tt_Robby[5] = true;
							caseComplete[5] = true;

							setPosition = true;
							startBtn.gameObject.transform.position +=new Vector3(0,0,300);

							arrow.gameObject.SetActiveRecursively( false );
							SetState(State.State8);
						}
						break;
					case State.State8:
	
						SetOFF();
						// btnMap is put at a fixed world position every frame, so the +211 below
						// holds only until the next frame.
						btnMap.gameObject.transform.position = new Vector3(-240,55,288);	
	
						arrow.gameObject.SetActiveRecursively( true );
			
						arrow.gameObject.transform.localPosition = new Vector3(-233,-20,-10);
						back_Under.gameObject.SetActiveRecursively( false );


						if(setPosition == true)
						{
							setPosition = false;
							if(WindowManager.instance.curWnd != Window.Main.MapSelect)
							{
								WindowManager.instance.Close(Window.Main.MapSelect);
							}
						}

						// A map index of 0 completes the step, but the state is not changed here.
						if (SceneManager.instance.selectMapIndex == 0)
						{
							PlayerData.instance.myInfo.tt_Robby[8] = true;
							caseComplete[8] = true;
			
							arrow.gameObject.SetActiveRecursively( false );
							setPosition = true;
							btnMap.gameObject.transform.position +=new Vector3(0,0,211);
							btnState = false;
						}
						break;
					case State.State10:
	
						SetFrame(false);
	
						// For steps 10 and 13 to 16 the caseimg index is the step number minus 4.
						caseimg[6].gameObject.SetActiveRecursively( true );

						if(btnState == false)
						{
							ButtonStateOn(sec);
						}
						break;
					case State.State13:
	
						SetFrame(false);
	
						caseimg[9].gameObject.SetActiveRecursively( true );

						// On the first frame of step 13 the Mission window is also closed before
						// the button appears.
						if(btnState == false)
						{
							WindowManager.instance.Close(Window.Main.Mission);
							ButtonStateOn(sec);
						}
						break;
					case State.State14:
	
						SetFrame(false);
	
						caseimg[10].gameObject.SetActiveRecursively( true );

						if(btnState == false)
						{
							ButtonStateOn(sec);
						}
						break;
					case State.State15:
	
						SetFrame(false);
	
						caseimg[11].gameObject.SetActiveRecursively( true );

						if(btnState == false)
						{
							ButtonStateOn(sec);
						}
						break;
					case State.State16:
	
						SetFrame(false);
	
						caseimg[12].gameObject.SetActiveRecursively( true );

						if(btnState == false)
						{
							ButtonStateOn(sec);
						}
						break;

					case State.State17:

						// Final step: shows the Mission window's package popup, marks steps 17 and
						// 0 done and saves. SetState(None) sets t_State back to true, so t_State
						// is cleared afterwards to stop further processing.
						MissionWindow window = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
					
						window. popupPackage.gameObject.SetActiveRecursively(true);

						isTutorialComplete = true;
	
						back_Under.gameObject.SetActiveRecursively( false );
	
	
						PlayerData.instance.myInfo.tt_Robby[17] = true;
						PlayerData.instance.myInfo.tt_Robby[0] = true;
						caseComplete[17] = true;
						SetState(State.None);
	
						SetOFF();
	
						SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
	
						t_State = false;
						break;
	
				}
			}
			else
			{
				SetOFF();
			}
		}
		else
		{
			SetOFF();
		}
	}
	void SetFrame(bool S)
	{
		if(S)
		{
			t_frame1.gameObject.SetActiveRecursively( true );
			t_frame2.gameObject.SetActiveRecursively( false );
		}
		else
		{
			t_frame2.gameObject.SetActiveRecursively( true );
			t_frame1.gameObject.SetActiveRecursively( false );
		}
	
		back_Under.gameObject.SetActiveRecursively( true );
	
	}
	
	private void ButtonStateOff()
	{
		btnState = false;
		
		t_Next_btn.gameObject.SetActiveRecursively( false );

	}
	
	public bool btnState;
	/// <summary>
	/// Shows the Next button; btnState keeps Update from calling this every frame.
	/// </summary>
	private void ButtonStateOn(int S)
	{
		btnState = true;

		t_Next_btn.gameObject.SetActiveRecursively( true );
	}

	/// <summary>
	/// Invoked by the Next button through methodToInvoke. Only steps 1, 10, 13, 14, 15 and 16
	/// react, each marking its flag, hiding its image and the button, and moving on.
	/// </summary>
	void OnClickNext()
	{
		SoundManager.instance.PlaySFX("CLICK0");

		switch (state)
		{
			case State.State1:
				// Cleared here, but SetState below sets it again, so State2 runs from the next
				// frame.
				t_State = false;
				
				PlayerData.instance.myInfo.tt_Robby[1] = true;
				caseComplete[1] = true;
				
				caseimg[0].gameObject.SetActiveRecursively( false );
				SetState(State.State2);
				ButtonStateOff();
				break;
			case State.State10:
			
				PlayerData.instance.myInfo.tt_Robby[10] = true;
				caseComplete[10] = true;
				caseimg[6].gameObject.SetActiveRecursively( false );
				SetState(State.State13);
				// Moving from step 10 to step 13 also closes the Store window.
				WindowManager.instance.Close(Window.Main.Store);
				ButtonStateOff();
				
				SetOFF();
				break;
			case State.State13:

				PlayerData.instance.myInfo.tt_Robby[13] = true;
				caseComplete[13] = true;
				caseimg[9].gameObject.SetActiveRecursively( false );
				SetState(State.State14);
				ButtonStateOff();
				break;
			case State.State14:
			
				PlayerData.instance.myInfo.tt_Robby[14] = true;
				caseComplete[14] = true;
			
				caseimg[10].gameObject.SetActiveRecursively( false );
				SetState(State.State15);
				ButtonStateOff();
				break;
			case State.State15:
			
				PlayerData.instance.myInfo.tt_Robby[15] = true;
				caseComplete[15] = true;

				caseimg[11].gameObject.SetActiveRecursively( false );

				// Step 15 grants 10 cash, refreshes the top bar's textDia when a WindowManager
				// exists and saves at once.
				PlayerData.instance.myInfo.cash += 10;

				if(WindowManager.instance != null)
				{
					WindowManager.instance.WndTop.textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
				
				}

				SetState(State.State16);
				ButtonStateOff();
				
				SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

				break;
			case State.State16:
			
				PlayerData.instance.myInfo.tt_Robby[16] = true;
				caseComplete[16] = true;

				caseimg[12].gameObject.SetActiveRecursively( false );
				// Saved here so the step-16 flag is stored even before State17 runs its own save.
				SetState(State.State17);

				SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

				ButtonStateOff();
				break;

		}
	}
	/// <summary>
	/// Every step change in this class goes through here; it always sets t_State so Update
	/// processes the new step.
	/// </summary>
	public void SetState(State s)
	{
		state = s;
		t_State = true;
		
	}

	public bool setPosition = true;

	void ButtonInputDelegate( ref POINTER_INFO ptr )
	{

		// Because && binds tighter than ||, the button turns grey on PRESS, on NO_CHANGE, or on
		// DRAG while it is ACTIVE, and white on any other event.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || 
			((UIButton)ptr.targetObj).controlState == UIButton.CONTROL_STATE.ACTIVE && ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			((UIButton)ptr.targetObj).Color = new Color( 0.5f, 0.5f, 0.5f, 1.0f);
		}
		else
		{
			((UIButton)ptr.targetObj).Color = new Color( 1.0f, 1.0f, 1.0f, 1.0f);
		}
	}
}
