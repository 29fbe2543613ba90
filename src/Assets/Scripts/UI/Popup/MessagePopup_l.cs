/*
 * General yes/no popup. Show moves it to the origin and freezes the text sprite on the frame
 * matching the MessageType value. OK and Cancel each play the click sound, call their callback if
 * one is set, and then move the popup to x 1500. The callbacks are public fields, and they persist
 * between showings until a caller replaces them.
 */
using UnityEngine;

public delegate void OnClickCancel();

public class MessagePopup_l : MonoBehaviour {
	
	/// <summary>
	/// The enum order gives the frame index: AppQuit is frame 0, GameRestart 1, GotoRobby 2 and
	/// FeverExtinction 3.
	/// </summary>
	public enum MessageType {AppQuit, GameRestart, GotoRobby, FeverExtinction};
	
	public OnClickOK onClickOK;
	public OnClickCancel onClickCancel;
		
	public PackedSprite Text;
	
	public UIButton BtnOK;
	public UIButton BtnCancel;

	// Use this for initialization
	void Start () {
		BtnOK.scriptWithMethodToInvoke = this;
		BtnOK.methodToInvoke = "OnClickOK";
		BtnOK.SetInputDelegate(BtnInputDelegate);
		
		BtnCancel.scriptWithMethodToInvoke = this;
		BtnCancel.methodToInvoke = "OnClickCancel";
		BtnCancel.SetInputDelegate(BtnInputDelegate);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Show(MessageType type)
	{
		transform.localPosition = new Vector3(0,0,0);
		Text.PlayAnim(0);
		Text.SetCurFrame((int)type);
		Text.PauseAnim();
		
		Text.SetSize(Text.ImageSize.x, Text.ImageSize.y);
	}
	
	void OnClickOK()
	{
		SoundManager.instance.PlaySFX("CLICK0");		
		if(onClickOK != null)
		{
			// The callback runs before the popup moves away, so a callback that calls Show again
			// is undone by the move that follows.
			onClickOK();
		}
		transform.localPosition = new Vector3(1500,0,0);
	}
	
	void OnClickCancel()
	{
		SoundManager.instance.PlaySFX("CLICK0");		
		if(onClickCancel != null)
		{
			onClickCancel();
		}
		transform.localPosition = new Vector3(1500,0,0);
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
