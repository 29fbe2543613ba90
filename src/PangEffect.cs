/*
 * Plays a stamp-like hit effect: the sprite shrinks from scale 3 to 1 in 0.05 s, shakes around a
 * fixed spot for 0.5 s, then fades out over 0.5 s. ActStart freezes the sprite on the requested
 * frame and restarts the sequence.
 */
using UnityEngine;

public class PangEffect : MonoBehaviour {

	enum State
	{
		Act_None = 0,
		Act_Press,
		Act_Shake,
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
		case State.Act_Press:
			fActTime += Time.deltaTime;
			// Scale is 3 - 2*(t/0.05): 3 at t=0, 2 at 0.025 s and 1 at 0.05 s.
			transform.localScale = new Vector3(3-(fActTime/0.05f*2), 3-(fActTime/0.05f*2), 1);
			if(fActTime > 0.05f)
			{
				transform.localScale = new Vector3(1, 1, 1);
				fActTime = 0;
				state = State.Act_Shake;
			}
			break;
		case State.Act_Shake:
			fActTime += Time.deltaTime;
			int a = (Random.Range(0, 2) == 1)?1:-1;
			int b = (Random.Range(0, 2) == 1)?1:-1;
			// Each axis gets a random direction every frame, and the offset size (0.5 - t)*30
			// shrinks from 15 to 0, so the shake settles onto (145, 50).
			transform.localPosition = new Vector3(145 - ((fActTime-0.5f)*a*30), 50 - ((fActTime-0.5f)*b*30), -5 );
			if(fActTime > 0.5f)
			{
				transform.localPosition = new Vector3(145 ,50 , -5 );
				fActTime = 0;
				state = State.Act_Close;
			}
			break;
		case State.Act_Close:
			fActTime += Time.deltaTime;
			sprite.Color = new Color(1, 1, 1, 1-(fActTime*2));
			if(fActTime > 0.5f)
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
		state = State.Act_Press;
		sprite.Color = new Color(1, 1, 1, 1);
		// Shows frame nAni of animation 0 as a still image; sprite is only fetched in Start, so
		// Start must have run first.
		sprite.PlayAnim(0);
		sprite.SetCurFrame(nAni);
		sprite.PauseAnim();
	}
}
