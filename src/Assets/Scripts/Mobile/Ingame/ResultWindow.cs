/*
 * Runs the post-race result panel as a state machine stepped by Update. ActStart records mission
 * progress, counts the titles the best score qualifies for and starts Act_Move. Update then slides
 * the panel in, fills the experience bar in fixed steps, parks in Act_None while the LevelUp or
 * mission popups are open, and finally grants new titles or offers a car purchase before enabling
 * the two buttons. CalcLevelUp, set as the LevelUp popup's OK handler, and the public
 * PopupWaitContinue move it on from Act_None. Reset, also used by OnClickRestart, slides the panel
 * out. Progress lives in PlayerData.instance.myInfo and is saved through SaveDataManager at
 * several steps.
 */
using System;
using System.Timers;
using UnityEngine;
using System.Globalization;

public class ResultWindow : MonoBehaviour
{
	//
	// private member variables
	//
	enum Act
	{
		/// <summary>
		/// Update runs the phases Act_Move, Act_LevelUp, Act_PopupWait and Act_BtnAppear in that
		/// order, and Act_Reset is the slide-out. Act_None idles the machine, either before
		/// ActStart or while a popup is waiting for input.
		/// </summary>
		Act_None = 0,
		Act_Move,
		Act_LevelUp,
		Act_PopupWait,
		Act_BtnAppear,
		Act_Reset
	}
	Act		state;
	/// <summary>
	/// These hold the experience still to be added and a fixed per-frame step, which is one tenth
	/// of the race's whole gain.
	/// </summary>
	float	fExpValue;
	float	fExpValueDivision;
	/// <summary>
	/// Number of titles the best score qualifies for, set by ActStart; 31 means every title up to
	/// index 30.
	/// </summary>
	int		nRewardTitleCount;
	/// <summary>
	/// Drives the slide-out; it is squared to give the Lerp factor, and Reset sets it back to 0.
	/// </summary>
	float	fResetTime	= 1.0f;

	public GameObject BackgroundUnder;
	public GameObject ObjResult;


	// 리절트 윈도우내에서 보여지는 결과화면(공통)
	public enum eResultText
	{
		eResultText_Distance = 0,
		eResultText_MaxCombo,
		eResultText_LevelBonus,
		eResultText_MissionScore,
		eResultText_DestroyScore,
		eResultText_Car1,
		eResultText_Car2,
		eResultText_Car3,
		eResultText_HighScore,
		eResultText_FinalScore,
		eResultText_Gold,
		eResultText_PlayTime,
		eResultText_Level,
	}



	//
	// public member variables
	//
	public SpriteText[]		text;
	public SpriteText		textLevel;
	public UIProgressBar	ExpBar;

	public UIButton			BtnReady;
	public UIButton			BtnRestart;

	public TitleListItem	Title;
	public GameObject		MaxTitle;

	public PackedSprite		bestScore;

	public BuyCarPopup		BuyCarPopup;
	public PackageBuy		PackageBuyPopup;


	//
	// private member functions
	//
	private void Start()
	{
		// Both buttons route clicks to this component by method name and stay disabled until
		// Act_BtnAppear enables them.
		BtnReady.scriptWithMethodToInvoke	= this;
		BtnReady.methodToInvoke				= "OnClickReady";
		BtnReady.SetInputDelegate( BtnInputDelegate );
		BtnReady.controlIsEnabled			= false;

		BtnRestart.scriptWithMethodToInvoke	= this;
		BtnRestart.methodToInvoke			= "OnClickRestart";
		BtnRestart.SetInputDelegate( BtnInputDelegate );
		BtnRestart.controlIsEnabled			= false;

		bestScore.gameObject.SetActiveRecursively( false );

		state								= Act.Act_None;
	}

