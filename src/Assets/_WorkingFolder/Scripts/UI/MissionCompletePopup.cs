/*
 * Lists up to three finished missions and pays their rewards. Start binds each receive button by
 * name to OnClickMission1 to 3 and registers the popup with SceneManager. SetMission fills one
 * slot and shows its button only on success. Claiming pays through ReceiveReward, greys the button
 * and marks the slot. OnClickClose records unclaimed shown missions as successful, removes the
 * marked slots from currentMission, treating the slot index as the list index, then refreshes the
 * mission window and saves.
 */
using UnityEngine;

public class MissionCompletePopup : MonoBehaviour {
	public PackedSprite[] Text;
	public UIButton[] BtnReceive;
	public UIButton BtnClose;
	public MonoBehaviour script;
	public string method;

	MissionInfo[] mission = new MissionInfo[3];
	Vector3[] vPos = new Vector3[3];
	/// <summary>
	/// Slot indices to drop from currentMission on close, where -1 means keep; OnEnable clears them
	/// each time the popup is enabled.
	/// </summary>
	int[] removeMissionList = new int[3];

	// Use this for initialization
	void Start () {
		for(int a = 0; a < BtnReceive.Length; ++a) {
			BtnReceive[a].scriptWithMethodToInvoke = this;
			// Slot 0 calls OnClickMission1, slot 1 calls OnClickMission2 and so on; the arrays
			// hold three entries, so more buttons would overrun them.
			BtnReceive[a].methodToInvoke = "OnClickMission" + (a+1);
			BtnReceive[a].SetInputDelegate(BtnInputDelegate);
			vPos[a] = new Vector3(-157, 0, -1);
			removeMissionList[a] = -1;
		}

		BtnClose.scriptWithMethodToInvoke = this;
		BtnClose.methodToInvoke = "OnClickClose";
		BtnClose.SetInputDelegate(BtnInputDelegate);

		SceneManager.instance.popupMissionComplete = this;
	}

