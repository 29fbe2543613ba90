/*
 * Slides a two-sprite banner in from the right, holds it for two seconds and slides it back out,
 * with Update driven by tstate; ActStart begins a run and SettingText picks the frames shown.
 */
using UnityEngine;

public class BossTextShow : MonoBehaviour
{

    public PackedSprite Main;
    public PackedSprite CarName;
    public enum tState : int
    {
        None = 0,
        Start,
        Wait,
        End,
    }

    public BossTextShow.tState tstate;
    private static BossTextShow _instance = null;
    public static BossTextShow instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(BossTextShow)) as BossTextShow;
            }
            return _instance;
        }
    }
    float fWaitTime;

    /// <summary>
    /// Off-screen start and resting positions; only x differs, 510 versus 290.
    /// </summary>
    Vector3 InitLocalPos = new Vector3(510f, 164f, 400f);
    Vector3 ResLocalPos = new Vector3(290f, 164f, 400f);
	// Use this for initialization
	void Start () 
	{
        transform.localPosition = InitLocalPos;
        
	}
	
	// Update is called once per frame
	void Update () 
	{
		switch (tstate)
        {
            case tState.Start:
                // Lerping a fixed fraction of the remaining distance each frame eases the motion
                // out without ever arriving, so the 0.1 threshold is what ends the slide.
                transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime * 2);
                if (transform.localPosition.x - ResLocalPos.x < 0.1f)
                {
                    transform.localPosition = ResLocalPos;
                    tstate = tState.Wait;
                }
                break;
            case tState.Wait:
                fWaitTime += Time.deltaTime;
                if (fWaitTime > 2f)
                {
                    tstate = tState.End;
                }
                break;
            case tState.End:
                // Leaves at the faster rate of 5; within 0.1 of 510 it snaps, goes idle and clears
                // the timer.
                transform.localPosition = Vector3.Lerp(transform.localPosition, InitLocalPos, Time.deltaTime * 5);
                if (InitLocalPos.x - transform.localPosition.x < 0.1f)
                {
                    transform.localPosition = InitLocalPos;
                    tstate = tState.None;
                    fWaitTime = 0f;
                }
                break;
        }
	}
    public void ActStart()
    {
        tstate = tState.Start;
        transform.localPosition = InitLocalPos;
        fWaitTime = 0f;
    }

	/// <summary>
	/// Each sprite is stopped on its chosen frame by calling PlayAnim(0), then SetCurFrame, then
	/// PauseAnim.
	/// </summary>
	public void SettingText(int mission , int selectNum)
    {
		Main.PlayAnim(0);
		Main.SetCurFrame(mission);
		Main.PauseAnim();

		CarName.PlayAnim(0);
		CarName.SetCurFrame(selectNum);
		CarName.PauseAnim();
    }

}
