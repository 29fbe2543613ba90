/*
 * Title reward popup that shows one or more earned titles in turn. The public Show shows the first
 * id at once and queues the rest. Each OK hides the popup, shows the next queued title if there is
 * one, and asks PlayerData to recheck the current title. Showing a title sets the text frame to
 * the title id, picks an icon frame from the title's reward type, and grants the reward. The
 * effect turns one degree per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessagePopup_Title : MonoBehaviour {
	
	public PackedSprite effect;
	public UIButton BtnOK;
	public PackedSprite TitleRewardIcon;
	public PackedSprite TitleRewardText;
	
	/// <summary>
	/// Title ids waiting behind the one on screen, in the order they were given to Show.
	/// </summary>
	Queue<int> data = new Queue<int>();
	// Use this for initialization
	void Start () {
		BtnOK.scriptWithMethodToInvoke = this;
		BtnOK.methodToInvoke = "OnClickOK";
		BtnOK.SetInputDelegate(BtnInputDelegate);
		
	}
	
	// Update is called once per frame
	void Update () {
		effect.transform.localRotation *= Quaternion.Euler(0,0,1);
	}
	
	/// <summary>
	/// The array needs at least one element, because id[0] is read before the loop. Later ids join
	/// the back of the queue, behind any still waiting from an earlier call.
	/// </summary>
	public void Show(int[] id)
	{
		Show(id[0]);
		for(int i=1; i<id.Length; ++i)
		{
			data.Enqueue(id[i]);
		}
	}
	
	/// <summary>
	/// Displays one title and grants its reward straight away.
	/// </summary>
	void Show(int id)
	{
		// This local data hides the queue field of the same name inside this method.
		Data_Mission_Title data =  DataManager.instance.GetMission_Title(id);
		// Add_Type chooses the icon branch, and Add_Type2 refines types 103 and 105.
		int type = data.Add_Type;
		int id2 = data.Add_Type2;
		
		transform.localPosition = new Vector3(0,0,0);
		TitleRewardText.PlayAnim(0);
		// The text frame index is the title id itself, so the text sprite needs a frame at every
		// id used. Branch 105 may replace this frame.
		TitleRewardText.SetCurFrame(id);
		TitleRewardText.PauseAnim();
		TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
		// Icon frames by type: 101 uses 0, 102 uses 1, 103 uses 2 for id2 1001 and 3 otherwise,
		// and 104 uses 4. Type 106 and unlisted types leave the icon on whatever frame the last
		// title set.
		switch(type)
		{
		case 101:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(0);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 102:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(1);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 103:
			if(id2 == 1001)
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(2);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			else
			{
				TitleRewardIcon.PlayAnim(0);
				TitleRewardIcon.SetCurFrame(3);
				TitleRewardIcon.PauseAnim();
				TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			}
			break;
		case 104:
			TitleRewardIcon.PlayAnim(0);
			TitleRewardIcon.SetCurFrame(4);
			TitleRewardIcon.PauseAnim();
			TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
			break;
		case 105:
			// For type 105, id2 is a car id. If that car is already owned, the icon drops to frame
			// 0 and the text moves to a shared frame. Otherwise a car-specific icon frame from 5
			// to 10 is shown. An id2 outside these six cars leaves the icon unchanged.
			if(id2 == 10102)
			{
				// myCarList is keyed by the car id as a string, hence the quoted literal. Example:
				// 10102 shows icon 5 when new, and icon 0 with text frame 2 when already owned.
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10102"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					TitleRewardText.SetCurFrame(2);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(5);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}
			else if(id2 == 10202)
			{
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10202"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					TitleRewardText.SetCurFrame(6);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(6);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}			
			else if(id2 == 10302)
			{
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10302"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					// When the car is already owned, 10302 and 10304 share text frame 12, and
					// 10305 and 10404 share text frame 21.
					TitleRewardText.SetCurFrame(12);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(7);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}
			else if(id2 == 10304)
			{
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10304"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					TitleRewardText.SetCurFrame(12);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(8);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}
			else if(id2 == 10305)
			{
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10305"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					TitleRewardText.SetCurFrame(21);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(9);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}
			else if(id2 == 10404)
			{
				if(PlayerData.instance.myInfo.myCarList.ContainsKey("10404"))
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(0);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
					TitleRewardText.PlayAnim(0);
					TitleRewardText.SetCurFrame(21);
					TitleRewardText.PauseAnim();
					TitleRewardText.SetSize(TitleRewardText.GetImageSize().x, TitleRewardText.GetImageSize().y);
				}
				else
				{
					TitleRewardIcon.PlayAnim(0);
					TitleRewardIcon.SetCurFrame(10);
					TitleRewardIcon.PauseAnim();
					TitleRewardIcon.SetSize(TitleRewardIcon.GetImageSize().x, TitleRewardIcon.GetImageSize().y);
				}
			}
			break;
		case 106:
			break;
		}
		// The reward is granted each time a title is shown, including titles shown from the queue,
		// after the visuals are set.
		SceneManager.instance.GetReward(id);
	}
	
	void OnClickOK()
	{		
		// The popup is hidden first, but a queued title's Show moves it straight back to (0,0). So
		// the popup stays up until the queue is empty.
		transform.localPosition = new Vector3(1500,0,0);
		if(data.Count > 0)
		{
			Show(data.Dequeue());
		}
		// This runs on every OK, after the next queued title, if any, has already been granted.
		PlayerData.instance.CheckCurTitle();
	}
	
	void BtnInputDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			ptr.targetObj.transform.localScale = new Vector3( 0.8f, 0.8f, 1 );
		}
		else
		{
			ptr.targetObj.transform.localScale = Vector3.one;
		}
	}
}
