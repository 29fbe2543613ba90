/*
 * Slides a board in from x -540 to -260 and back out along the same row. It eases by moving a
 * fraction of the remaining distance each frame, at 5 times deltaTime. ActStart and ActEnd only
 * set the state, and SetNumberAct shows or hides the sl sprite's object.
 */
using UnityEngine;

public class TTBoardEffect : MonoBehaviour {

	private enum State
	{
		None = 0,
		Start,
		End,
	};

	private State state;
	public PackedSprite sl;

	private Vector3 InitLocalPos = new Vector3(-540, 280, -1);
	private Vector3 ResLocalPos = new Vector3(-260, 280, -1);
	private Vector3 InitLocalPosB = new Vector3(-550, 280, -1);
	private Vector3 ResLocalPosB = new Vector3(-250, 280, -1);

	// Use this for initialization
	void Start () {
		transform.localPosition = InitLocalPos;
		SetNumberAct(false);
	}

	public void SetNumberAct(bool state)
	{
		sl.gameObject.SetActiveRecursively(state);
	}

	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case State.Start:
			transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime*5);
			// Stops once within 0.1 of the target on x and snaps onto it; the End branch below
			// stops without snapping.
			if(ResLocalPos.x - transform.localPosition.x < 0.1f)
			{
				transform.localPosition = ResLocalPos;
				state = State.None;
			}
			break;
		case State.End:
			transform.localPosition = Vector3.Lerp(transform.localPosition, InitLocalPos, Time.deltaTime*5);
			if(transform.localPosition.x - InitLocalPos.x < 0.1f)
			{
				state = State.None;
			}
			break;
		}
	}

	public void ActStart()
	{
		state = State.Start;
	}

	public void ActEnd()
	{
		state = State.End;
	}
}
