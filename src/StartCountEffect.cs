/*
 * Runs the pre-race countdown from index 2 down to 0. Each number's left and right halves slide in
 * and fade in over 0.2 s, hold until 0.8 s, then slide apart and fade out until 1 s. After the
 * last number it starts the race: it sets gameStart, starts an event if one is ready, sets the car
 * running and launches the score coroutine. StartCount_Right must be at least as long as
 * StartCount_Left, and both need at least three sprites because nCurNumber starts at 2.
 */
using UnityEngine;

public class StartCountEffect : MonoBehaviour {
	public PackedSprite[] StartCount_Left;
	public PackedSprite[] StartCount_Right;

	private enum State
	{
		None = 0,
		Start,
		Wait,
		End,
	};

	private State state;

	private float fTime;
	/// <summary>
	/// Index of the number on screen; counts down from 2 and is set back to 2 when the countdown
	/// finishes.
	/// </summary>
	private int nCurNumber = 2;

	// Use this for initialization
	void Start () {
		// Every digit starts invisible until its turn.
		for(int i=0; i<StartCount_Left.Length; i++)
		{
			StartCount_Left[i].Color = new Color(1, 1, 1, 0);
			StartCount_Right[i].Color = new Color(1, 1, 1, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// fTime advances in every state, including None; CountStart zeroes it before each run.
		fTime += Time.deltaTime;
		switch(state)
		{
		case State.Start:
			// Lerping from the current position with t = fTime/0.2 closes more of the gap each
			// frame and lands on the target once t reaches 1.
			StartCount_Left[nCurNumber].transform.localPosition = Vector3.Lerp(StartCount_Left[nCurNumber].transform.localPosition, new Vector3(0, 0, 0), fTime/0.2f);
			StartCount_Right[nCurNumber].transform.localPosition = Vector3.Lerp(StartCount_Right[nCurNumber].transform.localPosition, new Vector3(0, 0, 0), fTime/0.2f);
			StartCount_Left[nCurNumber].Color = new Color(1, 1, 1, fTime/0.2f);
			StartCount_Right[nCurNumber].Color = new Color(1, 1, 1, fTime/0.2f);
			if(fTime > 0.2f)
			{
				StartCount_Left[nCurNumber].transform.localPosition = new Vector3(0, 0, 0);
				StartCount_Right[nCurNumber].transform.localPosition = new Vector3(0, 0, 0);
				state = State.Wait;
				// Plays READY_3, READY_2 and READY_1 for indices 2, 1 and 0.
				SoundManager.instance.PlaySFX("READY_"+(nCurNumber+1));
			}
			break;
		case State.Wait:
			if(fTime > 0.8f)
			{
				state = State.End;
			}
			break;
		case State.End:
			StartCount_Left[nCurNumber].transform.localPosition = Vector3.Lerp(StartCount_Left[nCurNumber].transform.localPosition, new Vector3(-100, 0, 0), (fTime-0.8f)/0.2f);
			StartCount_Right[nCurNumber].transform.localPosition = Vector3.Lerp(StartCount_Right[nCurNumber].transform.localPosition, new Vector3(100, 0, 0), (fTime-0.8f)/0.2f);
			StartCount_Left[nCurNumber].Color = new Color(1, 1, 1, 1-((fTime-0.8f)/0.2f));
			StartCount_Right[nCurNumber].Color = new Color(1, 1, 1, 1-((fTime-0.8f)/0.2f));
			if(fTime > 1f)
			{
				StartCount_Left[nCurNumber].transform.localPosition = new Vector3(-100, 0, 0);
				StartCount_Right[nCurNumber].transform.localPosition = new Vector3(100, 0, 0);
				if(nCurNumber == 0)
				{
					state = State.None;
					nCurNumber = 2;
					SceneManager.instance.gameStart = true;
					if(EventManager.instance.eventReady)
					{
						// Started on this component, so CountStart's StopAllCoroutines also stops
						// a running event coroutine.
						StartCoroutine(EventManager.instance.EventStart());
					}
					SceneManager.instance.playerC.state = CarState.run;
					StartCoroutine(SceneManager.instance.CalcScore());
				}else{
					nCurNumber--;
					state = State.Start;
					// Subtracting 1 instead of zeroing keeps any overshoot, so each number's
					// one-second cycle stays aligned: at fTime 1.02 the next number starts at
					// 0.02.
					fTime -= 1;
				}
			}
			break;
		}
	}
	
	public void CountStart()
	{
		StopAllCoroutines();	// a restart: the last race's score counter
		fTime = 0;
		state = State.Start;
	}
}
