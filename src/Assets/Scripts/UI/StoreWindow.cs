/*
 * Store screen built on the Window base class, with tabbed item lists and panels that slide in and
 * out. Update uses the base state and fActTime to slide the Left, Right and Bottom panels: Show
 * brings them in and re-enables the top bar and store buttons at the end, while Close disables
 * those controls first and Update then slides the panels out and asks WindowManager to show the
 * next window. Tabs work by moving one List entry to x = -102 and parking the others at x = 700,
 * while the matching SelectImage fades in.
 */
using UnityEngine;
using Json = JsonFx.Json;

public class StoreWindow : Window
{
    public UIButton[] BtnTap;
    public PackedSprite[] SelectImage;
    public UIButton BtnBack;

    public GameObject Left;
    public GameObject Right;
    public GameObject Bottom;
    public GameObject[] List;

    public Main prevWnd;

    private int nTap;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < BtnTap.Length; i++)
        {
            BtnTap[i].scriptWithMethodToInvoke = this;
            BtnTap[i].methodToInvoke = "OnClickTap";
            BtnTap[i].SetInputDelegate(TapBtnInputDelegate);
        }

        BtnBack.scriptWithMethodToInvoke = this;
        BtnBack.methodToInvoke = "OnClickBack";
        BtnBack.SetInputDelegate(BtnInputDelegate);
    }
	
	// Update is called once per frame
	void Update ()
    {
        switch (state)
        {
            case State.Act_Show:
                // fActTime falls toward 0, so t = 1 - fActTime squared rises to 1: at fActTime
                // 0.5, t is 0.75 and Left sits at x = -356.75 on its way from -500 to -309.
                fActTime -= Time.deltaTime * 5.0f;
                Left.transform.localPosition = Vector3.Lerp(new Vector3(-500.0f, 0.0f, 0.0f), new Vector3(-309.0f, 0.0f, 0.0f), 1.0f - fActTime * fActTime);
                Right.transform.localPosition = Vector3.Lerp(new Vector3(700.0f, 0.0f, 0.0f), new Vector3(67.0f, 0.0f, 0.0f), 1.0f - fActTime * fActTime);
                Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-309.0f, -300.0f, 0.0f), new Vector3(-309.0f, -200.0f, 0.0f), 1.0f - fActTime * fActTime);
                if (fActTime < 0.0f)
                {
                    Left.transform.localPosition = new Vector3(-309.0f, 0.0f, 0.0f);
                    Right.transform.localPosition = new Vector3(67.0f, 0.0f, 0.0f);
                    Bottom.transform.localPosition = new Vector3(-309.0f, -200.0f, 0.0f);
                    state = State.Act_None;
                    // Controls come back only once the panels have arrived, so nothing can be
                    // pressed mid-slide.
                    WindowManager.instance.WndTop.Dia.controlIsEnabled = true;
                    WindowManager.instance.WndTop.Gold.controlIsEnabled = true;
                    WindowManager.instance.WndTop.Oil.controlIsEnabled = true;
                    WindowManager.instance.WndTop.BtnOption.controlIsEnabled = true;
                    for (int i = 0; i < BtnTap.Length; i++)
                    {
                        BtnTap[i].controlIsEnabled = true;
                    }
                    BtnBack.controlIsEnabled = true;
                }
                break;
            case State.Act_Close:
                // fActTime rises from 0, so t falls from 1 to 0 and the panels move from their
                // rest places back off to the sides and bottom.
                fActTime += Time.deltaTime * 5.0f;
                Left.transform.localPosition = Vector3.Lerp(new Vector3(-500.0f, 0.0f, 0.0f), new Vector3(-309.0f, 0.0f, 0.0f), 1.0f - fActTime * fActTime);
                Right.transform.localPosition = Vector3.Lerp(new Vector3(700.0f, 0.0f, 0.0f), new Vector3(67.0f, 0.0f, 0.0f), 1.0f - fActTime * fActTime);
                Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-309.0f, -300.0f, 0.0f), new Vector3(-309.0f, -200.0f, 0.0f), 1.0f - fActTime * fActTime);
                if (fActTime > 1.0f)
                {
                    Left.transform.localPosition = new Vector3(-500.0f, 0.0f, 0.0f);
                    Right.transform.localPosition = new Vector3(700.0f, 0.0f, 0.0f);
                    Bottom.transform.localPosition = new Vector3(-309.0f, -300.0f, 0.0f);
                    state = State.Act_None;
                    // The next window opens only after the slide-out ends; the background slides
                    // back in unless the current window is the map select.
                    WindowManager.instance.Show(ShowWnd);
                    if (WindowManager.instance.GetCurrentWindow() != Main.MapSelect)
                    {
                        WindowManager.instance.background.Show();
                    }
                }
                break;
	    }

        for (int i = 0; i < SelectImage.Length; i++)
        {
            if (i == nTap)
            {
                // Only the selected tab's highlight fades in, by 5 alpha per second, so about 0.2
                // seconds; the others fade out at the same rate and are clamped at 0 and 1.
                SelectImage[i].Color += new Color(0.0f, 0.0f, 0.0f, Time.deltaTime * 5.0f);
                if (SelectImage[i].Color.a >= 1.0f)
                {
                    SelectImage[i].Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
            else
            {
                SelectImage[i].Color -= new Color(0.0f, 0.0f, 0.0f, Time.deltaTime * 5.0f);
                if (SelectImage[i].Color.a <= 0.0f)
                {
                    SelectImage[i].Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                }
            }
        }
    }

    public override void Show()
    {
        if (WindowManager.curForceWindow != Main.None)
        {
            // When a forced window is pending, Back leads to the mission window, the background is
            // dropped to y = -500, and its rest position is set to (0, 0, -200) for a later
            // Background.Show; the flag is then cleared.
            prevWnd = Main.Mission;

            WindowManager.instance.background.ObjBackground.transform.localPosition = new Vector3(0.0f, -500.0f, -200.0f);
            WindowManager.instance.background.vPrevPos = new Vector3(0.0f, 0.0f, -200.0f);

            WindowManager.curForceWindow = Main.None;
        }
        base.Show();
    }

    public override void Close(Main WndShow)
    {
        // Disables the top bar and store buttons before the base close starts, so nothing can be
        // pressed while the panels slide out.
        WindowManager.instance.WndTop.Dia.controlIsEnabled = false;
        WindowManager.instance.WndTop.Gold.controlIsEnabled = false;
        WindowManager.instance.WndTop.Oil.controlIsEnabled = false;
        WindowManager.instance.WndTop.BtnOption.controlIsEnabled = false;
        for (int i = 0; i < BtnTap.Length; i++)
        {
            BtnTap[i].controlIsEnabled = false;
        }
        BtnBack.controlIsEnabled = false;

        base.Close(WndShow);
    }

    public void SetTap(int nTap)
    {
        // Parks the list of the previous tab before switching to the new one.
        List[this.nTap].transform.localPosition = new Vector3(700.0f, 0.0f, -1.0f);
        this.nTap = nTap;
        OnClickTap();
    }

    private void OnClickTap()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Tabs 0 to 2 all use the same position; a tab number past 2 is not moved into view.
        switch (nTap)
        {
            case 0:
                List[nTap].transform.localPosition = new Vector3(-102.0f, 0.0f, -1.0f);

                break;
            case 1:
                List[nTap].transform.localPosition = new Vector3(-102.0f, 0.0f, -1.0f);
                break;
            case 2:
                List[nTap].transform.localPosition = new Vector3(-102.0f, 0.0f, -1.0f);
                break;
        }
    }

    private void OnClickBack()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        Close(prevWnd);
    }

    //Delegates
    void TapBtnInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < BtnTap.Length; i++)
            {
                if (ptr.targetObj == BtnTap[i])
                {
                    // Parks the list that was shown and records the tapped tab in nTap, which
                    // OnClickTap and the highlight fade in Update both read.
                    List[nTap].transform.localPosition = new Vector3(700.0f, 0.0f, -1.0f);
                    nTap = i;
                }
            }
        }
    }

    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        // Buttons shrink to 80% while pressed, held or dragged.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