	void OnEnable() {
		for(int a = 0; a < 3; ++a) {
			removeMissionList[a] = -1;
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public void SetMission(int nIndex, MissionInfo mission, bool Success) {
		this.mission[nIndex] = mission;
		Text[nIndex].PlayAnim(0);
		// The frame is the mission ID's hundreds part less one: ID 205 gives 205/100 = 2, so frame
		// 1.
		Text[nIndex].SetCurFrame(this.mission[nIndex].ID/100-1);
		Text[nIndex].PauseAnim();
		Text[nIndex].SetSize(Text[nIndex].ImageSize.x, Text[nIndex].ImageSize.y);
		Text[nIndex].transform.localPosition = vPos[nIndex] + new Vector3(Text[nIndex].ImageSize.x/2, 0, 0);

		if(Success) {
			BtnReceive[nIndex].Color = new Color(1, 1, 1, 1);
			BtnReceive[nIndex].gameObject.SetActiveRecursively(true);
			BtnReceive[nIndex].controlIsEnabled = true;
		} else {
			BtnReceive[nIndex].gameObject.SetActiveRecursively(false);
		}
	}

	void OnClickClose() {
		if(Application.loadedLevelName == "InGame")
			SceneManager.instance.inGameUI.WndResult.PopupWaitContinue();

		// Walks slots from high to low so each RemoveAt leaves the lower indices, which are not
		// yet removed, pointing at the same missions.
		for(int a = 2; a >= 0; --a) {
			// A button still enabled and active was shown but not claimed, so its mission is
			// recorded as successful and dropped as well.
			if(BtnReceive[a].controlIsEnabled &&
			  BtnReceive[a].gameObject.active) {
				removeMissionList[a] = a;
				PlayerData.instance.myInfo.successfulMission.Add(mission[a].ID);
				LogManager.Log("SuccessfullMission Add : " + mission[a].desc);
			}
			if(removeMissionList[a] >= 0) {
				PlayerData.instance.myInfo.currentMission.RemoveAt(removeMissionList[a]);
				LogManager.Log("Remove Index: " + removeMissionList[a]);
			}
		}

		for(int a = 0; a < 3; ++a) {
			removeMissionList[a] =-1;
			BtnReceive[a].gameObject.SetActiveRecursively(false);	// the next check shows only its own rows
		}

		System.Collections.Generic.List<MissionInfo> mlist = SceneManager.instance.GetMissions();
		if(mlist != null)
		{
			for(int a = 0; a < mlist.Count; ++a) {
				if(mlist[a] != null)
				LogManager.Log("Desc : " + mlist[a].desc + ", Type : " + mlist[a].type + ", Accure : " + mlist[a].accure);
			}
		}

		if(WindowManager.instance != null)
		{
			MissionWindow mw = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
			mw.ResetMissionList();
		}

		transform.localPosition = new Vector3(1000, 0, 0);

		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
	}

	/// <summary>
	/// Only the first slot updates the mission window's new icon, shown while successfulMission has
	/// any entries.
	/// </summary>
	void OnClickMission1() {
		ReceiveReward(0);

		if(WindowManager.instance) {
			if(PlayerData.instance.myInfo.successfulMission.Count > 0) {
				MissionWindow mw = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
				if (mw != null) mw.IconNew_Mission.gameObject.SetActiveRecursively(true);
			} else {
				MissionWindow mw = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
				if (mw != null) mw.IconNew_Mission.gameObject.SetActiveRecursively(false);
			}
		}

	}

	void OnClickMission2() {
		ReceiveReward(1);
	}

	void OnClickMission3() {
		ReceiveReward(2);
	}

	/// <summary>
	/// Pays the mission's Add_Exp and Add_Gold from its data row, runs level-ups and marks the
	/// slot; the removal from currentMission happens later in OnClickClose.
	/// </summary>
	void ReceiveReward(int nIndex) {
		// 경험치와 돈을 준다
		Data_Mission_Main dm = DataManager.instance.GetMission_Main(mission[nIndex].ID);
		
		LogManager.Log("current : " + PlayerData.instance.myInfo.exp + ", add : " + dm.Add_Exp);
		
		PlayerData.instance.myInfo.exp += dm.Add_Exp;
		PlayerData.instance.myInfo.money += dm.Add_Gold;
		int nPercent = 0;
		if(WindowManager.instance != null) {
			nPercent = (int)(WindowManager.instance.WndTop.LevelGauge.Value * 100);
			WindowManager.instance.WndTop.textPercent.Number = nPercent;
		}
		
		// A next row exists only while level is below the table's row count; at the cap the gauge
		// is simply filled to 100 percent.
		if(PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count) {
			Data_LvExp ld = DataManager.instance.GetLvExp((int)PlayerData.instance.myInfo.level + 1);
			// Each pass pays off one level: at level 3 with exp 150 and a next row needing 100,
			// exp becomes 50 and level becomes 4, then the new next row is checked.
			while(PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count && PlayerData.instance.myInfo.exp >= ld.Exp) {
				PlayerData.instance.myInfo.exp = PlayerData.instance.myInfo.exp - ld.Exp;
				PlayerData.instance.myInfo.level++;
				
				ld = DataManager.instance.GetLvExp((int)PlayerData.instance.myInfo.level + 1) ?? ld;	// the last level has no next row
				
				if(WindowManager.instance != null) {
					WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
					WindowManager.instance.WndTop.LevelGauge.Value = PlayerData.instance.myInfo.exp / ld.Exp;
					WindowManager.instance.WndTop.textLevel.Number = (int)PlayerData.instance.myInfo.level;
					nPercent = (int)((PlayerData.instance.myInfo.exp / ld.Exp) * 100);
					WindowManager.instance.WndTop.textPercent.Number = nPercent;
					PopupWindow.Instance.LevelUp.Show();
				}
			}
			if(WindowManager.instance != null) {
				WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
				WindowManager.instance.WndTop.LevelGauge.Value = PlayerData.instance.myInfo.exp / ld.Exp;
				WindowManager.instance.WndTop.textLevel.Number = (int)PlayerData.instance.myInfo.level;
				nPercent = (int)((PlayerData.instance.myInfo.exp / ld.Exp) * 100);
				WindowManager.instance.WndTop.textPercent.Number = nPercent;
			}
		}
		else {
			if(WindowManager.instance != null) {
				WindowManager.instance.WndTop.LevelGauge.Value = 1;
				WindowManager.instance.WndTop.textPercent.Number = 100;
			}
		}
		
		LogManager.Log("result: " + PlayerData.instance.myInfo.exp + ", percent : " + nPercent);
		
		removeMissionList[nIndex] = nIndex;
		LogManager.Log("Receive RemoveMissionList : " + nIndex);
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
		PopupWindow.Instance.MessagePopup_Mission.Show(dm);
		// Greying and disabling the button also keeps OnClickClose from treating this slot as
		// unclaimed.
		BtnReceive[nIndex].controlIsEnabled = false;
		BtnReceive[nIndex].Color = new Color(0.5f, 0.5f, 0.5f, 1);
	}

	void BtnInputDelegate(ref POINTER_INFO ptr) {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1, 1, 1);
		}
	}
}
