/*
 * Shows a purchase popup for one of eight product types, sends the matching product id to
 * OnBuyItem and applies the outcome to player data and the UI. Init picks the id and the caption
 * frame, pauses scaled time and shows the Buy and Cancel buttons; type 4 skips the buttons and
 * starts buying at once. OnClickBuy swaps in the waiting caption, issues the request with a
 * callback that grants or rolls back by type, and starts a real-time timer. Update closes the
 * window 2.5 real seconds later, and OnClickClose restores timeScale 1 and moves the window away.
 */
using UnityEngine;
using ProtocolData;

public class PaymentWindow : MonoBehaviour {

    /// <summary>
    /// Init freezes this caption on frame number buytype, so its frames are indexed by product
    /// type.
    /// </summary>
    [SerializeField]    public PackedSprite text;
    [SerializeField]    public PackedSprite waitngText;
    [SerializeField]    public PackedSprite SuccessText;
    [SerializeField]    public PackedSprite FailText;

    [SerializeField]    public UIButton BtnBuy;
    [SerializeField]    public UIButton BtnCancle;

    /// <summary>
    /// Product type chosen in Init; it selects the product id, the caption frame and the branch the
    /// purchase callback runs. A value outside 0 to 7 leaves id as the previous call set it.
    /// </summary>
    private int buytype;
    private int id;
    /// <summary>
    /// Both timers hold Time.realtimeSinceStartup seconds, because Init sets timeScale to 0 and
    /// scaled time does not advance while the window is open.
    /// </summary>
    private float starttimer;
    private float realtimer;
    private Window Wnd;

    /// <summary>
    /// True from the purchase request until Update's timeout closes the window.
    /// </summary>
    private bool result;
    public PackageBuy luxuryPackage;

    /// <summary>
    /// The first access searches the scene with FindObjectOfType and caches the result; it stays
    /// null if no PaymentWindow exists.
    /// </summary>
    private static PaymentWindow _instance = null;
    public static PaymentWindow instance { get { if (_instance == null) _instance = FindObjectOfType(typeof(PaymentWindow)) as PaymentWindow; return _instance; } }

    // Use this for initialization
    private void Start()
    {
        // The buttons call their handlers by method name, so renaming OnClickBuy or OnClickClose
        // breaks these bindings.
        BtnBuy.scriptWithMethodToInvoke = this;
        BtnBuy.methodToInvoke = "OnClickBuy";
        BtnBuy.SetInputDelegate(BtnInputDelegate);

        BtnCancle.scriptWithMethodToInvoke = this;
        BtnCancle.methodToInvoke = "OnClickClose";
        BtnCancle.SetInputDelegate(BtnInputDelegate);
    }

    /// <summary>
    /// Blocks a second purchase request; Init and OnClickClose clear it so the next purchase can
    /// start.
    /// </summary>
    private bool clickthis;