	private void Update()
	{
		if( state == Act.Act_None )		return;

		switch( state )
		{
			case Act.Act_Move:
				// Eases toward the rest position, covering 15*deltaTime of the remaining gap each
				// frame, which is about a quarter at 60 fps.
				ObjResult.transform.localPosition	= Vector3.Lerp( ObjResult.transform.localPosition, new Vector3( 0f, 35.0f, 0f ), Time.deltaTime * 15.0f );
				// Levels below DT_LvExp.Count have a next requirement to fill toward; at the top
				// level the bar is shown full and the fill is skipped.
				if( PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count )
				{
					// The x < 0.1 test suits a panel coming from positive x, such as the x=1000
					// where Act_Reset leaves it. Once the test passes, the panel is snapped
					// exactly into place.
					if( ObjResult.transform.localPosition.x < 0.1f )
					{
						ObjResult.transform.localPosition	= new Vector3( 0f, 35.0f, 0f );

						state								= Act.Act_LevelUp;
						// The race's gain is the play time, or 0 when tt_InGame[0] is unset. It is
						// doubled when itemUse_Exp2x equals 99.
						if( !PlayerData.instance.myInfo.tt_InGame[0] )	SceneManager.instance.playTime		= 0f;
						fExpValue							= SceneManager.instance.playTime;
						if( SceneManager.instance.playerC.itemUse_Exp2x == 99f )	fExpValue	*= 2f;		// the exp x2 item bought for this race
						fExpValueDivision					= fExpValue / 10.0f;
						Data_LvExp exp						= DataManager.instance.GetLvExp( (int) PlayerData.instance.myInfo.level + 1 );
						// The bar starts at the current fraction of the next level's requirement.
						ExpBar.Value						= PlayerData.instance.myInfo.exp / exp.Exp;
					}
				}
				else
				{
					SetText( eResultText.eResultText_Level, (int) PlayerData.instance.myInfo.level );
					ExpBar.Value						= 1.0f;
					if( ObjResult.transform.localPosition.x < 0.1f )	state	= Act.Act_PopupWait;		// top level: no exp to fill
				}
				break;

			case Act.Act_LevelUp:
				// Each frame moves one step from the remaining gain into exp.
				Data_LvExp clevel		= DataManager.instance.GetLvExp( (int) PlayerData.instance.myInfo.level + 1 );
				PlayerData.instance.myInfo.exp		+= fExpValueDivision;
				fExpValue							-= fExpValueDivision;

				// On reaching the requirement, the machine parks in Act_None until the popup's OK
				// calls CalcLevelUp. The surplus above the requirement goes back into the
				// remaining gain, so it carries into the next level after exp is reset to 0.
				if( PlayerData.instance.myInfo.exp >= clevel.Exp )
				{
					ExpBar.Value						= 1.0f;
					PopupWindow.Instance.LevelUp.Show();
					fExpValue							+= PlayerData.instance.myInfo.exp - clevel.Exp;
					PopupWindow.Instance.LevelUp.onClickOK = CalcLevelUp;
					state								= Act.Act_None;
				}
				else
				{
					ExpBar.Value						= PlayerData.instance.myInfo.exp / clevel.Exp;
					// The last step can overshoot, so the non-positive remainder is added back.
					// Example: with a remainder of 1 and a step of 2.5, exp gains 2.5 and the
					// remainder becomes -1.5, so the net gain is 1.
					if( fExpValue <= 0f )
					{
						PlayerData.instance.myInfo.exp		+= fExpValue;
						ExpBar.Value						= PlayerData.instance.myInfo.exp / clevel.Exp;
						state								= Act.Act_PopupWait;
					}
				}
				break;

			case Act.Act_PopupWait:

				// 팝업미션이 있으면 팝업띄우고 다 순회하면
				if( SceneManager.instance.MainMissionCheck() )
				{
					state	= Act.Act_None;
					SceneManager.instance.popupMissionComplete.transform.localPosition	= new Vector3( 0f, 0f, -100f );

					SaveDataManager.SavePlayerInfo( PlayerData.instance.myInfo );

				}
				else
				{
					state	= Act.Act_BtnAppear;
				}
				break;

			case Act.Act_BtnAppear:
				// New titles are those between the stored title index and nRewardTitleCount.
				// Example: myTitle 3 and nRewardTitleCount 5 mark entries 3 and 4 of
				// successfulTiltle and show both in the title popup.
				int newTitleCount		= nRewardTitleCount - (int)PlayerData.instance.myInfo.myTitle;

				// 새 칭호
				if( newTitleCount > 0 )
				{
					PlayerData.instance.myInfo.continuousUpdateFailCount	= 0;

					int[] nTitle	= new int[newTitleCount];
					for( int i = 0; i < nTitle.Length; i++ )
					{
						nTitle[i]													= (int)PlayerData.instance.myInfo.myTitle + i;
						PlayerData.instance.myInfo.successfulTiltle[(int)PlayerData.instance.myInfo.myTitle + i]	= 1;
						SaveDataManager.SavePlayerInfo( PlayerData.instance.myInfo );
					}
					BaiduManager.instance.OnStatistics( "title_gain", string.Empty, newTitleCount );
					PopupWindow.Instance.MessagePopup_Title.Show( nTitle );
				}
				else if( newTitleCount <= 0 )
				{
					// When there is no new title, the fail counter grows. If
					// CheckCurrentCarPerformance is true, the stored index picks the offer: 1
					// opens car popup index 2, 2 opens index 1, and 3 opens the package popup. The
					// index is then cleared to 0.
					PlayerData.instance.myInfo.continuousUpdateFailCount++;

					if( PlayerData.instance.CheckCurrentCarPerformance() == true )
					{
						if( PlayerData.instance.isCheckCarPerformanceIndex == 1 )			OpenBuyCarPopup( 2 );
						else if( PlayerData.instance.isCheckCarPerformanceIndex == 2 )		OpenBuyCarPopup( 1 );
						else if( PlayerData.instance.isCheckCarPerformanceIndex == 3 )		OpenBuyCarPopup( -1 );

						PlayerData.instance.isCheckCarPerformanceIndex	= 0;
					}
				}

				// Buttons are enabled only here, once titles and offers are handled.
				BtnReady.controlIsEnabled		= true;
				BtnRestart.controlIsEnabled		= true;
				state							= Act.Act_None;
				break;

			case Act.Act_Reset:
				// The factor grows by 4 per second and is squared, so the slide accelerates and
				// reaches x=1000 after 0.25 s, where Vector3.Lerp clamps it. The state stays
				// Act_Reset, so the panel is re-pinned there each frame until ActStart.
				fResetTime								+= Time.deltaTime * 4.0f;
				ObjResult.transform.localPosition		= Vector3.Lerp( new Vector3( 0f, 35.0f, 0f ), new Vector3( 1000.0f, 35.0f, 0f ), fResetTime * fResetTime );

				if( ObjResult.transform.localPosition.x > 999.9f )
				{
					ObjResult.transform.localPosition	= new Vector3( 1000.0f, 35.0f, 0f );
					bestScore.gameObject.SetActiveRecursively( false );
				}
				break;
		}
	}


