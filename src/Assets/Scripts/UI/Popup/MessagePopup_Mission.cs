/*
 * Mission reward toast. Show fills in the gold and EXP texts, moves the toast to the origin and
 * collapses its inner transform to zero height. Update then grows that height by 5 per second
 * until it reaches 1, holds it for one second, and parks the toast at x 1500.
 */
using UnityEngine;

public class MessagePopup_Mission : MonoBehaviour {
	
	public SpriteText TextGold;
	public SpriteText TextEXP;
	
	public Transform objTrans;
	
	bool bShow = false;
	float fTime = 0;
	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void Update () 
	{
			
		if(bShow)
		{
			objTrans.localScale += new Vector3(0, Time.deltaTime*5, 0);
			if(objTrans.localScale.y >= 1)
			{
				objTrans.localScale = new Vector3(1, 1, 1);
			}
			else
			{
				// This returns while the height is still growing, so the one-second hold only
				// starts at full height, about 0.2 s after Show.
				return;
			}
			
			fTime += Time.deltaTime;
			if(fTime >= 1)
			{
				bShow = false;
				objTrans.localScale = new Vector3(1, 0, 1);
				this.transform.localPosition = new Vector3(1500, 0, 0);
			}
		}
		
	}
	
	public void Show(Data_Mission_Main data)
	{
		this.transform.localPosition = new Vector3(0, 0, 0);		
		
		TextGold.Text = data.Add_Gold.ToString();
		TextEXP.Text = data.Add_Exp.ToString();
		
		objTrans.localScale = new Vector3(1, 0, 1);
		
		bShow = true;
		fTime = 0;		
		
	}
	
	void OnGUI()
	{
	}
}
