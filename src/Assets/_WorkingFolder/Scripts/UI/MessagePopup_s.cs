/*
 * Shows one frame of a packed sprite as a short message, picked by MessageType, then hides it.
 * Show resets the timer and collapses the vertical scale. Update grows the scale back at five
 * units per second and starts counting toward the end time only once it reaches 1. With end = 1
 * the popup shows for about 1.2 seconds before it moves off to x = 1500.
 */
using UnityEngine;

public class MessagePopup_s : MonoBehaviour {
	public enum MessageType { Error = 0, BuySuccess, BuyFailed, NotEnoughOil, NotEnoughGold, NotEnoughDia, 
		BuyFeverCaution, BuyCar }
	public PackedSprite Text; 
	public Transform objTrans;
	public BoxCollider col;

	bool bShow = false;
	float fTime = 0.0f;
	float fEndTime = 0.0f;

	// Use this for initialization
	void Start () {
		col = collider as BoxCollider;
	}
	
	// Update is called once per frame
	void Update () {
		if (bShow)
		{
			objTrans.localScale += new Vector3(0, Time.deltaTime*5, 0);
			if (objTrans.localScale.y >= 1.0f)
				objTrans.localScale = new Vector3(1, 1, 1);
			else return;

			fTime += Time.deltaTime;
			if (fTime >= fEndTime)
			{
				bShow = false;
				objTrans.localScale = new Vector3(1, 0, 1);
				transform.localPosition = new Vector3(1500, 0, 0);
			}
		}
	}

	public void Show(MessageType type, float end = 1.0f)
	{
		fEndTime = end;
		transform.localPosition = new Vector3(0, 0, 0);
		Text.PlayAnim(0);
		// The enum value is the frame index, so NotEnoughGold (4) shows frame 4.
		Text.SetCurFrame((int)type);
		Text.PauseAnim();
		Text.SetSize(Text.ImageSize.x, Text.ImageSize.y);
		objTrans.localScale = new Vector3(1, 0, 1);
		bShow = true;
		fTime = 0;
		if (Application.loadedLevelName.Equals("InGame"))
			col.size = new Vector3(0, 0, 0);
		else col.size = new Vector3(1024, 1024, 1);
	}
}
