/*
 * Slides a diamond-amount banner in from the right and out to the left. ActStart places it at x
 * 1000 and sets Start. Update eases it toward x 0, passes through Wait to End, eases it toward x
 * -1000, and then returns to None. SettingText picks the still frame that shows the amount.
 */
using UnityEngine;

public class IndeDia : MonoBehaviour {
    public PackedSprite dia;

    public dState dstate;
    private float fWaitTime;

    /// <summary>
    /// Both end positions sit 1000 units off centre, so the banner is out of view before and after
    /// the slide.
    /// </summary>
    private Vector3 InitLocalPos = new Vector3(1000, 0, 0);
    private Vector3 ResLocalPos = new Vector3(0, 0, 0);
    private Vector3 EndLocalPos = new Vector3(-1000, 0, 0);
    #region 인스턴스
    static IndeDia _instance = null;
    public static IndeDia instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(IndeDia)) as IndeDia;
            }
            return _instance;
        }
    }
    #endregion

    void Start() {
        transform.localPosition = InitLocalPos;
    }

    void Update() {
        switch (dstate) {
            case dState.Start:
                // Each frame covers deltaTime * 3.5 of the remaining gap, so the motion slows as
                // it nears the centre.
                transform.localPosition = Vector3.Lerp(transform.localPosition, ResLocalPos, Time.deltaTime * 3.5f);
                // The banner snaps once within 1 unit of x 0; the easing alone would never land
                // exactly on it.
                if (transform.localPosition.x - ResLocalPos.x < 1) {
                    transform.localPosition = ResLocalPos;
                    dstate = dState.Wait;
                }break;
            case dState.Wait:
                    // Wait lasts a single frame, so the banner leaves right after arriving.
                    dstate = dState.End;
                break;
            case dState.End:
                transform.localPosition = Vector3.Lerp(transform.localPosition, EndLocalPos, Time.deltaTime * 3.5f);
                // The test holds once x drops below -990, and the banner then snaps to -1000.
                if (EndLocalPos.x - transform.localPosition.x > -10) {
                    transform.localPosition = EndLocalPos;
                    dstate = dState.None;
                    fWaitTime = 0;
                }break;
        }
    }
    public void ActStart() {
        dstate = dState.Start;
        transform.localPosition = InitLocalPos;
        fWaitTime = 0;
    }

    public void SettingText(int indeDia) {
        // Only 1, 3, 5 and 10 map to frames 0 to 3; other values leave the current frame showing.
        if(indeDia == 1) {
            dia.PlayAnim(0);
            dia.SetCurFrame(0);
            dia.PauseAnim();
        }
        else if(indeDia == 3) {
            dia.PlayAnim(0);
            dia.SetCurFrame(1);
            dia.PauseAnim();
        }
        else if(indeDia == 5) {
            dia.PlayAnim(0);
            dia.SetCurFrame(2);
            dia.PauseAnim();
        }
        else if(indeDia == 10) {
            dia.PlayAnim(0);
            dia.SetCurFrame(3);
            dia.PauseAnim();
        }
    }

    public enum dState {
        None,
        Start,
        Wait,
        End,
    }
}
