/*
 * Drives the lobby's top bar. At Start it copies the player's level, diamonds, gold and oil from
 * PlayerData into the widgets. It also wires each button to a named handler plus a shared
 * press-scaling delegate, and may open the oil-recharge or car-upgrade popup. Update slides the
 * bar between y 300 and 222 for the Window show and close states, keeps the recharge countdown
 * text current while oil is below the cap, and asks for confirmation on Escape before saving and
 * quitting. The diamond and gold buttons open the store on a given tab, and OnClickOK spends
 * diamonds on game item 301 to add oil, then redraws the oil icons through UpdateOilUI.
 */
using System;
using UnityEngine;
using System.Globalization;

public class TopMenuWindow : Window
{
    public ImageNumber textLevel;
    public UIProgressBar LevelGauge;
    public ImageNumber textPercent;

    public UIButton Dia;
    public SpriteText textDia;

    public UIButton Gold;
    public SpriteText textGold;

    public UIButton Oil;
    /// <summary>
    /// OilMaxCount holds the slot frames and OilCount the filled icons, indexed in parallel.
    /// OilCount is read for every index below both OilMaxCount.Length and MAX_CHARGE_OIL, so it
    /// needs at least that many entries.
    /// </summary>
    public PackedSprite[] OilMaxCount;
    public PackedSprite[] OilCount;
    public SpriteText textOil;

    public GameObject OilRechargePopup;
    public UIButton BtnOK;
    public UIButton BtnCancel;

    public UIButton BtnOption;
    public OptionPopup option;

    public UIButton BtnPackage;

    public CarUpgradePopup CarUpgradePopup;

	public DiaPackageBuy18 diaPackage18;
	
	/// <summary>
	/// Needs at least two entries: index 1 is used when BaiduManager reports phoneType 1, index 0
	/// otherwise.
	/// </summary>
	public DiaPackageBuy18[] prefabs;
	   
