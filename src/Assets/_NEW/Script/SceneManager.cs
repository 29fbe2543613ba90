/*
 * Runs one race session: a single persistent MonoBehaviour builds the map and the player car,
 * spawns traffic, line, fever and boss cars while the lap timer runs, keeps the score and drives
 * the end-of-race continue or result flow. Unity calls Awake and Start once, Update each frame for
 * the timer, line cars and boss timing, and FixedUpdate for battle NPC spawning, fever spawning
 * and the map event trigger. Other code calls StartGame, RetryGame, RacingFinish, the continue
 * methods and FeverTime/FeverEnd. These share the gameStart/gameEnd flags, playTime and lapTime,
 * the npcList slots counted by currentNpcCount, and the aiList spawn weights loaded by
 * CalcAIVariation. Mission, title reward and bonus helpers update PlayerData and persist it
 * through SaveDataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Singleton
public class SceneManager : MonoBehaviour
{
    public bool splashLoading = false;  
    /// <summary>
    /// Controls the end-of-race delay: _RacingFinish waits 2 seconds and plays the farewell sound
    /// only while this is true, then clears it. Both continue paths set it back to true.
    /// </summary>
    private bool firstDead = true;
    private static SceneManager _instance = null;
    /// <summary>
    /// Found lazily with FindObjectOfType on first access, because Awake does not assign _instance.
    /// It returns null while no SceneManager exists in the loaded scenes.
    /// </summary>
    public static SceneManager instance { get { if (_instance == null) { _instance = FindObjectOfType(typeof(SceneManager)) as SceneManager; } return _instance; } }	
    
    /// <summary>
    /// World position that CreatePlayer moves the new player car to.
    /// </summary>
    public Vector3 startPosition;    

    /// <summary>
    /// The player car object, created by CreatePlayer from a prefab in PlayerData.instance.cars.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Player component added in CreatePlayer. Most methods here use it without a null check, so
    /// CreateObjects or StartGame must have run before Update, scoring or spawning reach it.
    /// </summary>
    public Player playerC;
    public InGameUI inGameUI;
    public MissionCompletePopup popupMissionComplete;

    public GameObject feverResource;

    /// <summary>
    /// Passed to MapManager.CreateMap. Values 1 and 2 also select map-specific traffic prefabs, and
    /// any value of 1 or more multiplies destroyScore by 1.5 in CalcScore.
    /// </summary>
    public int selectMapIndex = -1;
    public bool gameStart = false;
    public bool gameEnd = false;
    public bool endLoading = false;
    /// <summary>
    /// Set when the player accepts a continue. _RacingFinish reads it to choose between the two
    /// continue-popup branches.
    /// </summary>
    public bool continueItemUse = false;

    /// <summary>
    /// True between FeverTime and FeverEnd. While set, FixedUpdate spawns fever cars and Update
    /// delays the next line-car formation and freezes the lap timer.
    /// </summary>
    public bool fever = false;
    public bool magnet = false;    
    /// <summary>
    /// Remaining race time in seconds. It is set to 45 at start, 75 with the time item and 30 after
    /// a continue, and Update counts it down except during fever.
    /// </summary>
    public float lapTime = 45;
    /// <summary>
    /// Seconds the car has spent running since the last Reset. It picks NPC difficulty bands, fever
    /// NPC license levels and line-car timing.
    /// </summary>
    public float playTime = 0f;

    /// <summary>
    /// Raised by other code when a combo changes. CalcScore consumes it once per tick to add the
    /// combo bonus.
    /// </summary>
    public bool comboCheck;
    public bool continueCheck;

    /// <summary>
    /// When true, Update skips line-car formations and boss scheduling entirely.
    /// </summary>
    public bool ttmode;

    public bool isAppOpen;

    /// <summary>
    /// Seconds elapsed in the current fever, compared against playerC.feverTime to drive the end
    /// warning and stop fever spawning.
    /// </summary>
    public float feverCheckTime = 0f;

    public float verifyFever = 605;

    /// <summary>
    /// Destroyed-NPC counters keyed by NPC class. Reset recreates keys 1 to 4 at zero, and
    /// CalcScore and CalcResult read keys 1 to 3, so Reset must run before them or the lookups
    /// throw KeyNotFoundException.
    /// </summary>
    public Dictionary<int, float> npcDestroyCount = new Dictionary<int, float>();

    /// <summary>
    /// These two guard CreateObjects so the map and the player are built only once. Only
    /// Reset(false) clears them.
    /// </summary>
    bool createPlayer;
    bool createMap;

    /// <summary>
    /// True while a BattleNpcCreate coroutine is waiting, which keeps FixedUpdate from starting
    /// more spawn coroutines.
    /// </summary>
    bool createNpc;
    /// <summary>
    /// Number of live battle NPCs and also the next slot index in npcList that BattleNpcCreate
    /// fills.
    /// </summary>
    public int currentNpcCount = 0;
    /// <summary>
    /// Replaced by each AI row's MaxCar in CalcAIVariation. FixedUpdate stops starting spawns once
    /// currentNpcCount reaches it.
    /// </summary>
    int maxNpcCount = 15;
    /// <summary>
    /// Fixed-size slot list where null means an empty slot. CalcAIVariation grows it to
    /// maxNpcCount, and UpdateBattleNpc keeps its length while packing live cars toward the front.
    /// </summary>
    public List<GameObject> npcList = new List<GameObject>();
    public GameObject feverObject;
    /// <summary>
    /// Cars spawned during fever. ResetBattleNpc destroys and clears them.
    /// </summary>
    List<GameObject> feverNpcList = new List<GameObject>();
    /// <summary>
    /// Fever cars spawned in the current fever. FeverNpcCreate stops at 12 and FeverTime resets it.
    /// </summary>
    int feverNpcCount = 0;
    /// <summary>
    /// Formation cars from LineCarCreate, kept so LateEventNPCDelete can remove those behind the
    /// player.
    /// </summary>
    List<GameObject> lineNpcList = new List<GameObject>();
    /// <summary>
    /// Accumulated seconds since the last fever spawn wave. A wave fires each time it reaches 0.75.
    /// </summary>
    float feverNpcCreateDelay;    
    /// <summary>
    /// After a continue, continueNpc switches CreateNpc to a different type mix, and skipNpc counts
    /// the spawns made under that mix until it ends.
    /// </summary>
    bool continueNpc;
    int skipNpc;
    /// <summary>
    /// Index of the next title row the player can reach. It is passed to the continue popup and
    /// refreshed by Reset and CalcScore.
    /// </summary>
    public int checkTitleIndex = 0;
    /// <summary>
    /// One-based row of the battle NPC AI table in use. currentAISocre is the UI score at which
    /// FixedUpdate loads the next row.
    /// </summary>
    int currentAI = 0;
    float currentAISocre = 0;
    /// <summary>
    /// Time.time when the last lane-1 spawn coroutine started. FixedUpdate waits 0.4 s past it
    /// before starting new spawns.
    /// </summary>
    float lastTime;
    /// <summary>
    /// Percent weights for NPC AI types 1 to 6 from the current AI row. CreateNpc and
    /// FeverNpcCreate treat them as cumulative ranges.
    /// </summary>
    float[] aiList = new float[6];    
    /// <summary>
    /// Zero-based types of the missions the player currently holds, rebuilt on each GetMissionType
    /// call.
    /// </summary>
    List<int> currentMissionType = new List<int>();
    public Data_Mission_Bonus currentBonusMission = null;
    /// <summary>
    /// lapTime in whole milliseconds for the UI. A negative value is what makes Update end the race
    /// by time over.
    /// </summary>
    public int uiLapTime = 0;
    /// <summary>
    /// True while the TimeOutCount warning coroutine is active, so Update starts it only once per
    /// run.
    /// </summary>
    bool timeOut = false;

    // Score
    float distanceScore = 0f;
    public float comboScore = 0f;
    float destroyScore = 0f;
    float calcScore = 0f;
    float levelBonus = 0f;
    /// <summary>
    /// Multiplier taken from the next title's Add_Weight. It is applied to combo score and set back
    /// to 1 once the score passes the best score.
    /// </summary>
    float titleWeightValue = 1f;

    /// <summary>
    /// One flag per distance milestone so PlayDistaneSfx plays each milestone sound only once.
    /// </summary>
    bool[] distanceCheck = new bool[12];

    /// <summary>
    /// Last measured frames per second and the sampling interval in seconds used by _FPS.
    /// </summary>
    int fps;
    float frequency = 0.5f;

    /// <summary>
    /// realtimeSinceStartup at Awake, the reference point for the play-time statistic sent on quit.
    /// </summary>
    float totalPlayTime;

    /// <summary>
    /// Reports whole session minutes modulo 60 as a statistic. For example 3725 s gives 62.08
    /// minutes, and % 60 gives 2.08, which is sent as 2.
    /// </summary>
    void OnApplicationQuit()
    {
        float f = Time.realtimeSinceStartup - totalPlayTime;		//게임의 총 플레이시간
        BaiduManager.instance.OnStatistics("play_time", string.Empty, (int)(f / 60f % 60)); 
    }

	void Awake()
	{
		// Keeps running when the app loses focus and caps rendering at 45 fps. DontDestroyOnLoad
		// keeps this manager and its state across scene loads.
		Application.runInBackground = true;
        Application.targetFrameRate = 45;

        DontDestroyOnLoad(this);

        totalPlayTime = Time.realtimeSinceStartup;
	}

    void Start()
    {
        // Starts FPS sampling only in debug mode, and parks an existing fever background at z
        // -1000 until a fever moves it.
        LogFPS();
        if(feverObject)
            feverObject.transform.localPosition = new Vector3(0, 0, -1000);

        if(PlayerData.instance.myInfo != null)
        {
            PlayerData.instance.myInfo.continuousUpdateFailCount = 0;   //게임시작 할 때마다 0으로 리셋
        }
    }

    /// <summary>
    /// Clears per-run state before a run. With retry true, the start and end flags and the map and
    /// player creation guards are kept so the existing map and car are reused. Otherwise they are
    /// cleared so CreateObjects builds them again.
    /// </summary>
    public void Reset(bool retry)
    {
        if (!retry)
        {                                
            gameStart = false;
            gameEnd = false;
            endLoading = false;
            createMap = false;
            createPlayer = false;
        }

        createNpc = false;
        continueItemUse = false;
        continueNpc = false;
        skipNpc = 0;
        currentNpcCount = 0;
        fever = false;
        feverNpcCount = 0;
        feverCheckTime = 0;
        feverNpcCreateDelay = 0;
        // Stops every coroutine started on this component, including pending NPC spawns, the
        // time-out warning, the FPS loop and any map event coroutine started here. LogFPS then
        // restarts FPS sampling.
        StopAllCoroutines();
        LogFPS();

        ResetBattleNpc();

        playTime = 0;
        lastTime = 0;
        uiLapTime = 0;
        timeOut = false;
        comboCheck = false;
        continueCheck = false;
        currentAI = 0;
        currentAISocre = 0;
        for (int i = 0; i < 6; i++)
        {
            aiList[i] = 0;
        }
        // Rebuilds the destroy counters with keys 1 to 4 at zero. CalcScore indexes these keys
        // directly.
        npcDestroyCount.Clear();
        for(int i=1; i<5; i++)
        {
            npcDestroyCount.Add(i, 0f);
        }
        distanceScore = 0f;
        comboScore = 0f;
        destroyScore = 0f;
        calcScore = 0f;
        levelBonus = 0f;
        // The first line-car formation comes at 7 s of play and each later one 7 s after the last.
        // Update allows formations while lineNpccount is 0 to 3, so at most four per run.
        lineTimer = 7;
        lineNpccount = 0;
        lineCreate = 5;

        verifyFever = 605f;
        // Emptying bossList and clearing firstBossInit makes the next BossInit reload the five
        // boss rows and start again from the first boss.
        bossList.Clear();
        firstBossInit = false;
        thisTimeBossNum = 0;
        bossCreateTime = 0;
        bossCurrentTime = 0;
        isBossAppear = false;
        isBossInit = false;
        bossScore = 0f;

        // currentAI was just set to 0, so this loads AI row 1 with its weights, car cap and score
        // threshold.
        CalcAIVariation();
        if (feverObject)
        {
            if(!feverObject.active)
                feverObject.SetActiveRecursively(true);

            feverObject.transform.localPosition = new Vector3(0, 0, -1000);

            // Resets the fever background, if it has a FeverBackground component, so a previous
            // run's fever visuals do not carry over.
            if (feverObject.GetComponent<FeverBackground>())
            {
                feverObject.GetComponent<FeverBackground>().Reset();
            }
        }

        if(playerC)
        {
            playerC.state = CarState.stop;
        }
        
        Data_Mission_Title data = null;
        // A title index of 30 or less means a next title exists. The next-title sprite is frozen
        // on frame index+1, the required score is shown with thousands separators, and that row's
        // weight becomes the combo multiplier.
        if (PlayerData.instance.myInfo.myTitle <= 30)
        {
            checkTitleIndex = (int)PlayerData.instance.myInfo.myTitle;
            inGameUI.ObjNextTitle.SetActiveRecursively(true);
            inGameUI.NextTitle.PlayAnim(0);
            inGameUI.NextTitle.SetCurFrame(checkTitleIndex + 1);
            inGameUI.NextTitle.PauseAnim();
            inGameUI.NextTitle.SetSize(inGameUI.NextTitle.ImageSize.x, inGameUI.NextTitle.ImageSize.y);
            data = DataManager.instance.GetMission_Title(checkTitleIndex);
            inGameUI.NextTitleScore.Text = data.NeedScore.ToString("#,#");
            titleWeightValue = data.Add_Weight;
        }
        else
        {
            inGameUI.ObjNextTitle.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Runs only while a game is started, time is not paused or slowed (timeScale exactly 1) and
    /// the UI exists. Timing advances only while the car is running, boosting or in fever, so stops
    /// and crashes freeze playTime.
    /// </summary>
    void Update()
    {
        if (gameStart && Time.timeScale == 1f && inGameUI != null)
        {
            if (uiLapTime >= 0)
            {
                if (playerC.state == CarState.run || playerC.state == CarState.booster || playerC.state == CarState.fever)
                {
                    // On the first running frame after Reset, BossInit loads the boss rows and
                    // schedules the first boss.
                    if (!isBossInit)
                    {
                        isBossInit = true;
                        BossInit();
                    }

                    playTime += Time.deltaTime;

                    if (!instance.ttmode)
                    {
                                              
                        // A formation spawns when playTime passes lineTimer. During fever
                        // lineTimer moves forward with playTime, so the gap is kept. For example,
                        // with lineTimer 14 and a 5 s fever starting at playTime 12, the formation
                        // comes at 19 instead.
                        if (lineNpccount <= 3)
                        {
                            if (!fever)
                            {
                                if (playTime > lineTimer)
                                {
                                    LineCarCreate();
                                    lineTimer += 7;
                                    lineNpccount++;
                                }                                
                            }
                            else
                            {
                                lineTimer += Time.deltaTime;
                            }
                        }
                                                

                        // When the boss timer reaches the scheduled time, one roll from 1 to 100
                        // is made (the int Range excludes its upper bound). With AppearChance 30,
                        // rolls 1 to 30 spawn the boss and the rest skip straight to the next boss
                        // through BossInit.
                        if (bossCurrentTime >= bossCreateTime && !isBossAppear)
                        {
                            isBossAppear = true;
                            bossCurrentTime = 0;

                            int rand = UnityEngine.Random.Range(1, 101);
                            if (rand <= bossList[thisTimeBossNum -1].AppearChance)
                            {
                                StartBossText();
                                CreateBoss();                                                                
                            }
                            else
                            {
                                BossInit();
                            }
                        }

                        // The boss timer counts only while no boss is marked as appeared.
                        if (!isBossAppear)
                            bossCurrentTime += Time.deltaTime;
                    }                    

                    // The lap timer is frozen during fever, so fever time does not cost race time.
                    if (playerC.state != CarState.fever)
                    {
                        lapTime -= Time.deltaTime;
                    }

                    // Converted to milliseconds for the UI, for example 12.3456 s becomes 12345.
                    uiLapTime = (int)(lapTime * 1000.0f);
                    inGameUI.Time = uiLapTime;
                    inGameUI.Speed = (int)playerC.currentSpeed;

                    // Below 10 s the once-per-second warning starts. The timeOut flag keeps it
                    // from starting again every frame.
                    if (lapTime < 10 && !timeOut)
                    {
                        timeOut = true;
                        StartCoroutine(TimeOutCount());
                    }
                }
            }
            else
            {
                // Reached once uiLapTime has gone negative. The race ends once by time over with
                // end type 1, after removing line cars and battle NPCs behind the player and
                // stopping the warning.
                if (uiLapTime < 0 && !gameEnd)
                {
                    gameEnd = true;
                    inGameUI.Time = 0;
                    lapTime = 0;

                    playerC.TimeOver();
                    LateEventNPCDelete();
                    LateNpcDelete();
                    RacingFinish(1);

                    if (timeOut)
                    {
                        timeOut = false;
                        StopCoroutine("TimeOutCount");
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// Handles fixed-step spawning and fever logic only during an active game, and only in normal
    /// play (tt_InGame[0] true) or in TTGame states state3, state4 or state5.
    /// </summary>
    void FixedUpdate()
    {
        if (player == null || playerC == null || inGameUI == null)
            return;

        if (gameStart && !gameEnd)
        {
            if (PlayerData.instance.myInfo.tt_InGame[0] ||
                TTGame.instance.state == TTGame.State.state3 ||
                TTGame.instance.state == TTGame.State.state4 ||
                TTGame.instance.state == TTGame.State.state5)
            {
                // Spawning needs the map event system running and regenNpc on. AllNpcDestroy turns
                // regenNpc off for 3 s.
                if (EventManager.instance.eventStart && regenNpc)
                {
                    // New spawns start only when no spawn is waiting and free slots remain. The AI
                    // row moves forward first if the score has reached the current row's
                    // threshold.
                    if (!createNpc && currentNpcCount < maxNpcCount)
                    {
                        if (inGameUI.Score >= currentAISocre)
                        {
                            CalcAIVariation();
                        }

                        // Starts the lane-0 spawner, which fires after 2 s, and once playTime
                        // passes 5 s also the lane-1 spawner, which fires after 5 s. Both set
                        // createNpc at once, so later fixed steps skip this block until one of
                        // them finishes.
                        if (Time.time > lastTime + 0.4f)
                        {
                            StartCoroutine(BattleNpcCreate(0));
                            if (playTime > 5)
                            {
                                StartCoroutine(BattleNpcCreate(1));
                            }
                        }
                    }
                    
                    // Destroyed battle NPCs are cleared from their slots every fixed step, so
                    // currentNpcCount frees space for new spawns.
                    UpdateBattleNpc();

                    if (fever)
                    {
                        feverCheckTime += Time.deltaTime;

                        // In the last 5 s of fever the end effect shows a frame counting up. For
                        // example, feverTime 10 and feverCheckTime 7.4 leave 2.6 s, so frame
                        // (int)(5 - 2.6) = 2 is shown.
                        if (playerC.feverTime - feverCheckTime < 5.0f && playerC.feverTime - feverCheckTime > 0)
                        {
                            inGameUI.FeverEndEff.Color = new Color(1f, 1f, 1f, 1f);
                            inGameUI.FeverEndEff.PlayAnim(0);
                            inGameUI.FeverEndEff.SetCurFrame((int)(5.0f - (playerC.feverTime - feverCheckTime)));
                            inGameUI.FeverEndEff.PauseAnim();
                        }

                        // Fever spawning stops 0.5 s before the fever ends. Until then, every 0.75
                        // s a wave of 1 to 4 cars spawns (Range(1,5)), up to 12 per fever.
                        if (feverCheckTime < playerC.feverTime - 0.5f)
                        {
                            feverNpcCreateDelay += Time.deltaTime;
                            if (feverNpcCreateDelay >= 0.75f)
                            {
                                feverNpcCreateDelay = 0f;

                                if (feverNpcCount < 12)
                                {
                                    int t = UnityEngine.Random.Range(1, 5);
                                    for (int i = 0; i < t; i++)
                                    {
                                        FeverNpcCreate();
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Outside fever the end effect is kept fully transparent.
                        inGameUI.FeverEndEff.Color = new Color(1f, 1f, 1f, 0f);
                    }
                    
                    // When the car passes the next event position, the event is disarmed and
                    // EventManager's coroutine is started on this component. StopAllCoroutines
                    // here therefore also stops it.
                    if (EventManager.instance.evnetEnable)
                    {
                        if (playerC.carPos.z >= EventManager.instance.currentEventPosition)
                        {
                            EventManager.instance.evnetEnable = false;
                            StartCoroutine(EventManager.instance.EventEanble());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the map once per non-retry reset. CreatePlayer is retried on each call until it
    /// succeeds, because it returns early without setting createPlayer when no car prefab was
    /// found.
    /// </summary>
    public void CreateObjects()
    {
        if (!createMap)
        {
            MapManager.instance.CreateMap(selectMapIndex);
            createMap = true;
        }

        if(!createPlayer)
        {
            CreatePlayer();            
        }
    }

    private void CreatePlayer()
    {
        // A missing car row is only logged and execution continues.
        Data_Car data = DataManager.instance.GetCar(PlayerData.instance.myInfo.currentCar.carID);
        if (data == null)
        {
            LogManager.LogError("myCar is Null");
        }

        // Reuses an existing player object. When tt_InGame[0] is false, the loop breaks on its
        // first pass with prefab 4 and car row 10203. Otherwise the first prefab whose name equals
        // the current car's name is used. An empty car list leaves player null.
        if (player == null)
        {
            for (int i = 0; i < PlayerData.instance.cars.Count; i++)
            {
                if (!PlayerData.instance.myInfo.tt_InGame[0])
                {
                    player = Instantiate(PlayerData.instance.cars[4]) as GameObject;
                    data = DataManager.instance.GetCar(10203);
                    break;
                }
                else
                {
                    if (PlayerData.instance.cars[i].name == PlayerData.instance.myInfo.currentCar.name)
                    {
                        player = Instantiate(PlayerData.instance.cars[i]) as GameObject;
                        break;
                    }
                }
            }
        }

        if (player)
        {
            player.tag = "Player";
            // Adds a new Player component to the car. Everything below configures that component.
            playerC = player.AddComponent<Player>();
        }
        else
        {
            return;
        }

        // Engine and booster rows come from the player's current car, replaced by fixed rows when
        // tt_InGame[0] is false, matching the fixed car above.
        Data_Engine eData = DataManager.instance.GetEngine(PlayerData.instance.myInfo.currentCar.engineID);
        Data_BoosterCnt boosterCntData = DataManager.instance.GetBoosterCnt(PlayerData.instance.myInfo.currentCar.boosterCntID);
        Data_BoosterTime boosterTimeData = DataManager.instance.GetBoosterTime(PlayerData.instance.myInfo.currentCar.boosterTimeID);

        if (!PlayerData.instance.myInfo.tt_InGame[0])
        {
            eData = DataManager.instance.GetEngine(12030);
            boosterCntData = DataManager.instance.GetBoosterCnt(22030);
            boosterTimeData = DataManager.instance.GetBoosterTime(32030);
        }

        // Magnet children start disabled. A child tagged Body gets an initialized Booster that
        // playerC drives through boosterC.
        for (int i = 0; i < player.transform.GetChildCount(); i++)
        {
            Transform child = player.transform.GetChild(i);

            if (child.name.Contains("Magnet"))
            {
                child.gameObject.SetActiveRecursively(false);
            }
            else if (child.tag == "Body")
            {
                Booster booster = child.gameObject.AddComponent<Booster>();
                if (booster != null)
                {
                    booster.Initialize();
                    playerC.boosterC = booster;
                }
            }
        }

        player.transform.position = startPosition;

        // The car's three ability rows are applied in order through SetupAbility, which fills
        // playerC.ability as read below.
        Data_CarAbility ability = DataManager.instance.GetCarAbility(data.Ability_1);
        playerC.SetupAbility(ability.Type, ability.Data);
        ability = DataManager.instance.GetCarAbility(data.Ability_2);
        playerC.SetupAbility(ability.Type, ability.Data);
        ability = DataManager.instance.GetCarAbility(data.Ability_3);
        playerC.SetupAbility(ability.Type, ability.Data);

        playerC.license = data.Class;
        playerC.maxSpeed = eData.Speed_Max;
        playerC.baseAccel = eData.Speed_Acc;
        playerC.handle = data.Handle;
        playerC.boosterSpeed = boosterCntData.Speed_Max;
        playerC.boosterAccel = boosterCntData.Speed_Acc;
        playerC.boosterCount = boosterCntData.BoosterCnt;
        playerC.boosterDurationTime = boosterTimeData.BoosterTime;
        // The booster time row sets both the boost duration and the boost gauge maximum.
        playerC.BoostMaxValue = boosterTimeData.BoosterTime;
        playerC.feverTime = data.Fevertime;

        // Only multipliers of 1 or more lengthen fever. For example, Fevertime 8 with feverTimeInc
        // 1.25 gives 10 s, while a value of 0.9 is ignored.
        if (playerC.ability.feverTimeInc >= 1)
        {
            playerC.feverTime = playerC.feverTime * playerC.ability.feverTimeInc;
        }

        createPlayer = true;

        // The fever background is created once, moved under this manager's transform and given the
        // player so it can follow the car.
        if (feverResource)
        {
            if (feverObject == null)
                feverObject = Instantiate(feverResource) as GameObject;

            feverObject.transform.localPosition = new Vector3(0, 0, -1000);
            feverObject.transform.parent = this.transform;
            feverObject.GetComponent<FeverBackground>().player = playerC;
        }
    }

    /// <summary>
    /// Places a wall of five prefab-18 cars, one per lane, 500 units ahead of the player. They are
    /// flagged as destroyers and fever NPCs and are not added to any tracking list.
    /// </summary>
    public void ttTruckLine()
    {
        Vector3 pos = playerC.carPos;
        pos.y = 0.1f;
        pos.z += 500;

        for (int i = 0; i < 5; i++)
        {
            pos.x = playerC.lineOffsets[i];

            GameObject npc = Instantiate(PlayerData.instance.cars[18], pos, PlayerData.instance.cars[18].transform.rotation) as GameObject;
            npc.name = "Line_" + npc.name;
            npc.tag = "Npc";
            Npc npcC = npc.AddComponent<Npc>();

            // Same child setup as every spawned car: Magnet children are disabled, and CarCollider
            // children get a CollisionCheck with their BoxCollider made a trigger, so a
            // BoxCollider must exist on them.
            for (int j = 0; j < npc.transform.GetChildCount(); j++)
            {
                Transform child = npc.transform.GetChild(j);

                if (child.name.Contains("Magnet"))
                {
                    child.gameObject.SetActiveRecursively(false);
                }
                else if (child.name.Contains("CarCollider"))
                {
                    child.gameObject.AddComponent<CollisionCheck>();
                    child.GetComponent<BoxCollider>().isTrigger = true;
                }
            }

            npcC.currentLine = i;
            npcC.wantedLine = i;
            npcC.aiType = 1;
            npcC.maxSpeed = 100;
            npcC.baseAccel = 10;
            npcC.weight = 0;
            npcC.boosterSpeed = 100;
            npcC.boosterAccel = 70;
            npcC.license = 1;
            npcC.feverNpc = true;
            npcC.destroyer = true;
        }
    }

    /// <summary>
    /// Places five prefab-16 cars, one per lane, 300 units ahead. Unlike ttTruckLine they are not
    /// destroyers, and they are not tracked in any list.
    /// </summary>
    public void ttBuleCar()
    {
        Vector3 pos = playerC.carPos;
        pos.y = 0.1f;
        pos.z += 300;

        for (int i = 0; i < 5; i++)
        {
            pos.x = playerC.lineOffsets[i];

            GameObject npc = Instantiate(PlayerData.instance.cars[16], pos, PlayerData.instance.cars[16].transform.rotation) as GameObject;
            npc.name = "Tuto_" + npc.name;
            npc.tag = "Npc";
            Npc npcC = npc.AddComponent<Npc>();

            for (int j = 0; j < npc.transform.GetChildCount(); j++)
            {
                Transform child = npc.transform.GetChild(j);

                if (child.name.Contains("Magnet"))
                {
                    child.gameObject.SetActiveRecursively(false);
                }
                else if (child.name.Contains("CarCollider"))
                {
                    child.gameObject.AddComponent<CollisionCheck>();
                    child.GetComponent<BoxCollider>().isTrigger = true;
                }
            }

            npcC.currentLine = i;
            npcC.wantedLine = i;
            npcC.aiType = 1;
            npcC.maxSpeed = 100;
            npcC.baseAccel = 10;
            npcC.weight = 0;
            npcC.boosterSpeed = 100;
            npcC.boosterAccel = 70;
            npcC.license = 1;
            npcC.destroyer = false;
            npcC.feverNpc = true;
        }
    }

    /// <summary>
    /// lineTimer is the playTime of the next formation, lineNpccount counts formations spawned, and
    /// lineCreate is the car count of the current formation.
    /// </summary>
    float lineTimer = 7;
    int lineNpccount = 0;
    int lineCreate = 5;
    /// <summary>
    /// Spawns a formation of blocking cars starting 200 units ahead. lineRandom runs from 1 to 99:
    /// 1-20 gives 3 cars with a random offset, 21-50 gives 4, and the rest give 5. The pattern roll
    /// stays a whole number 1 to 3 even though it is stored as a float.
    /// </summary>
    public void LineCarCreate()
    {
        Vector3 pos = playerC.carPos;
        pos.y = 0.1f;
        pos.z += 200;
        GameObject npc = null;
        float rand = UnityEngine.Random.Range(1, 4); //1:left, 2:right, 3:random
        int x = 0;
        int z = 4;
        int roop = 0;
        int randN = 0;
        int lineRandom = UnityEngine.Random.Range(1, 100);
        // Only 3-car formations shift. Pattern 3 may start at lane 1, pattern 2 may start at lane
        // 2 or 3 instead of 4, and pattern 1 may start at lane 1 instead of 0, so every lane index
        // stays within 0 to 4.
        if(lineRandom >= 1 && lineRandom <= 20)
        {
            lineCreate = 3;
            if (rand == 3)
                x = UnityEngine.Random.Range(0, 2);
            else if (rand == 2)
                z = UnityEngine.Random.Range(2, 4);
            else
                roop = UnityEngine.Random.Range(0, 2);
        }
        else if (lineRandom >= 21 && lineRandom <= 50)
        {
            lineCreate = 4;
        }
        else
        {
            lineCreate = 5;
        }
        
        
        // All formation cars use battle row (1,1) for acceleration, weight and booster values, but
        // their top speed is fixed at 140 below.
        Data_BattleNpc data = DataManager.instance.GetBattleNpc(1, 1);

        for (int i = 0; i < lineCreate; i++)
        {
            // Pattern 1 steps up through the lanes and pattern 2 steps down, each car 20 units
            // further ahead. Pattern 3 lines cars up side by side. For example, 3 cars with
            // pattern 2 starting at lane 3 land in lanes 3, 2 and 1 at +220, +240 and +260.
            if (rand == 1)
            {

                pos.x = playerC.lineOffsets[roop]; 
                pos.z += 20;
                randN = roop;
                roop++;
            }
            else if (rand == 2)
            {
                pos.x = playerC.lineOffsets[z];
                pos.z += 20;
                randN = z;
                z--;
            }

            else
            {
                pos.x = playerC.lineOffsets[i + x];
                randN = i + x;
            }

            // Map 1 and map 2 use their own prefabs (21 and 22). Every other map uses prefab 16.
            if (selectMapIndex == 1)
            {
                npc = Instantiate(PlayerData.instance.cars[21], pos, PlayerData.instance.cars[21].transform.rotation) as GameObject;
            }
            else if (selectMapIndex == 2)
            {
                npc = Instantiate(PlayerData.instance.cars[22], pos, PlayerData.instance.cars[22].transform.rotation) as GameObject;
            }
            else
            {   
             npc = Instantiate(PlayerData.instance.cars[16], pos, PlayerData.instance.cars[16].transform.rotation) as GameObject;   
            }
            
            npc.name = "Line_" + npc.name;
            npc.tag = "Npc";
            Npc npcC = npc.AddComponent<Npc>();

            for (int j = 0; j < npc.transform.GetChildCount(); j++)
            {
                Transform child = npc.transform.GetChild(j);

                if (child.name.Contains("Magnet"))
                {
                    child.gameObject.SetActiveRecursively(false);
                }
                else if (child.name.Contains("CarCollider"))
                {
                    child.gameObject.AddComponent<CollisionCheck>();
                    child.GetComponent<BoxCollider>().isTrigger = true;
                }
            }

            npcC.currentLine = randN;
            npcC.wantedLine = randN;
            npcC.aiType = 1;
            npcC.maxSpeed = 140;
            npcC.baseAccel = data.Speed_Acc;
            npcC.weight = data.Weight;
            npcC.boosterSpeed = data.BoosterSpeed;
            npcC.boosterAccel = data.BoosterAcc;
            npcC.license = 1;
            npcC.destroyer = false;
            npcC.feverNpc = true;

            // Tracked so LateEventNPCDelete can remove formation cars the player has passed.
            lineNpcList.Add(npc);
        }        
    }

    /// <summary>
    /// Builds one battle NPC into npcList[index]. BattleNpcCreate passes the difficulty band, a
    /// free slot, a lane from 0 to 4 and count 0 or 1 for the first or second car of the pair.
    /// </summary>
    private void CreateNpc(int eventDifficulty, int index, int line, int count)
    {
        if (PlayerData.instance && DataManager.instance)
        {
            int rand = 0;
            float randF = UnityEngine.Random.Range(0f, 100f);
            float currentPercent = 0f;

            // Picks the AI type by cumulative weights. For example, with weights {40,30,20,5,5,0}
            // and randF 75, the running totals are 40, 70 and 90, so type 3 is chosen. If randF is
            // above the total, rand stays 0 and goes to the table lookup unchanged.
            for (int i = 0; i < 6; i++)
            {
                currentPercent += aiList[i];
                if (randF <= currentPercent)
                {
                    rand = i + 1;
                    break;
                }
            }

            // Right after a continue the type is rolled evenly from 1 to 6 and types 4 and 5 are
            // mostly turned into 6. That happens every time below AI row 10 and when randF is 90
            // or less below row 20 (80 or less after). The mix ends after the 6th, 9th or 11th
            // spawn because skipNpc is checked after being incremented.
            if (continueNpc)
            {
                skipNpc++;
                rand = UnityEngine.Random.Range(1, 7);

                if (currentAI < 10)
                {
                    if (rand > 3)
                    {
                        rand = 6;
                    }

                    if (skipNpc > 5)
                    {
                        continueNpc = false;
                    }
                }
                else if (currentAI < 20)
                {
                    if (rand > 3 && randF <= 90)
                    {
                        rand = 6;
                    }

                    if (skipNpc > 8)
                    {
                        continueNpc = false;
                    }
						
                }
                else
                {
                    if (rand > 3 && randF <= 80)
                    {
                        rand = 6;
                    }

                    if (skipNpc > 10)
                    {
                        continueNpc = false;
                    }
                }
            }

            // When tt_InGame[0] is false, the TTGame state narrows the types: state3 rerolls types
            // 4 and 5 into 1 to 3, and state4 and state5 force type 4 or 5.
            if (!PlayerData.instance.myInfo.tt_InGame[0])
            {
                if (TTGame.instance.state == TTGame.State.state3 )
                {
                    if (rand == 4 || rand == 5)
                        rand = UnityEngine.Random.Range(1, 4);
                }

                if (TTGame.instance.state == TTGame.State.state4)
                {
                    if (rand == 1 || rand == 2 || rand == 3 || rand == 6)
                        rand = UnityEngine.Random.Range(4, 6);
                }

                if (TTGame.instance.state == TTGame.State.state5)
                {
                    if (rand == 1 || rand == 2 || rand == 3 || rand == 6)
                        rand = UnityEngine.Random.Range(4, 6);
                }
            }

            // A missing row for this difficulty and type, including type 0, ends the spawn quietly
            // with the slot left empty.
            Data_BattleNpc data = DataManager.instance.GetBattleNpc(eventDifficulty, rand);
            if (data == null)
            {
                return;
            }

            Vector3 pos = playerC.carPos;
            pos.y = 0.1f;
            
            // Cars rolled at least 30% faster than the player's top speed spawn 15 or 25 units
            // behind so they catch up. For example, maxSpeed 200 sets the threshold at 260, so
            // rSpeed 270 spawns behind. Slower cars spawn ahead: 220 for the first of the pair,
            // and for the second 240-259 up to 270-289 by player license (int Range excludes the
            // top).
            float speed = playerC.maxSpeed * 0.3f;
            float rSpeed = UnityEngine.Random.Range(data.Speed_Min, data.Speed_Max);
            if (playerC.maxSpeed + speed <= rSpeed)
            {
                if (count == 0)
                    pos.z -= 15;
                else
                    pos.z -= 25;
            }
            else
            {
                if (count == 0)
                    pos.z += 220;
                else
                {
                    float rZ = 0;
                    // A player license outside 1 to 4 leaves rZ at 0, so the second car spawns
                    // level with the player.
                    switch (playerC.license)
                    {
                        case 1:
                            rZ = UnityEngine.Random.Range(240, 260);
                            break;

                        case 2:
                            rZ = UnityEngine.Random.Range(250, 270);
                            break;

                        case 3:
                            rZ = UnityEngine.Random.Range(260, 280);
                            break;

                        case 4:
                            rZ = UnityEngine.Random.Range(270, 290);
                            break;
                    }

                    pos.z += rZ;
                }
            }
            
            pos.x = playerC.lineOffsets[line];

            string objName = data.Name;
            #region 노말카 오브젝트 이름 변경(FBX)
            // On maps 1 and 2 the row's prefab name is swapped for a map variant by AI type. For
            // type 6 the booster variant is rolled only on the first pass, with 34 chances in 100
            // (0 to 33). The first prefab whose name contains objName is used.
            for (int i = 0; i < PlayerData.instance.cars.Count; i++)
            {
                if(selectMapIndex == 1)
                {
                    switch (data.AIType)
                    {
                        case 1:
                            objName = "BlueJapan";
                            break;
                        case 2:
                            objName = "RedJapan";
                            break;
                        case 3:
                            objName = "YellowJapan";
                            break;
                        case 6:
                            int ran = UnityEngine.Random.Range(0, 100);
                            if (i == 0 && ran <= 33)
                                objName = "BoosterJapan";
                            break;
                    }
                }
                else if (selectMapIndex == 2)
                {
                    switch (data.AIType)
                    {
                        case 1:
                            objName = "BluePremium";
                            break;
                        case 2:
                            objName = "RedPremium";
                            break;
                        case 3:
                            objName = "YellowPremium";
                            break;
                        case 6:
                            int ran = UnityEngine.Random.Range(0, 100);
                            if (i == 0 && ran <= 33)
                                objName = "BoosterPremium";
                            break;
                    }
                }

                if (PlayerData.instance.cars[i].name.Contains(objName))
                {
                    npcList[index] = Instantiate(PlayerData.instance.cars[i], pos, PlayerData.instance.cars[i].transform.rotation) as GameObject;
                    npcList[index].name = "Enemy_" + npcList[index].name;
                    break;
                }
            }
            #endregion
            // No matching prefab leaves the slot empty. The error names the row, and the caller
            // still counts the slot as used.
            if (npcList[index] == null)
            {
                LogManager.LogError("battleNpc is Null : " + data.Name);
                return;
            }

            npcList[index].tag = "Npc";
            Npc npcC = npcList[index].AddComponent<Npc>();

            for (int i = 0; i < npcList[index].transform.GetChildCount(); i++)
            {
                Transform child = npcList[index].transform.GetChild(i);

                if (child.name.Contains("Magnet"))
                {
                    child.gameObject.SetActiveRecursively(false);
                }
                else if (child.name.Contains("CarCollider"))
                {
                    child.gameObject.AddComponent<CollisionCheck>();
                    child.GetComponent<BoxCollider>().isTrigger = true;
                }
                else if (child.tag == "Body" && data.Type == 1)
                {
                    Booster booster = child.gameObject.AddComponent<Booster>();
                    if (booster)
                    {
                        booster.Initialize();
                    }
                }
            }

            npcC.currentLine = line;
            npcC.wantedLine = line;
            npcC.maxSpeed = rSpeed;
            npcC.baseAccel = data.Speed_Acc;
            npcC.weight = data.Weight;
            npcC.boosterSpeed = data.BoosterSpeed;
            npcC.boosterAccel = data.BoosterAcc;
            npcC.license = data.LicenseLv;
            npcC.boosterCoolTime = data.BoosterCoolTime;
            // Stores the rolled type, which may differ from the row's AIType after the continue or
            // tutorial overrides. Types 4 and 5 become destroyers, and a row AIType of 6 starts
            // the NPC's BoosterReady coroutine on this manager, so StopAllCoroutines here also
            // stops it.
            npcC.aiType = rand;
            
            if (npcC.aiType == 4 || npcC.aiType == 5)
            {
                npcC.destroyer = true;
            }

            if (data.AIType == 6)
            {
                StartCoroutine(npcC.BoosterReady());
            }
        }
    }

    /// <summary>
    /// Spawns one fever car 200-249 units ahead in a random lane, using battle difficulty 99 and
    /// the same weighted type pick as CreateNpc. Only successful spawns count toward the cap of 12.
    /// </summary>
    private void FeverNpcCreate()
    {
        if (feverNpcCount >= 12)
            return;

        int rand = 0;
        float randF = UnityEngine.Random.Range(0f, 100f);
        float currentPercent = 0f;

        for (int i = 0; i < 6; i++)
        {
            currentPercent += aiList[i];
            if (randF <= currentPercent)
            {
                rand = i + 1;
                // When tt_InGame[0] is false and TTGame is in state5, types 1, 2, 3 and 6 are
                // replaced by type 4 or 5.
                if (!PlayerData.instance.myInfo.tt_InGame[0] && TTGame.instance.state == TTGame.State.state5)
                {
                    if (rand == 1 || rand == 2 || rand == 3 || rand == 6)
                        rand = UnityEngine.Random.Range(4, 6);
                }
                break;
            }
        }
        Data_BattleNpc data = DataManager.instance.GetBattleNpc(99, rand);
        if (data == null)
        {
            LogManager.LogError("BattleNpc data null");
            return;
        }

        Vector3 pos = playerC.carPos;
        pos.y = 0.1f;
        pos.z += UnityEngine.Random.Range(200, 250);

        int index = UnityEngine.Random.Range(0, 5);
        pos.x = playerC.lineOffsets[index];


        GameObject npc = null;
        string objName = data.Name;
        #region 노말카 오브젝트 이름 변경(FBX)
        for (int i = 0; i < PlayerData.instance.cars.Count; i++)
        {
            if (selectMapIndex == 1)
            {
                switch (data.AIType)
                {
                    case 1:
                        objName = "BlueJapan";
                        break;
                    case 2:
                        objName = "RedJapan";
                        break;
                    case 3:
                        objName = "YellowJapan";
                        break;
                    case 6:
                        int ran = UnityEngine.Random.Range(0, 100);
                        if (i == 0 && ran <= 33)
                            objName = "BoosterJapan";
                        break;
                }
            }
            else if (selectMapIndex == 2)
            {
                switch (data.AIType)
                {
                    case 1:
                        objName = "BluePremium";
                        break;
                    case 2:
                        objName = "RedPremium";
                        break;
                    case 3:
                        objName = "YellowPremium";
                        break;
                    case 6:
                        int ran = UnityEngine.Random.Range(0, 100);
                        if (i == 0 && ran <= 33)
                            objName = "BoosterPremium";
                        break;
                }
            }

            if (PlayerData.instance.cars[i].name.Contains(objName))
            {
                npc = Instantiate(PlayerData.instance.cars[i], pos, PlayerData.instance.cars[i].transform.rotation) as GameObject;
                npc.name = "Enemy_" + npc.name;
                feverNpcList.Add(npc);
                break;
            }
        }
        #endregion
        if (npc == null)
        {
            LogManager.LogWarning("FeverNpc Error");
            return;
        }

        npc.tag = "Npc";
        Npc npcC = npc.AddComponent<Npc>();
        
        for (int i = 0; i < npc.transform.GetChildCount(); i++)
        {
            Transform child = npc.transform.GetChild(i);

            if (child.name.Contains("Magnet"))
            {
                child.gameObject.SetActiveRecursively(false);
            }
            else if (child.name.Contains("CarCollider"))
            {
                child.gameObject.AddComponent<CollisionCheck>();
                child.GetComponent<BoxCollider>().isTrigger = true;
            }
            else if (child.tag == "Body" && data.Type == 1)
            {
                Booster booster = child.gameObject.AddComponent<Booster>();
                if (booster)
                {
                    booster.Initialize();
                }
            }
        }

        npcC.currentLine = index;
        npcC.wantedLine = index;
        // Speed spans 0.3 times the row's minimum to 1.3 times its maximum. For example, min 100
        // and max 150 give 30 to 195.
        npcC.maxSpeed = UnityEngine.Random.Range(data.Speed_Min * 0.3f, data.Speed_Max * 1.3f);
        npcC.baseAccel = data.Speed_Acc;
        npcC.weight = data.Weight;
        npcC.boosterSpeed = data.BoosterSpeed;
        npcC.boosterAccel = data.BoosterAcc;
        // License rises with play time: level 1 up to 150 s, level 2 up to 270 s, and level 3
        // after that.
        int lv = 1;
        if (playTime <= 150)
            lv = 1;
        else if (playTime <= 270)
            lv = 2;
        else
            lv = 3;
        npcC.license = lv;
        npcC.boosterCoolTime = data.BoosterCoolTime;
        npcC.aiType = rand;
        npcC.feverNpc = true;
        if (npcC.aiType == 4 || npcC.aiType == 5)
        {
            npcC.destroyer = true;
        }

        feverNpcCount++;
    }

    /// <summary>
    /// Waits 2 s for the lane-0 spawner or 5 s for the lane-1 spawner, then fills up to two
    /// consecutive free slots. The yield always waits because createNpc was just set. If no event
    /// is running when it wakes, createNpc stays true, which blocks new spawns until Reset or a
    /// continue clears it.
    /// </summary>
    private IEnumerator BattleNpcCreate(int index)
    {
        createNpc = true;
        float time = 2.0f;
        if (index == 0)
            time = 2.0f;
        else if (index == 1)
        {
            time = 5.0f; //5초만에 한대 생성됨
            lastTime = Time.time;
        }
        
        if (createNpc)
            yield return new WaitForSeconds(time);
        else
            yield return null;

        if (EventManager.instance.eventStart)
        {
            createNpc = false;
            int eventDifficulty = 1;
            // Difficulty follows play time: 1 up to 60 s, 2 up to 150 s, 3 up to 270 s, and 4
            // after that. For example, 100 s gives band 2. TTGame state3 outside normal play
            // forces band 1.
            if (playTime <= 60)
                eventDifficulty = 1;
            else if (playTime <= 150)
                eventDifficulty = 2;
            else if (playTime <= 270)
                eventDifficulty = 3;
            else
                eventDifficulty = 4;
            if (!PlayerData.instance.myInfo.tt_InGame[0])
            {
                if (TTGame.instance.state == TTGame.State.state3 )
                {
                    eventDifficulty = 1;
                }
            }
            int line = -1;
            for (int i = 0; i < 2; i++)
            {
                // Fills only the slot at currentNpcCount, and only while it is empty.
                // UpdateBattleNpc packs live cars to the front so this slot is normally free. The
                // lane is chosen with 20% chance each.
                if (currentNpcCount < maxNpcCount && npcList[currentNpcCount] == null)
                {
                    float rand = UnityEngine.Random.Range(0f, 100f);
                    if (rand <= 20)
                        line = 0;
                    else if (rand <= 40)
                        line = 1;
                    else if (rand <= 60)
                        line = 2;
                    else if (rand <= 80)
                        line = 3;
                    else
                        line = 4;

                    // i is passed as count, so the first car of the pair uses the closer ahead
                    // distance (220) and the second the license-based one.
                    CreateNpc(eventDifficulty, currentNpcCount, line, i);
                    currentNpcCount++;
                }
            }
        }
    }

    /// <summary>
    /// Sets up a new run once per started game: builds the map and car, links the move controller,
    /// resets the car and fills the boost, fever, time, item and heart UI. gameStart itself is not
    /// set here.
    /// </summary>
    public void StartGame()
    {
        if (!gameStart)
        {
            CreateObjects();

            if(playerC != null)
                inGameUI.moveController.SetPlayer(playerC);

            playerC.Reset(0);            
            
            inGameUI.BoostCount = (int)playerC.boosterCount;

            // Fever charges by license: 1 for licenses 1 and 2, 2 for license 3 and 3 for license
            // 4. Other licenses leave the previous UI value.
            switch (playerC.license)
            {
                case 1:
                    {
                        inGameUI.FeverCount = 1;
                    }
                    break;
                case 2:
                    {
                        inGameUI.FeverCount = 1;
                    }
                    break;
                case 3:
                    {
                        inGameUI.FeverCount = 2;
                    }
                    break;
                case 4:
                    {
                        inGameUI.FeverCount = 3;
                    }
                    break;
            }
            
            // Must come before BuyItemSetting, which can replace these 45 s with 75 s when a time
            // item is owned.
            inGameUI.Time = 45000;
            lapTime = 45;

            if(feverObject != null)
                feverObject.SetActiveRecursively(true);

            BuyItemSetting();
            inGameUI.SetHeart((int)playerC.currentLife);
            
            EventManager.instance.InitDifficulty();
        }
    }

    #region ItemSetting
    /// <summary>
    /// Uses one of each owned consumable (counts of at least 1) and decrements its count. It sets
    /// the matching playerC item flag and shows the item's icon frame in the next free slot, from
    /// left to right. For example, owning only the exp and time items puts frame 0 in slot 0 and
    /// frame 4 in slot 1, and hides slots 2 and up.
    /// </summary>
    public void BuyItemSetting()
    {
        for (int i = 0; i < inGameUI.StoreItem.Length; i++)
        {
            inGameUI.StoreItem[i].gameObject.SetActiveRecursively(true);
        }
        int index = 0;

        if (PlayerData.instance.myInfo.expIncCnt >= 1.0f)
        {
            PlayerData.instance.myInfo.expIncCnt--;
            playerC.itemUse_Exp2x = 99f;
            inGameUI.StoreItem[index].PlayAnim(0);
            inGameUI.StoreItem[index].SetCurFrame(0);
            inGameUI.StoreItem[index].PauseAnim();
            index++;
        }

        if (PlayerData.instance.myInfo.boosterNoDelayCnt >= 1.0f)
        {
            PlayerData.instance.myInfo.boosterNoDelayCnt--;
            playerC.itemUse_BoosterDirect = 88f;
            inGameUI.StoreItem[index].PlayAnim(0);
            inGameUI.StoreItem[index].SetCurFrame(1);
            inGameUI.StoreItem[index].PauseAnim();
            index++;
        }

        if (PlayerData.instance.myInfo.boosterTimeIncCnt >= 1.0f)
        {
            PlayerData.instance.myInfo.boosterTimeIncCnt--;
            playerC.itemUse_BoosterTimeUp = 77f;
            playerC.boosterDurationTime += 0.5f;
            inGameUI.StoreItem[index].PlayAnim(0);
            inGameUI.StoreItem[index].SetCurFrame(2);
            inGameUI.StoreItem[index].PauseAnim();
            index++;
        }

        if (PlayerData.instance.myInfo.destroyScoreIncCnt >= 1.0f)
        {
            PlayerData.instance.myInfo.destroyScoreIncCnt--;
            // CalcScore checks this flag for the value 66 to apply its extra 10% on destroyScore.
            playerC.itemUse_DestroyScoreInc = 66f;
            inGameUI.StoreItem[index].PlayAnim(0);
            inGameUI.StoreItem[index].SetCurFrame(3);
            inGameUI.StoreItem[index].PauseAnim();
            index++;
        }

        if (PlayerData.instance.myInfo.timeIncCnt >= 1.0f)
        {
            PlayerData.instance.myInfo.timeIncCnt--;
            playerC.itemUse_ItemInc = 55f;
            inGameUI.Time = 75000;
            lapTime = 75;
            inGameUI.StoreItem[index].PlayAnim(0);
            inGameUI.StoreItem[index].SetCurFrame(4);
            inGameUI.StoreItem[index].PauseAnim();
            index++;
        }

        // Hides every slot from the first unused one on.
        for (int i = 0; i < inGameUI.StoreItem.Length; i++)
        {
            if (index <= i)
            {
                inGameUI.StoreItem[i].gameObject.SetActiveRecursively(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Plays the warning once per second. It stops and clears timeOut if time is raised above 10 s,
    /// and also stops once lapTime reaches 0.
    /// </summary>
    private IEnumerator TimeOutCount()
    {
        while (timeOut)
        {
            if (lapTime > 10)
            {
                timeOut = false;
                break;
            }

            SoundManager.instance.PlaySFX("time_out");
            yield return new WaitForSeconds(1.0f);
            if (lapTime <= 0.0f)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Runs the finish again with the last end type. gameStart is forced on first because
    /// _RacingFinish returns early when it is false.
    /// </summary>
    public void ViewFinish()
    {
        gameStart = true;
        StartCoroutine(_RacingFinish(pEndType));
    }

    public int pEndType;
    public void RacingFinish(int endType)
    {
        StartCoroutine(_RacingFinish(endType));
        pEndType = endType;
    }

    /// <summary>
    /// Ends the race: on the first death of a run it waits 2 s and plays the farewell sound, then
    /// stops this component's coroutines, removes NPCs and stops the car. Outside normal play it
    /// goes to ContinueGame2. Otherwise the continue popup answers 1 to continue or 2 to show
    /// results.
    /// </summary>
    private IEnumerator _RacingFinish(int endType)
    {
        inGameUI.OilEff.InitEffect();
        if (firstDead)
        {
            yield return new WaitForSeconds(2f);
            SoundManager.instance.PlaySFX("end_byebye1");
            firstDead = false;
        }
        
        // A finish that arrives after the game already stopped ends here, so results and the popup
        // are not shown twice.
        if (!gameStart)
            yield break;

        StopAllCoroutines();
        LogFPS();

        ResetBattleNpc();

        gameStart = false;
        gameEnd = true;
        playerC.state = CarState.stop;

        if (!PlayerData.instance.myInfo.tt_InGame[0])
        {
            ContinueGame2();
            yield break;
        }

        if (!continueItemUse)
        {            
            CheckRemainScore();
            if (inGameUI.ContinueEff != null)
            {
                // Answer 1 continues the race. Answer 2 resets events, computes and shows the
                // result window and hides the fever background. Other answers do nothing.
                inGameUI.ContinueEff.Show(checkTitleIndex, (ret) =>
                {
                    LogManager.Log("ContinueCoroutine : " + ret.ToString());
                    if (ret == 1)
                    {                        
                        continueItemUse = true;
                        ContinueGame();
                    }
                    else
                    {
                        if (ret == 2) //NO
                        {
                            EventManager.instance.Reset();
                            CalcResult();
                            inGameUI.WndResult.ActStart();

                        if (feverObject != null)
                            feverObject.SetActiveRecursively(false);
                    }
                    }
                });
            }
        }
        else
        {
            if(!PlayerData.instance.myInfo.tt_InGame[0] )
            {
                EventManager.instance.Reset();
                CalcResult();
                inGameUI.WndResult.ActStart();

                if (feverObject != null)
                    feverObject.SetActiveRecursively(false);
                yield break;
                
            }
            else
            {
                // Once a continue was already used, the popup is offered again with the same
                // handling of answers 1 and 2.
                CheckRemainScore();
                if (inGameUI.ContinueEff != null)
                {
                    inGameUI.ContinueEff.Show(checkTitleIndex, (ret) =>
                    {
                        LogManager.Log("ContinueCoroutine : " + ret.ToString());
                        if (ret == 1)
                        {
                            continueItemUse = true;
                            ContinueGame();
                        }
                        else if (ret == 2) //NO
                        {
                            EventManager.instance.Reset();
                            CalcResult();
                            inGameUI.WndResult.ActStart();

                            if (feverObject != null)
                                feverObject.SetActiveRecursively(false);
                        }
                    });
                }
            }
            
        }
    }
    /// <summary>
    /// Shows the continue popup with the same handling of answers 1 and 2, but any other answer
    /// opens it again, so it repeats until the player picks 1 or 2.
    /// </summary>
    public void ShowContinueAgain()
    {


        inGameUI.ContinueEff.Show(checkTitleIndex, (ret) =>
        {
            LogManager.Log("ContinueCoroutine : " + ret.ToString());
            if (ret == 1) //YES inGame
            {
                continueItemUse = true;
                ContinueGame();
            }
            else
            {
                if (ret == 2) //NO display Result round
                {
                    EventManager.instance.Reset();

                    CalcResult();
                    inGameUI.WndResult.ActStart();
                    if (feverObject != null)
                        feverObject.SetActiveRecursively(false);

                }
                else
                {
                    ShowContinueAgain();
                }
            }


        });
    }
    /// <summary>
    /// Fills the popup's remaining-progress widgets for the first title whose NeedScore is above
    /// the reference score. The reference is the current score if it beat the best score, else the
    /// best score. For example, NeedScore 700000 and score 560000 show 20 percent left and a gauge
    /// of 0.8. The widgets stay hidden when no title lies above.
    /// </summary>
    void CheckRemainScore()
    {
        inGameUI.ContinueEff.RemainNumber.gameObject.SetActiveRecursively(false);
        inGameUI.ContinueEff.RemainGauge.gameObject.SetActiveRecursively(false);
        inGameUI.ContinueEff.TextRemain.gameObject.SetActiveRecursively(false);
        for (int i = 1; i < DataManager.instance.DT_Mission_Title.Count + 1; i++)
        {
            Data_Mission_Title data = DataManager.instance.GetMission_Title(i - 1);
            if (inGameUI.Score > PlayerData.instance.myInfo.bestScore)
            {
                if (data.NeedScore > inGameUI.Score)
                {
                    inGameUI.ContinueEff.RemainNumber.gameObject.SetActiveRecursively(true);
                    inGameUI.ContinueEff.TextRemain.gameObject.SetActiveRecursively(true);
                    float temp = (float)(data.NeedScore - inGameUI.Score) / (float)data.NeedScore * 100.0f;
                    
                    // Any share left below 1 percent is shown as 1, so a nearly reached title
                    // never shows 0.
                    if(temp < 1 && temp > 0)
                        temp = 1;
                    inGameUI.ContinueEff.RemainNumber.Number = (int)temp;

                    float gaugeValue = 1.0f - (float)(data.NeedScore - inGameUI.Score) / (float)data.NeedScore;
                    inGameUI.ContinueEff.RemainGauge.Value = gaugeValue;
                    break;
                }
            }
            else
            {
                if (data.NeedScore > PlayerData.instance.myInfo.bestScore)
                {
                    inGameUI.ContinueEff.RemainNumber.gameObject.SetActiveRecursively(true);
                    inGameUI.ContinueEff.TextRemain.gameObject.SetActiveRecursively(true);
                    float temp = (float)(data.NeedScore - inGameUI.Score) / (float)data.NeedScore * 100.0f;

                    if (temp < 1 && temp > 0)
                        temp = 1;
                    inGameUI.ContinueEff.RemainNumber.Number = (int)temp;

                    float gaugeValue = 1.0f - (float)(data.NeedScore - inGameUI.Score) / (float)data.NeedScore;
                    inGameUI.ContinueEff.RemainGauge.Value = gaugeValue;
                    break;
                }                
            }
        }
    }

    /// <summary>
    /// Resumes the race after an accepted continue: normal time scale, 30 s on the clock, the car
    /// reactivated and reset in continue mode, the NPCs rebuilt through ContinueBattleNpc, the game
    /// flags restored and fever started for the full fever time.
    /// </summary>
    public void ContinueGame()
    {
        Time.timeScale = 1f;

        uiLapTime = 30000;
        inGameUI.Time = uiLapTime;
        lapTime = 30;
        timeOut = false;

        if (player)
        {
            if (!player.active)
                player.SetActiveRecursively(true);
            playerC.Reset(1); 
        }
        LogFPS();
        EventManager.instance.eventStart = true;
        instance.ContinueBattleNpc();
        gameEnd = false;
        gameStart = true;
        firstDead = true;
        if (feverObject != null)
            feverObject.SetActiveRecursively(true);
        inGameUI.FeverStart(instance.playerC.feverTime);
    }

    /// <summary>
    /// Continue path outside normal play. In TTGame state5 it ends that flow through
    /// InterimCheckFunc without restarting the race. Otherwise it restarts with 30 s, clears the
    /// spawn counters and starts TTGame's CheckFunc coroutine by name.
    /// </summary>
    public void ContinueGame2()
    {

        if (TTGame.instance.state == TTGame.State.state5)
        {
            TTGame.instance.state = TTGame.State.stateEnd;
            TTGame.instance.InterimCheckFunc();
            return;
        }
        

        Time.timeScale = 1f;
        firstDead = true;
        uiLapTime = 30000;
        inGameUI.Time = uiLapTime;
        lapTime = 30;
        timeOut = false;

        if (player)
        {
            if (!player.active)
                player.SetActiveRecursively(true);
            playerC.Reset(1);
        }
        LogFPS();
        gameEnd = false;
        gameStart = true;
        EventManager.instance.eventStart = true;

        if (TTGame.instance.state != TTGame.State.state5 || TTGame.instance.state == TTGame.State.stateEnd)
        {
            TTGame.instance.interimCheck = false;
            TTGame.instance.StartCoroutine("CheckFunc");
        }

        createNpc = false;
        currentNpcCount = 0;
        playerC.state = CarState.run;
    }

    /// <summary>
    /// Restarts a run on the same map and car: Reset(true) keeps the creation guards, the managers,
    /// UI and car are reset, the same setup as StartGame follows, and the countdown starts. In
    /// ttmode the UI switches to that mode and hides the fever button.
    /// </summary>
    public void RetryGame()
    {
        if (playerC == null)
            return;

        Reset(true);

        gameStart = true;
        gameEnd = false;
        EventManager.instance.Reset();
        EventManager.instance.eventStart = true;
        MapManager.instance.Reset();
        inGameUI.Reset();
        playerC.Reset(0);
        inGameUI.BoostCount = (int)playerC.boosterCount;

        switch (playerC.license)
        {
            case 1:
                {
                    inGameUI.FeverCount = 1;
                }
                break;
            case 2:
                {
                    inGameUI.FeverCount = 1;
                }
                break;
            case 3:
                {
                    inGameUI.FeverCount = 2;
                }
                break;
            case 4:
                {
                    inGameUI.FeverCount = 3;
                }
                break;
        }

        inGameUI.Time = 45000;
        lapTime = 45;
        BuyItemSetting();
        inGameUI.SetHeart((int)playerC.currentLife);
        inGameUI.InitBoostChargeGauge();
        inGameUI.CountStart();

        if(TTGame.instance != null)
            if (instance.ttmode)
            {
                instance.inGameUI.InitTTMode();
                instance.inGameUI.FeverBtnOnOff(false);
            }
    }

    /// <summary>
    /// Recomputes the score every 0.1 s until stopped by StopAllCoroutines. Distance scores 100 per
    /// unit past z 100, so z 350 gives 25000.
    /// </summary>
    public IEnumerator CalcScore()
    {
        while (true)
        {
            if (!gameEnd)
            {
                distanceScore = (playerC.carPos.z - 100.0f) * 100.0f;
                float calcCombo = 0;
                // Combo bonus by maxCombo bracket: 5 gives 50, 20 gives 500, 45 gives 1000 + 450 +
                // 15 = 1465, and 320 gives (3700 + 1000 + 20) * 5 = 23600. The result is then
                // multiplied by 1, 2, 4 or 8 for a current combo below 30, below 60, below 90 or
                // 90 and up.
                if (comboCheck)
                {
                    comboCheck = false;
                    if (playerC.maxCombo < 10)
                        calcCombo = playerC.maxCombo * 10;
                    else if (playerC.maxCombo >= 10 && playerC.maxCombo < 30)
                        calcCombo = 500;
                    else if (playerC.maxCombo >= 30 && playerC.maxCombo < 270)
                        calcCombo = 1000 + playerC.maxCombo * 10 + playerC.maxCombo % 30;
                    else
                        calcCombo = (3700 + (int)(playerC.maxCombo - 270) / 50 * 1000 + playerC.maxCombo % 50) * 5;

                    if (playerC.currentCombo < 30)
                        calcCombo *= 1;
                    else if (playerC.currentCombo < 60)
                        calcCombo *= 2;
                    else if (playerC.currentCombo < 90)
                        calcCombo *= 4;
                    else if (playerC.currentCombo >= 90)
                        calcCombo *= 8;
                }

				// Until the best score is passed, every tick in a normal car state adds 444 times
				// the title weight. A weight of 1.2 adds 532.8 per tick, about 5328 per second.
				// Once the best is passed the weight is 1 and this steady gain stops.
				if (inGameUI.Score > PlayerData.instance.myInfo.bestScore)
				{
                    titleWeightValue = 1f; // 스코어가 베스트 스코어 보다 커지면 가중치를 1로 만든다
                }
				else
                {
                    // 일반 상태이면 콤보를 계속 증가시킴
                    if (playerC.state != CarState.destroy && playerC.state != CarState.stop && playerC.state != 0)
                        comboScore += titleWeightValue * 444f;
				}

                comboScore += calcCombo * titleWeightValue;

                // Classes 1, 2 and 3 are worth 1000, 5000 and 10000, and only class 3 uses the
                // car's destroy-score ability, with boss points added after. For example, two
                // class-1 cars and one class-3 car with ability 1 give 12000, 18000 on maps 1 or
                // 2, and 19800 with the score item.
                destroyScore = npcDestroyCount[1] * 1000 +
                        npcDestroyCount[2] * 5000 +
                        (npcDestroyCount[3] * 10000) * playerC.ability.carDestroyScore
                        + bossScore;

                if(selectMapIndex >= 1)
                {
                    destroyScore = destroyScore * 1.5f;
                }
                
                if (playerC.itemUse_DestroyScoreInc == 66)
                {
                    destroyScore = destroyScore * 1.1f;
                }


                // The bonus mission reward is added in full as soon as its condition holds. It
                // does not build up, because calcScore is rebuilt from its parts every tick.
                calcScore = distanceScore + comboScore + GetBonusMissionReward() + destroyScore;

                // Level bonus is 1% per level above 1, so level 11 adds 10%. The car's scoreAdd
                // ability then multiplies the total.
                levelBonus = calcScore * ((PlayerData.instance.myInfo.level - 1) * 0.01f);
                float finalScore = (calcScore + levelBonus) * playerC.ability.scoreAdd;

                inGameUI.Score = (int)finalScore;

                int index = 0;
                // While above the best score, the next-title display follows the score. It is
                // hidden once title 30 is reached, and otherwise moves to the first title whose
                // NeedScore is still above the score.
                if (inGameUI.Score > PlayerData.instance.myInfo.bestScore)
                {
                    //최고점 갱신
                    {                        
                        if (inGameUI.Score >= DataManager.instance.GetMission_Title(30).NeedScore)
                        {
                            inGameUI.ObjNextTitle.SetActiveRecursively(false);
                        }
                        else
                        {
                            for (int i = 0; i < DataManager.instance.DT_Mission_Title.Count; i++)
                            {
                                Data_Mission_Title data = DataManager.instance.GetMission_Title(i);
                                if (data.NeedScore > inGameUI.Score)
                                {
                                    index = i;
                                    break;
                                }
                            }

                            if (inGameUI.NextTitle != null)
                            {                                
                                inGameUI.NextTitle.PlayAnim(0);
                                inGameUI.NextTitle.SetCurFrame(index + 1);
                                inGameUI.NextTitle.PauseAnim();
                                inGameUI.NextTitle.SetSize(inGameUI.NextTitle.ImageSize.x, inGameUI.NextTitle.ImageSize.y);
                                checkTitleIndex = index;
                                Data_Mission_Title data = DataManager.instance.GetMission_Title(index);
                                inGameUI.NextTitleScore.Text = data.NeedScore.ToString("#,#");
                            }
                        }
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Records a new best score, fills every result field from the last CalcScore values, adds the
    /// run's gold to money and saves the player data.
    /// </summary>
    public void CalcResult()
    {
        float finalScore = inGameUI.Score;
        if (PlayerData.instance.myInfo.bestScore < finalScore)
        {
            //최대점
            PlayerData.instance.myInfo.bestScore = finalScore;
            inGameUI.WndResult.SetNewBestScore(true);
        }
        float gold = inGameUI.Gold;
        

        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Distance, (int)distanceScore);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_MaxCombo, (int)comboScore);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_LevelBonus, (int)levelBonus);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_MissionScore, GetBonusMissionReward());
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_DestroyScore, (int)destroyScore);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Car1, (int)npcDestroyCount[1]);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Car2, (int)npcDestroyCount[2]);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Car3, (int)npcDestroyCount[3]);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_HighScore, (int)PlayerData.instance.myInfo.bestScore);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_FinalScore, (int)finalScore);
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Gold, (int)gold);
        // Play time is shown in milliseconds, the same unit as the lap timer UI.
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_PlayTime, (int)(playTime * 1000.0f));
        inGameUI.WndResult.SetText(ResultWindow.eResultText.eResultText_Level, (int)PlayerData.instance.myInfo.level);

        PlayerData.instance.myInfo.money += gold;
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
    }

    /// <summary>
    /// Starts a fever: sound and background effect for the car's fever time, then fresh spawn
    /// counters so FixedUpdate starts spawning fever cars.
    /// </summary>
    public void FeverTime()
    {
        SoundManager.instance.PlaySFX("snd_fevertime");

        if (feverObject)
        {
            feverObject.GetComponent<FeverBackground>().FeverStart(playerC.feverTime);
        }

        feverNpcCount = 0;
        feverCheckTime = 0f;
        feverNpcCreateDelay = 0f;
        fever = true;
    }

    /// <summary>
    /// The background's end animation runs as a coroutine on this manager. Clearing fever stops
    /// fever spawning and makes Update resume the lap timer.
    /// </summary>
    public void FeverEnd()
    {
        if (feverObject)
        {
            StartCoroutine(feverObject.GetComponent<FeverBackground>().FeverEnd());
        }
        fever = false;
    }

    /// <summary>
    /// Grants title id's reward and sends a statistics event for ids 0, 5 and 30 with their fixed
    /// label strings. Add_Type 101, 102 and 104 add money, oil or cash, 103 adds item bundles
    /// chosen by Add_Type2, and 105 grants a car. Afterwards the title's pending flag is cleared,
    /// the data is saved and the top bar is refreshed.
    /// </summary>
    public void GetReward(int id)
    {
        Data_Mission_Title data = DataManager.instance.GetMission_Title(id);

        if (data != null)
        {
            if (id == 0)
            {
                BaiduManager.instance.OnStatistics("title_count", "700000", 0);
            }
            else if (id == 5)
            {
                BaiduManager.instance.OnStatistics("title_count", "3500000", 0);
            }
            else if (id == 30)
            {
                BaiduManager.instance.OnStatistics("title_count", "max", 0);
            }

            // A car reward for a car already owned pays Add_Reward as money instead. The 105 case
            // below then skips the car because it is already owned.
            if (data.Add_Type == 105 && PlayerData.instance.myInfo.myCarList.ContainsKey(data.Add_Type2.ToString()))
            {
                PlayerData.instance.myInfo.money += data.Add_Reward;

                SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
            }

            switch (data.Add_Type)
            {
                case 101://money
                    {
                        PlayerData.instance.myInfo.money += data.Add_Reward;
                    }
                    break;
                case 102:
                    {
                        PlayerData.instance.myInfo.oil += data.Add_Reward;
                    }
                    break;
                case 104:
                    {
                        PlayerData.instance.myInfo.cash += data.Add_Reward;
                    }
                    break;
                case 103:
                    {                        
                        // Bundle 1001 adds Add_Reward to two item counts and 1002 to all five.
                        // Other Add_Type2 values add nothing.
                        switch (data.Add_Type2)
                        {
                            case 1001:
                                PlayerData.instance.myInfo.boosterNoDelayCnt += data.Add_Reward;
                                PlayerData.instance.myInfo.timeIncCnt += data.Add_Reward;
                                break;
                            case 1002:
                                PlayerData.instance.myInfo.boosterNoDelayCnt += data.Add_Reward;
                                PlayerData.instance.myInfo.boosterTimeIncCnt += data.Add_Reward;
                                PlayerData.instance.myInfo.destroyScoreIncCnt += data.Add_Reward;
                                PlayerData.instance.myInfo.expIncCnt += data.Add_Reward;
                                PlayerData.instance.myInfo.timeIncCnt += data.Add_Reward;
                                break;
                        }
                    }
                    break;
                case 105://car
                    {
                        if (!PlayerData.instance.myInfo.myCarList.ContainsKey(data.Add_Type2.ToString()))
                        {
                            Data_Car carData = DataManager.instance.GetCar(data.Add_Type2);
                            // An unknown car id returns at once, before the pending flag is
                            // cleared and before saving.
                            if (carData == null)
                            {
                                return;
                            }
                            MyCar tempCar = new MyCar();
                            tempCar.Set(carData);
                            PlayerData.instance.myInfo.myCarList.Add(tempCar.carID.ToString(), tempCar);
                            PlayerData.instance.isNewMyCar = true;
                        }
                    }
                    break;
            }

            if (PlayerData.instance.myInfo.successfulTiltle[id] != 0)
                PlayerData.instance.myInfo.successfulTiltle[id] = 0;

            SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

            if (WindowManager.instance != null && WindowManager.instance.WndTop != null)
            {
                WindowManager.instance.WndTop.textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
                WindowManager.instance.WndTop.textGold.Text = ((int)PlayerData.instance.myInfo.money).ToString();
                WindowManager.instance.WndTop.UpdateOilUI();
            }
        }
    }

    #region Boss
    /// <summary>
    /// Spawns the current boss 10 units behind the player from its prefab index, tagged Boss. It
    /// starts in lane 4 when the player is left of x 0, otherwise in lane 0. Speed and acceleration
    /// come from the boss row, with weight 10 and booster 500/500 fixed.
    /// </summary>
    private void CreateBoss()
    {
        Vector3 pos = instance.playerC.carPos;
        pos.z -= 10;
        pos.y = 0.5f;
        int x = (int)pos.x;
        GameObject npc = Instantiate(PlayerData.instance.cars[bossList[thisTimeBossNum - 1].Index], pos, this.transform.rotation) as GameObject;
        npc.name = "Boss_" + npc.name;
        npc.tag = "Boss";
        Boss npcC = npc.AddComponent<Boss>();

        for (int i = 0; i < npc.transform.GetChildCount(); i++)
        {
            Transform child = npc.transform.GetChild(i);

            if (child.name.Contains("Magnet"))
            {
                child.gameObject.SetActiveRecursively(false);
            }
            else if (child.name.Contains("CarCollider"))
            {
                child.gameObject.AddComponent<CollisionCheck>();
                child.GetComponent<BoxCollider>().isTrigger = true;
            }
        }

        if (x < 0)
        {
            npcC.currentLine = 4;
        }
        else
        {
            npcC.currentLine = 0;
        }
        npcC.maxSpeed = bossList[thisTimeBossNum - 1].MaxSpeed;
        npcC.baseAccel = bossList[thisTimeBossNum - 1].BaseAccel;
        npcC.weight = 10;
        npcC.boosterSpeed = 500;
        npcC.boosterAccel = 500;
    }

    /// <summary>
    /// Pauses spawning by toggling regenNpc now and again 3 s later with Invoke. It then asks every
    /// live battle and fever NPC to destroy itself through MyDestroy. Battle slots are freed later
    /// by UpdateBattleNpc.
    /// </summary>
    public void AllNpcDestroy()
    {
        ChangeRegenNPC();
        Invoke("ChangeRegenNPC", 3f);
        for (int i = 0; i < npcList.Count; i++)
        {
            if (npcList[i])
            {
                Npc npcC = npcList[i].transform.GetComponent<Npc>();
                npcC.MyDestroy();
            }
        }

        for (int i = 0; i < feverNpcList.Count; i++)
        {
            if (feverNpcList[i])
            {
                Npc npcC = feverNpcList[i].transform.GetComponent<Npc>();
                npcC.MyDestroy();
            }
        }
    }

    /// <summary>
    /// Flips regenNpc, so two calls 3 s apart turn regeneration off and on again.
    /// </summary>
    private void ChangeRegenNPC()
    {
        if (regenNpc == true)
            regenNpc = false;
        else
            regenNpc = true;
    }
    #endregion

    #region BossTime
    /// <summary>
    /// bossCreateTime is the boss timer target in seconds. thisTimeBossNum is one-based, so
    /// bossList[thisTimeBossNum - 1] is the current boss. bossScore is added into destroyScore.
    /// </summary>
    public float bossCreateTime = 0;
    public float bossCurrentTime = 0;
    public bool isBossAppear = false;
    public bool isBossInit = false;
    public List<Data_Boss> bossList = new List<Data_Boss>();
    public int thisTimeBossNum = 0;
    bool firstBossInit = false;
    public float bossScore = 0f;

    /// <summary>
    /// Loads boss rows 1 to 5 once per run, then schedules the next boss. For example, the first
    /// call uses bossList[0].AppearTime and raises the count to 1. The call that raises the count
    /// from 5 to 6 schedules nothing and leaves isBossAppear as it was, and calls after that change
    /// nothing.
    /// </summary>
    private void BossInit()
    {
        if (!firstBossInit)
        {
            firstBossInit = true;
            for (int i = 1; i < 6; i++)
            {
                bossList.Add(DataManager.instance.GetBoss(i));
            }
        }

        if (thisTimeBossNum < 6)
        {
            if (thisTimeBossNum != 5)
            {
                bossCreateTime = bossList[thisTimeBossNum].AppearTime;
                isBossAppear = false;
            }
            thisTimeBossNum++;
        }
    }
    #endregion

    #region NPC
    /// <summary>
    /// Removes destroyed battle NPCs and appends a null for each, so the list keeps its length and
    /// live cars stay packed before currentNpcCount. After a removal, the entry that shifted into
    /// slot i is checked on a later call.
    /// </summary>
    private void UpdateBattleNpc()
    {
        for (int i = 0; i < npcList.Count; i++)
        {
            if (npcList[i])
            {
                if (npcList[i].GetComponent<Npc>().destroyCheck)
                {
                    Destroy(npcList[i]);
                    npcList.RemoveAt(i);
                    npcList.Add(null);
                    currentNpcCount--;
                    if (currentNpcCount < 0)
                        currentNpcCount = 0;
                }
            }
        }
    }

    /// <summary>
    /// Destroys formation cars that are behind the player, except in TTGame states state1_3 and
    /// state1_4 outside normal play. The slots become null and are not reused.
    /// </summary>
    public void LateEventNPCDelete() //레이스 끝 라인 미션차 삭제
    {
        if (!PlayerData.instance.myInfo.tt_InGame[0])
        {
            if (TTGame.instance.state == TTGame.State.state1_3 ||
                TTGame.instance.state == TTGame.State.state1_4)
            {
                return;
            }
        }
        for (int i = 0; i < lineNpcList.Count; i++)
        {
            if (lineNpcList[i])
            {
                if (lineNpcList[i].transform.localPosition.z < player.transform.localPosition.z)
                {
                    Destroy(lineNpcList[i]);
                    lineNpcList[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Spawning switch checked by FixedUpdate, toggled by ChangeRegenNPC.
    /// </summary>
    public bool regenNpc = true;
    /// <summary>
    /// Destroys every battle and fever NPC. Battle slots are nulled so npcList keeps its size,
    /// while the fever list is emptied.
    /// </summary>
    public void ResetBattleNpc()
    {
        currentNpcCount = 0;
        
        for(int i=0; i<npcList.Count; i++)
        {
            if (npcList[i])
            {
                Destroy(npcList[i]);
                npcList[i] = null;
            }
        }
        
        for (int i = 0; i < feverNpcList.Count; i++)
        {
            if (feverNpcList[i])
            {
                Destroy(feverNpcList[i]);
                feverNpcList[i] = null;
            }
        }
        feverNpcList.Clear();
    }

    /// <summary>
    /// Destroys battle NPCs behind the player. It walks the first maxNpcCount slots, which exist
    /// because CalcAIVariation grows npcList to at least that size.
    /// </summary>
    public void LateNpcDelete() //레이스 끝나면 배경부분 NPC의 위치가 캐릭터의 뒤로 가면 삭제
    {
        for (int i = 0; i < maxNpcCount; i++)
        {
            if (npcList[i])
            {
                if (npcList[i].transform.localPosition.z < player.transform.localPosition.z)
                {
                    Destroy(npcList[i]);
                    npcList[i] = null;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds NPC state for a continue: clears counters and slots, switches CreateNpc to the
    /// post-continue type mix and moves the AI row forward one step.
    /// </summary>
    public void ContinueBattleNpc()
    {
        createNpc = false;
        currentNpcCount = 0;
        continueNpc = true;
        feverNpcCount = 0;
        skipNpc = 0;
        feverCheckTime = 0;
        feverNpcCreateDelay = 0;
        // Stops by name only coroutines that were started by name.
        StopCoroutine("BattleNpcCreate");
        ResetBattleNpc();
        CalcAIVariation();
        if (feverObject)
        {
            if(!feverObject.active)
                feverObject.SetActiveRecursively(true);
            feverObject.transform.localPosition = new Vector3(0, 0, -1000);
        }
    }
    #endregion

    #region Main Mission
    /// <summary>
    /// Moves to the next AI row and applies its score threshold, car cap and six type weights. Past
    /// the table end it reloads the last row and steps back 5. With 20 rows, later calls load 16,
    /// 17, 18, 19, 20, 20 and then repeat.
    /// </summary>
    private void CalcAIVariation()
    {
        currentAI++;
        bool isMax = false;
        if (currentAI > DataManager.instance.DT_BattleNpcAI.Count)
        {
            currentAI = DataManager.instance.DT_BattleNpcAI.Count;
            isMax = true;
        }
        Data_BattleNpcAI data = DataManager.instance.GetBattleNpcAI(currentAI);
        if (data != null)
        {
            currentAISocre = data.Score;
            maxNpcCount = data.MaxCar;
            LogManager.Log("maxNpcCount : " + maxNpcCount + ", Curr : " + currentNpcCount);
            // Grows npcList with empty slots up to the new cap. The list does not shrink here, so
            // a lower cap leaves extra slots unused.
            while (true)
            {
                if (maxNpcCount > npcList.Count)
                {
                    npcList.Add(null);
                    continue;
                }
                break;
            }

            aiList[0] = data.Type1;
            aiList[1] = data.Type2;
            aiList[2] = data.Type3;
            aiList[3] = data.Type4;
            aiList[4] = data.Type5;
            aiList[5] = data.Type6;

            if (isMax)
                currentAI -= 5;
        }
    }

    /// <summary>
    /// Reports whether all 12 main mission lines are finished, meaning every level is 0. The first
    /// time this holds it sets missionEnd and shows the all-clear popup.
    /// </summary>
    public bool EndMission()
    {
        for (int i = 0; i < 12; i++)
        {
            if (PlayerData.instance.myInfo.myMissionLevel[i] != 0)
                return false;
        }
        //모두 완료됨.
        if (!PlayerData.instance.myInfo.missionEnd)
        {
            PlayerData.instance.myInfo.missionEnd = true;
            PopupWindow.Instance.MissionAllClear.Show();
        }
        LogManager.Log("EndMission");
        return true;
    }

    /// <summary>
    /// Picks a random mission type the player does not already hold. Entries of missionType whose
    /// line is finished are first zeroed so they cannot be picked. It returns the zero-based type,
    /// or -1 after 10000 tries without a match.
    /// </summary>
    public int GetMissionType()
    {
        int result = -1;
        int count = 0;
        for (int i = 0; i < PlayerData.instance.myInfo.myMissionLevel.Count; i++)
        {
            if (PlayerData.instance.myInfo.myMissionLevel[i] == 0 &&
                PlayerData.instance.myInfo.missionType.Contains(i + 1))
            {
                PlayerData.instance.myInfo.missionType[i] = 0;
            }
        }
        currentMissionType.Clear();
        for (int i = 0; i < PlayerData.instance.myInfo.currentMission.Count; i++)
        {
            currentMissionType.Add(PlayerData.instance.myInfo.currentMission[i].type - 1);
            LogManager.Log("i = " + (PlayerData.instance.myInfo.currentMission[i].type - 1));
        }

        int type = UnityEngine.Random.Range(0, PlayerData.instance.myInfo.missionType.Count);

        count = 0;

        bool loop = false;
        while (!loop)
        {
            if (!currentMissionType.Contains(PlayerData.instance.myInfo.missionType[type] - 1))
            {
                if (PlayerData.instance.myInfo.missionType[type] >= 1)
                {
                    result = PlayerData.instance.myInfo.missionType[type] - 1;
                    loop = true;
                    LogManager.Log("result : " + result);
                }
                else
                {
                    type = UnityEngine.Random.Range(0, PlayerData.instance.myInfo.missionType.Count);
                }
            }
            else
            {
                type = UnityEngine.Random.Range(0, PlayerData.instance.myInfo.missionType.Count);
            }
            count++;
            if (count >= 10000)
            {
                loop = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Tops the current mission list up to 3 and saves. For each new mission it takes the type's
    /// current level row, advances that type's level to the next row or to 0 when none exists, and
    /// appends the row as an unclaimed mission. For example, level 7 with a row 8 becomes level 8.
    /// It returns null once all missions have ended.
    /// </summary>
    public List<MissionInfo> GetMissions()
    {
        if (PlayerData.instance.myInfo.missionEnd) return null;

        LogManager.Log("currentMission Count : " + PlayerData.instance.myInfo.currentMission.Count);
        if (PlayerData.instance.myInfo.currentMission.Count < 3)
        {
            for (int i = PlayerData.instance.myInfo.currentMission.Count; i < 3; i++)
            {
                if (!EndMission())
                {
                    int type = GetMissionType();
                    if (type == -1)
                        break;

                    // A finished type (level 0) gets one more pick. If that pick is also finished
                    // it is still used.
                    if (PlayerData.instance.myInfo.myMissionLevel[type] == 0)
                    {
                        type = GetMissionType();
                        if (type == -1)
                            break;
                    }

                    LogManager.Log("current : " + PlayerData.instance.myInfo.myMissionLevel[type] + ", next : " + (PlayerData.instance.myInfo.myMissionLevel[type] + 1));

                    

                    Data_Mission_Main currentData = DataManager.instance.GetMission_Main(PlayerData.instance.myInfo.myMissionLevel[type]);
                    Data_Mission_Main nextData = DataManager.instance.GetMission_Main(PlayerData.instance.myInfo.myMissionLevel[type] + 1);
                    if (currentData != null)
                    {
                        int check = currentData.Type_Mission - 1;

                        if (nextData == null)
                            PlayerData.instance.myInfo.myMissionLevel[check] = 0;
                        else
                            PlayerData.instance.myInfo.myMissionLevel[check] = PlayerData.instance.myInfo.myMissionLevel[type] + 1;

                        MissionInfo info = new MissionInfo();
                        info.ID = currentData.ID;
                        info.type = currentData.Type_Mission;
                        info.accure = currentData.AccureCnt;
                        info.recive = false;
                        info.desc = currentData.Desc;
                        PlayerData.instance.myInfo.currentMission.Add(info);
                    }
                }
            }
        }
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
        return PlayerData.instance.myInfo.currentMission;
    }

    /// <summary>
    /// Checks every held mission against its counter. A completed mission resets its counter, is
    /// marked complete in the popup and makes the result true. Incomplete ones are shown as
    /// pending. Types 6 and 12 use purchase flags, and types 10 and 11 test mapBuy for
    /// divisibility. Always false outside normal play.
    /// </summary>
    public bool MainMissionCheck()
    {
        bool result = false;
        if (!PlayerData.instance.myInfo.tt_InGame[0])
            return result;

        for (int i = 0; i < PlayerData.instance.myInfo.currentMission.Count; i++)
        {
            switch (PlayerData.instance.myInfo.currentMission[i].type)
            {
                case 1:
                    {
                        if (PlayerData.instance.myInfo.playTime >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.playTime = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 2:
                    {
                        if (PlayerData.instance.myInfo.playCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.playCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 3:
                    {
                        if (PlayerData.instance.myInfo.goldCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.goldCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 4:
                    {
                        if (PlayerData.instance.myInfo.destroyCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.destroyCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 5:
                    {
                        if (PlayerData.instance.myInfo.upgradeCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.upgradeCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 6:
                    {
                        if (PlayerData.instance.myInfo.isBuyCar)
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 7:
                    {
                        if (PlayerData.instance.myInfo.itemBuyCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.itemBuyCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 8:
                    {
                        if (PlayerData.instance.myInfo.boosterChargeCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.boosterChargeCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 9:
                    {
                        if (PlayerData.instance.myInfo.feverChargeCount >= PlayerData.instance.myInfo.currentMission[i].accure)
                        {
                            PlayerData.instance.myInfo.feverChargeCount = 0;
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 10:
                    {
                        if (PlayerData.instance.myInfo.mapBuy % 8 == 0 || PlayerData.instance.myInfo.mapBuy % 89 == 0)
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 11:
                    {
                        if (PlayerData.instance.myInfo.mapBuy % 9 == 0 || PlayerData.instance.myInfo.mapBuy % 89 == 0)
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                case 12:
                    {
                        if (PlayerData.instance.myInfo.bBoughtDia)
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], true);
                            result = true; 
                        }
                        else
                        {
                            popupMissionComplete.SetMission(i, PlayerData.instance.myInfo.currentMission[i], false);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        
        return result;
    }

    /// <summary>
    /// Adds val to the counter for type once per held mission of that type, so holding two missions
    /// of one type adds it twice. Without such a mission nothing is counted.
    /// </summary>
    public void SetTypeMissionInc(int type, float val)
    {
        for (int i = 0; i < PlayerData.instance.myInfo.currentMission.Count; i++)
        {
            if (PlayerData.instance.myInfo.currentMission[i] == null)
                continue;

            int temp = PlayerData.instance.myInfo.currentMission[i].type;
            if (temp == type)
            {
                switch (temp)
                {
                    case 1:
                        PlayerData.instance.myInfo.playTime += val;
                        break;
                    case 2:
                        PlayerData.instance.myInfo.playCount += val;
                        break;
                    case 3:
                        PlayerData.instance.myInfo.goldCount += val;
                        break;
                    case 4:
                        PlayerData.instance.myInfo.destroyCount += val;
                        break;
                    case 5:
                        PlayerData.instance.myInfo.upgradeCount += val;
                        break;
                    case 6:
                        break;
                    case 7:
                        PlayerData.instance.myInfo.itemBuyCount += val;
                        break;
                    case 8:
                        PlayerData.instance.myInfo.boosterChargeCount += val;
                        break;
                    case 9:
                        PlayerData.instance.myInfo.feverChargeCount += val;
                        break;
                    case 10:
                    case 11:
                    case 12:
                    default:
                        break;
                }
            }
        }
    }
    #endregion

    #region Bonus Mission
    /// <summary>
    /// Chooses the bonus mission for the current car's license and keeps it for scoring. It returns
    /// the mission ID, or 0 when none exists.
    /// </summary>
    public int GetBonusMission()
    {
        Data_Mission_Bonus data = DataManager.instance.GetMission_Bonus(PlayerData.instance.myInfo.currentCar.license);
        if (data != null)
        {
            currentBonusMission = data;
            return currentBonusMission.ID;
        }
        return 0;
    }

    public int GetBonusMissionReward()
    {
        if (BonusMissionCheck())
        {
            return currentBonusMission.Reward;
        }

        return 0;
    }

    /// <summary>
    /// True when the stored bonus mission's counter on playerC reaches its AccureCnt, for mission
    /// types 1 to 6. No mission or another type gives false.
    /// </summary>
    public bool BonusMissionCheck()
    {
        bool resultMission = false;
        if (currentBonusMission != null)
        {
            switch (currentBonusMission.Type_Mission)
            {
                case 1:
                    {
                        if (playerC.destroyCount >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;
                        }
                    }
                    break;
                case 2:
                    {
                        if (playerC.maxCombo >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;                            
                        }
                    }
                    break;
                case 3:
                    {
                        if (playerC.boosterUseCount >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;                            
                        }
                    }
                    break;
                case 4:
                    {
                        if (playerC.feverUseCount >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;                            
                        }
                    }
                    break;
                case 5:
                    {
                        if (playerC.randomItemGetCount >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;                            
                        }
                    }
                    break;
                case 6:
                    {
                        if (playerC.continueUse >= currentBonusMission.AccureCnt)
                        {
                            resultMission = true;
                        }
                    }
                    break;
            }
        }
        return resultMission;
    }
    #endregion

    #region Utility
    /// <summary>
    /// Plays each distance milestone sound once. The else-if chain plays at most one per call, so a
    /// jump from 0 to 12000 plays the 5000 sound first and the 10000 sound on the next call.
    /// </summary>
    private void PlayDistaneSfx(float currentDistance)
    {
        if (!distanceCheck[0] && currentDistance >= 5000)
        {
            distanceCheck[0] = true;
            SoundManager.instance.PlaySFX("distance_5000");
        }
        else if (!distanceCheck[1] && currentDistance >= 10000)
        {
            distanceCheck[1] = true;
            SoundManager.instance.PlaySFX("distance_10000");
        }
        else if (!distanceCheck[3] && currentDistance >= 20000)
        {
            distanceCheck[3] = true;
            SoundManager.instance.PlaySFX("distance_20000");
        }
        else if (!distanceCheck[4] && currentDistance >= 30000)
        {
            distanceCheck[4] = true;
            SoundManager.instance.PlaySFX("distance_30000");
        }
        else if (!distanceCheck[5] && currentDistance >= 40000)
        {
            distanceCheck[5] = true;
            SoundManager.instance.PlaySFX("distance_40000");
        }
        else if (!distanceCheck[6] && currentDistance >= 50000)
        {
            distanceCheck[6] = true;
            SoundManager.instance.PlaySFX("distance_50000");
        }
        else if (!distanceCheck[7] && currentDistance >= 60000)
        {
            distanceCheck[7] = true;
            SoundManager.instance.PlaySFX("distance_60000");
        }
        else if (!distanceCheck[8] && currentDistance >= 70000)
        {
            distanceCheck[8] = true;
            SoundManager.instance.PlaySFX("distance_70000");
        }
        else if (!distanceCheck[9] && currentDistance >= 80000)
        {
            distanceCheck[9] = true;
            SoundManager.instance.PlaySFX("distance_80000");
        }
        else if (!distanceCheck[10] && currentDistance >= 90000)
        {
            distanceCheck[10] = true;
            SoundManager.instance.PlaySFX("distance_90000");
        }
        else if (!distanceCheck[11] && currentDistance >= 100000)
        {
            distanceCheck[11] = true;
            SoundManager.instance.PlaySFX("distance_100000");
        }
    }

	/// <summary>
	/// Shows the appear text for the current boss, keyed by its prefab index.
	/// </summary>
	private void StartBossText()
	{
        BossTextShow.instance.SettingText(0, bossList[thisTimeBossNum - 1].Index); 
        BossTextShow.instance.ActStart(); 
	}

	/// <summary>
	/// Interleaves the characters of fValue's default string with strSplit, one split character
	/// after each value character. For example, 12.5 with "ab" gives "1a2b.5". When the value
	/// string is shorter, the split characters lead: 7 with "ab" gives "a7b".
	/// </summary>
	public static string FloatToString(float fValue, string strSplit)
	{
		string resultText = string.Empty;
		string temp = fValue.ToString();
		if(temp.Length >= strSplit.Length)
		{
			for(int i = 0; i < temp.Length; i++)
			{
				resultText += fValue.ToString()[i];
				if(i < strSplit.Length)
				{
					resultText += strSplit[i];
				}
			}
		}
		else
		{
			for(int i = 0; i < strSplit.Length; i++)
			{
				resultText += strSplit.ToString()[i];
				if(i < temp.Length)
				{
					resultText += temp[i];
				}
			}
		}
		return resultText;
	}

    /// <summary>
    /// Removes every character of strSplit from str and parses the rest with float.Parse. "1a2b.5"
    /// with "ab" gives 12.5. Text that does not parse makes float.Parse throw.
    /// </summary>
    public static float ConvertToFloat(string str, string strSplit)
    {
        string[] temp = str.Split(strSplit.ToCharArray());
        string temp2 = string.Empty;

        for (int i = 0; i < temp.Length; i++)
        {
            temp2 += temp[i];
        }

        return float.Parse(temp2);
    }
    
    /// <summary>
    /// Starts an FPS sampling loop only in debug mode. Each call starts a new loop that runs until
    /// this component's coroutines are stopped.
    /// </summary>
    public void LogFPS()
    {
        if (LogManager.Debugstate)
        {
            StartCoroutine(_FPS());
        }
    }

    /// <summary>
    /// Counts frames over real elapsed time every interval. For example, 30 frames in 0.5 s give 60
    /// fps.
    /// </summary>
    private IEnumerator _FPS()
    {
        while (true)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            fps = Mathf.RoundToInt(frameCount / timeSpan);
        }
    }
    #endregion
}
