/*
 * A window with two tabs, one listing titles and one listing missions. Start first collects title
 * rewards that are pending. It then fills ListTitle from the mission-title table and ListMission
 * from current missions followed by successful ones, saves player info, links the buttons and
 * opens on the title tab. Update eases the title list toward the player's current title until the
 * player clicks on it. It also slides the Left and Right panels in or out, driven by state and
 * fActTime. Close disables the top-bar and Ready controls, and they are re-enabled only when the
 * show animation in Update finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionWindow : Window
{
	public UIButton		BtnReady;
	
	public ImageNumber  CurHighScore;
	public GameObject   Left;
	public GameObject	Right;
	
	public PackedSprite   curTitle;
	
	public UIButton		BtnTitle;
	public UIButton		BtnMission;
	public UIScrollList	ListTitle;
	public UIScrollList	ListMission;
	public TitleListItem	listItemTitle;
	public MissionListItem	listItemMission;
	
	public PackageBuy	popupPackage;
	
	public PackedSprite	IconNew_Title;
	public PackedSprite	IconNew_Mission;
	
	int	nTap;		// 0 = title mode, 1 = mission mode
	
	/// <summary>
	/// Stays false until the player clicks the title list; while false, Update keeps
	/// auto-scrolling.
	/// </summary>
	bool bTitleListInit;
	/// <summary>
	/// Target scroll position for the title list, computed from myTitle in Start.
	/// </summary>
	float fTitleListScrollTarget = 1.0f;
	
	void Start ()
	{
		// mission complete check
		for(int i=0; i<PlayerData.instance.myInfo.successfulTiltle.Count; ++i)
		{
			// A value of 1 marks an earned title whose reward has not been given. It is set to 0
			// before the reward is granted, so the reward is paid once, and the SavePlayerInfo
			// call below persists this.
			if(PlayerData.instance.myInfo.successfulTiltle[i] == 1)
			{
				PlayerData.instance.myInfo.successfulTiltle[i] = 0;

				// give reward!
				SceneManager.instance.GetReward(i);
			}
		}
		
		// check current title
		PlayerData.instance.CheckCurTitle();
		
		// title mode
		for(int i=DataManager.instance.DT_Mission_Title.Count-1; i>=0; --i)
		{
			// Items are created from the last index down to 0, so the highest-index title comes
			// first in the list. An item is created even when its data turns out to be null.
			IUIListObject item = ListTitle.CreateItem(listItemTitle.gameObject);
			
			Data_Mission_Title data = DataManager.instance.GetMission_Title(i);
			
			if(data != null)
			{
				item.gameObject.GetComponent<TitleListItem>().SetTitle( data );
			}
		}
		
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
		
		curTitle.PlayAnim(0);
		// The frame index is myTitle itself, while list items treat the current title as the one
		// whose data.ID + 1 equals myTitle.
		curTitle.SetCurFrame((int)PlayerData.instance.myInfo.myTitle);
		curTitle.PauseAnim();
		
		ListTitle.ScrollPosition = fTitleListScrollTarget;
		
		// Maps myTitle to a scroll position over 28 steps: myTitle 1 gives 28/28 = 1.0 and myTitle
		// 28 gives 1/28 ≈ 0.036. Results above 1 are clamped in Update.
		fTitleListScrollTarget = (float)(28 - (int)PlayerData.instance.myInfo.myTitle + 1) / 28.0f;
		// The list starts at 0, and Update eases it toward the target.
		ListTitle.ScrollPosition = 0.0f;
		
		// mission mode
		BtnReady.scriptWithMethodToInvoke = this;
		BtnReady.methodToInvoke = "OnClickReady";
		BtnReady.SetInputDelegate(BtnInputDelegate);
		
		BtnTitle.scriptWithMethodToInvoke = this;
		BtnTitle.methodToInvoke = "OnClickTitle";
		// The tab buttons use TapInputDelegate instead of the press-scale delegate, so the
		// selected tab stays highlighted.
		BtnTitle.SetInputDelegate(TapInputDelegate);
		
		BtnMission.scriptWithMethodToInvoke = this;
		BtnMission.methodToInvoke = "OnClickMission";
		BtnMission.SetInputDelegate(TapInputDelegate);
		
		CurHighScore.Number = (int)PlayerData.instance.myInfo.bestScore;
		
		// auto check (mission complete)
		if(SceneManager.instance.MainMissionCheck())
		{
			SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0.0f, 0.0f, 200.0f);
		}
		
		// Debug
		List<MissionInfo> mList = SceneManager.instance.GetMissions();
		
		if(mList != null)
		{
			for(int i=0; i<mList.Count; ++i)
			{
				if(mList[i] != null)
				{
					LogManager.Log("Desc : " + mList[i].desc + ", Type : " + mList[i].type + ", Accure : " + mList[i].accure);
				}
			}
		}
		
		
		// Current missions are added first, then successful ones; ResetMissionList rebuilds them
		// in the same order. Each item keeps a reference back to this window.
		for(int i=0; i<PlayerData.instance.myInfo.currentMission.Count; ++i)
		{
			IUIListObject item = ListMission.CreateItem(listItemMission.gameObject);
			
			item.gameObject.GetComponent<MissionListItem>().SetCurMission(
											PlayerData.instance.myInfo.currentMission[i]);
			item.gameObject.GetComponent<MissionListItem>().parent = this;
		}
		
		for(int i=0; i<PlayerData.instance.myInfo.successfulMission.Count; i++)
		{
			IUIListObject item = ListMission.CreateItem(listItemMission.gameObject);
			
			item.gameObject.GetComponent<MissionListItem>().SetSuccessfulMission(
											PlayerData.instance.myInfo.successfulMission[i]);
			item.gameObject.GetComponent<MissionListItem>().parent = this;
		}

		ListTitle.PositionItems();
		ListMission.PositionItems();

		// Opens on the title tab, which also plays the click sound.
		OnClickTitle();
		
		// buy car popup
		if(PlayerData.instance.myInfo.tt_Robby[0] && !SceneManager.instance.isAppOpen)
		{
			// The package popup is considered at most once per app run. isAppOpen is set on the
			// first pass, and the popup appears only if isBuyCar is false.
			SceneManager.instance.isAppOpen = true;
			
			if(!PlayerData.instance.myInfo.isBuyCar)
				popupPackage.gameObject.SetActiveRecursively(true);
		}
		
		// show New icon (when mission list has items)
		if(PlayerData.instance.myInfo.successfulMission.Count > 0)
		{
			IconNew_Mission.gameObject.SetActiveRecursively(true);
		}

		// The title tab's New icon is always hidden when the window opens.
		IconNew_Title.gameObject.SetActiveRecursively(false);
	}

	void Update()
	{
		if(bTitleListInit == false)
		{
			// Lerp with t = deltaTime closes a fraction of the remaining gap each frame, about
			// 1/60 of it at 60 fps, so the motion slows near the target. The result is then
			// clamped to 0–1.
			ListTitle.ScrollPosition = Mathf.Lerp(ListTitle.ScrollPosition, fTitleListScrollTarget, Time.deltaTime);
			
			if(ListTitle.ScrollPosition > 1.0f)
				ListTitle.ScrollPosition = 1.0f;
			
			if(ListTitle.ScrollPosition < 0.0f)
				ListTitle.ScrollPosition = 0.0f;
			
			// init
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				// The return value is ignored; on a miss, hit keeps a null collider, which fails
				// the check below.
				Physics.Raycast(ray, out hit, Mathf.Infinity);
				
				if(hit.collider != null &&
					hit.collider == ListTitle.collider)
				{
					// Once the player touches the title list, automatic scrolling stops for the
					// rest of this window's life.
					bTitleListInit = true;
				}
			}
		}
		
		switch(state)
		{
		case State.Act_Show:
			// fActTime falls by 5 per second, and the blend factor 1 − fActTime² eases the panels
			// in: 1 gives the off-screen spot, 0.5 gives 0.75 of the way, and 0 gives the final
			// spot.
			fActTime -= Time.deltaTime * 5;
			
			Left.transform.localPosition = Vector3.Lerp(new Vector3(-620.0f, -38.0f, 0.0f), new Vector3(-184.0f, -38.0f, 0.0f), 1.0f - (fActTime * fActTime));
			Right.transform.localPosition = Vector3.Lerp(new Vector3(370.0f, 0.0f, 0.0f), new Vector3(-24.0f, 0.0f, 0.0f), 1.0f - (fActTime * fActTime));
							
			// After fActTime drops below 0, the panels snap into place and the controls disabled
			// by Close are switched back on.
			if(fActTime < 0.0f)
			{
				Left.transform.localPosition = new Vector3(-184.0f, -38.0f, 0.0f);
				Right.transform.localPosition = new Vector3(-24.0f, 0.0f, 0.0f);
				
				state = State.Act_None;
				
				WindowManager.instance.WndTop.Dia.controlIsEnabled = true;
				WindowManager.instance.WndTop.Gold.controlIsEnabled = true;
				WindowManager.instance.WndTop.Oil.controlIsEnabled = true;
				WindowManager.instance.WndTop.BtnOption.controlIsEnabled = true;
				
				BtnReady.controlIsEnabled = true;
				
				BtnTitle.controlIsEnabled = true;
				BtnMission.controlIsEnabled = true;
			}
			break;
		
		case State.Act_Close:
			// Closing runs the same curve in reverse. After fActTime passes 1, the panels snap off
			// screen and WindowManager shows the window given to Close.
			fActTime += Time.deltaTime * 5;
			
			Left.transform.localPosition = Vector3.Lerp(new Vector3(-620.0f, -38.0f, 0.0f), new Vector3(-184.0f, -38.0f, 0.0f), 1.0f - (fActTime * fActTime));
			Right.transform.localPosition = Vector3.Lerp(new Vector3(370.0f, 0.0f, 0.0f), new Vector3(-24.0f, 0.0f, 0.0f), 1.0f - (fActTime * fActTime));
			
			if(fActTime > 1.0f)
			{
				Left.transform.localPosition = new Vector3(-620.0f, -38.0f, 0.0f);
				Right.transform.localPosition = new Vector3(370.0f, 0.0f, 0.0f);
				
				state = State.Act_None;
				
				WindowManager.instance.Show(ShowWnd);
			}
			break;
		}
	}

	void OnClickTitle()
	{
		SoundManager.instance.PlaySFX("CLICK0");
		
		// Tabs switch by moving lists: the visible list sits at x 0 and the hidden one at x −1000.
		ListTitle.gameObject.transform.localPosition = new Vector3(0.0f, -1.0f, 0.0f);
		ListMission.gameObject.transform.localPosition = new Vector3(-1000.0f, -1.0f, 0.0f);
		
		BtnTitle.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
		BtnMission.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		nTap = 0;
		
		IconNew_Title.gameObject.SetActiveRecursively(false);
	}

	void OnClickMission()
	{
		SoundManager.instance.PlaySFX("CLICK0");
				
		ListTitle.gameObject.transform.localPosition = new Vector3(-1000.0f, -1.0f, 0.0f);
		ListMission.gameObject.transform.localPosition = new Vector3(0.0f, -1.0f, 0.0f);
		
		BtnTitle.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		BtnMission.SetControlState(UIButton.CONTROL_STATE.ACTIVE);

		// TapInputDelegate reads nTap to keep the matching tab highlighted.
		nTap = 1;
		
		IconNew_Mission.gameObject.SetActiveRecursively(false);
	}

	void OnClickReady()
	{
		SoundManager.instance.PlaySFX("CLICK0");

		this.Close(Main.Ready);
		WindowManager.instance.background.Move(Main.Ready);
	}
	
	/// <summary>
	/// Rebuilds the mission list from player data. The New icon is updated on the Mission window
	/// fetched from WindowManager, not necessarily this instance.
	/// </summary>
	public void ResetMissionList()
	{
    	ListMission.ClearList(true);
        for(int i=0; i<PlayerData.instance.myInfo.currentMission.Count; ++i)
        {
            IUIListObject item = ListMission.CreateItem(listItemMission.gameObject);
            item.gameObject.GetComponent<MissionListItem>().SetCurMission(
                                            PlayerData.instance.myInfo.currentMission[i]);
            item.gameObject.GetComponent<MissionListItem>().parent = this;
        }
        for(int i=0; i<PlayerData.instance.myInfo.successfulMission.Count; i++)
        {
            IUIListObject item = ListMission.CreateItem(listItemMission.gameObject);
            item.gameObject.GetComponent<MissionListItem>().SetSuccessfulMission(
                                            PlayerData.instance.myInfo.successfulMission[i]);
            item.gameObject.GetComponent<MissionListItem>().parent = this;
        }
		if(PlayerData.instance.myInfo.successfulMission.Count > 0)
		{
            MissionWindow missionWindow = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
			if(missionWindow != null)
			{
	            missionWindow.IconNew_Mission.gameObject.SetActiveRecursively(true);
			}
		}
		else
		{
            MissionWindow missionWindow = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
			if(missionWindow != null)
			{
	            missionWindow.IconNew_Mission.gameObject.SetActiveRecursively(false);
			}
		}
        ListTitle.PositionItems();
        ListMission.PositionItems();
	}
	
	void TapInputDelegate(ref POINTER_INFO ptr)
	{
		// On a tap, both tab states are set again from nTap, so the highlight follows the tab that
		// is actually shown.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(nTap == 0)
			{
				BtnTitle.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
				BtnMission.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			}
			else if(nTap == 1)
			{
				BtnTitle.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				BtnMission.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
			}
		}
		else
		{
			// Any other event on the selected tab is rewritten to PRESS, so that tab keeps its
			// pressed look instead of returning to normal.
			if(ptr.targetObj.gameObject == BtnTitle.gameObject && nTap == 0)
				ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
			
			if(ptr.targetObj.gameObject == BtnMission.gameObject && nTap == 1)
				ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		}
	}
	
	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE ||
			ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
	
	public void Show()
	{
		base.Show();
	}
	
	/// <summary>
	/// Disables the top bar and the Ready button before the base close; only the Act_Show branch of
	/// Update turns them back on.
	/// </summary>
	public override void Close(Main WndShow)
	{
		WindowManager.instance.WndTop.Dia.controlIsEnabled = false;
		WindowManager.instance.WndTop.Gold.controlIsEnabled = false;
		WindowManager.instance.WndTop.Oil.controlIsEnabled = false;
		WindowManager.instance.WndTop.BtnOption.controlIsEnabled = false;
		
		BtnReady.controlIsEnabled = false;
		
		base.Close(WndShow);
	}
}