	//
	// public member functions
	//
	// 리절트 텍스트 세팅
	public void SetText( eResultText type, int nValue )
	{
		// Writes into the text entry at the enum's index, so the text array must follow
		// eResultText order. Score-like values get thousands separators and car counts get an X
		// prefix.
		switch( type )
		{
			case eResultText.eResultText_Distance:
			case eResultText.eResultText_MaxCombo:
			case eResultText.eResultText_LevelBonus:
			case eResultText.eResultText_MissionScore:
			case eResultText.eResultText_DestroyScore:
			case eResultText.eResultText_HighScore:
			case eResultText.eResultText_FinalScore:
			case eResultText.eResultText_Gold:
				text[(int) type].Text	= GetCommaNumber( nValue.ToString() );
				break;
			case eResultText.eResultText_Car1:
				text[(int) type].Text	= "X " + nValue.ToString();
				break;
			case eResultText.eResultText_Car2:
				text[(int) type].Text	= "X " + nValue.ToString();
				break;
			case eResultText.eResultText_Car3:
				text[(int) type].Text	= "X " + nValue.ToString();
				break;
			case eResultText.eResultText_PlayTime:
				// Play time is in milliseconds and shown as minutes:seconds:hundredths, so 125340
				// gives 02:05:34.
				text[(int) type].Text	= (nValue / 60000).ToString( "00" ) + ":";
				text[(int) type].Text	+= ( nValue % 60000 / 1000 ).ToString( "00" ) + ":";
				text[(int) type].Text	+= ( nValue % 60000 % 1000 / 10 ).ToString( "00" );
				break;
			case eResultText.eResultText_Level:
				text[(int) type].Text	= "LV." + nValue.ToString();
				break;
		}
	}

