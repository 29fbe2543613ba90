/*
 * Pause menu that freezes game time while it is active and sends its three buttons to resume,
 * restart or return to the main menu. Start binds each UIButton to a handler by method name and
 * gives all three a shared press-feedback delegate. Restart and Lobby first show a confirmation
 * popup, and the popup's OK callback then runs the private Restart or Lobby. Both of those add the
 * run's mission progress and save player info before leaving, and every exit path sets
 * Time.timeScale back to 1.
 */
using UnityEngine;
using System;
using System.Globalization;

public class PausePopup : MonoBehaviour {

	public UIButton BtnContinue;
	public UIButton BtnRestart;
	public UIButton BtnLobby;

	/// <summary>
	/// Set elsewhere; when true, Continue shows a fever-purchase caution after resuming, and Start
	/// clears it.
	/// </summary>
	public bool feverBuying = false;
	// Use this for initialization
	void Start () {
		feverBuying = false;
		// Continue
		BtnContinue.scriptWithMethodToInvoke = this;
		// The button finds its handler by this name on scriptWithMethodToInvoke, so the string
		// must match the method exactly.
		BtnContinue.methodToInvoke = "OnClickContinue";
		BtnContinue.SetInputDelegate(BtnInputDelegate);
		// Restart
		BtnRestart.scriptWithMethodToInvoke = this;
		BtnRestart.methodToInvoke = "OnClickRestart";
		BtnRestart.SetInputDelegate(BtnInputDelegate);
		// Lobby
		BtnLobby.scriptWithMethodToInvoke = this;
		BtnLobby.methodToInvoke = "OnClickLobby";
		BtnLobby.SetInputDelegate(BtnInputDelegate);
	}
	
	void OnEnable()
	{
		// Opening the popup pauses everything driven by scaled time; OnDisable undoes it, so
		// hiding the popup with SetActiveRecursively(false) also resumes.
		Time.timeScale = 0;
	}
	
	void OnDisable()
	{
		Time.timeScale = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// 팝업 버튼 - Continue
	void OnClickContinue()
	{
		SoundManager.instance.SetSFXMute(false);
		this.gameObject.SetActiveRecursively(false);
		Time.timeScale = 1;

		// 피버을 구입했다면
		if (feverBuying) {
			feverBuying = false;
			if(PopupWindow.Instance != null)
			{
				PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuyFeverCaution, 1);
			}
		}
	}

	void Restart()
	{
		// 팝업을 닫으며 같은 스테이지로 재시작
		if (PlayerData.instance.myInfo.oil == PlayerData.instance.myInfo.MAX_CHARGE_OIL) {
			// Oil is about to drop below the cap, so a recovery timestamp is recorded: if none is
			// stored yet, recovery is due 7 minutes from now, otherwise the stored time becomes
			// now. The fixed format with invariant culture keeps the string the same whatever the
			// device locale.
			if (PlayerData.instance.myInfo.oilTime == null || PlayerData.instance.myInfo.oilTime == string.Empty) {
				PlayerData.instance.myInfo.oilTime = DateTime.Now.AddMinutes (7).ToString ("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture); // 연료 완충시 디폴트 회복 시간 +7분
			} else {
				PlayerData.instance.myInfo.oilTime = DateTime.Now.ToString ("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}
		// One oil is spent per restart; OnClickRestart only reaches this path when oil is at least
		// 1.
		PlayerData.instance.myInfo.oil -= 1;

		// 미션 데이터 누적
		SceneManager.instance.SetTypeMissionInc(1, SceneManager.instance.playTime);
		SceneManager.instance.SetTypeMissionInc(2, 1);
		for(int i=1; i<4; i++)
			SceneManager.instance.SetTypeMissionInc(4, SceneManager.instance.npcDestroyCount[i]);

		// Saved before RetryGame so the oil change and mission totals persist into the new run.
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
		this.gameObject.SetActiveRecursively(false);
		SoundManager.instance.SetSFXMute(false);
		SceneManager.instance.RetryGame();
		BoosterTimmer.instance.state = CarState.standby;
		Time.timeScale = 1;
	}

	void Lobby()
	{
		// 미션 데이터 누적
		SceneManager.instance.SetTypeMissionInc(1, SceneManager.instance.playTime);
		SceneManager.instance.SetTypeMissionInc(2, 1);
		for(int i=1; i<4; i++)
			SceneManager.instance.SetTypeMissionInc(4, SceneManager.instance.npcDestroyCount[i]);
		
		SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
		this.gameObject.SetActiveRecursively(false);
		EventManager.instance.Reset();					// 이벤트매니져도 리셋
		SceneManager.instance.Reset(false);
		SoundManager.instance.SetSFXMute(false);
		// Deactivation, resets and the save all happen before the scene load is requested.
		Application.LoadLevel("MainMenu");
		Time.timeScale = 1;
	}

	// 팝업 버튼 - Restart	
	void OnClickRestart()
	{
		if (PlayerData.instance.myInfo.oil < 1) {
			// fever 연료가 부족합니다
			PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.NotEnoughOil, 1);
			// Showing the message can put timeScale back to 1 while the pause popup is still open,
			// so it is forced back to 0 here.
			if(Time.timeScale == 1f)		//소환당시 TimeScale이 1로 돌아오는현성발견 - 0928
			{
				Time.timeScale = 0f;
			}
			return;
		}
		// 피버 광란 - 진행도가 중단되어 불이 꺼집니다.
		PopupWindow.Instance.MessagePopup_Large.Show(MessagePopup_l.MessageType.FeverExtinction);
		// Restart is handed to the confirmation popup as its OK callback instead of running now.
		PopupWindow.Instance.MessagePopup_Large.onClickOK = Restart;
	}

	void OnClickLobby()
	{
		// 피버 광란 - 진행도가 중단되어 불이 꺼집니다.
		PopupWindow.Instance.MessagePopup_Large.Show(MessagePopup_l.MessageType.FeverExtinction);
		PopupWindow.Instance.MessagePopup_Large.onClickOK = Lobby;
	}

	// Input Delegate
	void BtnInputDelegate( ref POINTER_INFO ptr )
	{
		// Press, tap and drag shrink the touched button to 80% and play a click; every other event
		// restores full scale.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
		{
			SoundManager.instance.PlaySFX ("CLICK0");
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}else{
			ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
		}
	}
}
