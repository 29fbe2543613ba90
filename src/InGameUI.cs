/*
 * Drives the in-game HUD and the button actions of a run: pause, fever and boost buttons, the
 * score, time, gold and speed readouts, combo callouts, and the fever and boost gauges. Awake
 * registers the instance as SceneManager.instance.inGameUI, which other scripts such as
 * MoveController read. Start wires the buttons and resets the counters before starting the game
 * through SceneManager. Fever and boost charges are stored only in the ImageNumber widgets behind
 * FeverCount and BoostCount, and score and gold are read back by parsing their label text. Pang
 * drives combos, fever gauge growth and lap time. A purchase that has to wait on the package
 * window resumes through bNfVal and PaymentResult.
 */
using UnityEngine;
using System.Text;
using System;

public class InGameUI : MonoBehaviour {

	public Camera CamUI;
	public Camera CamMain;
	public MoveController moveController;

	public UIButton BtnPause;

	public UIButton BtnFever;
	public PackedSprite FeverOn;
	public ImageNumber FeverCnt;
	public UIButton BtnFeverDisable;
	public GameObject BtnFeverDisable_Dia;


	public UIButton BtnBoost;
	public PackedSprite BoostOn;
	public ImageNumber BoostCnt;
	public PackedSprite BoostChargeGauge;
	public UIButton BtnBoostDisable;
	public GameObject BtnBoostDisable_Dia;

	public SpriteText ScoreNumber;
	public SpriteText TimeNumber;
	public SpriteText GoldNumber;
	public ImageNumber SpeedNumber;
	public GameObject ObjNextTitle;
	public PackedSprite NextTitle;
	public SpriteText NextTitleScore;
	public BonusMissionEffect BonusMission;

	public FeverGaugeEffect FeverGauge;
	public StartCountEffect StartCount;
	public ComboEffect Combo;
	public PangEffect PangEff;
	public KwangEffect Kwang;
	public RandomItemEffect RandomItem;
	public HeartEffect[] HeartEff;
	public ContinueEffect ContinueEff;
	public PackedSprite[] StoreItem;
	public OilEffect OilEff;
	public ComboMultipleEffect ComboMultipleEff;
	public TimeAddEffect TimeAddEff;
	public PackedSprite FeverEndEff;
	public ScorePlusEffect ScorePlusEff;
	public ResultWindow WndResult;
	public PausePopup Pause;

	/// <summary>
	/// GetBoosterItem raises this toward maxBoostGuage, and each time it reaches the max one boost
	/// charge is granted. OnClickBoost empties it when it is full.
	/// </summary>
	public int currentBoostGuage = 5;
	int maxBoostGuage = 5;
	/// <summary>
	/// Fever gauge filled by Pang. Its target is 20, 50 or 80, depending on the two flags below.
	/// </summary>
	int currentFeverGauge;

	/// <summary>
	/// feverExperience becomes true on the first FeverStart and feverExperience2 on the second,
	/// which moves the gauge target from 20 to 50 to 80.
	/// </summary>
	bool feverExperience = false;
	bool feverExperience2 = false;
	bool bonusMissionEnable = false;

	int nHeart;

	public DiaPackageBuy18 DiaPackage;

	public DiaPackageBuy18[] prefabs;

	public BoosterTimmer boosterTimer;
	/// <summary>
	/// Records which purchase opened the package window: 1 for boost, 2 for fever. PaymentResult
	/// replays that click and sets this back to 0.
	/// </summary>
	public int bNfVal = 0;

	void Awake(){
		CamUI.clearFlags = CameraClearFlags.SolidColor;
		CamUI.orthographicSize = 240f;
		CamUI.nearClipPlane = 0.1f;
		CamUI.farClipPlane = 500f;
		CamUI.isOrthoGraphic = true;
		// This is set in Awake so that scripts reading SceneManager.instance.inGameUI in their own
		// Start or Update find this instance.
		SceneManager.instance.inGameUI = this;

		// A phoneType of 1 selects the second package prefab; any other value selects the first.
		if(BaiduManager.instance.phoneType == 1) // IPAD
		{
			DiaPackage = prefabs[1];
		}
		else
		{
			DiaPackage = prefabs[0];
		}
}

