/*
 * Plays a staged overlay in which a background and a caption pop in, then up to three score
 * sprites fly to their slots and grow. The sprites hold for a second, slide back and shrink, and
 * finally a reward popup is started and the object destroys itself. Update steps through istate,
 * which stays at None until it is set from outside, and numberState walks the sprites inside the
 * Number stage. One timeScale field drives every animated stage and is reset to 0 at each
 * hand-off, while coroutines scale the sprites alongside the movement done in Update.
 */
using UnityEngine;
using System.Collections;

public class BossDirection : MonoBehaviour
{
    /// <summary>
    /// Stages in the order Update walks them: each stage from Start through End advances to the
    /// next, and None leaves Update idle.
    /// </summary>
    public enum directState : int
    {
        None = 0,
        Start = 1,
        Mid = 2,
        Number = 3,
        Wait = 4,
        Back = 5,
        End = 6,
    }

    public PackedSprite bg;
    public PackedSprite text;
    public PackedSprite score1;
    public PackedSprite score10000;
    public PackedSprite score100000;

    /// <summary>
    /// One-shot guards: each iscor* flag activates a sprite and starts its coroutines only on the
    /// first frame of its sub-stage, and iscor starts the four shrink coroutines once in Back.
    /// </summary>
    bool iscor, iscor1, iscor10000, iscor100000;

    /// <summary>
    /// Sub-stage of Number that uses the literal values 1, 10000 and 100000 as case labels; it is
    /// set back to 1 before Wait.
    /// </summary>
    int numberState = 1;

