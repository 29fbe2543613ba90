/*
 * Fades an item icon in, holds it, then fades it out. Act_Show and Act_Close each last 0.1 s
 * because their timer runs ten times faster, and Act_Wait holds for 0.5 s. ActStart picks the
 * frame to show and starts it at alpha 0.
 */
using UnityEngine;

public class RandomItemEffect : MonoBehaviour {
	
	enum State
	{
		Act_None = 0,
		Act_Show,
		Act_Wait,
		Act_Close,
	};
	
	PackedSprite sprite;
	float fActTime;
	
	State state;
	
	// Use this for initialization
	void Start () {
		sprite = GetComponent<PackedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case State.Act_Show:
			fActTime += Time.deltaTime*10;
			// Lerping with t squared eases the fade: at 0.05 s real time t is 0.5 and alpha is
			// 0.25.
			sprite.Color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), fActTime*fActTime);
			if(fActTime > 1f)
			{
				sprite.Color = new Color(1, 1, 1, 1);
				fActTime = 0;
				state = State.Act_Wait;
			}
			break;
		case State.Act_Wait:
			fActTime += Time.deltaTime;
			if(fActTime > 0.5f)
			{
				fActTime = 0;
				state = State.Act_Close;
			}			
			break;
		case State.Act_Close:
			fActTime += Time.deltaTime*10;
			// Mirror of the fade-in, with alpha = 1 - t squared.
			sprite.Color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), fActTime*fActTime);
			if(fActTime > 1f)
			{
				sprite.Color = new Color(1, 1, 1, 0);
				fActTime = 0;
				state = State.Act_None;			
			}
			break;
		}
	}
	
	public void ActStart(int nAni)
	{
		fActTime = 0;
		state = State.Act_Show;
		sprite.PlayAnim(0);
		sprite.SetCurFrame(nAni);
		sprite.PauseAnim();
		sprite.Color = new Color(1, 1, 1, 0);
	}
}