	void Start () {
		// These buttons call methods by name string, so renaming OnClickPause, OnClickFever or
		// OnClickBoost breaks the bindings.
		BtnPause.scriptWithMethodToInvoke = this;
		BtnPause.methodToInvoke = "OnClickPause";

		BtnFeverDisable.SetInputDelegate(FeverInputDelegate);

		BtnFever.scriptWithMethodToInvoke = this;
		BtnFever.methodToInvoke = "OnClickFever";

		BtnBoostDisable.SetInputDelegate(BoosterInputDelegate);

		BtnBoost.scriptWithMethodToInvoke = this;
		BtnBoost.methodToInvoke = "OnClickBoost";

		FeverCount = 1;
		BoostCount = 0;
		// Time is in milliseconds, so 45000 shows as 00'45.00.
		Time = 45000;
		Score = 0;
		Gold = 0;
		Speed = 0;
		bNfVal = 0;
		currentBoostGuage = 5;
		maxBoostGuage = 5;
		SetBoostChargeGauge(currentBoostGuage, maxBoostGuage);
		currentFeverGauge = 0;

		feverExperience = false;
		feverExperience2 = false;
		bonusMissionEnable = false;

		SetFeverGauge(currentFeverGauge, 20f);

		SceneManager.instance.Reset(false);
		SceneManager.instance.StartGame();

		BtnFeverDisable.gameObject.SetActiveRecursively(true);
		BtnBoostDisable.gameObject.SetActiveRecursively(true);
		BtnBoostDisable_Dia.gameObject.SetActiveRecursively(false);
		BtnFeverDisable_Dia.gameObject.SetActiveRecursively(false);
}

