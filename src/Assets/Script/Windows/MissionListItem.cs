/*
 * Drives one row of the mission list. SetCurMission fills the row for a mission in progress, with
 * a greyed and disabled receive button. SetSuccessfulMission fills it for a finished mission and
 * remembers that mission's index. Pressing receive grants experience and gold, applies level-ups
 * and updates the top bar. It then drops the mission from successfulMission, toggles the mission
 * window's new icon, saves, shows the reward popup and has the parent rebuild the list. Start
 * wires the button and picks the row background, and OnEnable reruns Start each time the row is
 * enabled again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionListItem : MonoBehaviour {
	public	MissionWindow		parent;
	public	PackedSprite		Background;
	public	UIButton			BtnReceive;
	public PackedSprite spriteText;
	public SpriteText targetValue;
	
	private UIListItemContainer		con;
	/// <summary>
	/// Mission index set by SetSuccessfulMission and read by OnClickReceive; it stays 0 until then.
	/// </summary>
	private int						nSuccessIdx;
	void Awake()
	{
		if ( con == null ) 
		{
			con = GetComponent<UIListItemContainer>();
		}
	}
	
	void Start () 
	{
		BtnReceive.scriptWithMethodToInvoke = this;
		BtnReceive.methodToInvoke = "OnClickReceive";
		BtnReceive.SetInputDelegate(BtnInputDelegate);
		if ( con != null ) 
		{
			// The first three rows use background frame 0; later rows use frame 1.
			if ( con.Index < 3 ) 
			{
				Background.PlayAnim(0);
				Background.SetCurFrame(0);
				Background.PauseAnim();
			}
			else
			{
				Background.PlayAnim(0);
				Background.SetCurFrame(1);
				Background.PauseAnim();
			}
		}
		
	}
	
	void OnEnable()
	{
		Start();
	}
	
	void Update () 
	{
	}
	
	void OnClickReceive()
	{
		// If no mission data is found, the only step left is rebuilding the list.
		Data_Mission_Main dt = DataManager.instance.GetMission_Main(nSuccessIdx);
		if ( dt != null )
		{
			PlayerData.instance.myInfo.exp += dt.Add_Exp;
			PlayerData.instance.myInfo.money += dt.Add_Gold;

            int gauge_percent = 0;
            
            if (WindowManager.instance != null)
            {
                gauge_percent = (int)(WindowManager.instance.WndTop.LevelGauge.Value * 100);
                WindowManager.instance.WndTop.textPercent.Number = gauge_percent;
            }

			if(PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count)
			{
				Data_LvExp lvExp = DataManager.instance.GetLvExp((int)PlayerData.instance.myInfo.level + 1);
				
				// Each pass spends one level's requirement. At level 3 with 120 exp and a
				// next-level Exp of 100, the player reaches level 4 with 20 left, and the loop
				// repeats while exp still covers the next row.
				while(PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count && PlayerData.instance.myInfo.exp >= lvExp.Exp)
				{
					PlayerData.instance.myInfo.exp = PlayerData.instance.myInfo.exp - lvExp.Exp;
					PlayerData.instance.myInfo.level++;
					lvExp = DataManager.instance.GetLvExp((int)PlayerData.instance.myInfo.level + 1) ?? lvExp;	// the last level has no next row
					
					if (WindowManager.instance != null)
					{
						WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
						WindowManager.instance.WndTop.LevelGauge.Value = PlayerData.instance.myInfo.exp / lvExp.Exp;
						WindowManager.instance.WndTop.textLevel.Number = (int) PlayerData.instance.myInfo.level;
                        gauge_percent = (int)((PlayerData.instance.myInfo.exp / lvExp.Exp) * 100);
                        WindowManager.instance.WndTop.textPercent.Number = gauge_percent;

						PopupWindow.Instance.LevelUp.Show();
					}
				}

				// Refresh the top bar once more, so it is current even when no level was gained.
				if (WindowManager.instance != null)
				{
					WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();
					WindowManager.instance.WndTop.LevelGauge.Value = PlayerData.instance.myInfo.exp / lvExp.Exp;
					WindowManager.instance.WndTop.textLevel.Number = (int) PlayerData.instance.myInfo.level;
                    gauge_percent = (int)((PlayerData.instance.myInfo.exp / lvExp.Exp) * 100);
                    WindowManager.instance.WndTop.textPercent.Number = gauge_percent;
				}
			}
			else
			{
				if (WindowManager.instance != null)
				{
					// At or past the last table level, the gauge shows full at 100 percent.
					WindowManager.instance.WndTop.LevelGauge.Value = 1;
                    WindowManager.instance.WndTop.textPercent.Number = 100;
				}
			}

			// Removing the ID marks the reward as claimed; the count left decides whether the
			// mission window's new icon stays on.
			if(PlayerData.instance.myInfo.successfulMission.Contains(dt.ID))
			{
				PlayerData.instance.myInfo.successfulMission.Remove(dt.ID);
			}

			List<MissionInfo> missions = SceneManager.instance.GetMissions();
			
			if(missions != null)
			{
				for(int i=0;i<missions.Count;i++)
				{
					if(missions[i] != null)
					{
						LogManager.Log("Desc : " + missions[i].desc + ", Type : " + missions[i].type + ", Accure : " + missions[i].accure);
					}
				}
			}

			if(PlayerData.instance.myInfo.successfulMission.Count > 0)
			{
				MissionWindow mWindow = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
				
				if(mWindow != null)
				{
					mWindow.IconNew_Mission.gameObject.SetActiveRecursively(true);
				}
			}
			else
			{
				MissionWindow mWindow = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;
				
				if(mWindow != null)
				{
					mWindow.IconNew_Mission.gameObject.SetActiveRecursively(false);
				}
			}

			// Persist the new exp, gold, level and mission list.
			SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
			PopupWindow.Instance.MessagePopup_Mission.Show(dt);
		}
		// Runs even when the lookup failed, so the list redraws after every press.
		parent.ResetMissionList();

	}
	void BtnInputDelegate(ref POINTER_INFO ptr)	
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS		// 버튼이 눌리는 순간 이벤트
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)	// 버튼이 눌린 상태로 드래그
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1, 1, 1);
		}
	}
	
	public	void SetCurMission(MissionInfo mission)
	{
		spriteText.PlayAnim(0);
		// Frame comes from integer division: mission ID 305 gives 305/100 - 1 = frame 2.
		spriteText.SetCurFrame(mission.ID/100-1);
		spriteText.PauseAnim();
		spriteText.SetSize(spriteText.ImageSize.x, spriteText.ImageSize.y);
		
		int nCur = 0;
		switch(mission.type)
		{
		case 1:
			nCur = (int)PlayerData.instance.myInfo.playTime;
			break;
		case 2:
			nCur = (int)PlayerData.instance.myInfo.playCount;
			break;
		case 3:
			nCur = (int)PlayerData.instance.myInfo.goldCount;
			break;
		case 4:
			nCur = (int)PlayerData.instance.myInfo.destroyCount;
			break;
		case 5:
			nCur = (int)PlayerData.instance.myInfo.upgradeCount;
			break;
		case 6 :
			break;
		case 7:
			nCur = (int)PlayerData.instance.myInfo.itemBuyCount;
			break;
		case 8:
			nCur = (int)PlayerData.instance.myInfo.boosterChargeCount;
			break;
		case 9:
			nCur = (int)PlayerData.instance.myInfo.feverChargeCount;
			break;
		case 10:
		case 11:
		case 12:
			break;
		}
		
		// Types 6 and 10 or above show no progress text; the rest show current / target, such as 3
		// / 10.
		if ( mission.type == 6 || mission.type >= 10 )
		{
			targetValue.Text = string.Empty;
		}
		else
		{
			targetValue.Text = nCur.ToString() + " / " + mission.accure.ToString();
		}
		Background.Color = new Color(1, 1, 1, 1);
		// A mission in progress cannot be claimed, so its receive button is greyed and disabled.
		BtnReceive.Color = new Color(0.5f, 0.5f, 0.5f, 1);
		BtnReceive.controlIsEnabled = false;
		// Rescans after the changes so the list container picks up the updated children.
		con.ScanChildren();
	}
	public	void SetSuccessfulMission(int nIdx)
	{
		// Kept for OnClickReceive; this row's receive button is then shown at full colour.
		nSuccessIdx = nIdx;
		spriteText.PlayAnim(0);
		spriteText.SetCurFrame(nIdx/100-1);
		spriteText.PauseAnim();
		spriteText.SetSize(spriteText.ImageSize.x, spriteText.ImageSize.y);
		
		Background.Color = new Color(0.5f, 0.5f, 0.5f, 1);
		BtnReceive.Color = new Color(1, 1, 1, 1);
		Data_Mission_Main dt = DataManager.instance.GetMission_Main(nIdx);
		// Finished missions show target / target, except types 6 and 12, which show nothing.
		if ( dt.Type_Mission != 6 && dt.Type_Mission != 12 ) 
		{
			targetValue.Text = dt.AccureCnt.ToString() + " / " + dt.AccureCnt.ToString();
		}
		else
		{
			targetValue.Text = string.Empty;
		}
		con.ScanChildren();
	}
}
