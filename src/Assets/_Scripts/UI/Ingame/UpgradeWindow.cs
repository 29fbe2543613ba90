/*
 * Shows and buys three upgrades (engine, booster count and booster time) for the car picked in the
 * background. SetCarUpgradeInfo fills each row from the car's stored level ids and the DataManager
 * tables. Each OnClickUpgrade handler, wired by name in Start, checks the level cap and the
 * player's money, moves up one level, redraws its row, charges gold, counts a mission step and
 * saves. Update runs the slide-in and slide-out that the Window base Show and Close set up: it
 * re-enables the top bar after sliding in and opens the next window after sliding out.
 */
using UnityEngine;

public class UpgradeWindow : Window {
    /// <summary>
    /// Each per-row array uses index 0 for engine, 1 for booster count and 2 for booster time. In
    /// the value text arrays, [0] is the value shown and [1] is the preview of the following level.
    /// </summary>
    public PackedSprite[] IconMax;
    public SpriteText[] TextEngineValue;
    public SpriteText[] TextBoosterValue;
    public SpriteText[] TextRemainTimeValue;
    public GameObject[] Arrow;
    /// <summary>
    /// Car 10102 shows its progress in UpgradeBar2 and every other car uses UpgradeBar6. Each
    /// redraw turns one bar on and the other off.
    /// </summary>
    public UIProgressBar[] UpgradeBar2;
    public UIProgressBar[] UpgradeBar6;
    public UIButton[] BtnUpgrade;
    public SpriteText[] TextGold;
    public UIButton BtnBack;

    public GameObject Center;
    public GameObject Bottom;

    /// <summary>
    /// The car record being upgraded. SetCarUpgradeInfo takes it from the player's car list, and
    /// the click handlers change its level ids and write it back to that list.
    /// </summary>
    MyCar myCar;
	// Use this for initialization
	void Start () {
        // Button i calls OnClickUpgrade(i+1) by name, so BtnUpgrade[0] runs OnClickUpgrade1
        // (engine). The input delegate only handles the press-scale effect.
        for (int i = 0; i < BtnUpgrade.Length; i++)
        {
            BtnUpgrade[i].scriptWithMethodToInvoke = this;
            BtnUpgrade[i].methodToInvoke = "OnClickUpgrade" + (i+1);
            BtnUpgrade[i].SetInputDelegate(BtnInputDelegate);
        }

        BtnBack.scriptWithMethodToInvoke = this;
        BtnBack.methodToInvoke = "OnClickBack";
        BtnBack.SetInputDelegate(BtnInputDelegate);
	}

