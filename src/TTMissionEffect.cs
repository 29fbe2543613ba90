/*
 * Drops a mission banner from y 370 to 325, holds it for one second, then raises it back and
 * clears the timer. Movement eases by lerping with 10 times deltaTime and snaps into place once
 * within 0.1 on y.
 */
using UnityEngine;

public class TTMissionEffect : MonoBehaviour {
	private enum State
	{
		None = 0,
		Start,
		Wait,
		End,
	};
	
	private State state;
	private float fWaitTime = 0;

	private Vector3 InitLocalPos = new Vector3(26, 370, -2);
	private Vector3 ResLocalPos = new Vector3(26, 325, -2);
	private bool bAlpha = true;
	
	// Use this for initialization
	void Start () {
		transform.localPosition = InitLocalPos;
	}
	
	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case State.Start:
			transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime*10);
			// Moving down, the banner counts as arrived once it is less than 0.1 above 325.
			if(transform.localPosition.y - ResLocalPos.y < 0.1f)
			{
				transform.localPosition = ResLocalPos;
				state = State.Wait;
			}
			break;
		case State.Wait:
			fWaitTime += Time.deltaTime;
			if(fWaitTime > 1f)
			{
				state = State.End;
			}
			break;
		case State.End:
			transform.localPosition = Vector3.Lerp(transform.localPosition, InitLocalPos, Time.deltaTime*10);
			if(InitLocalPos.y - transform.localPosition.y < 0.1f)
			{
				transform.localPosition = InitLocalPos;
				state = State.None;
				fWaitTime = 0;
			}
			break;
		}
	}
	
	/// <summary>
	/// Only the state changes here; fWaitTime is cleared only when End completes.
	/// </summary>
	public void ActStart()
	{
		state = State.Start;
	}
}