	// 뉴 베스트 스코어
	public void SetNewBestScore( bool state )
	{
		bestScore.gameObject.SetActiveRecursively( state );
	}

	// EXP 셋팅
	public void SetEXP( float fCurEXP, float fMaxEXP )
	{
		ExpBar.Value	= fCurEXP / fMaxEXP;
	}

	public void ActStart()
	{
		// Feeds mission counters of types 1, 2 and 4: play time, a fixed 1, and the destroy counts
		// in npcDestroyCount entries 1 to 3.
		SceneManager.instance.SetTypeMissionInc( 1,	SceneManager.instance.playTime );
		SceneManager.instance.SetTypeMissionInc( 2,	1f );
		for( int i = 1; i < 4; i++ )	SceneManager.instance.SetTypeMissionInc( 4,	SceneManager.instance.npcDestroyCount[i] );

		BtnReady.controlIsEnabled				= false;
		BtnRestart.controlIsEnabled				= false;
		// Brings the backdrop back from the x=-2000 that Reset sets.
		BackgroundUnder.transform.localPosition	= new Vector3( 0f, 0f, 1f );

		Data_Mission_Title mt					= null;

		// A best score that reaches title 30's NeedScore shows the max-title badge and counts 31
		// titles.
		if( PlayerData.instance.myInfo.bestScore >= DataManager.instance.GetMission_Title( 30 ).NeedScore )
		{
			mt					= DataManager.instance.GetMission_Title( 30 );
			nRewardTitleCount	= 31;
			Title.gameObject.SetActiveRecursively( false );
			MaxTitle.gameObject.SetActiveRecursively( true );
		}
		else
		{
			// Otherwise the first title whose NeedScore exceeds the best score is the next goal,
			// and its index is the count of titles reached. Example: NeedScores 0, 1000, 5000 with
			// a best of 3000 stop at index 2. If no title exceeds it, mt stays null and
			// nRewardTitleCount keeps its earlier value.
			for( int i = 0; i < DataManager.instance.DT_Mission_Title.Count; i++ )
			{
				Data_Mission_Title temp = DataManager.instance.GetMission_Title( i );

				if( temp.NeedScore > PlayerData.instance.myInfo.bestScore )
				{
					mt					= temp;
					nRewardTitleCount	= i;

					break;
				}
			}
		}
		if( mt != null && nRewardTitleCount != 31 )
		{
			Title.SetTitle( mt );
			MaxTitle.gameObject.SetActiveRecursively( false );
		}

		state					= Act.Act_Move;
	}

	public void Reset()
	{
		// Disables input, moves the backdrop to x=-2000 and starts the slide-out from the rest
		// position.
		BtnReady.controlIsEnabled		= false;
		BtnRestart.controlIsEnabled		= false;

		BackgroundUnder.transform.localPosition	= new Vector3( -2000.0f, 0f, 1f );
		fResetTime								= 0f;
		state									= Act.Act_Reset;
	}

	public void PopupWaitContinue()
	{
		state	= Act.Act_BtnAppear;
	}