    /// <summary>
    /// Base Show sets fActTime to 1 and Close sets it to 0. Update moves it by 5 per second, so
    /// each slide takes about 0.2 seconds.
    /// </summary>
    void Update()
    {
        if (state == State.Act_Show)
        {
            fActTime -= Time.deltaTime * 5f;
            // The easing is t = 1 - fActTime². At fActTime 0.5, t is 0.75, so Center is at x 200
            // on its way from 800 to 0, and Bottom is rising from y -300 to -204.
            Center.transform.localPosition = Vector3.Lerp(new Vector3(800, 0, 0), new Vector3(0, 0, 0), 1f - fActTime * fActTime);
            Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-319, -300, 0), new Vector3(-319, -204, 0), 1f - fActTime * fActTime);
            // The last step goes past the end point, so both panels are snapped to their exact
            // final positions.
            if (fActTime < 0)
            {
                Center.transform.localPosition = new Vector3(0, 0, 0);
                Bottom.transform.localPosition = new Vector3(-319, -204, 0);
                
                state = State.Act_None;
                // Close turned these controls off. They come back on only once this slide-in has
                // finished.
                WindowManager.instance.WndTop.Dia.controlIsEnabled = true;
                WindowManager.instance.WndTop.Gold.controlIsEnabled = true;
                WindowManager.instance.WndTop.Oil.controlIsEnabled = true;
                WindowManager.instance.WndTop.BtnOption.controlIsEnabled = true;
                BtnBack.controlIsEnabled = true;
            }
        }
        else if (state == State.Act_Close)
        {
            // The same easing runs in reverse: t falls from 1 to 0 and both panels slide back to
            // their starting positions.
            fActTime += Time.deltaTime * 5f;
            Center.transform.localPosition = Vector3.Lerp(new Vector3(800, 0, 0), new Vector3(0, 0, 0), 1f - fActTime * fActTime);
            Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-319, -300, 0), new Vector3(-319, -204, 0), 1f - fActTime * fActTime);
            if (fActTime > 1)
            {
                Center.transform.localPosition = new Vector3(800, 0, 0);
                Bottom.transform.localPosition = new Vector3(-319, -300, 0);

                state = State.Act_None;
                // The window recorded by Close opens only after the slide-out is complete.
                WindowManager.instance.Show(ShowWnd);
            }
        }
    }

    /// <summary>
    /// Buys one engine level. Engine ids count up from the car's base Engine id, so engineID minus
    /// Engine is the number of levels bought.
    /// </summary>
    void OnClickUpgrade1()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        Data_Car curCarInfo = DataManager.instance.GetCar(myCar.carID);
        Data_Engine curInfo = DataManager.instance.GetEngine(myCar.engineID);

        // Already at the cap, so the click does nothing. Example: base Engine 100, engineLimit 5
        // and engineID 105 give 105 - 100 = 5.
        if (curCarInfo.engineLimit == (myCar.engineID - curCarInfo.Engine))
            return;

        // The level being bought; its Price is the amount charged further down.
        Data_Engine nextInfo = DataManager.instance.GetEngine(myCar.engineID + 1);

        // Money equal to the price is enough. With less, the popup shows and no state changes.
        if (PlayerData.instance.myInfo.money < nextInfo.Price)
        {
            PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(0);
            return;
        }

        // From here myCar points at the bought level, so the cap test below and the engineID + 1
        // lookup both look one step further on.
        myCar.engineID = nextInfo.ID;

        // This purchase reached the cap: show only the new value at x 0, hide the arrow, button
        // and price, show the max icon and fill the bar.
        if (curCarInfo.engineLimit == (myCar.engineID - curCarInfo.Engine))
        {
            TextEngineValue[0].Text = nextInfo.Speed_Max.ToString();
            TextEngineValue[0].transform.localPosition = new Vector3(0, -38, -1);
            TextEngineValue[1].Text = string.Empty;
            Arrow[0].gameObject.SetActiveRecursively(false);
            BtnUpgrade[0].gameObject.SetActiveRecursively(false);
            TextGold[0].Text = string.Empty;
            IconMax[0].gameObject.SetActiveRecursively(true);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[0].gameObject.SetActiveRecursively(true);
                UpgradeBar6[0].gameObject.SetActiveRecursively(false);
                UpgradeBar2[0].Value = 1;
            }
            else
            {
                UpgradeBar2[0].gameObject.SetActiveRecursively(false);
                UpgradeBar6[0].gameObject.SetActiveRecursively(true);
                UpgradeBar6[0].Value = 1;
            }
        }
        else
        {
            // The level after the one just bought. Its speed is the preview value and its price is
            // the next cost shown.
            Data_Engine nextNextInfo = DataManager.instance.GetEngine(myCar.engineID + 1);

            TextEngineValue[0].Text = nextInfo.Speed_Max.ToString();
            // Moved left to x -62 to make room for the arrow and the preview value.
            TextEngineValue[0].transform.localPosition = new Vector3(-62, -38, -1);
            TextEngineValue[1].Text = nextNextInfo.Speed_Max.ToString();
            Arrow[0].gameObject.SetActiveRecursively(true);
            BtnUpgrade[0].gameObject.SetActiveRecursively(true);
            TextGold[0].Text = nextNextInfo.Price.ToString();
            IconMax[0].gameObject.SetActiveRecursively(false);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[0].gameObject.SetActiveRecursively(true);
                UpgradeBar6[0].gameObject.SetActiveRecursively(false);
                // The bar shows the fraction of levels bought. With base 100, limit 5 and engineID
                // 103, it shows 3/5 = 0.6.
                UpgradeBar2[0].Value = (float)(myCar.engineID - curCarInfo.Engine) / (float)curCarInfo.engineLimit;
            }
            else
            {
                UpgradeBar2[0].gameObject.SetActiveRecursively(false);
                UpgradeBar6[0].gameObject.SetActiveRecursively(true);
                UpgradeBar6[0].Value = (float)(myCar.engineID - curCarInfo.Engine) / (float)curCarInfo.engineLimit;
            }
        }

        
        // Gold is charged only after the money check has passed and the row is redrawn. The
        // updated car is then stored again under its id as a string key.
        PlayerData.instance.myInfo.money -= nextInfo.Price;
        PlayerData.instance.myInfo.myCarList[myCar.carID.ToString()] = myCar;

        // The top bar gold text is refreshed only if a WindowManager exists in the scene.
        if (WindowManager.instance != null)
            WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();

        // Each upgrade counts one step toward the car upgrade main mission. When the check reports
        // the mission complete, the completion popup is moved to position (0, 0, 200).
        SceneManager.instance.SetTypeMissionInc(MainMission.CAR_UPGRADE, 1);
        if (SceneManager.instance.MainMissionCheck())
            SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0, 0, 200);


        // The statistics event is sent only once, guarded by the isCarUpgrade flag, which is saved
        // with the rest of the player info.
        if (!PlayerData.instance.myInfo.isCarUpgrade)
        {
            PlayerData.instance.myInfo.isCarUpgrade = true;
            BaiduManager.instance.OnStatistics("car_upgrade", string.Empty, 0);
        }
        // Saves after every successful purchase, including the money change and the flag.
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
    }

    /// <summary>
    /// Same flow as OnClickUpgrade1, for the booster count row (index 1), using boosterCntID, the
    /// car's base BoosterCnt and boosterCntLimit.
    /// </summary>
    void OnClickUpgrade2()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        Data_Car curCarInfo = DataManager.instance.GetCar(myCar.carID);
        Data_BoosterCnt curInfo = DataManager.instance.GetBoosterCnt(myCar.boosterCntID);

        if (curCarInfo.boosterCntLimit == (myCar.boosterCntID - curCarInfo.BoosterCnt))
            return;

        Data_BoosterCnt nextInfo = DataManager.instance.GetBoosterCnt(myCar.boosterCntID + 1);

        // If the player can't pay, boosterCntID stays as it was, so the next click tries the same
        // level again.
        if (PlayerData.instance.myInfo.money < nextInfo.Price)
        {
            PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(0);
            return;
        }

        myCar.boosterCntID = nextInfo.ID;

        if (curCarInfo.boosterCntLimit == (myCar.boosterCntID - curCarInfo.BoosterCnt))
        {
            TextBoosterValue[0].Text = nextInfo.BoosterCnt.ToString();
            TextBoosterValue[0].transform.localPosition = new Vector3(0, -38, -1);
            TextBoosterValue[1].Text = string.Empty;
            Arrow[1].gameObject.SetActiveRecursively(false);
            BtnUpgrade[1].gameObject.SetActiveRecursively(false);
            TextGold[1].Text = string.Empty;
            IconMax[1].gameObject.SetActiveRecursively(true);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[1].gameObject.SetActiveRecursively(true);
                UpgradeBar6[1].gameObject.SetActiveRecursively(false);
                UpgradeBar2[1].Value = 1;
            }
            else
            {
                UpgradeBar2[1].gameObject.SetActiveRecursively(false);
                UpgradeBar6[1].gameObject.SetActiveRecursively(true);
                UpgradeBar6[1].Value = 1;
            }
        }
        else
        {
            // This lookup runs after boosterCntID has advanced, so it gets the level after the one
            // bought.
            Data_BoosterCnt nextNextInfo = DataManager.instance.GetBoosterCnt(myCar.boosterCntID + 1);
            TextBoosterValue[0].Text = nextInfo.BoosterCnt.ToString();
            TextBoosterValue[0].transform.localPosition = new Vector3(-62, -38, -1);
            TextBoosterValue[1].Text = nextNextInfo.BoosterCnt.ToString();
            Arrow[1].gameObject.SetActiveRecursively(true);
            BtnUpgrade[1].gameObject.SetActiveRecursively(true);
            TextGold[1].Text = nextNextInfo.Price.ToString();
            IconMax[1].gameObject.SetActiveRecursively(false);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[1].gameObject.SetActiveRecursively(true);
                UpgradeBar6[1].gameObject.SetActiveRecursively(false);
                // Example: base 200, limit 4 and boosterCntID 201 give 1/4 = 0.25.
                UpgradeBar2[1].Value = (float)(myCar.boosterCntID - curCarInfo.BoosterCnt) / (float)curCarInfo.boosterCntLimit;
            }
            else
            {
                UpgradeBar2[1].gameObject.SetActiveRecursively(false);
                UpgradeBar6[1].gameObject.SetActiveRecursively(true);
                UpgradeBar6[1].Value = (float)(myCar.boosterCntID - curCarInfo.BoosterCnt) / (float)curCarInfo.boosterCntLimit;
            }
        }

        PlayerData.instance.myInfo.money -= nextInfo.Price;
        PlayerData.instance.myInfo.myCarList[myCar.carID.ToString()] = myCar;

        if (WindowManager.instance != null)
            WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();

        SceneManager.instance.SetTypeMissionInc(MainMission.CAR_UPGRADE, 1);
        if (SceneManager.instance.MainMissionCheck())
            SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0, 0, 200);


        if (!PlayerData.instance.myInfo.isCarUpgrade)
        {
            PlayerData.instance.myInfo.isCarUpgrade = true;
            BaiduManager.instance.OnStatistics("car_upgrade", string.Empty, 0);
        }
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
    }

    /// <summary>
    /// Same flow for the booster time row (index 2), using boosterTimeID, BoosterTime and
    /// boosterTimeLimit.
    /// </summary>
    void OnClickUpgrade3()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        Data_Car curCarInfo = DataManager.instance.GetCar(myCar.carID);
        Data_BoosterTime curInfo = DataManager.instance.GetBoosterTime(myCar.boosterTimeID);

        if (curCarInfo.boosterTimeLimit == (myCar.boosterTimeID - curCarInfo.BoosterTime))
            return;

        Data_BoosterTime nextInfo = DataManager.instance.GetBoosterTime(myCar.boosterTimeID + 1);

        if (PlayerData.instance.myInfo.money < nextInfo.Price)
        {
            PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(0);
            return;
        }

        myCar.boosterTimeID = nextInfo.ID;

        if (curCarInfo.boosterTimeLimit == (myCar.boosterTimeID - curCarInfo.BoosterTime))
        {
            // Booster time is shown with one decimal place using the f1 format, for example 3.5.
            TextRemainTimeValue[0].Text = nextInfo.BoosterTime.ToString("f1");
            TextRemainTimeValue[0].transform.localPosition = new Vector3(0, -38, -1);
            TextRemainTimeValue[1].Text = string.Empty;
            Arrow[2].gameObject.SetActiveRecursively(false);
            BtnUpgrade[2].gameObject.SetActiveRecursively(false);
            TextGold[2].Text = string.Empty;
            IconMax[2].gameObject.SetActiveRecursively(true);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[2].gameObject.SetActiveRecursively(true);
                UpgradeBar6[2].gameObject.SetActiveRecursively(false);
                UpgradeBar2[2].Value = 1;
            }
            else
            {
                UpgradeBar2[2].gameObject.SetActiveRecursively(false);
                UpgradeBar6[2].gameObject.SetActiveRecursively(true);
                UpgradeBar6[2].Value = 1;
            }
        }
        else
        {
            // Looked up after boosterTimeID has advanced, so it is the level after the purchase.
            Data_BoosterTime nextNextInfo = DataManager.instance.GetBoosterTime(myCar.boosterTimeID + 1);
            TextRemainTimeValue[0].Text = nextInfo.BoosterTime.ToString("f1");
            TextRemainTimeValue[0].transform.localPosition = new Vector3(-62, -38, -1);
            TextRemainTimeValue[1].Text = nextNextInfo.BoosterTime.ToString("f1");
            Arrow[2].gameObject.SetActiveRecursively(true);
            BtnUpgrade[2].gameObject.SetActiveRecursively(true);
            TextGold[2].Text = nextNextInfo.Price.ToString();
            IconMax[2].gameObject.SetActiveRecursively(false);
            if (myCar.carID == 10102)
            {
                UpgradeBar2[2].gameObject.SetActiveRecursively(true);
                UpgradeBar6[2].gameObject.SetActiveRecursively(false);
                UpgradeBar2[2].Value = (float)(myCar.boosterTimeID - curCarInfo.BoosterTime) / (float)curCarInfo.boosterTimeLimit;
            }
            else
            {
                UpgradeBar2[2].gameObject.SetActiveRecursively(false);
                UpgradeBar6[2].gameObject.SetActiveRecursively(true);
                UpgradeBar6[2].Value = (float)(myCar.boosterTimeID - curCarInfo.BoosterTime) / (float)curCarInfo.boosterTimeLimit;
            }
        }

        PlayerData.instance.myInfo.money -= nextInfo.Price;
        PlayerData.instance.myInfo.myCarList[myCar.carID.ToString()] = myCar;

        if (WindowManager.instance != null)
            WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();

        SceneManager.instance.SetTypeMissionInc(MainMission.CAR_UPGRADE, 1);
        if (SceneManager.instance.MainMissionCheck())
            SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0, 0, 200);


        if (!PlayerData.instance.myInfo.isCarUpgrade)
        {
            PlayerData.instance.myInfo.isCarUpgrade = true;
            BaiduManager.instance.OnStatistics("car_upgrade", string.Empty, 0);
        }
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
    }

    /// <summary>
    /// Closes toward the Ready window, which WindowManager opens after the slide-out ends.
    /// </summary>
    void OnClickBack()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        Close(Window.Main.Ready);
    }

    /// <summary>
    /// Redraws all three rows for the car at the background's current index, using that index as a
    /// string key into myCarList. If there is no entry, nothing is redrawn and TryGetValue sets
    /// myCar to its default.
    /// </summary>
    public void SetCarUpgradeInfo()
    {
        if (PlayerData.instance.myInfo.myCarList.TryGetValue(WindowManager.instance.background.GetCurCarIndex().ToString(), out myCar))
        {
            Data_Car curCarInfo = DataManager.instance.GetCar(myCar.carID);
            Data_Engine curEngineInfo = DataManager.instance.GetEngine(myCar.engineID);

            Data_BoosterCnt curBoosterCntInfo = DataManager.instance.GetBoosterCnt(myCar.boosterCntID);

            Data_BoosterTime curBoosterTimeInfo = DataManager.instance.GetBoosterTime(myCar.boosterTimeID);

            // Unlike in the click handlers, nothing is bought here, so the row shows the car's
            // current level and previews the next one.
            if (curCarInfo.engineLimit == (myCar.engineID - curCarInfo.Engine))
            {
                TextEngineValue[0].Text = curEngineInfo.Speed_Max.ToString();
                TextEngineValue[0].transform.localPosition = new Vector3(0, -38, -1);
                TextEngineValue[1].Text = string.Empty;
                Arrow[0].gameObject.SetActiveRecursively(false);
                BtnUpgrade[0].gameObject.SetActiveRecursively(false);
                TextGold[0].Text = string.Empty;
                IconMax[0].gameObject.SetActiveRecursively(true);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[0].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[0].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[0].Value = 1;
                }
                else
                {
                    UpgradeBar2[0].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[0].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[0].Value = 1;
                }
            }
            else
            {
                // The next level gives the preview value and the price shown on the row.
                Data_Engine nextInfo = DataManager.instance.GetEngine(myCar.engineID + 1);

                TextEngineValue[0].Text = curEngineInfo.Speed_Max.ToString();
                TextEngineValue[0].transform.localPosition = new Vector3(-62, -38, -1);
                TextEngineValue[1].Text = nextInfo.Speed_Max.ToString();
                Arrow[0].gameObject.SetActiveRecursively(true);
                BtnUpgrade[0].gameObject.SetActiveRecursively(true);
                TextGold[0].Text = nextInfo.Price.ToString();
                IconMax[0].gameObject.SetActiveRecursively(false);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[0].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[0].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[0].Value = (float)(myCar.engineID - curCarInfo.Engine) / (float)curCarInfo.engineLimit;
                }
                else
                {
                    UpgradeBar2[0].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[0].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[0].Value = (float)(myCar.engineID - curCarInfo.Engine) / (float)curCarInfo.engineLimit;
                }
            }

            // The booster count row follows the same layout rules as the engine row.
            if (curCarInfo.boosterCntLimit == (myCar.boosterCntID - curCarInfo.BoosterCnt))
            {
                TextBoosterValue[0].Text = curBoosterCntInfo.BoosterCnt.ToString();
                TextBoosterValue[0].transform.localPosition = new Vector3(0, -38, -1);
                TextBoosterValue[1].Text = string.Empty;
                Arrow[1].gameObject.SetActiveRecursively(false);
                BtnUpgrade[1].gameObject.SetActiveRecursively(false);
                TextGold[1].Text = string.Empty;
                IconMax[1].gameObject.SetActiveRecursively(true);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[1].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[1].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[1].Value = 1;
                }
                else
                {
                    UpgradeBar2[1].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[1].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[1].Value = 1;
                }
            }
            else
            {
                Data_BoosterCnt nextInfo = DataManager.instance.GetBoosterCnt(myCar.boosterCntID + 1);
                TextBoosterValue[0].Text = curBoosterCntInfo.BoosterCnt.ToString();
                TextBoosterValue[0].transform.localPosition = new Vector3(-62, -38, -1);
                TextBoosterValue[1].Text = nextInfo.BoosterCnt.ToString();
                Arrow[1].gameObject.SetActiveRecursively(true);
                BtnUpgrade[1].gameObject.SetActiveRecursively(true);
                TextGold[1].Text = nextInfo.Price.ToString();
                IconMax[1].gameObject.SetActiveRecursively(false);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[1].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[1].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[1].Value = (float)(myCar.boosterCntID - curCarInfo.BoosterCnt) / (float)curCarInfo.boosterCntLimit;
                }
                else
                {
                    UpgradeBar2[1].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[1].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[1].Value = (float)(myCar.boosterCntID - curCarInfo.BoosterCnt) / (float)curCarInfo.boosterCntLimit;
                }
            }

            // The booster time row follows the same layout rules, with values shown to one decimal
            // place.
            if (curCarInfo.boosterTimeLimit == (myCar.boosterTimeID - curCarInfo.BoosterTime))
            {
                TextRemainTimeValue[0].Text = curBoosterTimeInfo.BoosterTime.ToString("f1");
                TextRemainTimeValue[0].transform.localPosition = new Vector3(0, -38, -1);
                TextRemainTimeValue[1].Text = string.Empty;
                Arrow[2].gameObject.SetActiveRecursively(false);
                BtnUpgrade[2].gameObject.SetActiveRecursively(false);
                TextGold[2].Text = string.Empty;
                IconMax[2].gameObject.SetActiveRecursively(true);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[2].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[2].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[2].Value = 1;
                }
                else
                {
                    UpgradeBar2[2].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[2].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[2].Value = 1;
                }
            }
            else
            {
                Data_BoosterTime nextInfo = DataManager.instance.GetBoosterTime(myCar.boosterTimeID + 1);
                TextRemainTimeValue[0].Text = curBoosterTimeInfo.BoosterTime.ToString("f1");
                TextRemainTimeValue[0].transform.localPosition = new Vector3(-62, -38, -1);
                TextRemainTimeValue[1].Text = nextInfo.BoosterTime.ToString("f1");
                Arrow[2].gameObject.SetActiveRecursively(true);
                BtnUpgrade[2].gameObject.SetActiveRecursively(true);
                TextGold[2].Text = nextInfo.Price.ToString();
                IconMax[2].gameObject.SetActiveRecursively(false);
                if (myCar.carID == 10102)
                {
                    UpgradeBar2[2].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[2].gameObject.SetActiveRecursively(false);
                    UpgradeBar2[2].Value = (float)(myCar.boosterTimeID - curCarInfo.BoosterTime) / (float)curCarInfo.boosterTimeLimit;
                }
                else
                {
                    UpgradeBar2[2].gameObject.SetActiveRecursively(false);
                    UpgradeBar6[2].gameObject.SetActiveRecursively(true);
                    UpgradeBar6[2].Value = (float)(myCar.boosterTimeID - curCarInfo.BoosterTime) / (float)curCarInfo.boosterTimeLimit;
                }
            }
            
        }
    }

    /// <summary>
    /// Shows the background again if it is hidden, then starts the slide-in through the base Show.
    /// </summary>
    public override void Show()
    {
        if (WindowManager.instance.background.bHide)
            WindowManager.instance.background.Show();

        base.Show();
    }

    /// <summary>
    /// Turns off the top bar and Back controls during the transition. Update turns them back on
    /// when this window next finishes sliding in.
    /// </summary>
    public override void Close(Window.Main WndShow)
    {
        WindowManager.instance.WndTop.Dia.controlIsEnabled = false;
        WindowManager.instance.WndTop.Gold.controlIsEnabled = false;
        WindowManager.instance.WndTop.Oil.controlIsEnabled = false;
        WindowManager.instance.WndTop.BtnOption.controlIsEnabled = false;
        BtnBack.controlIsEnabled = false;

        base.Close(WndShow);
    }

    /// <summary>
    /// Shrinks a button to 80% while it is pressed, held or dragged, and restores full size on any
    /// other pointer event, such as release.
    /// </summary>
    private void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
