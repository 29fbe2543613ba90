/*
 * Shows the continue-or-quit prompt and reports the player's choice to a callback. Start picks one
 * of two purchase panels by phone type, Update keeps the Blow sprite pulsing, and Show resets the
 * one-press guard, decides which counters and title widgets are visible, calls SetTitle to set the
 * reward sprites, and wires both buttons. A continue press either succeeds (free or paid from
 * cash), or opens the purchase panel when cash is short. Each outcome hides the prompt before
 * invoking the callback with 1, 2 or 3.
 */
using UnityEngine;

public class ContinueEffect : MonoBehaviour {

	public UIButton BtnContinue;
	public UIButton BtnCancel;
	public PackedSprite Blow;
	public ImageNumber RemainNumber;
	public UIProgressBar RemainGauge;
	public PackedSprite TextRemain;
	public PackedSprite TextTopTitle;
	public PackedSprite TitleRewardIcon;
	public PackedSprite TitleRewardText;
	public DiaPackageBuy18Continue DiaPackage18;
	/// <summary>
	/// Needs at least two entries when phoneType is 1, since Start indexes prefabs[1]; otherwise
	/// only prefabs[0] is read.
	/// </summary>
	public DiaPackageBuy18Continue[] prefabs;
	public GameObject TempObject1;
	public GameObject TempObject2;
	public GameObject Titletextinfo;
	public GameObject Titletextinfo2;
	
	/// <summary>
	/// Starts at 0 and drives a triangle wave: Update lowers it by elapsed time, and alpha is its
	/// absolute value, so Blow fades in over one second, and after the reset to 1 fades out over
	/// the next.
	/// </summary>
	float fAlphaTime;
	/// <summary>
	/// One-press guard for the continue button, so a second press cannot charge cash twice; Show
	/// clears it each time the prompt opens.
	/// </summary>
	bool send = false;
	public int returnVal;
	
	void Start()
	{
		// Overwrites any panel assigned in the inspector, so the one used by Show always comes
		// from prefabs.
		if(BaiduManager.instance.phoneType == 1)
		{
			DiaPackage18 = prefabs[1];
		}
		else
		{
			DiaPackage18 = prefabs[0];
		}
	}
	
	void Update () {
		
		
		fAlphaTime -= Time.deltaTime;
		if( fAlphaTime < 0 )
		{
			Blow.Color = new Color(1,1,1, -fAlphaTime);
			// At -1 the alpha has reached full; jumping to 1 keeps it at full and starts the
			// fade-out half, e.g. -1.01 becomes 1, then 0.98 a frame later.
			if( fAlphaTime <= -1 )
			{
				fAlphaTime = 1;				
			}
		}
		else
		{
			Blow.Color = new Color(1,1,1, fAlphaTime);
		}
		
	}
	
	
	public void Show(int titleIndex, System.Action<int> onComplte)
	{
		send = false;		
		gameObject.SetActiveRecursively(true);
		
		// Default layout shows the reward widgets and hides the top-title text; the branch below
		// and SetTitle may hide them again.
		TextTopTitle.gameObject.SetActiveRecursively(false);
		TitleRewardIcon.gameObject.SetActiveRecursively(true);
		TitleRewardText.gameObject.SetActiveRecursively(true);
		
		// Past title 30 or at the score threshold, the remaining-count widgets give way to the
		// top-title text.
		if(PlayerData.instance.myInfo.myTitle>30||SceneManager.instance.inGameUI.Score >= 150000000)
		{
			RemainNumber.gameObject.SetActiveRecursively(false);
			RemainGauge.gameObject.SetActiveRecursively(false);
			TextRemain.gameObject.SetActiveRecursively(false);
			TextTopTitle.gameObject.SetActiveRecursively(true);
			TitleRewardIcon.gameObject.SetActiveRecursively(false);
		}
		
		SetTitle(titleIndex);
		
		BtnContinue.SetInputDelegate( delegate(ref POINTER_INFO pointer) {
			if(pointer.evt == POINTER_INFO.INPUT_EVENT.PRESS && send == false)
			{
				send = true;
				//보석갯수 비교
				if (!PlayerData.instance.myInfo.tt_InGame[0])
				{
					this.gameObject.SetActiveRecursively(false);
					onComplte(1);
				}
				else if (PlayerData.instance.myInfo.cash >= DataManager.instance.GetGameItem(211).Price_Diamond)
				{
					// The price is deducted and saved before the callback, so the saved cash
					// already reflects the purchase when the caller resumes.
					PlayerData.instance.myInfo.cash -= DataManager.instance.GetGameItem(211).Price_Diamond;
					SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
					this.gameObject.SetActiveRecursively(false);
					onComplte(1);
				}
				else
				{
					// Callback code 3 means the purchase panel is now open and the continue did
					// not happen.
					DiaPackage18.gameObject.SetActiveRecursively(true);
					this.gameObject.SetActiveRecursively(false);
					onComplte(3);
				}
			}
		});
		
		BtnCancel.gameObject.SetActiveRecursively(true);
		// Unlike continue, cancel has no one-press guard; the prompt hides itself on the first
		// press, then reports 2.
		BtnCancel.SetInputDelegate( delegate(ref POINTER_INFO pointer ) {
			if( pointer.evt == POINTER_INFO.INPUT_EVENT.PRESS)
			{
				this.gameObject.SetActiveRecursively(false);
				onComplte(2);
			}
		});
				
	}
	
