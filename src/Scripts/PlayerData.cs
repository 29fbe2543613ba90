/*
 * Holds the player's profile: MyCar, MissionInfo and MyInfo are plain data that SaveDataManager
 * writes as JSON. PlayerData is a scene-persistent singleton that owns one MyInfo. Once a second
 * it refills oil from a stored timestamp. It also seeds the starting car and mission lists, copies
 * tutorial flags into the tutorial objects, and derives the title from the best score. It runs car
 * unlock and upgrade checks, and saves the profile after oil changes and title checks. Timestamps
 * are strings in "MM/dd/yyyy HH:mm:ss" invariant format.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class MyCar 
{
	public int carID;				//Original Car ID
	public string name = string.Empty;
	public int license;
	public int engineID;
	
	public int boosterCntID;
	public int boosterTimeID;
	
	public LockState lockState;
	
	/// <summary>
	/// Copies only identity, class and part IDs; lockState is left unchanged.
	/// </summary>
	public void Set(Data_Car carData)
	{
		carID = carData.ID;
		name = carData.Name;
		license = carData.Class;
		engineID = carData.Engine;
		
		boosterCntID = carData.BoosterCnt;
		boosterTimeID = carData.BoosterTime;
		
	}
}

public class MissionInfo 
{
	public int ID;
	public int type;
	public string desc  = string.Empty;
	public int accure;
	public bool recive;
}

public class MyInfo
{
	/// <summary>
	/// Time of the last daily check, kept in the same string format as oilTime.
	/// </summary>
	public string beforeDay = "01/01/2000 01:01:01";
	public bool[] dailyCheck = new bool[8];

	public int cAttend ;
	public bool isBossKill;
	public float level = 1f;
	public int tipValue;

	public float myTitle;
	public float exp;
	
	public double money;

	public float cash;
	public float oil = 7f;
	/// <summary>
	/// Timestamp the recharge countdown runs from; while empty, OilRechargeSystem does nothing.
	/// </summary>
	public string oilTime = string.Empty;
	
	public float playTime;
	public float playCount;
	
	public float goldCount;
	public float destroyCount;
	public float upgradeCount;

	public float itemBuyCount;
	public float boosterChargeCount;
	public float feverChargeCount;

	public float MAX_CHARGE_OIL = 7f;

	public bool bBoughtDia;

	public float expIncCnt;

	public float boosterNoDelayCnt;
	public float boosterTimeIncCnt;
	public float destroyScoreIncCnt;
	public float timeIncCnt;

	/// <summary>
	/// Eighteen lobby tutorial flags; TutorialCheck copies them one to one into
	/// TTRobby.instance.caseComplete.
	/// </summary>
	public bool[] tt_Robby = 
	{
		false, false,false,true,true,true,true,true,false,true,false,true,
		true, false,false, false, false, false
	};

	public bool[] tt_InGame = new bool [13];

	/// <summary>
	/// Keys are car IDs as strings, such as "10101"; currentCar looks up curCarIndex in this form.
	/// </summary>
	public Dictionary<string, MyCar> myCarList = new Dictionary<string, MyCar>();
	public List<int> missionType = new List<int>();
	public List<int> myMissionLevel = new List<int>();

	public float mapBuy = 1f;

	public List<MissionInfo> currentMission = new List<MissionInfo>();
	public List<int> successfulMission = new List<int>();

	public List<int> successfulTiltle = new List<int>();

	public float bestScore;

	public bool isBuyCar = false;
	public bool isCarUpgrade = false;

	//settings
	public float bgmVolume = 1f;
	public float sfxVolume = 1f;

	public bool missionEnd = false;
	public int lastPlayIndex;

	public int curCarIndex = 10101;

	//fail count
	public int continuousUpdateFailCount = 3;

	/// <summary>
	/// Fills successfulTiltle with 31 entries of -1; CheckMyInfo does the same only when the list
	/// is empty, so loaded profiles get the entries too.
	/// </summary>
	public void CreateMyInfo()
	{
		for(int i = 0; i < 31; i++ )
		{
			successfulTiltle.Add(-1);
		}
	}

	public void CheckMyInfo()
	{
		if(successfulTiltle.Count == 0 )
		{
			for(int i = 0; i < 31; i++ )
			{
				successfulTiltle.Add(-1);
			}
		}
	}

	public MyCar currentCar{
		get{
			return myCarList[curCarIndex.ToString()];
		}
	}
}

public class PlayerData :　MonoBehaviour
{
	static PlayerData _instance = null;
	
	public static PlayerData instance
	{
		get
		{
			if( _instance == null)
			{
				_instance = FindObjectOfType(typeof(PlayerData)) as PlayerData;
			
			}
			return _instance;
		}
	}
	
	public MyInfo myInfo = new MyInfo();
	
	public List<GameObject> cars = new List<GameObject>();

	public string remainRechargeTime = string.Empty;

	void Awake()
	{
		// The component survives scene loads, so the profile and the recharge coroutine carry
		// across scenes.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		// WaitForSeconds uses scaled time, so this loop stalls while timeScale is 0.
		while( true )
		{
			OilRechargeSystem();
			yield return new WaitForSeconds(1f);	
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void CreateMyCarData()
	{
		// The first value of the car table becomes the starting car and is stored under key
		// "10101".
		List<Data_Car> list = new List<Data_Car>(DataManager.instance.DT_Car.Values);
		
		if(instance.myInfo.myCarList.Count == 0 )
		{
			MyCar myCar = new MyCar();				
			myCar.Set( list [ 0 ] );
			
			
			instance.myInfo.myCarList.Add("10101", myCar );
		}
		
		myInfo.curCarIndex = 10101;
		
		// Appends mission levels 101, 201 up to 1201 and types 1 to 12 to the existing lists.
		for(int i =1; i < 13; i++ )
		{
			int missionLevel = i * 100 + 1;
			myInfo.myMissionLevel.Add(missionLevel);
			myInfo.missionType.Add(i);
		}
	}


	// Manage oil recharge system.
	public void OilRechargeSystem()
	{
		if(myInfo.oilTime == null || myInfo.oilTime == string.Empty)
			return;
		
		// At full oil the timestamp is left as is.
		if(myInfo.oil >= myInfo.MAX_CHARGE_OIL )
			return;

		DateTime curTime = DateTime.Now;
		DateTime aimTime = DateTime.Parse(myInfo.oilTime, CultureInfo.InvariantCulture);
		// The next unit of oil is due seven minutes after oilTime; ts is negative once that time
		// has passed.
		DateTime nextOilTime = aimTime.AddMinutes(Mathf.Floor(7.0f));
		
		TimeSpan ts = nextOilTime - curTime;
		
		if(ts.TotalSeconds < 0)
		{
			float oldOil = myInfo.oil;
			
			float diff = Mathf.Abs((float)ts.TotalSeconds);
			// Example: oilTime 10:00 and now 10:20 gives ts of -780 s. That is at least 420 s, so
			// the count is 780/420 truncated plus 1, which is 2. Oil goes up by 2, capped, and
			// oilTime moves to 10:14.
			if(ts.TotalSeconds <= -60f * Mathf.Floor(7.0f))
			{
				int rechargeGageCount = (int)(diff / (60.0f * Mathf.Floor(7.0f))) + 1;
				for(int i = 0;i < rechargeGageCount;i ++)
				{
					if(myInfo.oil < myInfo.MAX_CHARGE_OIL )
						myInfo.oil += 1.0f;
				}
				
				myInfo.oilTime = aimTime.AddMinutes(Mathf.Floor(7.0f) * rechargeGageCount).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
			else if(diff > 1.0f)
			{
				DateTime cal1 = DateTime.Now;
				// Adding a negative ts to now gives about the moment the unit fell due, so the
				// next countdown starts from there.
				cal1 = cal1.AddSeconds(ts.TotalSeconds);
				myInfo.oil += 1.0f;
				myInfo.oilTime = cal1.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
			else
			{
				myInfo.oil += 1.0f;
				myInfo.oilTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			}
			
			if(myInfo.oil > myInfo.MAX_CHARGE_OIL)
				myInfo.oil = myInfo.MAX_CHARGE_OIL;

			
			remainRechargeTime = string.Empty;
			
			//update
			if(WindowManager.instance != null )
			{
				WindowManager.instance.WndTop.UpdateOilUI();
			}

			// Writes to disk only when the oil amount changed.
			if(oldOil != myInfo.oil )
			{
				SaveDataManager.SavePlayerInfo(myInfo);
			}
		}
		else if(ts.TotalMinutes >= Mathf.Floor(7.0f))
		{
			myInfo.oilTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
			remainRechargeTime = string.Empty;
		}
		else
		{
			// Shows the countdown as two-digit minutes and seconds, such as "03:05".
			remainRechargeTime = string.Format("{0,2:00}", ts.Minutes) +":"+string.Format("{0,2:00}", ts.Seconds);
		}
	}
	
	/// <summary>
	/// s 0 is the lobby tutorial and s 1 the in-game one. While the first stored flag is false,
	/// every lobby flag is copied and every in-game flag is cleared; once it is true, only case 0
	/// is marked complete.
	/// </summary>
	public void TutorialCheck(int s)
	{
		if(s == 0 && myInfo.tt_Robby[0]== false )
		{
			for(int i = 0; i < myInfo.tt_Robby.Length; i++ )
			{
				TTRobby.instance.caseComplete[i] = myInfo.tt_Robby[i];
			}
		}
		else if(s == 0 && myInfo.tt_Robby[0]== true )
		{
			TTRobby.instance.caseComplete[0] = true;
		}
		
		if(TTGame.instance)
		{
			if(s == 1 && myInfo.tt_InGame[0]== false )
			{
				for(int i = 0; i < myInfo.tt_InGame.Length; i++ )
				{
					TTIngame.instance.caseComplete[i] = false;
				}
			}
			else if( s == 1 && myInfo.tt_InGame[0]== true )
			{
				TTIngame.instance.caseComplete[0] = true;
			}
		}
		
	}
	
	public void CheckCurTitle()
	{
		for(int i = 1; i < DataManager.instance.DT_Mission_Title.Count+1;i ++ )
		{
			// Counts leading titles whose NeedScore is at most bestScore. With needs 0, 1000 and
			// 5000 and a best of 2000, myTitle ends at 2.
			Data_Mission_Title data = DataManager.instance.GetMission_Title(i-1);
			
			if(data.NeedScore > myInfo.bestScore) 
			{
				myInfo.myTitle = (i-1);
				break;
			}
			else
			{
				myInfo.myTitle = (i);
			}
		}
		
		//LocalData Saves
		SaveDataManager.SavePlayerInfo( myInfo );

	}
	
	
	#region Check CurrentCarPerformance
	
	public int isCheckCarPerformanceIndex;
	public bool isNewMyCar;
	
	public bool CheckCurrentCarPerformance()
	{
		//요기는 단순히 현재 내 최고 등급의 차가 무엇인가 판단만 함, 다른 의미는 없음.
		if ( myInfo.continuousUpdateFailCount >= 1 )
		{
			myInfo.continuousUpdateFailCount = 0;
			SaveDataManager.SavePlayerInfo( myInfo );
		
			//xxx: Lock 차량 획득 체크.
			if ( CheckCurrentCar( 0 ) == 1 )
			{
				// Index 1 to 3 records which grade, 0 to 2, matched first.
				isCheckCarPerformanceIndex = 1;
				return true;
			}
			//xxx: Lock 차량 획득 체크.
			else if ( CheckCurrentCar( 1 ) == 1 )
			{
				isCheckCarPerformanceIndex = 2;
				return true;
			}
			//xxx: Lock 차량 획득 체크.
			else if ( CheckCurrentCar( 2 ) == 1 )
			{
				isCheckCarPerformanceIndex = 3;
				return true;
			}
		}
			
		return false;
	}
	
	/// <summary>
	/// Returns 1 when the ownership pattern for the grade matches, else 0. Grade 0 matches when
	/// 10405 is absent and any of 10401 to 10404 is owned. Grade 1 matches when none of 10401 to
	/// 10405 is owned but any of 10301 to 10306 is. Grade 2 matches when none of the eleven listed
	/// IDs is owned. Other grades give 0.
	/// </summary>
	int CheckCurrentCar ( int grade )
	{
		bool isResult = false;
		switch ( grade )
		{
			//xxx: Lock 차량 획득 체크. (열혈랠리 사이언)
			case 0:
				//xxx: 이미 열혈랠리 사이언을 가지고 있으면 획득 체크 중지.
				if ( !myInfo.myCarList.ContainsKey( 10405.ToString() ) )
				{
					for ( int i = 0; i < 4; ++i )
					{
						if ( myInfo.myCarList.ContainsKey( (10401 + i).ToString() ) )
						{
							isResult = true;
							break;
						}
					}
				}
				
				if ( isResult == true )
					return 1;
				else
					return 0;
			
			//xxx: Lock 차량 획득 체크. (열혈랠리 뉴트로)
			case 1:
				bool isHotRally = false;
				//xxx: 하나라도 가지고 있으면 확인 중지.
				for ( int i = 0; i < 5; ++i )
				{
					if ( myInfo.myCarList.ContainsKey( (10401 + i).ToString() ) )
					{
						isHotRally = true;
						break;
					}
				}
				
				if ( isHotRally == false )
				{
					//xxx: 뉴트로 10301, 10302, 10303, 10304, 10305, 10306 
					for ( int i = 0; i < 6; ++i )
					{
						if ( myInfo.myCarList.ContainsKey( (10301 + i).ToString() ) )
						{
							isResult = true;
							break;
						}
					}
				}
				
				if ( isResult == true )
					return 1;
				else
					return 0;
			
			//xxx: Lock 차량 획득 체크. (뉴큐레이터)
			case 2:
				if ( myInfo.myCarList.ContainsKey( 10306.ToString() ) == true )
					return 0;
				
				bool isProfessionalCar = false;
				
				int[] ProfessionalCarList = new int[ 11 ] { 10301, 10302, 10303, 10304, 10305, 10306, 10401, 10402, 10403, 10404, 10405 };
				for ( int i = 0; i < 11; ++i )
				{
					if ( myInfo.myCarList.ContainsKey( ProfessionalCarList[i].ToString() ) == true )
					{
						isProfessionalCar = true;
						break;
					}
				}
				
				if ( isProfessionalCar == false )
				{
					isResult = true;
				}
				
				if ( isResult == true )
					return 1;
				else
					return 0;
		}
		
		return 0;
	}
	
	#endregion
	
	
	#region Check CurrentCarUpgrade
	
	//최초 보유하였던 차량인 B001 - 초보빨강만은 계속 튜닝 가능하게 제외시켜둠.
	public bool CheckCurrentCarUpgarde()
	{
		//xxx: 현재 선택된 차량이 없을 경우 그냥 스킵.
		MyCar curSelectCar = myInfo.currentCar;
		
		if ( curSelectCar == null )
			return false;
		
		bool isResult = false;
		
		//xxx: 초보빨강은 체크 하지 않도록 하려면 여기서 체크 해야함.
		
		if ( curSelectCar.carID != 10101 )
		{
			// True only for a car other than 10101 whose engine, booster count and booster time
			// entries all have "_0" in their names, and when money covers the engine with the next
			// ID.
			Data_Engine engineData = DataManager.instance.GetEngine( curSelectCar.engineID );
			Data_BoosterCnt cntData = DataManager.instance.GetBoosterCnt( curSelectCar.boosterCntID );
			Data_BoosterTime timeData = DataManager.instance.GetBoosterTime( curSelectCar.boosterTimeID );
				
			if ( engineData.Name.Contains( "_0" ) == true && cntData.Name.Contains( "_0" ) == true && timeData.Name.Contains( "_0" ) == true )
			{
				Data_Engine nextEngineData = DataManager.instance.GetEngine( curSelectCar.engineID + 1 );
				
				if ( myInfo.money >= nextEngineData.Price )
				{
					isResult = true;
				}
			}
		}
		
		return isResult;
	}
	
	#endregion
	
}