	void FeverInputDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnClickFever();
	}

	void BoosterInputDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnClickBoost();
	}

	public void Reset() {
	    Combo.SetCombo(0);
	    // This redraws the fever gauge against 80 while currentFeverGauge still holds its old
	    // value; the gauge is zeroed further down.
	    Damaged(currentFeverGauge, 80);
	    FeverGauge.Fever_On.Color = new Color(1f, 1f, 1f, 0f);
	    // License 1 or 2 gives one fever charge, 3 gives two and 4 gives three. Any other value
	    // keeps the current count.
	    switch(SceneManager.instance.playerC.license)
	        {
	        case 1:
	            FeverCount = 1;
	            break;

	        case 2:
	            FeverCount = 1;
	            break;

	        case 3:
	            FeverCount = 2;
	            break;

	        case 4:
	            FeverCount = 3;
	            break;
	        }

	    BoostCount = 0;
	    Time = 45000;
	    Score = 0;
	    Gold = 0;
	    Speed = 0;

	    // The boost gauge size comes from the saved current car's license, not from playerC.
	    // License 4 needs four pickups per charge; any other license needs five.
	    if(PlayerData.instance.myInfo.currentCar.license == 4)
	    {
	        currentBoostGuage = 4;
	        maxBoostGuage = 4;
	    }
	    else
	    {
	        currentBoostGuage = 5;
	        maxBoostGuage = 5;
	    }
	        
	    SetBoostChargeGauge(currentBoostGuage, maxBoostGuage);
	    currentFeverGauge = 0;
	    feverExperience = false;
	    feverExperience2 = false;
	    bonusMissionEnable = false;
	    SetFeverGauge(currentFeverGauge, 20);
	    BtnFeverDisable.gameObject.SetActiveRecursively(true);
	    BtnBoostDisable.gameObject.SetActiveRecursively(true);
	    BoosterTimmer.instance.FireB.gameObject.SetActiveRecursively(true);
	    BoosterTimmer.instance.FireF.gameObject.SetActiveRecursively(true);
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickPause();
		}
	}

	public void FeverBtnOnOff(bool s)
	{
		if(s) BtnFever.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		else  BtnFever.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}
	/// <summary>
	/// Unity calls this with false when the app resumes, so returning to the game opens the pause
	/// popup or the continue prompt.
	/// </summary>
	void OnApplicationPause(bool bPause) 
	{
		if(bPause == false)
		{
			OnClickPause();
		}
	}

	void OnClickPause () {
        // When continueCheck is set, the continue prompt is shown once instead of pausing, with
        // timeScale restored so the prompt can run. Result 1 resumes the run using the continue
        // item. Result 2 clears events, computes the result and opens the result window.
        if (SceneManager.instance != null && SceneManager.instance.continueCheck)
        {
            SceneManager.instance.continueCheck = false;
            if (UnityEngine.Time.timeScale == 0)
            {
                UnityEngine.Time.timeScale = 1;
            }

            ContinueEff.Show(SceneManager.instance.checkTitleIndex, delegate(int ret)
            {
                LogManager.Log("ContinueCoroutine : " + ret);
                if (ret == 1)
                {
                    SceneManager.instance.continueItemUse = true;
                    SceneManager.instance.ContinueGame();
                }
                else if (ret == 2)
                {
                    EventManager.instance.Reset();
                    SceneManager.instance.CalcResult();
                    SceneManager.instance.inGameUI.WndResult.ActStart();
                    if(SceneManager.instance.feverObject != null)
                    {
                        SceneManager.instance.feverObject.SetActiveRecursively(false);
                    }
                }
            });      

            return;
        }

        if (!Pause.gameObject.active)
        {
            // The click sound plays before SFX are muted. timeScale 0 halts FixedUpdate work such
            // as MoveController steering.
            SoundManager.instance.PlaySFX("CLICK0");
            UnityEngine.Time.timeScale = 0;
            Pause.gameObject.SetActiveRecursively(true);
            SoundManager.instance.SetSFXMute(true);
        }
    }

    public void OnClickFever () {
	    SoundManager.instance.PlaySFX("CLICK0");

	    if (!SceneManager.instance.gameStart || SceneManager.instance.gameEnd)
	    {
	        return;
	    }

	    bool disableBtn = false;
	    // With no charges left and tt_InGame[0] set, a pack of game item 231 is bought with cash
	    // and saved. Without enough cash, the package window opens and bNfVal 2 lets PaymentResult
	    // retry this click.
	    if (FeverCount == 0 && PlayerData.instance.myInfo.tt_InGame[0])
	    {
	        if (PlayerData.instance.myInfo.cash >= DataManager.instance.GetGameItem(231).Price_Diamond)
	        {
	            PlayerData.instance.myInfo.cash -= DataManager.instance.GetGameItem(231).Price_Diamond;
	            SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
	            FeverCount = DataManager.instance.GetGameItem(231).Add_Count;
	            BtnFeverDisable.gameObject.SetActiveRecursively(true);
	            BoosterTimmer.instance.FireF.gameObject.SetActiveRecursively(true);
	            BtnFeverDisable_Dia.gameObject.SetActiveRecursively(false);

	            SceneManager.instance.SetTypeMissionInc(9, 1);
	        }
	        else
	        {
	        	DiaPackage.gameObject.SetActiveRecursively(true);
	        	DiaPackage.Init();
	            bNfVal = 2;
	        }
	    }
	    if (disableBtn)
	    {
	        return;
	    }

	    // Fever cannot start while the car is in fever, entering, destroyed or stopped, and no
	    // charge is used.
	    if (SceneManager.instance.playerC.state == CarState.fever
	        || SceneManager.instance.playerC.state == CarState.entrance
	        || SceneManager.instance.playerC.state == CarState.destroy
	        || SceneManager.instance.playerC.state == CarState.stop)
	    {
	        return;
	    }

	    // A count above three is treated as invalid, and nothing is used.
	    if (FeverCount > 3)
	    {
	        LogManager.LogError("Error");
	        return;
	    }

	    if (FeverCount > 0)
	    {
	        FeverCount--;
	        FeverStart(SceneManager.instance.playerC.feverTime);
	        SceneManager.instance.playerC.feverUseCount++;         
	        if (SceneManager.instance.BonusMissionCheck())
	        {
	            SceneManager.instance.inGameUI.BonusMission_ActStart();
	        }

	        // When the last charge is used, the diamond overlay is shown only in tt_InGame[0]
	        // mode, where more charges can be bought.
	        if (FeverCount == 0)
	        {
	            BtnFeverDisable.gameObject.SetActiveRecursively(false);
	            if (!PlayerData.instance.myInfo.tt_InGame[0])
	            {
	                BtnFeverDisable_Dia.SetActiveRecursively(false);
	            }
	            else
	            {
	                BtnFeverDisable_Dia.SetActiveRecursively(true);
	            }
	        }
	    }
	}

	public void ttfeverExperience()
	{
		// Sets the gauge to 7 and clears the first-fever flag, so Pang's next target becomes 20.
		currentFeverGauge = 7;
		feverExperience = false;
	}



	public void PaymentResult()
	{
		if(bNfVal == 1)
		{
			this.OnClickBoost();
			bNfVal = 0;
		}
		else if(bNfVal == 2)
		{
			this.OnClickFever();
			bNfVal = 0;
		}
	}

	public void OnClickBoost () {
		if(!SceneManager.instance.gameStart || SceneManager.instance.gameEnd)
		{
			return;
		}

		bool disableBtn = false;
		// Out of charges: in tt_InGame[0] mode, a pack of game item 221 is bought with cash, or
		// the package window opens with bNfVal 1. Otherwise the count refills to
		// playerC.boosterCount, and the tap only refills without boosting.
		if(BoostCount == 0)
		{
			if(PlayerData.instance.myInfo.tt_InGame[0])
			{
				if(PlayerData.instance.myInfo.cash >= DataManager.instance.GetGameItem(221).Price_Diamond)
				{
					PlayerData.instance.myInfo.cash -= DataManager.instance.GetGameItem(221).Price_Diamond;
					SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

					BoostCount = DataManager.instance.GetGameItem(221).Add_Count;
					BtnBoostDisable.gameObject.SetActiveRecursively(true);
					BoosterTimmer.instance.FireB.gameObject.SetActiveRecursively(true);
					BtnBoostDisable_Dia.gameObject.SetActiveRecursively(false);

					SceneManager.instance.SetTypeMissionInc(8, 1);
				}
				else
				{
					DiaPackage.gameObject.SetActiveRecursively(true);
					DiaPackage.Init();
					
					bNfVal = 1;
				}
			}
			else
			{
				BtnBoostDisable.gameObject.SetActiveRecursively(true);
				BoosterTimmer.instance.FireB.gameObject.SetActiveRecursively(true);
				BoostCount = (int)SceneManager.instance.playerC.boosterCount;
				disableBtn = true;
			}
		}

		if(disableBtn)
		{
			return;
		}

		// A boost is used only while the car is running or boosting. While it is already boosting,
		// the tap is refused unless itemUse_BoosterDirect equals 88.
		if (SceneManager.instance.playerC.state == CarState.run || SceneManager.instance.playerC.state == CarState.booster)
		{
			if(SceneManager.instance.playerC.itemUse_BoosterDirect != 88.0f && SceneManager.instance.playerC.state == CarState.booster)
			{
				return;
			}

			// A count above 13 is treated as invalid, and nothing is used.
			if (BoostCount > 13)
			{
				LogManager.LogError("Error");
				return;
			}

			if(BoostCount > 0)
			{
				BoostCount--;
				// Pang(0) counts a combo and, because its type is 0, starts the boost through
				// playerC.UseBoost.
				this.Pang(0);         
				// When the last charge is used outside tt_InGame[0] mode, TTGame state3 adds four
				// more charges and the boost-on sprite stays visible.
				if (BoostCount == 0)
				{
					if(!PlayerData.instance.myInfo.tt_InGame[0])
					{
						if(TTGame.instance.state == TTGame.State.state3)
						{
							BoostCount+=4;
						}
						BoostOn.gameObject.SetActiveRecursively(true);
					}
					else
					{
						BoostOn.gameObject.SetActiveRecursively(false);
					}

					if(PlayerData.instance.myInfo.tt_InGame[0])
					{
						BtnBoostDisable_Dia.SetActiveRecursively(true);
					}
					else
					{
						BtnBoostDisable_Dia.SetActiveRecursively(false);
					}
				}
			}
		}

		// A full charge gauge is emptied on any tap that reaches this point, including taps made
		// while the car is neither running nor boosting.
		if(currentBoostGuage == maxBoostGuage)
		{
			currentBoostGuage = 0;		
			SetBoostChargeGauge(currentBoostGuage, maxBoostGuage);
		}

	}

	public void InitBoostChargeGauge()
	{
		BoostChargeGauge.PlayAnim(0);
		BoostChargeGauge.SetCurFrame(0);
		BoostChargeGauge.PauseAnim();
	}

	/// <summary>
	/// Shows the gauge as a paused frame whose index equals nCurCnt, so the sprite needs one frame
	/// for each fill step from 0 to the max.
	/// </summary>
	public void SetBoostChargeGauge(int nCurCnt, int nMaxCnt)
	{
		BoostChargeGauge.PlayAnim(0);
		BoostChargeGauge.SetCurFrame(nCurCnt);
		BoostChargeGauge.PauseAnim();
	}

	/// <summary>
	/// Charges are stored only in the widget's Number, and BoostCount works the same way.
	/// </summary>
	public int FeverCount
	{
		get { return FeverCnt.Number; }
		set
		{
			FeverCnt.Number = value;
		}
	}

	public int BoostCount
	{
		get { return BoostCnt.Number; }
		set
		{
			BoostCnt.Number = value;
		}
	}

	public int Score
	{
		get
		{
			// Commas are stripped before parsing, because the label is the only place the score is
			// stored.
			StringBuilder builder = new StringBuilder(ScoreNumber.Text);
			builder.Replace(",", string.Empty, 0, builder.Length);
			return System.Int32.Parse(builder.ToString());
		}

		set
		{
			// Zero is written explicitly because the "#,#" format renders 0 as an empty string,
			// which the getter could not parse.
			if(value == 0)
			{
				ScoreNumber.Text = "0";
			}
			else
			{
				ScoreNumber.Text = value.ToString("#,#");
			}    	
		}
	}

	/// <summary>
	/// Write-only. The value is milliseconds shown as minutes'seconds.hundredths; for example,
	/// 61234 gives 01'01.23. The text turns red at 10000 or less.
	/// </summary>
	public int Time
	{
		set
		{
			TimeNumber.Text = (value / 60000).ToString("00") + "'";
			TimeNumber.Text += (value % 60000 / 1000).ToString("00") + ".";
			TimeNumber.Text += (value % 60000 % 1000 / 10).ToString("00");
			if (value <= 10000)
			{
				if (TimeNumber.Color != Color.red)
				{
					TimeNumber.Color = Color.red;
				}
			}else if (TimeNumber.Color != Color.white)
			{
				TimeNumber.Color = Color.white;
			}
		}
	}

	public int Gold
	{
		// Parses the label, so Gold += n round-trips through the displayed text.
		get { return System.Int32.Parse(GoldNumber.Text); }
		set
		{
			GoldNumber.Text = value.ToString();
		}
	}

	public int Speed
	{
		get
		{
			return SpeedNumber.Number;
		}
		set
		{
			SpeedNumber.Number = value;
		}
	}

	public void BonusMission_ActStart()
	{
		if (!bonusMissionEnable)
		{
			bonusMissionEnable = true;
			BonusMission.ActStart();
		}    
	}

	public void CountStart()
	{
		StartCount.CountStart();
	}

	public void SetFeverGauge(float fCurFeverValue, float fMaxFeverValue)
	{
		FeverGauge.SetFeverGauge(fCurFeverValue, fMaxFeverValue);
	}
	/// <summary>
	/// Forwards a gauge drop to FeverGauge. The parameterless Damaged further down handles hearts
	/// instead.
	/// </summary>
	public void Damaged(float fCurFeverValue, float fMaxFeverValue)
	{
		FeverGauge.Damaged(fCurFeverValue, fMaxFeverValue);
	}

	public void FeverStart(float fTime)
	{
		// Each fever start decrements verifyFever, advances the first and second fever flags, and
		// empties the gauge.
		SceneManager.instance.verifyFever--;
		if (!feverExperience)
		{				
			feverExperience = true;
		}
		else if (!feverExperience2)
		{
			feverExperience2 = true;
		}

		FeverGauge.FeverStart(fTime);
		currentFeverGauge = 0;

		SceneManager.instance.FeverTime();
	}

	/// <summary>
	/// Clears charges and the destroy count, then grants three boosts in TTGame state3 or one fever
	/// in state4.
	/// </summary>
	public void InitTTMode()
	{
		currentBoostGuage = 0;
		BoostCount = 0; 
		FeverCount = 0;

		SceneManager.instance.playerC.destroyCount = 0;

		SetBoostChargeGauge(currentBoostGuage, maxBoostGuage);

		TTGame.instance.ObjectOff();

		if(TTGame.instance.state == TTGame.State.state3)
		{
			BoostCount = 3;
			BtnBoostDisable.gameObject.SetActiveRecursively(true);
			BoosterTimmer.instance.FireB.gameObject.SetActiveRecursively(true);
		}
		else if(TTGame.instance.state == TTGame.State.state4)
		{
			FeverCount = 1;
			BtnFeverDisable.gameObject.SetActiveRecursively(true);
			BoosterTimmer.instance.FireF.gameObject.SetActiveRecursively(true);
		}
	}

	public void GetBoosterItem()
	{
		if(!SceneManager.instance.gameStart)
		{
			return;
		}
		// With a max of 5, the fifth pickup grants a charge capped at playerC.boosterCount. A
		// sixth pickup makes the gauge 6, which wraps to 0 if charges are below the cap or stays
		// at 5 if they are at it.
		currentBoostGuage++;

		if(currentBoostGuage == maxBoostGuage)
		{
			BoostCount++;
			if(BoostCount > SceneManager.instance.playerC.boosterCount)
			{
				BoostCount = (int)SceneManager.instance.playerC.boosterCount; 
			}

			if(BoostCount > 0)
			{
				BtnBoostDisable.gameObject.SetActiveRecursively(true);
				BoosterTimmer.instance.FireB.gameObject.SetActiveRecursively(true);
			}
		}
		else if(currentBoostGuage > maxBoostGuage)
		{
			if(BoostCount < SceneManager.instance.playerC.boosterCount)
			{
				currentBoostGuage = 0;
			}
			else
			{
				currentBoostGuage = maxBoostGuage;
			}
		}

		SetBoostChargeGauge(currentBoostGuage, maxBoostGuage);
	}


	public void GetRandomItem()
	{
		int idx = -1;
		// The float range includes both ends. The thresholds give about 30% shield, 20% coins, 10%
		// magnet, 20% coin bonus and 20% speed-up; for example, a roll of 55 picks the magnet.
		float rnd = UnityEngine.Random.Range(0.0f, 100.0f);
		if(rnd <= 30.0f)
		{
			idx = 0;
		}
		else if(rnd <= 50.0f)
		{
			idx = 1;
		}         
		else if(rnd <= 60.0f)
		{
			idx = 2;
		}         
		else if(rnd <= 80.0f)
		{
			idx = 3;
		}
		else
		{
			idx = 4;
		}

		RandomItem.ActStart(idx);

		switch(idx)
		{
		case 0:
			EventManager.instance.ShildEvent();
			break;
		case 1:
			GetCoinItem(50);
			break;
		case 2:
			EventManager.instance.MagnetEvent();
			break;
		case 3:
			EventManager.instance.coinBonusEnable = true;
			break;
		case 4:
			EventManager.instance.SpeedUpEvnet();
			break;

		}

		SceneManager.instance.playerC.randomItemGetCount++;
		if (SceneManager.instance.BonusMissionCheck())
		{
			SceneManager.instance.inGameUI.BonusMission_ActStart();
		}
	}

	public  void GetCoinItem(float val)
	{
		if (SceneManager.instance.playerC != null)
		{
			// val is scaled by goldAdd and truncated: 50 with a goldAdd of 1.5 adds 75. The
			// mission counter receives the untruncated product.
			Gold += (int)(val * SceneManager.instance.playerC.ability.goldAdd);
		}

		SceneManager.instance.SetTypeMissionInc(3, val * SceneManager.instance.playerC.ability.goldAdd);
	}

	public void PangComboDelete()
	{
		// A broken combo removes 10 fever points, clamped at 0, and redraws the gauge against 15,
		// 40 or 80 depending on fever progress.
		currentFeverGauge -= 10;
		if (currentFeverGauge < 0)
		{
			currentFeverGauge = 0;
		}

		if (!feverExperience)
		{
			Damaged(currentFeverGauge, 15);
		}
		else if (!feverExperience2)
		{
			Damaged(currentFeverGauge, 40);
		}
		else
		{
			Damaged(currentFeverGauge, 80);
		}
		Combo.SetCombo(0);
		SceneManager.instance.playerC.boosterBaseC.SetBBKind(-1);
		SceneManager.instance.playerC.currentCombo = 0;
	}

	public void Pang(int type)
	{
		// The combo is incremented before it is read, so the first Pang after a reset counts as
		// combo 1.
		SceneManager.instance.playerC.currentCombo++;

		int ncombo = (int)SceneManager.instance.playerC.currentCombo;

		if (SceneManager.instance.playerC.maxCombo < ncombo)
		{
			SceneManager.instance.playerC.maxCombo = ncombo;        
		}
		if (SceneManager.instance.BonusMissionCheck())
		{
			SceneManager.instance.inGameUI.BonusMission_ActStart();
		}
		SceneManager.instance.comboCheck = true;
		Combo.SetCombo(ncombo);   
		// Beyond 144, every 30th combo reuses the 55 to 115 callouts in turn. For example, 145
		// gives (30/30)-1=0, which maps to 55; 175 maps to 70, 265 to 115, and 295 back to 55.
		if ((ncombo - 115) >= 30)
		{
			if ((ncombo - 115) % 30 == 0)
			{
				ncombo = (ncombo - 115) / 30 - 1;
				switch (ncombo % 5)
				{
				case 0:
					ncombo = 55;
					break;

				case 1:
					ncombo = 70;
					break;

				case 2:
					ncombo = 85;
					break;

				case 3:
					ncombo = 100;
					break;

				case 4:
					ncombo = 115;
					break;

				default:
					break;
				}
			}
		}

		switch(ncombo)
		{
		case 5:
			SoundManager.instance.PlaySFX("snd_barabara");
			PangEff.ActStart(1);
			break;

		case 10:
			SoundManager.instance.PlaySFX("snd_nice");
			PangEff.ActStart(2);
			break;

		case 25:
			SoundManager.instance.PlaySFX("snd_burning");
			PangEff.ActStart(3);
			break;

		case 40:
			SoundManager.instance.PlaySFX("snd_scandal");
			PangEff.ActStart(4);
			break;

		case 55:
			SoundManager.instance.PlaySFX("snd_amazing");
			PangEff.ActStart(5);
			break;

		case 70:
			SoundManager.instance.PlaySFX("snd_powerful");
			PangEff.ActStart(6);
			break;

		case 85:
			SoundManager.instance.PlaySFX("snd_incredible");
			PangEff.ActStart(7);
			break;

		case 100:
			SoundManager.instance.PlaySFX("snd_unbelievable");
			PangEff.ActStart(8);
			break;

		case 115:
			SoundManager.instance.PlaySFX("snd_monster");
			PangEff.ActStart(9);
			break;

		default:
			// Hits that reach no milestone play pang for type 0, the kwang effect for type 1, and
			// the score-plus effect for any other type.
			if(type == 0)
			{
				SoundManager.instance.PlaySFX("pang");
				PangEff.ActStart(0);
			}
			else if(type == 1)
			{
				SoundManager.instance.PlaySFX("kwang");
				Kwang.ActStart();
			}
			else
			{
				SoundManager.instance.PlaySFX("kwang");
				ScorePlusEff.ActStart();
			}
			break;
		}

		// Outside fever in non-tt_InGame[0] mode, the gauge resets to 0 unless TTGame is in
		// state5. Otherwise it grows by one.
		if(SceneManager.instance.playerC.state != CarState.fever)
		{
			if(!PlayerData.instance.myInfo.tt_InGame[0])
			{
				if(TTGame.instance.state != TTGame.State.state5)
				{
					currentFeverGauge = 0;
				}
				else
				{
					currentFeverGauge++;
				}
			}
			else
			{
				currentFeverGauge++;
			}
		}

		// Fever starts only when the gauge exactly equals the current target of 20, 50 or 80.
		if(!feverExperience)
		{
			SetFeverGauge(currentFeverGauge, 20);
			if(currentFeverGauge == 20)
			{
				FeverStart(SceneManager.instance.playerC.feverTime);											
			}
		}
		else if(!feverExperience2)
		{
			SetFeverGauge(currentFeverGauge, 50);
			if(currentFeverGauge == 50)
			{
				FeverStart(SceneManager.instance.playerC.feverTime);											
			}
		}
		else
		{
			SetFeverGauge(currentFeverGauge, 80);
			if(currentFeverGauge == 80)
			{
				FeverStart(SceneManager.instance.playerC.feverTime);											
			}
		}

		if (type == 0)
		{
			SceneManager.instance.playerC.boosterC.durationTime = Booster.instance.durationTime;
			SceneManager.instance.playerC.UseBoost(0);
		}

		if(SceneManager.instance.fever)
		{
			// Each hit extends lapTime, by 0.5 during fever and by 1 otherwise.
			SceneManager.instance.lapTime += 0.5f;
		}
		else
		{
			SceneManager.instance.lapTime += 1;
		}

	}

	public void SetHeart(int nCount)
	{
		// Shows the first nCount hearts and hides the rest. Damaged then closes them from the top
		// down; for example, after SetHeart(3), Damaged closes index 2.
		for(int i = 0; i < HeartEff.Length; i++)
		{	
			if(i < nCount)
			{
				HeartEff[i].gameObject.SetActiveRecursively(true);
				HeartEff[i].Set();
			}
			else
			{
				HeartEff[i].gameObject.SetActiveRecursively(false);
			}
		}
		nHeart = nCount;
	}

	public void Damaged()
	{
		if(nHeart > 0)
		{
			nHeart--;
			HeartEff[nHeart].Close ();
		}
	}

	public void Oil()
	{
		OilEff.ShowEffect();
	}

}