	/// <summary>
	/// Sets the reward text frame to the title's ID and the reward icon frame from its reward type,
	/// or hides all reward widgets and moves the two text rows to the 75 and -75 positions when
	/// there is no data or the title is above 30.
	/// </summary>
	public void SetTitle(int index)
	{
		Data_Mission_Title data = DataManager.instance.GetMission_Title(index);
		
		if(data == null)
		{
			TempObject1.transform.localPosition = new Vector3(0,75,-1);	
			Titletextinfo2.transform.localPosition = new Vector3(0,-75,-1);	
			TempObject2.gameObject.SetActiveRecursively(false);
			TitleRewardIcon.gameObject.SetActiveRecursively(false);
			TitleRewardText.gameObject.SetActiveRecursively(false);
			Titletextinfo.gameObject.SetActiveRecursively(false);
			return;
		}
		
		if(PlayerData.instance.myInfo.myTitle>30)
		{
			TempObject1.transform.localPosition = new Vector3(0,75,-1);	
			Titletextinfo2.transform.localPosition = new Vector3(0,-75,-1);	
			TempObject2.gameObject.SetActiveRecursively(false);
			TitleRewardIcon.gameObject.SetActiveRecursively(false);
			TitleRewardText.gameObject.SetActiveRecursively(false);			
			Titletextinfo.gameObject.SetActiveRecursively(false);
			return;
		}
		
		
		
		// Playing animation 0, setting a frame and pausing holds a single still frame; SetSize
		// then matches the sprite to that frame's image size.
		TitleRewardText.PlayAnim(0);
		TitleRewardText.SetCurFrame(data.ID);
		TitleRewardText.PauseAnim();
		TitleRewardText.SetSize(TitleRewardText.GetImageSize().x,TitleRewardText.GetImageSize().y);
		
		// Maps reward type to icon frame: 101→0, 102→1, 103→2 or 3 (by Add_Type2 1001), 104→4,
		// 105→5..10 by sub-type. Any other type, or an unlisted 105 sub-type, leaves the icon on
		// whatever frame it showed before.
		switch(data.Add_Type)
		{
		case 101:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(0);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			break;
		case 102:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(1);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			break;
		case 103:
			if(data.Add_Type2 == 1001)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(2);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(3);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}			
			break;
		case 104:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(4);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			break;
		case 105:
			if(data.Add_Type2 == 10102)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(5);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else if(data.Add_Type2 == 10202)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(6);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else if(data.Add_Type2 == 10302)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(7);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else if(data.Add_Type2 == 10304)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(8);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else if(data.Add_Type2 == 10305)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(9);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			else if(data.Add_Type2 == 10404)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(10);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x,TitleRewardIcon.GetImageSize().y);
			}
			break;
		}
	}
}