    // Use this for initialization
    void Start()
    {
		if (BaiduManager.instance.phoneType == 1)
			diaPackage18 = prefabs[1];
		else
			diaPackage18 = prefabs[0];
		
        textLevel.Number = (int)PlayerData.instance.myInfo.level;
        textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
        textGold.Text = ((int)PlayerData.instance.myInfo.money).ToString();

        if (textDia.Text == string.Empty)
            textDia.Text = "0";

        if (textGold.Text == string.Empty)
            textGold.Text = "0";

        // Shows one frame per slot up to the oil cap and fills the first oil slots. For example,
        // with 8 slots, a cap of 5 and oil 3, frames 0 to 4 are shown, icons 0 to 2 are on, icons
        // 3 and 4 are off, and slots 5 to 7 are hidden.
        for (int i = 0; i < OilMaxCount.Length; i++)
        {
            if (i < (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
            {
                OilMaxCount[i].gameObject.SetActiveRecursively(true);

                if (i < PlayerData.instance.myInfo.oil)
                {
                    OilCount[i].gameObject.SetActiveRecursively(true);
                }
                else
                {
                    OilCount[i].gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                OilMaxCount[i].gameObject.SetActiveRecursively(false);
            }
            
        }

        // Above the cap the text shows the surplus, so oil 7 with a cap of 5 reads "+2". At
        // exactly the cap it is blank, and below the cap it shows PlayerData's recharge countdown
        // string.
        if (PlayerData.instance.myInfo.oil > (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
        {
            textOil.Color = new Color(1f, 1f, 1f, 1f);
            textOil.Text = "+" + (PlayerData.instance.myInfo.oil - PlayerData.instance.myInfo.MAX_CHARGE_OIL).ToString();
        }
        else if (PlayerData.instance.myInfo.oil == (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
        {
            textOil.Text = string.Empty;
        }
        else
        {
            textOil.Color = new Color(1f, 1f, 1f, 1f);
            textOil.Text = PlayerData.instance.remainRechargeTime;
        }

        // The button calls its handler by the string in methodToInvoke, so these names must match
        // the methods below exactly. The input delegate only handles the press-scale effect.
        Dia.scriptWithMethodToInvoke = this;
        Dia.methodToInvoke = "OnClickDia";
        Dia.SetInputDelegate(BtnInputDelegate);

        Gold.scriptWithMethodToInvoke = this;
        Gold.methodToInvoke = "OnClickGold";
        Gold.SetInputDelegate(BtnInputDelegate);

        Oil.scriptWithMethodToInvoke = this;
        Oil.methodToInvoke = "OnClickOil";
        Oil.SetInputDelegate(BtnInputDelegate);

        BtnOption.scriptWithMethodToInvoke = this;
        BtnOption.methodToInvoke = "OnClickOption";
        BtnOption.SetInputDelegate(BtnInputDelegate);

        // Owning car key "10306" hides the package button entirely. Otherwise the button is wired,
        // and OnClickPackage repeats the same ownership check.
        if (PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
        {
            BtnPackage.gameObject.SetActiveRecursively(false);
        }
        else
        {
            BtnPackage.scriptWithMethodToInvoke = this;
            BtnPackage.methodToInvoke = "OnClickPackage";
            BtnPackage.SetInputDelegate(BtnInputDelegate);
        }

        BtnOK.scriptWithMethodToInvoke = this;
        BtnOK.methodToInvoke = "OnClickOK";
        BtnOK.SetInputDelegate(BtnInputDelegate);

        BtnCancel.scriptWithMethodToInvoke = this;
        BtnCancel.methodToInvoke = "OnClickCancel";
        BtnCancel.SetInputDelegate(BtnInputDelegate);

        // The gauge fills only while the level table has an entry beyond the current level. The
        // progress is exp divided by the next level's Exp, and at or past the table's end the
        // gauge shows full.
        if (DataManager.instance.DT_LvExp.Count > PlayerData.instance.myInfo.level)
        {
            Data_LvExp LvExp = DataManager.instance.GetLvExp((int)PlayerData.instance.myInfo.level + 1);

            LevelGauge.Value = PlayerData.instance.myInfo.exp / LvExp.Exp;
        }
        else
        {
            LevelGauge.Value = 1;
        }

        // The cast truncates, so a gauge value of 0.257 shows 25 percent.
        textPercent.Number = (int)(LevelGauge.Value * 100f);

        SoundManager.instance.StopAllBGM();
        SoundManager.instance.PlayBGM("lobby1");

        // At most one popup opens on entry: an empty tank takes priority over the car-upgrade
        // check.
        if (PlayerData.instance.myInfo.oil <= 0)
        {
            OnClickOil();
        }
        else
        {
            if (PlayerData.instance.CheckCurrentCarUpgarde())
            {
                OpenCarUpgradePopup();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case Window.State.Act_Show:
                {
                    // fActTime falls at five units per second, and the factor 1 - t² moves the bar
                    // from y 300 (t = 1) toward 222 (t = 0). Once t drops below zero, the position
                    // snaps to 222 and the animation stops.
                    fActTime -= Time.deltaTime * 5f;
                    transform.localPosition = Vector3.Lerp(new Vector3(0f, 300, 500f), new Vector3(0f, 222, 500f), 1f - (fActTime * fActTime));
                    if (fActTime < 0f)
                    {
                        transform.localPosition = new Vector3(0f, 222, 500f);
                        state = Window.State.Act_None;
                    }
                }
                break;
            case Window.State.Act_Close:
                {
                    // This is the reverse of the show animation: t rises from 0 toward 1, carrying
                    // the bar from y 222 back up to 300, where it snaps once t exceeds 1.
                    fActTime += Time.deltaTime * 5f;
                    transform.localPosition = Vector3.Lerp(new Vector3(0f, 300, 500f), new Vector3(0f, 222, 500f), 1f - (fActTime * fActTime));
                    if (fActTime > 1f)
                    {
                        transform.localPosition = new Vector3(0, 300, 500f);
                        state = Window.State.Act_None;
                    }
                }
                break;
        }

        // Runs every frame while oil is below the cap. It skips null or empty countdown strings,
        // so a blank value never overwrites the last shown time.
        if (PlayerData.instance.myInfo.oil < (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
        {
            if (PlayerData.instance.remainRechargeTime != null && PlayerData.instance.remainRechargeTime != string.Empty)
            {
                textOil.Color = new Color(1f, 1f, 1f, 1f);
                textOil.Text = PlayerData.instance.remainRechargeTime;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape opens the large quit confirmation, and pressing its OK button calls AppQuit.
            PopupWindow.Instance.MessagePopup_Large.Show(MessagePopup_l.MessageType.AppQuit);

            PopupWindow.Instance.MessagePopup_Large.onClickOK = AppQuit;
        }
    }

    /// <summary>
    /// The option popup opens only while the mission window's package popup is closed.
    /// OnClickPackage applies the mirror check, so the two popups never open together from this
    /// bar.
    /// </summary>
    void OnClickOption()
	{
        if (WindowManager.instance != null)
        {
            MissionWindow miw = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;

            if (!miw.popupPackage.gameObject.active)
            {
                SoundManager.instance.PlaySFX("CLICK0");

                option.gameObject.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Opens the mission window's package popup only if the option popup is closed and car "10306"
    /// is still not owned.
    /// </summary>
    void OnClickPackage()
    {
        if (!option.gameObject.active)
        {
            SoundManager.instance.PlaySFX("CLICK0");
            if (!PlayerData.instance.myInfo.myCarList.ContainsKey("10306"))
            {
                if (WindowManager.instance != null)
                {
                    MissionWindow miw = WindowManager.instance.GetWindow(Window.Main.Mission) as MissionWindow;

                    miw.popupPackage.gameObject.SetActiveRecursively(true);
                }
            }
        }
    }

    /// <summary>
    /// Records the window to return to, but only when the current window differs from the stored
    /// one and is not the store itself. This way, repeated clicks while inside the store keep the
    /// original return target. After that it selects store tab 1, calls WindowManager.Close with
    /// Store unless the store is already current, and hides the background unless the current
    /// window is MapSelect.
    /// </summary>
    public void OnClickDia()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        StoreWindow storeWindow = WindowManager.instance.GetWindow(Window.Main.Store) as StoreWindow;
        if (storeWindow.prevWnd != WindowManager.instance.GetCurrentWindow())
        {
            if (WindowManager.instance.GetCurrentWindow() != Window.Main.Store)
            {
                storeWindow.prevWnd = WindowManager.instance.GetCurrentWindow();
            }
        }

        storeWindow.SetTap(1);

        if (WindowManager.instance.GetCurrentWindow() != Window.Main.Store)
        {
            WindowManager.instance.Close(Window.Main.Store);

            if (WindowManager.instance.GetCurrentWindow() != Window.Main.MapSelect)
            {
                WindowManager.instance.background.Hide();
            }
        }
    }

    /// <summary>
    /// Follows the same flow as OnClickDia, but selects store tab 2.
    /// </summary>
    public void OnClickGold()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        StoreWindow storeWindow = WindowManager.instance.GetWindow(Window.Main.Store) as StoreWindow;
        if (storeWindow.prevWnd != WindowManager.instance.GetCurrentWindow())
        {
            if (WindowManager.instance.GetCurrentWindow() != Window.Main.Store)
            {
                storeWindow.prevWnd = WindowManager.instance.GetCurrentWindow();
            }
        }

        storeWindow.SetTap(2);

        if (WindowManager.instance.GetCurrentWindow() != Window.Main.Store)
        {
            WindowManager.instance.Close(Window.Main.Store);

            if (WindowManager.instance.GetCurrentWindow() != Window.Main.MapSelect)
            {
                WindowManager.instance.background.Hide();
            }
        }
    }

    public void OnClickOil()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        OilRechargePopup.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// Lays out the oil slots the same way as Start, but only toggles objects whose active state
    /// actually differs. Below the cap it leaves the text alone, so Update's countdown keeps
    /// control of it.
    /// </summary>
    public void UpdateOilUI()
    {
        for (int i = 0; i < OilMaxCount.Length; i++)
        {
            if (i < (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
            {
                if (!OilMaxCount[i].gameObject.active)
                {
                    OilMaxCount[i].gameObject.SetActiveRecursively(true);
                }

                if (i < PlayerData.instance.myInfo.oil)
                {
                    if (!OilCount[i].gameObject.active)
                    {
                        OilCount[i].gameObject.SetActiveRecursively(true);
                    }
                }
                else
                {
                    if (OilCount[i].gameObject.active)
                    {
                        OilCount[i].gameObject.SetActiveRecursively(false);
                    }
                }
            }
            else
            {
                if (OilMaxCount[i].gameObject.active)
                {
                    OilMaxCount[i].gameObject.SetActiveRecursively(false);
                }
            }

        }

        if (PlayerData.instance.myInfo.oil > (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
        {
            textOil.Color = new Color(1f, 1f, 1f, 1f);
            textOil.Text = "+" + (PlayerData.instance.myInfo.oil - PlayerData.instance.myInfo.MAX_CHARGE_OIL).ToString();
        }
        else if (PlayerData.instance.myInfo.oil == (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
        {
            textOil.Text = string.Empty;
        }
    }

    void OnClickOK()
    {
        // The diamond price of item 301 is checked first. If it is short, the diamond package
        // opens instead, and the recharge popup closes without any oil being bought.
        if (PlayerData.instance.myInfo.cash >= DataManager.instance.GetGameItem(301).Price_Diamond)
        {
            // At 999 oil or more the purchase is refused with BuyFailed, and no diamonds are
            // charged.
            if (PlayerData.instance.myInfo.oil < 999f)
            {
                Data_GameItem item = DataManager.instance.GetGameItem(301);
                PlayerData.instance.myInfo.cash -= item.Price_Diamond;

                // Updates the diamond label through WindowManager's WndTop reference rather than
                // this instance's own field.
                WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                PlayerData.instance.myInfo.oil += item.Add_Count;
                // Oil is clamped to 999 after adding. For example, 998 plus an Add_Count of 5
                // gives 1003, which is stored as 999.
                if (PlayerData.instance.myInfo.oil > 999f)
                    PlayerData.instance.myInfo.oil = 999f;

                // The purchase time is stamped in a fixed format with the invariant culture, so
                // the stored string does not vary with the device locale.
                PlayerData.instance.myInfo.oilTime = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                UpdateOilUI();

                if (PlayerData.instance.myInfo.oil > (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
                {
                    textOil.Color = new Color(1f, 1f, 1f, 1f);
                    textOil.Text = "+" + (PlayerData.instance.myInfo.oil - PlayerData.instance.myInfo.MAX_CHARGE_OIL).ToString();
                }
                else if (PlayerData.instance.myInfo.oil == (PlayerData.instance.myInfo.MAX_CHARGE_OIL))
                {
                    textOil.Text = string.Empty;
                }

                OilRechargePopup.gameObject.SetActiveRecursively(false);

                // The success message shows only after the oil UI is refreshed and the recharge
                // popup is closed.
                PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1f);
            }
            else
            {
                PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuyFailed, 1f);
            }
        }
        else
        {
            // The package object is activated before Init is called on it, and only then is the
            // recharge popup hidden.
            diaPackage18.gameObject.SetActiveRecursively(true);
			diaPackage18.Init();
            OilRechargePopup.gameObject.SetActiveRecursively(false);
        }
    }

    void OnClickCancel()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Closes the recharge popup without touching oil or diamonds.
        OilRechargePopup.gameObject.SetActiveRecursively(false);
    }

    void AppQuit()
    {
        // Player info is saved before Application.Quit, so progress made in this session is
        // written out first.
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

        Application.Quit();
    }

    public void OpenCarUpgradePopup()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Only activates the upgrade popup. Whether an upgrade is due is decided by the caller,
        // for example Start through CheckCurrentCarUpgarde.
        CarUpgradePopup.gameObject.SetActiveRecursively(true);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Close(Window.Main WndShow)
    {
        base.Close(WndShow);
    }

    /// <summary>
    /// Shared by every button wired in Start. The pressed object shrinks to 80 percent while it is
    /// pressed, held or dragged, and returns to full size on any other event, such as a release.
    /// </summary>
    void BtnInputDelegate( ref POINTER_INFO ptr )
    {
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS  ||
             ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE ||
             ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
             ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);   
        else
             ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
