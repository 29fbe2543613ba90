/*
 * Shows a plus sprite that pops off the player's car when score is added. Each FixedUpdate anchors
 * the object 30 units above the car, converted from the main camera into UI-camera space. During
 * Act_Show it adds a one-second arc to that anchor while shrinking and fading the sprite. ActStart
 * resets scale and alpha and starts the arc.
 */
using UnityEngine;

public class ScorePlusEffect : MonoBehaviour {

	public PackedSprite Plus;

	protected enum State
	{
		Act_None = 0,
		Act_Show,
		Act_Close,
	};

	protected State state;
	protected float fActTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// This runs on every step, even when idle, so the object always follows the car.
		Vector3 posOrg = SceneManager.instance.inGameUI.CamMain.WorldToScreenPoint(SceneManager.instance.playerC.carPos);
		posOrg = SceneManager.instance.inGameUI.CamUI.ScreenToWorldPoint(posOrg);
		transform.localPosition = new Vector3(posOrg.x, posOrg.y+30, transform.localPosition.z);
		switch(state)
		{
		case State.Act_Show:
			fActTime += Time.deltaTime;
			Vector3 posInit = transform.localPosition;
			// Offset from the anchor: x drifts left at 200 per second, and y follows a sine arc
			// that peaks at 80 at 0.5 s and returns to 0 at 1 s.
			transform.localPosition = new Vector3(posInit.x + (-fActTime)*200, posInit.y + Mathf.Sin(fActTime/1*Mathf.PI)*80, posInit.z);
			transform.localScale = Vector3.Lerp(new Vector3(2, 2, 1), new Vector3(1, 1, 0), fActTime);
			Plus.Color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), fActTime);
			if(fActTime > 1f)
			{
				fActTime = 0;
				Plus.Color = new Color(1, 1, 1, 0);
				state = State.Act_Close;
			}
			break;
		case State.Act_Close:
			// Act_Close lasts a single step before going idle.
			state = State.Act_None;
			break;
		}
	}
	
	public void ActStart()
	{
		fActTime = 0;
		Plus.Color = new Color(1, 1, 1, 1);
		transform.localScale = new Vector3(2, 2, 1);
		state = State.Act_Show;
	}
}
