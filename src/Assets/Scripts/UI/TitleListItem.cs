/*
 * A list entry for one mission title. SetTitle stores the Data_Mission_Title and sets the needed
 * score, which is hidden outside InGame. It picks the title, reward-text and reward-icon frames,
 * dims the background unless this is the player's current title, and sets the complete mark from
 * successfulTiltle. Finally it rescans the container's children. OnEnable repeats the frame and
 * color setup from the stored data each time the object is enabled, also setting the Select
 * highlight. It then restores the complete mark from bComplete.
 */
using UnityEngine;
using System;

public class TitleListItem : MonoBehaviour
{
	public PackedSprite	Background;
	public ImageNumber Score;
	public PackedSprite TitleIcon;
	public PackedSprite Select;
	public PackedSprite TitleRewardIcon;
	public PackedSprite TitleRewardText;
	public PackedSprite Complete;
	
	/// <summary>
	/// Looked up in Awake only when not already set; SetTitle relies on it for ScanChildren.
	/// </summary>
	UIListItemContainer		con;
	Data_Mission_Title		data;
	
	/// <summary>
	/// Mirrors the Complete mark so that OnEnable can restore it.
	/// </summary>
	Boolean bComplete;
	Boolean bReceive;
	
	private void Awake()
	{
		if(con == null)
			con = GetComponent(typeof(UIListItemContainer)) as UIListItemContainer;
	}
	
	void Start()
	{
		
	}
	
	void Update()
	{
	}
	
	void OnEnable()
	{
		// Skipped until SetTitle has stored data.
		if( TitleIcon != null && data != null )
		{
			TitleIcon.PlayAnim(0);
			TitleIcon.SetCurFrame(data.ID);
			TitleIcon.PauseAnim();
			
			TitleRewardText.PlayAnim(0);
			TitleRewardText.SetCurFrame(data.ID);
			TitleRewardText.PauseAnim();
			// Resizes the sprite to the image size of the frame just selected.
			TitleRewardText.SetSize( TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
			
			// Add_Type selects the reward-icon frame: 101→0, 102→1, 104→4. For 103, Add_Type2 1001
			// gives 2 and anything else gives 3. For 105, Add_Type2 values 10102, 10202, 10302,
			// 10304, 10305 and 10404 give frames 5 through 10. Any other case leaves the icon on
			// its previous frame.
			switch( data.Add_Type )
			{
			case 101:
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(0);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				break;
			case 102:
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(1);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				break;
			case 103:
				if( data.Add_Type2 == 1001 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(2);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(3);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				break;
			case 104:
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(4);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				break;
			case 105:
				if( data.Add_Type2 == 10102 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(5);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else if( data.Add_Type2 == 10202 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(6);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else if( data.Add_Type2 == 10302 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(7);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else if( data.Add_Type2 == 10304 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(8);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else if( data.Add_Type2 == 10305 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(9);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				else if( data.Add_Type2 == 10404 )
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(10);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
				break;
			}
			
			// The current title is the one whose ID is one less than myTitle; for example, ID 3 is
			// current when myTitle is 4. It gets full color and a visible Select, while other
			// titles get a half-gray background and a transparent Select.
			if( (int)PlayerData.instance.myInfo.myTitle == data.ID + 1 )
			{
				Background.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				Select.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			else
			{
				Background.Color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
				Select.Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			}
		}
		
		// The mark follows bComplete as last set by SetTitle.
		if( Complete != null )
		{
			if(bComplete == false)
			{
				Complete.gameObject.SetActiveRecursively(false);
			}
			else
			{
				Complete.gameObject.SetActiveRecursively(true);
			}
		}
	}
	
	/// <summary>
	/// Fills the item from one title row; it is called by MissionWindow right after the item is
	/// created.
	/// </summary>
	public void SetTitle(Data_Mission_Title data)
	{
		this.data = data;
		
		Score.Number = data.NeedScore;
		
		// The needed score is shown only in the InGame scene.
		if(Application.loadedLevelName != "InGame")
		{
			Score.gameObject.SetActiveRecursively(false);
		}
		
		TitleIcon.PlayAnim(0);
		TitleIcon.SetCurFrame(data.ID);
		TitleIcon.PauseAnim();
		
		TitleRewardText.PlayAnim(0);
		TitleRewardText.SetCurFrame(data.ID);
		TitleRewardText.PauseAnim();
		TitleRewardText.SetSize( TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
		
		switch( data.Add_Type )
		{
		case 101:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(0);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 102:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(1);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 103:
			if( data.Add_Type2 == 1001 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(2);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(3);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			break;
		case 104:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(4);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 105:
			if( data.Add_Type2 == 10102 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(5);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else if( data.Add_Type2 == 10202 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(6);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else if( data.Add_Type2 == 10302 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(7);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else if( data.Add_Type2 == 10304 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(8);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else if( data.Add_Type2 == 10305 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(9);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else if( data.Add_Type2 == 10404 )
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(10);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize( TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			break;
		}
		
		// Unlike OnEnable, this branch sets only the background color and does not touch Select.
		if( (int)PlayerData.instance.myInfo.myTitle == data.ID + 1 )
		{
			Background.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			Background.Color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
		
		// A value of −1 hides the mark and 0 shows it. Any other value leaves bComplete and the
		// mark unchanged; MissionWindow.Start turns 1 into 0 before building the list.
		if( PlayerData.instance.myInfo.successfulTiltle[data.ID] == -1 )
		{
			bComplete = false;
			Complete.gameObject.SetActiveRecursively(false);
		}
		else if( PlayerData.instance.myInfo.successfulTiltle[data.ID] == 0 )
		{
			bComplete = true;
			Complete.gameObject.SetActiveRecursively(true);
		}
		
		// Runs after all child sprites are set up, so the container sees their final frames and
		// sizes.
		con.ScanChildren();
	}
	
	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		// Press-scale handler with the same values as the windows: 0.8 while pressed, held or
		// dragged, and 1.0 otherwise.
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
}
