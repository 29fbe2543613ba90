/*
 * A singleton MonoBehaviour that spawns pickups and hazards ahead of the player from table-driven
 * patterns, and keeps itself alive across scene loads. Start waits three seconds and then calls
 * Init. Init builds one formation of relative positions per Data_Pattern row, pre-creates pools of
 * inactive objects, and sorts Data_PatternTree rows into per-difficulty lists. Each EventEanble
 * call works out a spawn distance and spacing from the player's speed and license, and then calls
 * SetEvent. SetEvent raises the difficulty by the player's z position, picks a random tree at that
 * level, and places one of that tree's patterns per call. After that, EventEanble waits eventSec
 * and sets evnetEnable. FixedUpdate counts down three timed power-ups, and Reset clears all of
 * this state for a new stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager : MonoBehaviour
{
    //이벤트 오브젝트
	public GameObject[] elements = new GameObject[6];
	private bool[] distanceCheck = new bool[12] ;
	/// <summary>
	/// Seconds that EventStart and EventEanble wait before setting evnetEnable; SetEvent sets it
	/// from the current tree's Gap, or from delaySec after the tree's last pattern.
	/// </summary>
	private float eventSec;
	/// <summary>
	/// The tree's Delay scaled by license, used as eventSec once a tree finishes.
	/// </summary>
	private float delaySec;
	/// <summary>
	/// Maps each Data_Pattern ID to its formation of positions relative to the spawn point; filled
	/// once by CreateEvent.
	/// </summary>
	public Dictionary<int, Fromation> formations = new Dictionary<int, Fromation>();
	/// <summary>
	/// 1-based index into both the difficulty table and diffList.
	/// </summary>
	private int currentDifficult = 1;
	/// <summary>
	/// Non-zero pattern IDs of the tree being played, stepped through one per SetEvent call.
	/// </summary>
	private List<int> patternIDs = new List<int>();
	
	//현재 난이도별 패턴셋들
	public List<Data_PatternTree>[] diffList;
	
	//게임이벤트
	private float[] gameEvent = new float[3];
	
	//이벤트 생성
	public bool eventReady = false;
	public bool eventStart = false; //시작
	public bool evnetEnable = false; //이벤트가 끝

	public bool coinBonusEnable = false;
    public int boosterCanColorIndex = 1;
	
	public bool maxSetting = false;
	
	/// <summary>
	/// Furthest spawned z plus a 12-unit margin; it only increases in SetEvent and goes back to 0
	/// in Reset.
	/// </summary>
	public float currentEventPosition = 0.0f;
	public int currentPatternCount = 0;
	
	/// <summary>
	/// True while a tree's patternIDs are still being placed; when false, the next SetEvent picks a
	/// new tree.
	/// </summary>
	private bool loopingPatter = false;
	private int currentPattIndex;
	/// <summary>
	/// Difficulty table count plus one, so diffList can be indexed directly by the 1-based Diff_ID.
	/// </summary>
	private int maxDifficultyCount;
	private Quaternion diffualtGaurdRailRot;
	
	private static EventManager _instance = null;
	
	/// <summary>
	/// Lazily finds the scene's EventManager and caches it; if none exists, FindObjectOfType
	/// returns null and the search repeats on the next access.
	/// </summary>
	public static EventManager instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(EventManager)) as EventManager;
			}
			return _instance;
		}
	}
	
	//이벤트에 사용할 x 포지션 값
	private float[] xOffsets = new float[5] {-9.6f, -4.8f, 0, 4.8f, 9.6f};
	
	/// <summary>
	/// Chooses which distance column (Distance1, 2 or 3) SetEvent compares against the player's
	/// position.
	/// </summary>
	public int selectedDifficulty = 2;
	
	
	//이벤트 리소스들
	public GameObject explosionResource = null;
	public GameObject clashResource = null;
	public GameObject bossExplosion = null;
    public AnimationClip byCrashAnimation;

	/// <summary>
	/// Unity applies this to the whole GameObject, so the pooled objects parented under it also
	/// survive scene loads.
	/// </summary>
	void Awake ()
	{
		//씬이바껴도 죽지 않도록함..
		DontDestroyOnLoad (this);
	}
	
	IEnumerator Start()
	{
		//dt 데이터를 불러올 공간이 아직 로딩이 끝나지 않아서 강제로 끝나는 시간을 기다림.
		yield return new WaitForSeconds(3.0f);
		
		Init ();
		
		explosionResource = Resources.Load("Effect/NpcExplosion") as GameObject;
		clashResource = Resources.Load("Effect/CarClash") as GameObject;
		bossExplosion =  Resources.Load("Effect/BossExplosion") as GameObject;

        byCrashAnimation = Resources.Load("Animation/DestroyedByCrash") as AnimationClip;
		
		// Set only after Init and the resource loads have finished.
		eventReady = true;

        
		
		// -1 marks each power-up timer as inactive for FixedUpdate.
		for (int i = 0; i < 3; ++i)
		{
			gameEvent[i] = -1.0f;
		}
	}

    //이 오브젝트들은 시작과 동시에, 미리 몇개가 생성되어있어야 함.
    public GameObject[] energys = new GameObject[10];
    /// <summary>
    /// Pool sizes bound the formations: a formation of a given type must not have more positions
    /// than its pool, because SetEvent uses the position index as the pool slot; for example, the
    /// 25-coin grid fills all of coins.
    /// </summary>
    private GameObject[] randomBoxs = new GameObject[5];
    private GameObject[] oils = new GameObject[2];
    private GameObject[] puddles = new GameObject[2];
    private GameObject[] coins = new GameObject[25];
    private GameObject bigCoin;
	
	/// <summary>
	/// FixedUpdate runs only once a player exists and the game has started; inside it,
	/// Time.deltaTime returns the fixed step.
	/// </summary>
	void FixedUpdate()
	{
		//게임 이벤트
		if (SceneManager.instance.playerC != null && SceneManager.instance.gameStart == true)
		{
			for (int i = 0; i < 3; ++i)
			{
				// Index 0 is the shield, 1 the magnet and 2 the speed-up; a value of 0 or more is
				// the remaining seconds.
				if (gameEvent[i] >= 0.0f )
				{
					gameEvent[i] -= Time.deltaTime;
				
					// On expiry the timer goes back to -1, so the effect is switched off exactly
					// once.
					if ( gameEvent[i] <= 0.0f )
					{
						gameEvent[i] = -1.0f;
					
						switch (i)
						{
						case 0:
							SceneManager.instance.playerC.ProtectEvent(false);
							break;
						case 1:
							SceneManager.instance.playerC.magnetObject.SetActiveRecursively(false);
							break;	
						case 2:
							SceneManager.instance.playerC.speedUp = false;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 스테이지 스타트 할 때마다 초기화 시킴..
	/// </summary>
	public void InitDifficulty()
	{
		// Random.Range with floats includes 100, so the last branch always catches the rest: about
		// 50% of stages get 2, 25% get 1 and 25% get 3.
		float per = Random.Range(0.0f,100.0f);
	
		if (per <= 50.0f)
		{
			selectedDifficulty = 2;
		}
		else if (per <= 75.0f)
		{
			selectedDifficulty = 1;
		}
		else if (per <= 100.0f)
		{
			selectedDifficulty = 3;
		}
	}

	/// <summary>
	/// Returns the shield's remaining seconds, or -1 when the shield is inactive.
	/// </summary>
	public float GetShildEventTime()
	{
		return gameEvent[0];
	}
	
	/// <summary>
	/// Calling this again while the shield is active restarts it at the full 20 seconds rather than
	/// adding time.
	/// </summary>
	public void ShildEvent()
	{
		gameEvent[0] =  20.0f;
		SceneManager.instance.playerC.ProtectEvent(true);

        SoundManager.instance.PlaySFX("random_sheld");
	}
	
	public void RemoveShildEvent()
	{
		// Setting the timer to 0 rather than -1 makes the next FixedUpdate step expire it as well.
		gameEvent[0] = 0.0f;
		SceneManager.instance.playerC.ProtectEvent(false);
	}
	
	/// <summary>
	/// The magnet lasts 11.11 seconds, and a repeat call restarts the countdown.
	/// </summary>
	public void MagnetEvent()
	{
		gameEvent[1] = 11.11f;
		SceneManager.instance.playerC.magnetObject.SetActiveRecursively(true);

        SoundManager.instance.PlaySFX("random_magnet");
	}
	
	/// <summary>
	/// The speed-up lasts 5 seconds and is ended by FixedUpdate clearing playerC.speedUp.
	/// </summary>
	public void SpeedUpEvnet()
	{
		gameEvent[2] =  5.0f;
		SceneManager.instance.playerC.speedUp = true;

        SoundManager.instance.PlaySFX("random_speed");
	}
	
	/// <summary>
	/// Unlike EventEanble, this places no objects; it only raises the flags around one eventSec
	/// wait.
	/// </summary>
	public IEnumerator EventStart()
	{
		eventStart = true;
		
		yield return new WaitForSeconds(eventSec);

        evnetEnable = true;
	}
	
	/// <summary>
	/// Computes where the next pattern appears and its spacing, places it through SetEvent, and
	/// then waits the eventSec that SetEvent has just set.
	/// </summary>
	public IEnumerator EventEanble()
	{
		float gap = 10.0f;
		float distance = 100.0f;
		
		float currentPlayerPosition = SceneManager.instance.playerC.carPos.z;
		
		float playerVelocity = 0.0f;
		
		// Speed is floored at 200 so that slow cars still get usable spacing; for example, at a
		// speed of 150 with license 1, gap = 200 × 0.02 = 4 and distance = z + 100 + 62 = z + 162.
		if (SceneManager.instance.playerC.currentSpeed < 200.0f)
		{
			playerVelocity = 200.0f;
		}
		else
		{
			playerVelocity = SceneManager.instance.playerC.currentSpeed;
		}
		
		
		// Higher licenses get wider gaps but a shorter base lead; every license other than 1 to 3
		// uses the widest gap.
		if (PlayerData.instance.myInfo.currentCar.license == 1)
		{
			gap = playerVelocity * 0.02f;	
			distance = currentPlayerPosition + 100.0f + playerVelocity * 0.31f;	
		}
		else if (PlayerData.instance.myInfo.currentCar.license == 2)
		{
			gap = playerVelocity * 0.03f;
			distance = currentPlayerPosition + 75.0f + playerVelocity * 0.32f;	
		}
		else if (PlayerData.instance.myInfo.currentCar.license == 3)
		{
			gap = playerVelocity * 0.04f;
			distance = currentPlayerPosition + 50.0f + playerVelocity * 0.33f;
		}
		else
		{
			gap = playerVelocity * 0.05f;	
			distance = currentPlayerPosition + 50.0f + playerVelocity * 0.33f;	
		}

        SetEvent(currentPlayerPosition, distance, gap);
		
		// The wait runs after SetEvent, so it uses the new tree's Gap or, after a tree's last
		// pattern, its Delay.
		yield return new WaitForSeconds(eventSec);
		evnetEnable = true;
	}
	
	/// <summary>
	/// CreateEvent runs first and must run only once, because adding a repeated ID to formations
	/// throws.
	/// </summary>
	public void Init ()
	{
        eventSec = 1.0f; // 초깃값 설정 
		currentDifficult = 1; //초기값
		CreateEvent(); //이벤트 SET
		
		//기본 스테이지 오브젝트 미리 생성.
		for (int i = 0; i < 25; ++i)
		{
			//에너지
			if (elements[0])
			{
				if (i < 10)
				{
					// Only empty slots are filled, so a repeated Init does not duplicate the
					// pooled objects.
					if (energys[i] == null)
					{
						energys[i] = Instantiate(elements[0]) as GameObject;
						// Parenting under this object makes the localPosition set in SetEvent
						// relative to this transform.
						energys[i].transform.parent = transform;
						energys[i].SetActiveRecursively(false);
					}
				}
			}
			
			//랜덤박스
			if (elements[1])
			{
				if (i < 5)
				{
					if (randomBoxs[i] == null)
					{
						randomBoxs[i] = Instantiate(elements[1]) as GameObject;
						randomBoxs[i].transform.parent = transform;
						randomBoxs[i].SetActiveRecursively(false);
					}
				}
			}
			
			
			//기름과 웅덩이
			if (elements[2] && elements[3])
			{
				// Oil and puddle pools are created only when both prefabs are assigned.
				if (i < 2)
				{
					if (oils[i] == null)
					{
						oils[i] = Instantiate(elements[2]) as GameObject;
						oils[i].transform.parent = transform;
						oils[i].SetActiveRecursively(false);
					}
					
					if (puddles[i] == null)
					{
						puddles[i] = Instantiate(elements[3]) as GameObject;
						puddles[i].transform.parent = transform;
						puddles[i].SetActiveRecursively(false);
					}
				}
			}
			
			//코인
			if (elements[4])
			{
				if (coins[i] == null)
				{
					coins[i] = Instantiate(elements[4]) as GameObject;
					coins[i].transform.parent = transform;
					coins[i].SetActiveRecursively(false);
				}
			}
		}
		
		//빅코인
		if (elements[5])
		{
			if (bigCoin == null)
			{
				bigCoin = Instantiate(elements[5]) as GameObject;
				bigCoin.transform.parent = transform;
				bigCoin.SetActiveRecursively(false);
			}
		}
		
		
		//난이도 list<패턴> 세팅
		maxDifficultyCount = DataManager.instance.DT_Difficulty.Count + 1;
		diffList = new List<Data_PatternTree>[maxDifficultyCount];
		
		for (int j = 1; j < maxDifficultyCount; ++j)
		{
			diffList[j] = new List<Data_PatternTree>();
		}
		

		List<Data_PatternTree> dtPatternTree = new List<Data_PatternTree>(DataManager.instance.DT_PatternTree.Values);
		
		for (int i = 1; i < dtPatternTree.Count; ++i)
		{
			Data_PatternTree dt = dtPatternTree[i];
			int diff = dt.Diff_ID;
		
			// An out-of-range Diff_ID logs an error and returns, leaving the later rows unsorted.
			if (diff > maxDifficultyCount)
			{
				LogManager.LogError("Init Error");
				return;
			}
		
			diffList[diff].Add(dt);
		}
	}
	
	
	//스테이지 리셋시 이벤트도 리셋 시킴.
    public void Reset()
    {
        
		// Stopping by name affects only coroutines started with StartCoroutine using the same
		// string name.
		StopCoroutine("EventStart");
		StopCoroutine("EventEanble");
		
		eventStart = false;
		// Reset leaves selectedDifficulty alone; InitDifficulty is the method that rerolls it.
		eventSec = 2.0f;
		loopingPatter = false;
		evnetEnable = false;
		maxSetting = false;
		currentEventPosition = 0.0f;

		currentDifficult = 1;
		currentPattIndex = 0;
		
		patternIDs.Clear();
		currentPatternCount = 0;
		
		// A single loop of 25 covers every pool, with per-pool bounds of 12, 3, 10, 5 and 2.
		for (int i = 0; i < 25; ++i)
		{
			if ( i < 12)
			{
				distanceCheck[i] = false;
			}
			
			if ( i < 3)
			{
				gameEvent[i] = -1.0f;
			}
			
			//에너지
			if (i < 10)
			{
				if (energys[i] != null)
				{
					energys[i].SetActiveRecursively(false);
				}
			}
			
			//랜덤박스
			if (i < 5)
			{
				if (randomBoxs[i] != null)
				{
					randomBoxs[i].SetActiveRecursively(false);
				}
			}
			
			//기름과 웅덩이
			if (i < 2)
			{
				if (oils[i] != null)
				{
					oils[i].SetActiveRecursively(false);
				}
				
				if (puddles[i] != null)
				{
					puddles[i].SetActiveRecursively(false);
				}
			}
			
			//코인
			if (coins[i] != null)
			{
				coins[i].SetActiveRecursively(false);
			}
		}
		
		if (bigCoin)
		{
			bigCoin.SetActiveRecursively(false);
		}
    }
	
	//이벤트 생성
	private void CreateEvent()
	{
		//성능 최적화용 코드
		List<Data_Pattern> dtPattern = new List<Data_Pattern>(DataManager.instance.DT_Pattern.Values);
		
		for (int i = 0; i < dtPattern.Count; ++i)
		{
			Data_Pattern dt = dtPattern[i];
		
			// A null row stops CreateEvent, so the rows after it get no formation.
			if ( dt == null )
			{
				LogManager.LogWarning("CreateEvent Error");
				return;
			}
			
			// Positions are relative to the spawn point: x is a lane from xOffsets, y is a height
			// offset per type, and z is an offset along the road.
			Fromation formation = new Fromation();
			
			formation.type = dt.Type;

			switch (dt.Type)
			{
			// Type 0 gets an empty formation, so SetEvent places nothing for it but still uses up
			// that step.
			case 0: //공백..
				break;
			case 1: //에너지 1줄
			{
				int forIndex = 0;
				int xIndex = 0;
				
				// Pos values are 1-based lanes (1 to 5) and 0 means an empty slot, while the z
				// step still advances; for example, Pos1 = 3, Pos2 = 0, Pos3 = 4 with Gap 5 gives
				// (0, 0, 0) and (4.8, 0, 10).
				if (dt.Pos1 > 0)
				{
					xIndex = dt.Pos1 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos2 > 0)
				{
					xIndex = dt.Pos2 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos3 > 0)
				{
					xIndex = dt.Pos3 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos4 > 0)
				{
					xIndex = dt.Pos4 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos5 > 0)
				{
					xIndex = dt.Pos5 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
				}
				
			}
			break;
			case 2: //에너지 2줄
			{
				int forIndex = 0;
				
				int xIndex = 0;

				
				// TwoLine must be a lane from 1 to 5 here, because it indexes xOffsets directly.
				int twoLineIndex = dt.TwoLine - 1;
				
				if (dt.Pos1 > 0)
				{
					xIndex = dt.Pos1 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					// Positions are added in pairs at the same z (Pos lane first, then the TwoLine
					// lane), which SetEvent relies on when it spaces odd indices.
					formation.formationPositions.Add ( new Vector3(xOffsets[twoLineIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos2 > 0)
				{
					xIndex = dt.Pos2 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					formation.formationPositions.Add ( new Vector3(xOffsets[twoLineIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos3 > 0)
				{
					xIndex = dt.Pos3 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					formation.formationPositions.Add ( new Vector3(xOffsets[twoLineIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos4 > 0)
				{
					xIndex = dt.Pos4 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					formation.formationPositions.Add ( new Vector3(xOffsets[twoLineIndex], 0.0f, forIndex*dt.Gap));
				}
				forIndex++;
				
				if (dt.Pos5 > 0)
				{
					xIndex = dt.Pos5 - 1;
					formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					formation.formationPositions.Add ( new Vector3(xOffsets[twoLineIndex], 0.0f, forIndex*dt.Gap));
				}
			}
			break;
			case 3: //Random BOX
			{
				// Pos1 selects a set: 1 gives all five lanes, 2 the middle three, and 3 the center
				// lane only.
				int set = dt.Pos1;
				
				//랜덤박스도 위치. xoffset을 사용합니다.
				if (set == 1)
				{
					for (int j = 0; j < 5; ++j)
					{	
						formation.formationPositions.Add ( new Vector3(xOffsets[j], 0.1f, dt.Gap));
					}
				}
				else if (set == 2)
				{
					for (int j = 1; j < 4; ++j)
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[j], 0.1f, dt.Gap));
					}
				}
				else if (set == 3)
				{
					formation.formationPositions.Add ( new Vector3(xOffsets[2], 0.1f, dt.Gap));
				}
				else
				{
					// Any other set value stops CreateEvent entirely, not just this row.
					LogManager.LogWarning("CreateEvent Error");
					return;
				}
				
			}
			break;
			case 4: //기름
			case 5:	//웅덩이
			{	
				// With TwoLine set, two lanes are filled, or just one when it equals Pos1; Pos1
				// must be at least 1.
				if (dt.TwoLine > 0 )
				{
					int tempXIndex = dt.Pos1 - 1;
					
					if ( tempXIndex < 0)
					{
						LogManager.LogError("CreateEvent Error");
						return;
					}
					
					formation.formationPositions.Add ( new Vector3(xOffsets[tempXIndex], 0.06f, dt.Gap));
					
					if (dt.Pos1 != dt.TwoLine)
					{
						tempXIndex = dt.TwoLine - 1;
						
						if ( tempXIndex < 0)
						{
							LogManager.LogError("CreateEvent Error");
							return;
						}
						
						formation.formationPositions.Add ( new Vector3(xOffsets[tempXIndex], 0.06f, dt.Gap));				
					}
				}
				else
				{
					int tempXIndex = dt.Pos1 - 1;
						
					if ( tempXIndex < 0)
					{
						LogManager.LogError("CreateEvent Error");
						return;
					}
					
					formation.formationPositions.Add ( new Vector3(xOffsets[tempXIndex], 0.06f, dt.Gap));
				}
				
				
	
			}	
			break;
			case 6:	//코인
			{
				int forIndex = 0;
				int xIndex = 0;
				
				if (dt.TwoLine > 0)
				{
					// The TwoLine option builds a full 5×5 grid, lane by lane, which gives 25
					// positions and exactly fills the coin pool.
					for (int i1 = 0; i1 < 5; ++i1)
					{
						forIndex = 0;
						formation.formationPositions.Add ( new Vector3(xOffsets[i1], 0.0f, forIndex*dt.Gap));
						
						forIndex++;
						formation.formationPositions.Add ( new Vector3(xOffsets[i1], 0.0f, forIndex*dt.Gap));
						
						forIndex++;
						formation.formationPositions.Add ( new Vector3(xOffsets[i1], 0.0f, forIndex*dt.Gap));
						
						forIndex++;
						formation.formationPositions.Add ( new Vector3(xOffsets[i1], 0.0f, forIndex*dt.Gap));
						
						forIndex++;
						formation.formationPositions.Add ( new Vector3(xOffsets[i1], 0.0f, forIndex*dt.Gap));
					}
				}
				else
				{	
	
					// Here a lane below 1 is simply skipped instead of being treated as an error.
					xIndex = dt.Pos1 - 1;
					
					if (xIndex >= 0 )
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					}

					
					forIndex++;
					
					xIndex = dt.Pos2 - 1;
					
					if (xIndex >= 0 )
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					}
					
					forIndex++;
					
					xIndex = dt.Pos3 - 1;
					
					if (xIndex >= 0 )
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					}
					
					forIndex++;
					
					xIndex = dt.Pos4 - 1;
					
					if (xIndex >= 0 )
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					}
					
					forIndex++;
					
					xIndex = dt.Pos5 - 1;
					
					if (xIndex >= 0 )
					{
						formation.formationPositions.Add ( new Vector3(xOffsets[xIndex], 0.0f, forIndex*dt.Gap));
					}
				}
			}
			break;
			
			case 7: //빅코인
			{
				// A big coin is a single position at lane Pos1, placed slightly below the road's
				// zero height.
				float tempYOffset = -0.8f;

				int tempXIndex = dt.Pos1 - 1;
					
				if ( tempXIndex < 0)
				{
					LogManager.LogError("CreateEvent Error");
					return;
				}
				
				formation.formationPositions.Add ( new Vector3(xOffsets[tempXIndex], tempYOffset, dt.Gap));				
			}
			break;
			}
			// Adding a repeated ID throws.
			formations.Add(dt.ID, formation);
		}
	}
	
	/// <summary>
	/// Each call places one pattern; when no tree is in progress, it first updates the difficulty
	/// and picks a new tree.
	/// </summary>
	private void SetEvent(float playerCurrentPosition, float distance, float gap)
	{

		if (!loopingPatter)
		{
			if (!maxSetting)
			{
				// Outside maxSetting mode, the level is kept within 1 to Count; when it is too
				// high, it drops by only one step.
				if (currentDifficult < 1)
				{
					currentDifficult = 1;
				}
				
				if ( currentDifficult > DataManager.instance.DT_Difficulty.Count)
				{
					currentDifficult--;
				}
				
				float dist = 0;
				
				switch (selectedDifficulty)
				{
				case 1:
					dist = DataManager.instance.GetDifficulty(currentDifficult).Distance1;
					break;
				case 2:
					dist = DataManager.instance.GetDifficulty(currentDifficult).Distance2;
					break;
				case 3:
					dist = DataManager.instance.GetDifficulty(currentDifficult).Distance3;
					break;
				}
				
				
				// Once the player passes the level's distance, the level advances and then keeps
				// advancing while the player is also past the next thresholds; for example, with
				// thresholds 500, 1000 and 1500 and z = 1200, level 1 becomes level 3.
				if (playerCurrentPosition >= dist)
				{
					currentDifficult++;
					
					for (int i = currentDifficult; i < maxDifficultyCount; ++i)
					{
						float distC = 0;
						switch (selectedDifficulty)
						{
						case 1:
							// This reads currentDifficult, not i, so each pass re-checks whichever
							// level was reached last.
							distC = DataManager.instance.GetDifficulty(currentDifficult).Distance1;
							break;
						case 2:
							distC = DataManager.instance.GetDifficulty(currentDifficult).Distance2;
							break;
						case 3:
							distC = DataManager.instance.GetDifficulty(currentDifficult).Distance3;
							break;
						}
						
						if (currentDifficult == maxDifficultyCount)
						{
							break;
						}
						
						if ( playerCurrentPosition >= distC)
						{
							// A Bonus level is never skipped past here, so it is played even when
							// the player is already beyond its distance.
							if (DataManager.instance.GetDifficulty(currentDifficult).Bonus != 1) //bonus가 아닐 경우
							{
								currentDifficult++;
							}
						}
						else
						{
							break;
						}
					}
				}
			}
			else 
			{
				// In maxSetting mode, the level climbs one step per new tree, with no distance
				// check.
				currentDifficult++;
			}
			
			
			//난이도 최고일때 
			if (currentDifficult >= maxDifficultyCount)
			{
				// Integer Random.Range excludes its maximum, so the drop is 1 to 6 levels; for
				// example, with 10 levels, reaching 11 and rolling 4 gives 7, which then climbs 8,
				// 9, 10, 11 and drops again.
				int random = Random.Range(1, 7);
				
				if (random > 6)
				{
					random = 6;
				}
				currentDifficult -=  random;
				maxSetting = true;
			}
			
			int selectedDiff = currentDifficult;
			
			
			// An empty bucket makes the level step down one before the random pick.
			if (diffList[selectedDiff] != null && diffList[selectedDiff].Count == 0)
			{
				currentDifficult--;
				selectedDiff = currentDifficult;
			}
			
			//패턴 리스트에서 랜덤으로 하나 뽑기.
			int randPatt = Random.Range(0, diffList[selectedDiff].Count);
			// Integer Random.Range picks an index from 0 to Count − 1 of the bucket.
			Data_PatternTree dt = diffList[selectedDiff][randPatt];
			
			if ( dt == null )
			{
				currentDifficult--;
				LogManager.LogWarning("SetEvent Error");
				return;
			}
			
			// Counts trees started, not individual patterns.
			currentPatternCount++;
			
			// Only non-zero Tree IDs are queued, so a tree needs at least one of them or the read
			// of patternIDs[currentPattIndex] below fails.
			if (dt.Tree1 != 0)
			{
				patternIDs.Add(dt.Tree1);
			}
			
			if (dt.Tree2 != 0)
			{
				patternIDs.Add(dt.Tree2);
			}
			
			if (dt.Tree3 != 0)
			{
				patternIDs.Add(dt.Tree3);
			}
			
			if (dt.Tree4 != 0)
			{
				patternIDs.Add(dt.Tree4);
			}
			
			if (dt.Tree5 != 0)
			{
				patternIDs.Add(dt.Tree5);
			}	
			
			
			loopingPatter = true;
			
			// Each formula leaves 1 second unchanged and pulls other values toward it; for
			// example, a Gap of 2 becomes 2, 1.7, 1.5 or 1.4 for licenses 1, 2, 3 and others.
			if (PlayerData.instance.myInfo.currentCar.license == 1)
			{
				eventSec = dt.Gap;
				delaySec = dt.Delay;
			}
			else if (PlayerData.instance.myInfo.currentCar.license == 2)
			{
				eventSec = dt.Gap * 0.7f + 0.3f;
				delaySec = dt.Delay * 0.7f + 0.3f;
			}
			else if (PlayerData.instance.myInfo.currentCar.license == 3)
			{
				eventSec = dt.Gap * 0.5f + 0.5f;
				delaySec = dt.Delay * 0.5f + 0.5f;
			}
			else
			{
				eventSec = dt.Gap * 0.4f + 0.6f;
				delaySec = dt.Delay * 0.4f + 0.6f;
			}
			
			currentPattIndex = 0;
		}
		
		if (currentPattIndex + 1 < patternIDs.Count)
		{
			//다음번에 나올 놈들이 0번이라면 루프를 끊음.
			int nextPatt = patternIDs[currentPattIndex + 1];
			
			if (nextPatt == 0)
			{
				loopingPatter = false;
				patternIDs.Clear();
				
				eventSec = delaySec;
			}
		}
		
		//현재 루프에 포함되며, 다음번에 나올 패턴이 0번이라면, 현재를 마지막으로..
		
		int patternSelectInt = patternIDs[currentPattIndex];
		
		//보너스 코인 나오는 조건
		if (coinBonusEnable)
		{
			// This one-shot override replaces this step's pattern with ID 601, while the tree
			// index still advances.
			patternSelectInt = 601;
			coinBonusEnable = false;
		}
		
		Vector3 createPostion = Vector3.zero;
		
		if (formations.ContainsKey(patternSelectInt))
		{
			for (int i = 0; i < formations[patternSelectInt].formationPositions.Count; ++i)
			{
				createPostion = formations[patternSelectInt].formationPositions[i];
			
				// Type 1 adds i × gap on top of the table z; for example, table z values of 0, 5
				// and 10 with distance 162 and gap 4 give 162, 171 and 180.
				if (formations[patternSelectInt].type == 1) //정렬 1, 2는 간격이 다름.
				{
					createPostion.z += distance + i * gap;
				}
				else if (formations[patternSelectInt].type == 2)
				{
					// An odd index is the second position of a pair, so it uses the even index's
					// spacing and stays level with its partner.
					if (i % 2 == 1)
					{
						createPostion.z += distance + (i-1) * gap;
					}
					else
					{
						createPostion.z += distance + i * gap;
					}
				}
				else
				{
					createPostion.z += distance;
				}
				
				// Objects are placed only when this flag is set, but currentEventPosition below
				// still advances either way.
				if (PlayerData.instance.myInfo.tt_InGame[0])
				{	
					//에너지 정렬들
					if (formations[patternSelectInt].type == 1 || formations[patternSelectInt].type == 2 )
					{
						// Pool slots are reused by index, so a new pattern of the same type moves
						// any objects still showing from the previous one.
						energys[i].transform.localPosition = createPostion;
						energys[i].SetActiveRecursively(true);
					}
					
					//랜덤박스
					else if (formations[patternSelectInt].type == 3)
					{
						randomBoxs[i].transform.localPosition = createPostion;
						randomBoxs[i].SetActiveRecursively(true);
					}
						
					//기름
					else if (formations[patternSelectInt].type == 4)
					{
						oils[i].transform.localPosition = createPostion;
						oils[i].SetActiveRecursively(true);
					}
					
					//웅덩이
					else if (formations[patternSelectInt].type == 5)
					{
						puddles[i].transform.localPosition = createPostion;
						puddles[i].SetActiveRecursively(true);
					}
					
					//코인
					else if (formations[patternSelectInt].type == 6)
					{
						coins[i].transform.localPosition = createPostion;
						coins[i].SetActiveRecursively(true);
					}
					
					//빅코인
					else if (formations[patternSelectInt].type == 7)
					{
						bigCoin.transform.localPosition = createPostion;
						bigCoin.SetActiveRecursively(true);
					}
				}

				
				
				if ( createPostion.z > currentEventPosition)
				{
					currentEventPosition = createPostion.z + 12.0f;
				}
			}
		}
		else
		{
			// An ID missing from formations places nothing but still uses up this step of the
			// tree.
			LogManager.LogError("SetEvent Error : " + patternSelectInt);
		}
		
		currentPattIndex++;
	
		//체크했더니.. 패턴수가 0이다? 그럼 루핑을 멈추고 패턴리스트를 초기화.
		if ( currentPattIndex >= patternIDs.Count )
		{
			loopingPatter = false;
			patternIDs.Clear();

			// After a tree's last pattern, the next wait uses the tree's Delay instead of its Gap.
			eventSec = delaySec;
		}	
	}
	
	
	//난이도 증가하기
	public void IncreaseDifficult()
	{
		// The new level takes effect when SetEvent next starts a tree, where it may be limited to
		// the table count.
		currentDifficult++;
	}
}
