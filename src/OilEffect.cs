/*
 * Plays a pop-in and fade-out when an oil can is picked up, driven by a small state machine that
 * Update advances. ShowEffect activates the object and starts Act_Active, or switches to the
 * larger Act_Active2X if it fires again mid-animation. Both paths end in Act_End, which fades out,
 * resets the scale and deactivates the object, while InitEffect cancels everything at once.
 */
using UnityEngine;

public class OilEffect : MonoBehaviour {

	enum State
	{
		Act_None = 0,
		Act_Active,
		Act_Active2X,
		Act_End,
	};

	PackedSprite sprite;
	float fActTime = 0;
	Vector3 localPos = new Vector3(0, 0, 0);
	/// <summary>
	/// Defaults to Act_None, in which Update returns immediately.
	/// </summary>
	State state;
	Vector3 activeScale = new Vector3 (2, 2, 1);
	Vector3 activeScale2X = new Vector3 (3, 3, 1);

	// Use this for initialization
	void Start () {
		sprite = GetComponent<PackedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(state == State.Act_None) return;
		switch(state)
		{
		case State.Act_Active:
			fActTime += Time.deltaTime;
			// Alpha rises at 2 per second, reaching 1 after 0.5 s.
			sprite.Color = new Color(1, 1, 1, fActTime*2/1f);
			if(transform.localScale != activeScale)
			{
				if(transform.localScale.x > activeScale.x)
				{
					transform.localScale = new Vector3(2, 2, 1);
				}
				else if(transform.localScale.x <= activeScale.x)
				{
					// Scale grows by 10 per second from 1, so it is 1.5 at 0.05 s; once a frame
					// pushes it past 2 (say 2.2 at 0.12 s), the branch above snaps it back to
					// exactly 2 on the next frame.
					transform.localScale = new Vector3(1+fActTime*10, 1+fActTime*10, 1);
				}
			}
			
			// Act_Active lasts 2.5 s, while the 2X variant below lasts 1.5 s.
			if(fActTime > 2.5f )
			{
				fActTime = 0;
				state = State.Act_End;
			}
			break;
		case State.Act_Active2X:
			fActTime += Time.deltaTime;
			if(transform.localScale != activeScale2X)
			{
				if(transform.localScale.x > activeScale2X.x)
				{
					transform.localScale = new Vector3(3, 3, 1);
				}
				else if(transform.localScale.x <= activeScale2X.x)
				{
					// Same growth as Act_Active but starting at 2 and snapping to 3 once exceeded.
					transform.localScale = new Vector3(2+fActTime*10, 2+fActTime*10, 1);
				}
			}
			
			if(fActTime > 1.5f )
			{
				fActTime = 0;
				state = State.Act_End;
			}
			break;
		case State.Act_End:
			fActTime += Time.deltaTime;
			// Fades from 1 to 0 over 0.5 s, then returns to idle defaults and hides the object.
			sprite.Color = new Color(1, 1, 1, 1-(fActTime*2));			
			if(fActTime >= 0.5f)
			{
				state = State.Act_None;
				fActTime = 0;
				transform.localScale = new Vector3(1, 1, 1);
				gameObject.SetActiveRecursively(false);
			}
			break;
		}
	}
	
	// 연료통 획득시 Oil이펙트 호출
	public void ShowEffect()
	{
		gameObject.SetActiveRecursively(true);
		fActTime = 0;
		// Start may not have run yet if the object was inactive until now, so the sprite is
		// fetched here.
		if (sprite == null) {
			sprite = GetComponent<PackedSprite> ();
		}
		// A second pickup while still in Act_Active switches to the bigger 2X animation at full
		// alpha; otherwise a fresh fade-in starts from alpha 0.
		if(state == State.Act_Active)
		{
			state = State.Act_Active2X;
			sprite.Color = new Color (1, 1, 1, 1);
		}else{
					state = State.Act_Active;
			sprite.Color = new Color (1, 1, 1, 0);
		}
	}
	
	// OilEffect 비활성화 시 상태 초기화
	public void InitEffect()
	{
		state = State.Act_None;
		if(sprite)
		{
			sprite.Color = new Color (1, 1, 1, 0);
		}
		fActTime = 0f;
		gameObject.SetActiveRecursively(false);
	}
}