    public void Init(int type)
    {
        clickthis = false;

        buytype = type;

        // Each type maps to a fixed product id passed to OnBuyItem, for example type 2 sends 103
        // and shows caption frame 2. Type 4 sets no caption because its popup goes straight to the
        // waiting state.
        if (buytype == 0)
        {
            id = 101;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 1)
        {
            id = 102;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 2)
        {
            id = 103;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 3)
        {
            id = 104;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 4)
        {
            id = 109;
        }
        else if (buytype == 5)
        {
            id = 241;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 6)
        {
            id = 311;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }
        else if (buytype == 7)
        {
            id = 321;
            text.PlayAnim(0);
            text.SetCurFrame(buytype);
            text.PauseAnim();
        }

        // Pauses scaled time for the whole purchase; OnClickClose is the place that sets it back
        // to 1, so every way out of the window has to go through it.
        Time.timeScale = 0;

        // Clearing these stops a timeout left over from an earlier purchase from closing this one.
        result = false;
        starttimer = 0;

        if (buytype == 4)
        {
            OnClickBuy();
        }
        else
        {
            // The window sits at z -4 in the MainMenu scene and at z 3 elsewhere; OnClickBuy
            // repeats this choice for type 4.
            if (Application.loadedLevelName == "MainMenu")
            {
                transform.localPosition = new Vector3(0f, 0f, -4f);
            }
            else
            {
                transform.localPosition = new Vector3(0f, 0f, 3f);
            }

            // Confirmation state: only the caption and the two buttons are visible.
            waitngText.gameObject.SetActiveRecursively(false);
            SuccessText.gameObject.SetActiveRecursively(false);
            FailText.gameObject.SetActiveRecursively(false);

            text.gameObject.SetActiveRecursively(true);
            BtnBuy.gameObject.SetActiveRecursively(true);
            BtnCancle.gameObject.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// With starttimer 10.0, the window closes on the first frame where realtimeSinceStartup
    /// exceeds 12.5. Clearing result first makes the close happen once.
    /// </summary>
    void Update()
    {
        if (result)
        {
            realtimer = Time.realtimeSinceStartup;
            if (starttimer + 2.5f < realtimer)
            {
                result = false;
                OnClickClose();
            }
        }
    }

    private void OnClickBuy()
    {
        // Any click after the first returns here until OnClickClose or Init resets the flag, so
        // only one request is issued per opening.
        if (!clickthis)
        { 
            clickthis = true;
        }
        else
            return;

        // Other types were laid out in Init and only swap the caption for the waiting text; type 4
        // arrives without that layout, so it sets position and visibility here.
        if (buytype != 4)
        {
            text.gameObject.SetActiveRecursively(false);
            waitngText.gameObject.SetActiveRecursively(true);
            BtnBuy.gameObject.SetActiveRecursively(false);
            BtnCancle.gameObject.SetActiveRecursively(false);
        }
        else if (buytype == 4)
        {
            if (Application.loadedLevelName == "MainMenu")
            {
                transform.localPosition = new Vector3(0f, 0f, -4f);
            }
            else
            {
                transform.localPosition = new Vector3(0f, 0f, 3f);
            }

            waitngText.gameObject.SetActiveRecursively(true);
            SuccessText.gameObject.SetActiveRecursively(false);
            FailText.gameObject.SetActiveRecursively(false);

            text.gameObject.SetActiveRecursively(false);
            BtnBuy.gameObject.SetActiveRecursively(false);
            BtnCancle.gameObject.SetActiveRecursively(false);
        }
        
        // The callback gets true on success; the success branch grants by type, saves and shows
        // the result, and the failure branch reopens what the caller had locked.
        BaiduManager.instance.OnBuyItem(id,  (bool ret) =>
            {
                if (ret == true)
                {
                    // Types 0 to 3 mark bBoughtDia and show the current cash in the top bar; when
                    // MainMissionCheck returns true, the mission popup is placed at z 200.
                    if (buytype >= 0 && buytype < 4)    // dia pack
                    {
                        PlayerData.instance.myInfo.bBoughtDia = true;
                        if (SceneManager.instance.MainMissionCheck())
                        {
                            SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0f, 0f, 200f);
                        }
                        WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                    }
                    else if (buytype == 4)  //18package
                    {
                        // In MainMenu, type 4 refreshes the top bar and hides its package button.
                        // In game it hides the continue screen's package button and calls
                        // ViewFinish when continueCheck is set, otherwise it calls
                        // inGameUI.PaymentResult.
                        PlayerData.instance.myInfo.bBoughtDia = true;
                        if (Application.loadedLevelName == "MainMenu")
                        {
                            WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                            WindowManager.instance.WndTop.diaPackage18.gameObject.SetActiveRecursively(false);
                        }
                        else
                        {
                            if (SceneManager.instance.continueCheck)
                            {
                                SceneManager.instance.inGameUI.ContinueEff.DiaPackage18.gameObject.SetActiveRecursively(false);
                                SceneManager.instance.ViewFinish();
                            }
                            else
                            {
                                SceneManager.instance.inGameUI.PaymentResult();
                            }
                        }

                    }
                    else if (buytype == 5)
                    {
                        // In MainMenu, type 5 lets luxuryPackage.GetLuxury grant the contents,
                        // then shows the ready window's count as carLists[1] over carLists[0], for
                        // example 4 / 12, and saves.
                        if (Application.loadedLevelName == "MainMenu")
                        {
                            if (SceneManager.instance.MainMissionCheck())
                            {
                                SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0f, 0f, 200f);
                            }

                            luxuryPackage.GetLuxury();

                            if (WindowManager.instance != null)   //상점창 갱신
                            {
                                ReadyWindow ready = WindowManager.instance.GetWindow(Window.Main.Ready) as ReadyWindow;
                                if (ready != null)
                                {
                                    ready.textAllCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString() + " / " + 
                                        WindowManager.instance.background.carLists[0].Count.ToString();
                                    ready.textMyCarCount.Text = WindowManager.instance.background.carLists[1].Count.ToString();
                                    ready.SetBuyCar();
                                }
                            }

                            // 성공 팝업 출력
                            PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);
                            if (!PlayerData.instance.myInfo.isBuyCar)
                            {
                                PlayerData.instance.myInfo.isBuyCar = true;
                            }

                            SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

                        }
                        else
                        {
                            // Outside MainMenu the package is granted here: car 10306, 500000
                            // money, one more of each of five boost counters, oil from game item
                            // 301, and MAX_CHARGE_OIL raised to at least 10 (a value of 12 stays
                            // 12).
                            MyCar myCar = new MyCar();
                            myCar.Set(DataManager.instance.GetCar(10306));

                            PlayerData.instance.myInfo.money += 500000;
                            PlayerData.instance.myInfo.expIncCnt += 1;
                            PlayerData.instance.myInfo.boosterNoDelayCnt += 1;
                            PlayerData.instance.myInfo.boosterTimeIncCnt += 1;
                            PlayerData.instance.myInfo.destroyScoreIncCnt += 1;
                            PlayerData.instance.myInfo.timeIncCnt += 1;
                            if (PlayerData.instance.myInfo.MAX_CHARGE_OIL < 10)
                            {
                                PlayerData.instance.myInfo.MAX_CHARGE_OIL = 10;
                            }
                            Data_GameItem gameItem = DataManager.instance.GetGameItem(301);
                            PlayerData.instance.myInfo.oil += gameItem.Add_Count;
                            PlayerData.instance.myInfo.myCarList.Add(myCar.carID.ToString(), myCar);
                            PlayerData.instance.isNewMyCar = true;
                            if (!PlayerData.instance.myInfo.isBuyCar)
                            {
                                PlayerData.instance.myInfo.isBuyCar = true;
                            }
                            luxuryPackage.gameObject.transform.position = new Vector3(1000, 0, 0);
                            SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
                        }
                    }
                    else if (buytype == 6)
                    {
                        // Type 6: mapBuy 9 becomes 89 (divisible by 9 but not by 8), 1 becomes 8,
                        // and 72 or 0 stay as they are because both tests pass. Type 7 mirrors
                        // this with 8 and 9 swapped, so 8 becomes 89 and 1 becomes 9.
                        if (PlayerData.instance.myInfo.mapBuy % 9 == 0)
                        {
                            if (PlayerData.instance.myInfo.mapBuy % 8 != 0)
                            {
                                PlayerData.instance.myInfo.mapBuy = 89;
                            }
                        }
                        else if (PlayerData.instance.myInfo.mapBuy == 1)
                        {
                            PlayerData.instance.myInfo.mapBuy = 8;
                        }
                        // window[3] has to carry a MapSelectWindow component, because the
                        // GetComponent result is used without a null check.
                        Wnd = WindowManager.instance.window[3];
                        Wnd.GetComponent<MapSelectWindow>().selectedMap = 1;
                        Wnd.GetComponent<MapSelectWindow>().SimplicityStore.SetActiveRecursively(true);
                    }
                    else if (buytype == 7)
                    {
                        if (PlayerData.instance.myInfo.mapBuy % 8 == 0)
                        {
                            if (PlayerData.instance.myInfo.mapBuy % 9 != 0)
                            {
                                PlayerData.instance.myInfo.mapBuy = 89;
                            }
                        }
                        else if (PlayerData.instance.myInfo.mapBuy == 1)
                        {
                            PlayerData.instance.myInfo.mapBuy = 9;
                        }
                        Wnd = WindowManager.instance.window[3];
                        Wnd.GetComponent<MapSelectWindow>().selectedMap = 2;
                        Wnd.GetComponent<MapSelectWindow>().SimplicityStore.SetActiveRecursively(true);
                    }

                    // Runs for every successful type, including the type 5 branches that have
                    // already saved.
                    SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

                    if (SceneManager.instance.continueCheck)
                    {
                        SceneManager.instance.ViewFinish();
                    }

                    // Types other than 4 show the result in the caption area until the Update
                    // timeout closes the window.
                    if (buytype != 4)
                    {
                        waitngText.gameObject.SetActiveRecursively(false);
                        SuccessText.gameObject.SetActiveRecursively(true);
                    }
                    else
                    {
                        PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);
                    }

                }
                else
                {
                    // Type 4 in game hides the package button, type 5 clears the luxury package's
                    // click flag, and types 6 and 7 re-enable the three map buttons and the map
                    // click flag. Types 0 to 3, and type 4 in MainMenu, only show the failure.
                    if (buytype == 4 && Application.loadedLevelName != "MainMenu")   //18package
                    {
                        SceneManager.instance.inGameUI.ContinueEff.DiaPackage18.gameObject.SetActiveRecursively(false);
                    }
                    else if (buytype == 5)
                    {
                        luxuryPackage.thisclick = false;
                    }
                    else
                    {
                        if(buytype == 6 || buytype == 7)
                        {
                            WindowManager.instance.window[3].GetComponent<MapSelectWindow>().BtnMap[0].controlIsEnabled = true;
                            WindowManager.instance.window[3].GetComponent<MapSelectWindow>().BtnMap[1].controlIsEnabled = true;
                            WindowManager.instance.window[3].GetComponent<MapSelectWindow>().BtnMap[2].controlIsEnabled = true;

                            WindowManager.instance.window[3].GetComponent<MapSelectWindow>().thisClick = false;
                        }
                        
                    }

                    if (buytype != 4)
                    {
                        waitngText.gameObject.SetActiveRecursively(false);
                        FailText.gameObject.SetActiveRecursively(true);
                    }
                    else
                    {
                        PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuyFailed, 1.0f);
                    }
                }
            });
        // The timeout starts when the request is issued, so the window closes 2.5 real seconds
        // later whether or not the callback has run.
        starttimer = Time.realtimeSinceStartup;
        result = true;
    }


    /// <summary>
    /// Type 4 closed in game without continueCheck also hides inGameUI's DiaPackage. Both branches
    /// move the window to x 1500 rather than deactivating it.
    /// </summary>
    void OnClickClose()
    {
        clickthis = false;

        if (buytype == 4 && Application.loadedLevelName != "MainMenu" && !SceneManager.instance.continueCheck)
        {
            SceneManager.instance.inGameUI.DiaPackage.gameObject.SetActiveRecursively(false);
            transform.localPosition = new Vector3(1500, 0f, 0f);
            Time.timeScale = 1;
        }
        else
        {
            Time.timeScale = 1;
            transform.localPosition = new Vector3(1500, 0f, 0f);
        }
    }


    /// <summary>
    /// The touched button shrinks to 0.8 scale while it is pressed, held or dragged, and returns to
    /// 1 on any other event, such as a release.
    /// </summary>
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        else
            ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