	void OnClickReady()
	{
		// Progress is saved and the LevelUp OK handler detached before loading the main menu, so a
		// later OK press does not call CalcLevelUp here.
		SaveDataManager.SavePlayerInfo( PlayerData.instance.myInfo );
		SceneManager.instance.gameEnd						= true;

		PopupWindow.Instance.LevelUp.onClickOK				= null;

		Application.LoadLevel( "MainMenu" );
		SceneManager.instance.Reset( false );
	}

	// 기록 행성으로 다시 발사.
	void OnClickRestart()
	{
		// A retry costs one unit of oil; below 1, only the not-enough-oil message is shown.
		if( PlayerData.instance.myInfo.oil < 1f )
		{
			PopupWindow.Instance.MessagePopup_Small.Show( MessagePopup_s.MessageType.NotEnoughOil, 1 );
			return;
		}

		// At full charge, oilTime is written before spending: seven minutes ahead when it is
		// empty, otherwise the current time. The invariant-culture format keeps the string the
		// same on any device locale.
		if( PlayerData.instance.myInfo.oil == PlayerData.instance.myInfo.MAX_CHARGE_OIL )
		{
			if( PlayerData.instance.myInfo.oilTime == null || PlayerData.instance.myInfo.oilTime == string.Empty )		PlayerData.instance.myInfo.oilTime	= DateTime.Now.AddMinutes( 7 ).ToString( "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture );
			else																										PlayerData.instance.myInfo.oilTime	= DateTime.Now.ToString( "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture );
		}

		PlayerData.instance.myInfo.oil--;
		SaveDataManager.SavePlayerInfo( PlayerData.instance.myInfo );

		Reset();

		SceneManager.instance.RetryGame();
	}

	void OpenBuyCarPopup( int index )
	{
		SoundManager.instance.PlaySFX( "CLICK0" );
		// -1 selects the package popup; any other value is passed to the car popup.
		if( index == -1 )
		{
			PackageBuyPopup.ShowPopup();
		}
		else
		{
			BuyCarPopup.SetPopupIndex( index );
		}
	}

	void CalcLevelUp()
	{
		// Applies the level and clears exp, while the surplus still in fExpValue remains to fill.
		// Filling resumes only if another level row exists.
		PlayerData.instance.myInfo.level++;
		PlayerData.instance.myInfo.exp	= 0f;
		SetText( eResultText.eResultText_Level, (int) PlayerData.instance.myInfo.level );
		state							= PlayerData.instance.myInfo.level < DataManager.instance.DT_LvExp.Count ? Act.Act_LevelUp : Act.Act_PopupWait;	// the top level has no next row
	}

	void BtnInputDelegate( ref POINTER_INFO ptr )
	{
		// Shrinks a button to 80% on PRESS, NO_CHANGE and DRAG events and restores it on any other
		// event.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )		ptr.targetObj.transform.localScale	= new Vector3( 0.8f, 0.8f, 1f );
		else																																			ptr.targetObj.transform.localScale	= new Vector3( 1f, 1f, 1f );
	}


	/// <summary>
	/// Inserts a comma every three digits, counting from the right, in the part before the first
	/// '.', and drops everything from that '.' on. _checkIndex starts at 3 minus the length mod 3.
	/// Example: "1234567" has length 7 and start 2, and becomes "1,234,567".
	/// </summary>
	public string GetCommaNumber( string data )
	{
		string[] _result		= data.Split( new char[] { '.' } );

		int _check				= 3;
		string _retStr			= ",";

		int _allLenth			= _result[0].Length;
		int _index				= _allLenth % _check;
		int _checkIndex			= _check - _index;


		string _intString		= string.Empty;
		for( int i = 0; i < _allLenth; i++ )
		{
			_intString	+= data[i];

			if( i < _allLenth - 1 )
			{
				_checkIndex++;
				if( _checkIndex % _check == 0 )
				{
					_intString	+= _retStr;
					_checkIndex	= 0;
				}
			}
		}

		return _intString;
	}
}
