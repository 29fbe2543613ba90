/*
 * Draws a two-layer fever bar plus a pulsing "fever on" sprite, run by a small state machine in
 * Update. SetFeverGauge sets both bars at once; Damaged drops the yellow bar immediately and lets
 * the red bar trail down to it; FeverStart fills both bars and drains them over the given time,
 * after which Update resets the display and calls SceneManager.FeverEnd.
 */
using UnityEngine;

public class FeverGaugeEffect : MonoBehaviour 
{
    public UIProgressBar Fever_Yellow;    
    public UIProgressBar Fever_Red;      
    public PackedSprite Fever_Off;      
    public PackedSprite Fever_On;      
    
    ////////////////////////////////////////
    private enum State
    {
    	None,
        Damaged,
        Fever,
    };
    /// <summary>
    /// Defaults to None, so Update does nothing until Damaged or FeverStart is called.
    /// </summary>
    private State state;
    private float fFeverTime;
    private float fTime;
    ////////////////////////////////////////
    
    bool bFeverAlpha = true;

    void Start () 
    {
        Fever_Yellow.Value = 0.0f;
        Fever_Red.Value = 0.0f;

        Fever_Off.Color = new Color(1f, 1f, 1f, 1f);
        Fever_On.Color = new Color(1f, 1f, 1f, 0f);
    }

    void Update () 
    {           
        switch(state)
        {
            case State.Damaged:
                // Closes a fixed share of the gap per second, easing out: red 0.8, yellow 0.5,
                // delta 0.02 gives 0.8 - 0.3·0.1 = 0.77.
                Fever_Red.Value -= (Fever_Red.Value - Fever_Yellow.Value) * Time.deltaTime * 5.0f;
                if(Fever_Red.Value - Fever_Yellow.Value < 0.001f)
                {
                    Fever_Red.Value = Fever_Yellow.Value;
                    state = State.None;
                }
            break;
            case State.Fever:
                fTime += Time.deltaTime;
                // Linear drain: halfway through fFeverTime both bars read 0.5.
                Fever_Yellow.Value = 1.0f - fTime / fFeverTime;
                Fever_Red.Value = 1.0f - fTime / fFeverTime;
                Fever_On.Color -= new Color(0f, 0f, 0f, Time.deltaTime * 5.0f);
                Fever_On.transform.localScale += new Vector3(Time.deltaTime * 2.0f, Time.deltaTime * 4.0f, 0);
                //////있던 애니 리셋
                if (Fever_On.Color.a < 0)
                {
                    Fever_On.Color = new Color(1f, 1f, 1f, 1f);
                    Fever_On.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                if (fTime > fFeverTime)
                {
                    Fever_Yellow.Value = 0f;
                    Fever_Red.Value = 0f;
                    Fever_On.Color = new Color(1f, 1f, 1f, 0f);
                    state = State.None;
                    SceneManager.instance.FeverEnd();
                }
            break;
        }
    }
    public void SetFeverGauge(float fCurFeverGauge, float fMaxFeverGauge)
    {
        Fever_Yellow.Value = fCurFeverGauge / fMaxFeverGauge;
        Fever_Red.Value = fCurFeverGauge / fMaxFeverGauge;
    }
    public void Damaged(float fCurFeverGauge, float fMaxFeverGauge)
    {
        state = State.Damaged;
        // Subtracts a fraction rather than setting one, so the first argument acts as the amount
        // lost; red keeps its old value for the Damaged animation.
        Fever_Yellow.Value -= fCurFeverGauge / fMaxFeverGauge;
    }
    public void FeverStart(float fFeverTime)
    {
        state = State.Fever;
        Fever_Yellow.Value = 1.0f;
        Fever_Red.Value = 1.0f;
        Fever_On.Color = new Color(1f, 1f, 1f, 1f);
        this.fFeverTime = fFeverTime;
        fTime = 0f;
    }
}
