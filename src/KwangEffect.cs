/*
 * Plays a short shake-and-fade sprite over the player's car each time ActStart is called.
 * FixedUpdate projects the car position from the main camera into UI space every step. The state
 * machine then shakes the sprite for about 0.3 seconds and fades it over the next 0.3.
 */
using UnityEngine;

public class KwangEffect : MonoBehaviour {

	enum State
	{
		Act_None,
		Act_Shake,
		Act_Close,
	}
	
	PackedSprite sprite;
	float fActTime;
	
	State state;
	float rPos;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<PackedSprite>();
	}
	
	void FixedUpdate () {
		if(!SceneManager.instance.gameStart)
		{
			return;
		}

		Vector3 pos = SceneManager.instance.inGameUI.CamMain.WorldToScreenPoint(SceneManager.instance.playerC.carPos);
		pos = SceneManager.instance.inGameUI.CamUI.ScreenToWorldPoint(pos);
		// The position is rebuilt from the car every step, so the shake never accumulates. rPos
		// places the sprite 20 units to one side and 30 above the car.
		transform.localPosition = new Vector3(pos.x - rPos, pos.y + 30, transform.localPosition.z); 
		
		switch(state)
		{
		case State.Act_Shake:
			{
				fActTime += Time.fixedDeltaTime;      

				float x = (Random.Range(0, 2) == 1) ? 1 : -1;
				float y = (Random.Range(0, 2) == 1) ? 1 : -1;
				// The jitter is (t - 0.5) times a random sign. With rPos at 20, it shrinks from
				// about 5 to 2 units on each axis.
				transform.localPosition = new Vector3(transform.localPosition.x - (fActTime - 0.5f)*x*(rPos*0.5f),transform.localPosition.y - (fActTime - 0.5f)*y*10, transform.localPosition.z);
				if (fActTime > 0.3f)
				{
					fActTime = 0;						
					state = State.Act_Close;
				}
			}
			break;
		case State.Act_Close:
			{					
				fActTime += Time.fixedDeltaTime;
				// Alpha is 1 - 2t, which is about 0.4 at 0.3 seconds before it is set to 0.
				sprite.Color = new Color(1, 1, 1, 1 - fActTime * 2);
				if (fActTime > 0.3f)
				{
					sprite.Color = new Color(1, 1, 1, 0);
					fActTime = 0;						
					state = State.Act_None;
				}

			}
			break;
		}		
	}

	public void ActStart()
	{
		rPos = (Random.Range(0, 2) == 1) ? 20 : -20;
		fActTime = 0;
		state = State.Act_Shake;
		sprite.Color = new Color(1, 1, 1, 1);
		sprite.PlayAnim(0);
		sprite.SetCurFrame(0);
		sprite.PauseAnim();
		sprite.SetSize(sprite.ImageSize.x, sprite.ImageSize.y);
	}
}
