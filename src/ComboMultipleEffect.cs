/*
 * Plays a show, shake and close sequence for a combo multiplier badge. Act picks the multiplier's
 * frame, makes both sprites transparent at the start position, and sets Act_Show. Update then
 * steps the State machine through Act_Wait and Act_Close back to Act_None. fActTime counts up,
 * then down, then up again across these phases.
 */
using UnityEngine;

public class ComboMultipleEffect : MonoBehaviour {
    public PackedSprite Combo;
    public PackedSprite Multiple;
    protected State state;
    protected float fActTime;
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        switch (state) {
            case State.Act_Show:
                fActTime += Time.deltaTime;
                // Over about one second, Multiple slides from x 122 to x 83 while both sprites
                // fade in; Lerp clamps t at 1.
                Multiple.transform.localPosition = Vector3.Lerp(new Vector3(122, 4, -1), new Vector3(83, 4, -1), fActTime);
                Combo.Color = new Color(1, 1, 1, fActTime);
                Multiple.Color = new Color(1, 1, 1, fActTime);
                if (fActTime > 1) {
                    fActTime = 1;
                    Multiple.transform.localPosition = new Vector3(83, 4, -1);
                    Multiple.Color = new Color(1, 1, 1, 1);
                    Combo.Color = new Color(1, 1, 1, 1);
                    state = State.Act_Wait;
                }
                break;
            case State.Act_Wait:
                // Here fActTime counts down from 1, so the shake lasts about a second.
                fActTime -= Time.deltaTime;
                float Random1 = ((Random.Range(0, 2) == 1) ? 1 : -1);
                float Random2 = ((Random.Range(0, 2) == 1) ? 1 : -1);
                // The object jitters around (-213, 125) by fActTime * 10 on each axis, with a
                // random sign each frame. Example: fActTime 0.5 gives offsets of plus or minus 5,
                // so the shake dies away.
                transform.localPosition = new Vector3(-213 - (fActTime * Random1 * 10f), 125 - (fActTime * Random2 * 10f), transform.localPosition.z);
                if (fActTime < 0) {
                    // The rest position also sets z to -1, while the shake kept the current z.
                    transform.localPosition = new Vector3(-213, 125, -1);
                    fActTime = 0;
                    state = State.Act_Close;
                }
                break;
            case State.Act_Close:
                // The factor 20 makes the close fade last about 0.05 s.
                fActTime += Time.deltaTime * 20;
                Combo.Color = new Color(1, 1, 1, 1 - fActTime);
                Multiple.Color = new Color(1, 1, 1, 1 - fActTime);
                if (fActTime > 1) {
                    fActTime = 0;
                    Combo.Color = new Color(1, 1, 1, 0);
                    Multiple.Color = new Color(1, 1, 1, 0);
                    state = State.Act_None;
                }
                break;
        }
    }

    public void Act(float nMultiple) {
        // 001 : 1 002 : 2 004 : 4 008 : 8

        switch (nMultiple) {
            case 1: // anim : 001
                // Playing, setting the frame and then pausing holds one still frame of the sprite
                // sheet.
                Multiple.PlayAnim(0);
                Multiple.SetCurFrame(0);
                Multiple.PauseAnim(); break;
            case 2:// anim : 002
                Multiple.PlayAnim(0);
                Multiple.SetCurFrame(1);
                Multiple.PauseAnim(); break;
            case 4:// anim : 004
                Multiple.PlayAnim(0);
                Multiple.SetCurFrame(2);
                Multiple.PauseAnim(); break;
            case 8:// anim : 008
                Multiple.PlayAnim(0);
                Multiple.SetCurFrame(3);
                Multiple.PauseAnim(); break;
        }


        Combo.Color = new Color(1, 1, 1, 0);
        Multiple.Color = new Color(1, 1, 1, 0);
        Multiple.transform.localPosition = new Vector3(122, 4, -1);
        // fActTime is not reset here, so the show phase starts from whatever value the previous
        // phase left; that is 0 after a completed close.
        state = State.Act_Show;

    }

    protected enum State {
        Act_None,
        Act_Show,
        Act_Wait,
        Act_Close,
    }
}
