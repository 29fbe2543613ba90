/*
 * Moves a gold-reward banner across the screen, entering from the right and leaving to the left.
 * ActStart resets it to x 1000 in the Start state. Update eases it to centre, moves through Wait
 * to End on the next frame, eases it to x -1000, and then idles in None. SettingText selects the
 * still frame for a class value of 1 to 5.
 */
using UnityEngine;

public class IndeGold : MonoBehaviour {
    public PackedSprite gold;

    public gState gstate;
    private float fWaitTime;

    /// <summary>
    /// The start and end positions lie 1000 units to either side, off the visible area.
    /// </summary>
    private Vector3 InitLocalPos = new Vector3(1000, 0, 0);
    private Vector3 ResLocalPos = new Vector3(0, 0, 0);
    private Vector3 EndLocalPos = new Vector3(-1000, 0, 0);

    #region 인스턴스
    static IndeGold _instance = null;
    public static IndeGold instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(IndeGold)) as IndeGold;
            }
            return _instance;
        }
    }
    #endregion

    void Start() {
        transform.localPosition = InitLocalPos;
    }

    void Update() {
        switch (gstate) {
            case gState.Start:
                // The Lerp factor deltaTime * 3.5 closes part of the remaining gap each frame,
                // giving an ease-out approach.
                transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime * 3.5f);
                // Without this snap, which fires once within 1 unit of centre, the exponential
                // approach would never reach x 0 exactly.
                if (transform.localPosition.x - ResLocalPos.x < 1) {
                    transform.localPosition = ResLocalPos;
                    gstate = gState.Wait;
                }break;
            case gState.Wait:
                // No waiting time is counted here; the banner starts leaving one frame after it
                // arrives.
                gstate = gState.End;
                break;
            case gState.End:
                transform.localPosition = Vector3.Lerp(transform.localPosition, EndLocalPos, Time.deltaTime * 3.5f);
                // The condition holds once x is below -990; the banner then snaps to -1000 and
                // stops.
                if (EndLocalPos.x - transform.localPosition.x > -10) {
                    transform.localPosition = EndLocalPos;
                    gstate = gState.None;
                    fWaitTime = 0;
                }break;
        }
    }
    public void ActStart() {
        gstate = gState.Start;
        transform.localPosition = InitLocalPos;
        fWaitTime = 0;
    }

    public void SettingText(int carClass) {
        // Sprite Frame Animation
        if (carClass == 1) {
            gold.PlayAnim(0);
            gold.SetCurFrame(0);
            gold.PauseAnim();
        }
        else if(carClass == 2) {
            gold.PlayAnim(0);
            gold.SetCurFrame(1);
            gold.PauseAnim();
        }
        else if(carClass == 3) {
            gold.PlayAnim(0);
            gold.SetCurFrame(2);
            gold.PauseAnim();
        }
        else if(carClass == 4) {
            gold.PlayAnim(0);
            gold.SetCurFrame(3);
            gold.PauseAnim();
        }
        else if(carClass == 5) {
            gold.PlayAnim(0);
            gold.SetCurFrame(4);
            gold.PauseAnim();
        }
    }

    public enum gState {
        None,
        Start,
        Wait,
        End,
    }
}
