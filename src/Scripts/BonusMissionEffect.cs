/*
 * Raises a bonus-mission label from y -265 to y -212, holds it for about a second, and then lowers
 * it back. ActStart begins the rise. Every frame, Update runs the movement states and, whatever
 * the state, pulses the text's alpha.
 */
using UnityEngine;

public class BonusMissionEffect : MonoBehaviour {

    public PackedSprite Text;
    State state;
    float fWaitTime;

    Vector3 InitLocalPos = new Vector3(0, -265, -10);
    Vector3 ResLocalPos = new Vector3(0, -212, -10);
    bool bAlpha = true;

    // Use this for initialization
    void Start() {
        transform.localPosition = InitLocalPos;
    }

    // Update is called once per frame
    void Update() {
        switch (state) {
            case State.Start:
                // With factor 10, the rise is a quick ease-out; it snaps once within 0.1 of the
                // rest height.
                transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime * 10f);
                if (ResLocalPos.y - transform.localPosition.y < .1f) {
                    transform.localPosition = ResLocalPos;
                    state = State.Wait;
                }
                break;
            case State.Wait:
                // fWaitTime gathers frame time, so the label holds for just over one second.
                fWaitTime += Time.deltaTime; if (fWaitTime > 1) { state = State.End; } break;
            case State.End:
                transform.localPosition = Vector3.Lerp(transform.localPosition, InitLocalPos, Time.deltaTime * 10f);
                if (transform.localPosition.y - InitLocalPos.y < .1f) {
                    transform.localPosition = InitLocalPos;
                    state = State.None;
                    // fWaitTime is cleared here, so the next ActStart gets the full hold again.
                    fWaitTime = 0;
                }
                break;
        }

        // Alpha falls or rises by 3 per second and reverses after passing 0 or 1, so one full
        // blink takes about two thirds of a second. The blink runs even while the state is None.
        if(bAlpha) {
            Text.Color -= new Color(0,0,0,Time.deltaTime * 3);
            if(Text.Color.a < 0) {
                bAlpha = false;
            }
        }
        else {
            Text.Color += new Color(0, 0, 0, Time.deltaTime * 3);
            if (Text.Color.a > 1) {
                bAlpha = true;
            }
        }
    }
    public void ActStart() {
        state = State.Start;
    }

    enum State {
        None,
        Start,
        Wait,
        End,
    }
}