    private static BossDirection _instance = null;
    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the result; it stays
    /// null if no instance exists.
    /// </summary>
    public static BossDirection instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(BossDirection)) as BossDirection;
            }
            return _instance;
        }
    }


    /// <summary>
    /// Picks the layout: 50000 shows score1 and score10000 only, while 100000, 150000, 200000 and
    /// 300000 also bring in score100000, each on its own paused frame.
    /// </summary>
    public int sc;


    // Use this for initialization
    void Start()
    {

        // Everything starts at scale zero, and the score sprites start at their parent's origin,
        // which is where Number moves them out from and Back returns them to.
        bg.gameObject.transform.localScale = new Vector3(0, 0, 0);
        text.gameObject.transform.localScale = new Vector3(0, 0, 0);

        score1.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        score1.gameObject.transform.localScale = new Vector3(0, 0, 0);
        score10000.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        score10000.gameObject.transform.localScale = new Vector3(0, 0, 0);
        score100000.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        score100000.gameObject.transform.localScale = new Vector3(0, 0, 0);

        SceneManager.instance.AllNpcDestroy();
    }

    int select;
    public directState istate;

    float fWaitTime;
    float waitingTime;
    int bossScore;

    bool isEnd;
    int value;

    /// <summary>
    /// Shared progress value for Start, Mid, Number and Back.
    /// </summary>
    float timeScale;

    bool isIn,next;
    void Update()
    {

        switch (istate)
        {
            case directState.Start:
                // Example: at 60 frames per second the value rises by 0.05 per frame, so the
                // background passes 1 on about the 21st frame, is snapped to exactly 1 and starts
                // a 2 second horizontal shake.
                timeScale += Time.deltaTime * 3;
                bg.gameObject.transform.localScale = new Vector3(timeScale, timeScale, 1);

                if (timeScale > 1)
                {
                    iTween.ShakePosition(bg.gameObject, iTween.Hash("x", 5, "time", 2f));
                    bg.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    timeScale = 0;
                    istate = directState.Mid;
                }
                break;
            case directState.Mid:
                timeScale += Time.deltaTime * 3;
                text.gameObject.transform.localScale = new Vector3(timeScale, timeScale, 1);

                if (timeScale > 1)
                {

                    iTween.ShakePosition(text.gameObject, iTween.Hash("x", 10, "time", 0.5f));
                    text.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    timeScale = 0;

                    istate = directState.Number;
                }
                break;




            case directState.Number:

                // The same counter sets the per-frame step of the flying sprite, so the sprite
                // accelerates until it reaches its slot.
                timeScale += Time.deltaTime * 3.5f;

                switch (numberState)
                {
                    case 1:
                        if (iscor1 == false)
                        {
                            iscor1 = true;
                            score1.gameObject.SetActiveRecursively(true);
                            StartCoroutine("Scale1");
                        }
                        // score1 moves right, so passing local x = 1 marks arrival; it is then
                        // snapped to its fixed slot and the next sprite begins with timeScale at
                        // 0.
                        if (score1.gameObject.transform.localPosition.x > 1)
                        {
                            score1.gameObject.transform.localPosition = new Vector3(31, -57, -2);
                            timeScale = 0;
                            numberState = 10000;
                        }
                        else
                        {
                            score1.gameObject.transform.Translate(31 * timeScale, -57 * timeScale, -2, Space.World);
                        }
                        break;
                    case 10000:
                        if (iscor10000 == false)
                        {
                            iscor10000 = true;
                            score10000.gameObject.SetActiveRecursively(true);
                            // For 50000 and 150000 the sprite is held on frame 5: PlayAnim(0)
                            // selects the animation, SetCurFrame picks the frame and PauseAnim
                            // freezes it.
                            if (sc == 50000 || sc == 150000)
                            {
                                score10000.PlayAnim(0);
                                score10000.SetCurFrame(5);
                                score10000.PauseAnim();
                            }

                            // Only the 50000 layout scales score10000 here; for other values it
                            // stays at scale zero while it flies and grows once the 100000
                            // sub-stage starts Scale10000.
                            if (sc == 50000)
                            {
                                StartCoroutine("Scale10000");
                            }
                        }

                        // score10000 moves left, so dropping below -40 marks arrival and it is
                        // snapped to -40.5.
                        if (score10000.gameObject.transform.localPosition.x < -40)
                        {
                            score10000.gameObject.transform.localPosition = new Vector3(-40.5f, -57, -2);
                            timeScale = 0;
                            // With 50000 there is no third sprite: score100000 is hidden, the
                            // guards and numberState are reset, and the overlay goes straight to
                            // Wait.
                            if (sc == 50000)
                            {
                                score100000.gameObject.SetActiveRecursively(false);
                                timeScale = 0;
                                iscor1 = false;
                                iscor10000 = false;
                                iscor100000 = false;
                                numberState = 1;
                                istate = directState.Wait;
                            }
                            else
                            {
                                numberState = 100000;
                            }

                        }
                        else
                        {
                            score10000.gameObject.transform.Translate(-40.5f * timeScale, -57 * timeScale, -2, Space.World);
                        }

                        break;
                    case 100000:
                        if (iscor100000 == false)
                        {
                            iscor100000 = true;
                            score100000.gameObject.SetActiveRecursively(true);

                            // Frame by sc: 100000 and 150000 use frame 1, 200000 uses frame 2 and
                            // 300000 uses frame 3; any other value leaves the frame untouched.
                            if (sc == 100000 || sc == 150000)
                            {
                                score100000.PlayAnim(0);
                                score100000.SetCurFrame(1);
                                score100000.PauseAnim();
                            }
                            else if (sc == 200000)
                            {
                                score100000.PlayAnim(0);
                                score100000.SetCurFrame(2);
                                score100000.PauseAnim();
                            }
                            else if (sc == 300000)
                            {
                                score100000.PlayAnim(0);
                                score100000.SetCurFrame(3);
                                score100000.PauseAnim();
                            }


                            StartCoroutine("Scale10000");
                            StartCoroutine("Scale100000");

                        }

                        // Arrival at the leftmost slot; the resets mirror the 50000 path, so Wait
                        // is entered in the same state either way.
                        if (score100000.gameObject.transform.localPosition.x < -80)
                        {
                            score100000.gameObject.transform.localPosition = new Vector3(-80, -57, -2);
                            timeScale = 0;

                            iscor1 = false;
                            iscor10000 = false;
                            iscor100000 = false;
                            numberState = 1;
                            istate = directState.Wait;
                        }
                        else
                        {
                            score100000.gameObject.transform.Translate(-80 * timeScale, -57 * timeScale, -2, Space.World);
                        }
                        break;
                }
                break;


            case directState.Wait:
                waitingTime += Time.deltaTime;

                if (waitingTime > 1f)
                {
                    istate = directState.Back;
                }
                break;

            case directState.Back:
                timeScale += Time.deltaTime * 3.5f;

                // Vector3.Lerp clamps its factor at 1, so the sprites rest at the origin from
                // timeScale 1 on, while the stage runs until 1.5 (about 0.43 s at 3.5 per second),
                // long enough for the one-third-second shrink coroutines to finish.
                score1.gameObject.transform.localPosition = Vector3.Lerp(new Vector3(31, -57, -2), new Vector3(0, 0, 0), timeScale);
                score10000.gameObject.transform.localPosition = Vector3.Lerp(new Vector3(-40.5f, -57, -2), new Vector3(0, 0, 0), timeScale);

                // With 50000, score100000 was hidden and never moved out, so it is left where it
                // is.
                if (sc != 50000)
                {
                    score100000.gameObject.transform.localPosition = Vector3.Lerp(new Vector3(-80, -57, -2), new Vector3(0, 0, 0), timeScale);

                }

                // The shrinks must start only once, because starting them every frame would
                // restart each one from full size.
                if (iscor == false)
                {
                    iscor = true;

                    StartCoroutine("DownScale1");
                    StartCoroutine("DownScale10000");
                    StartCoroutine("DownScale100000");
                    StartCoroutine("BgNTxtDownscl");


                }

                if (timeScale > 1.5)
                {
                    istate = directState.End;
                }

                break;

            case directState.End:

                // isEnd keeps the reward from firing twice, because Destroy only takes effect at
                // the end of the frame.
                if (isEnd == false)
                {
                    isEnd = true;

                    // After the first kill has been recorded, value from DiaOrGold picks the
                    // popup: 0 (the default) opens IndeDia, 1 opens IndeGold, and any other value
                    // opens nothing.
                    if (PlayerData.instance.myInfo.isBossKill == true)
                    {
                        if (value == 0)
                        {
                            IndeDia.instance.ActStart();
                        }
                        else if (value == 1)
                        {
                            IndeGold.instance.ActStart();
                        }
                    }
                    else
                    {
                        // First kill: the popup is given 5, the same 5 is added to cash, and the
                        // flag is set and saved, so later runs take the branch above.
                        IndeDia.instance.SettingText(5);
                        IndeDia.instance.ActStart();
                        PlayerData.instance.myInfo.cash += 5;
                        PlayerData.instance.myInfo.isBossKill = true;
                        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
                    }




                    Destroy(this.gameObject);
                }




                break;

        }
    }
	
	
	
    /// <summary>
    /// Selects the popup that End uses for later kills; it only has an effect if called before End
    /// runs.
    /// </summary>
    public void DiaOrGold(int sel)
    {
        value = sel;
    }

    /// <summary>
    /// Grows from 0 at 2 per second and clamps at exactly 1, which takes about half a second.
    /// </summary>
    System.Collections.IEnumerator Scale1()
    {
        float t = 0;

        while (true)
        {
            t += Time.deltaTime * 2;
            score1.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score1.gameObject.transform.localScale.x > 1)
            {
                score1.gameObject.transform.localScale = new Vector3(1, 1, 1);
                break;
            }


            yield return null;
        }
    }

    /// <summary>
    /// Grows to 1.5 at 5 per second, which takes about 0.3 s, then stops on the clamp; Scale100000
    /// uses the same curve.
    /// </summary>
    System.Collections.IEnumerator Scale10000()
    {
        float t = 0;

        while (true)
        {
            t += Time.deltaTime * 5;
            score10000.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score10000.gameObject.transform.localScale.x > 1.5f)
            {
                score10000.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                break;
            }


            yield return null;
        }
    }

    System.Collections.IEnumerator Scale100000()
    {
        float t = 0;

        while (true)
        {
            t += Time.deltaTime * 5;
            score100000.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score100000.gameObject.transform.localScale.x > 1.5f)
            {
                score100000.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                break;
            }


            yield return null;
        }
    }


    /// <summary>
    /// Shrinks from 1 at 3 per second; once the scale goes negative it is forced to zero, including
    /// z, and the coroutine ends.
    /// </summary>
    System.Collections.IEnumerator DownScale1()
    {
        float t = 1;

        while (true)
        {
            t -= Time.deltaTime * 3;
            score1.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score1.gameObject.transform.localScale.x < 0)
            {
                score1.gameObject.transform.localScale = new Vector3(0, 0, 0);
                break;
            }


            yield return null;
        }
    }

    /// <summary>
    /// Starts at 1 rather than the 1.5 left by Scale10000, so the sprite drops to about full size
    /// on its first shrink frame.
    /// </summary>
    System.Collections.IEnumerator DownScale10000()
    {
        float t = 1;

        while (true)
        {
            t -= Time.deltaTime * 3;
            score10000.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score10000.gameObject.transform.localScale.x < 0)
            {
                score10000.gameObject.transform.localScale = new Vector3(0, 0, 0);
                break;
            }


            yield return null;
        }
    }

    System.Collections.IEnumerator DownScale100000()
    {
        float t = 1;

        while (true)
        {
            t -= Time.deltaTime * 3;
            score100000.gameObject.transform.localScale = new Vector3(t, t, 1);
            if (score100000.gameObject.transform.localScale.x < 0)
            {
                score100000.gameObject.transform.localScale = new Vector3(0, 0, 0);
                break;
            }


            yield return null;
        }
    }

    /// <summary>
    /// The background's scale decides when both sprites finish; both end at Vector3.zero, collapsed
    /// as in Start.
    /// </summary>
    System.Collections.IEnumerator BgNTxtDownscl()
    {
        float t = 1;

        while (true)
        {
            t -= Time.deltaTime * 3;
            bg.gameObject.transform.localScale = new Vector3(t, t, 1);
            text.gameObject.transform.localScale = new Vector3(t, t, 1);

            if (bg.gameObject.transform.localScale.x < 0)
            {
                bg.gameObject.transform.localScale = Vector3.zero;
                text.gameObject.transform.localScale = Vector3.zero;
                break;
            }


            yield return null;
        }
    }
}
