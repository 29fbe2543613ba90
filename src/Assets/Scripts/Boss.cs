/*
 * Drives one boss car in a lane-based chase against the player, using the rigidbody, gear and lane
 * fields it inherits from Car. Update runs a state machine (Intro, Composure, Pursued, RunAway,
 * Dead). The machine picks boost speed, gear and visual effects from how far ahead of the player
 * the boss is along z. FixedUpdate turns those choices into rigidbody forces each physics step.
 * MoveLeft and MoveRight only request a lane change; ApplyThrottle carries it out through
 * MoveLine, which snaps the car onto lineOffsets once the target lane is reached. Crash handlers
 * launch the car and pay out score and currency from the current bossList entry, which is always
 * indexed by thisTimeBossNum - 1.
 */
using UnityEngine;
using System.Collections;

public class Boss : Car {
    private static Boss _instance = null;
    public enum BossState { Intro, Composure, Pursued, RunAway, Dead, Null};
    /// <summary>
    /// Finds the scene's Boss on first access and caches it. Unity's overloaded null check makes a
    /// destroyed boss compare equal to null, so the next access searches the scene again. The
    /// getter returns null when no Boss exists.
    /// </summary>
    public static Boss instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(Boss)) as Boss;
            }
            return _instance;
        }
    }

    public BossState bossState;
    public bool carCrash;
    public bool boosterUse;
    /// <summary>
    /// Upper bound in seconds for the random wait in BoosterReady, whose lower bound is fixed at 2.
    /// </summary>
    public float boosterCoolTime = 1f;
    /// <summary>
    /// Set by BoosterReady after its wait and consumed by UpdateBooster during FixedUpdate, which
    /// clears it and calls UseBoost.
    /// </summary>
    public bool readyBooster;

    /// <summary>
    /// Base sideways speed limit; ApplyThrottle halves it while the car is below the first gear's
    /// top speed.
    /// </summary>
    public float weight = 8f;
    public bool destroyCheck;
    public bool collisionCheck;
    public bool playerCheck;
    public bool aiCheck;
    public bool destroyer;
    public int aiType;
    /// <summary>
    /// Nonzero only while ByCrash runs; while it is set, ApplyThrottle replaces normal driving with
    /// an upward launch force.
    /// </summary>
    public float liftUp;
    public bool feverNpc;
    /// <summary>
    /// Current sideways limit. ApplyThrottle derives it from weight each step, and ByCrash
    /// overwrites it with -2 or 2 to aim the launch.
    /// </summary>
    private float xVelocity;

    private GameObject carClash;
    private GameObject explosion;
    private AnimationClip byCrashAni;

    public BossBoosterBase bossBoosterBaseC;
    private GameObject bossBoosterBase;
    private GameObject shieldResource;
    private GameObject shield;
    public GameObject[] normal = new GameObject[2];
    private GameObject[] boostFire = new GameObject[2];
    private GameObject[] boostDuration = new GameObject[2];
    private Transform player;

    /// <summary>
    /// Turned on by Composure. From then on, Update counts bossKillTime down by frame time and
    /// switches to RunAway once it drops below zero, so with the default of 20 that happens 20
    /// seconds after the first Composure frame.
    /// </summary>
    public bool isKillTime;
    public float bossKillTime = 20;
    /// <summary>
    /// Frame time accumulated in Action so that a random lane change is rolled once every 2
    /// seconds.
    /// </summary>
    private float moveTime = 0;

    /// <summary>
    /// When true, Update calls Indemnification on that frame, which clears it again.
    /// </summary>
    public bool isCrash;
    /// <summary>
    /// Set by Indemnification; afterwards Pursued hides the booster effects instead of showing
    /// them.
    /// </summary>
    private bool isCrash2 = false;
    /// <summary>
    /// Guards the payout so score and currency are credited at most once for this boss.
    /// </summary>
    public bool isGet;
    private bool isBack;

    public GameObject BossSpeedObj;
    public GameObject exclamationMark;
    /// <summary>
    /// Lets Composure's first-entry setup (exclamation scale-down and delayed speed bar) run only
    /// once.
    /// </summary>
    public bool isSetobj = false;
    public bool isRunaway = false;
    /// <summary>
    /// Growing scale of BossSpeedObj during ObjScaleUp; it is never reset, so it keeps its last
    /// value between runs.
    /// </summary>
    private float scaleUp = 0;

	// Use this for initialization
	void Start () {
        // Runs before the speed and state assignments below, so those assignments are the values
        // the boss actually starts with.
        SetupObject();

        xVelocity = weight;
        currentSpeed = maxSpeed;
        state = CarState.run;
        bossState = BossState.Intro;

        carPos = transform.position;

        // The initial push along z is a fifth of the starting speed, e.g. 40 when maxSpeed is 200;
        // FixedUpdate's forces take over after that.
        rigidbody.velocity = new Vector3(0f, 0f, currentSpeed * 0.2f);

        byCrashAni = EventManager.instance.byCrashAnimation;
        bodyPivot.animation.AddClip(byCrashAni, byCrashAni.name);

        // The crash effect sits 15 units ahead of the boss as a child and stays inactive until
        // DestroyedByCrash turns it on.
        if (EventManager.instance.clashResource != null) {
            carClash = Instantiate(EventManager.instance.clashResource) as GameObject;
            carClash.transform.parent = gameObject.transform;
            Vector3 clashPos = Vector3.zero;
            clashPos.z = 15;
            carClash.transform.localPosition = clashPos;
            carClash.SetActiveRecursively(false);
        }
        if (EventManager.instance.explosionResource != null) {
            Vector3 expPos = transform.position;
            expPos.y++;
            explosion = Instantiate(EventManager.instance.bossExplosion, expPos, Quaternion.identity) as GameObject;
            explosion.transform.parent = gameObject.transform;
            explosion.SetActiveRecursively(false);
        }



        BossSpeedObj = Instantiate(Resources.Load("Effect/BossSpeed")) as GameObject;
        BossSpeedObj.transform.parent = transform;
        // Bosses with these two IDs get the speed bar placed higher above the car (4.5 instead of
        // 3.5). The starting scale of 0.01 is the point that ObjScaleUp grows it from.
        if(SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].ID == 10404 || SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].ID == 10405) {
            BossSpeedObj.transform.localPosition = new Vector3(0, 4.5f, 0);
        }
        else {
            BossSpeedObj.transform.localPosition = new Vector3(0, 3.5f, 0);
        }
        BossSpeedObj.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        BossSpeedObj.SetActiveRecursively(false);

        exclamationMark = Instantiate(Resources.Load("Effect/Exclamation")) as GameObject;
        exclamationMark.transform.parent = transform;
        exclamationMark.transform.localPosition = new Vector3(-2, 8, 0);
        exclamationMark.SetActiveRecursively(false);

        // SetupEffect creates bossBoosterBase, shield and the boostDuration effects. These must
        // exist before the first Update, because Intro calls BoosterEffect, which uses all of
        // them.
        StartCoroutine(CheckPnB());
        StartCoroutine(AIStart1Sec());
        SetupEffect();

    }

    IEnumerator CheckPnB() {
        while (true) {
            // Checks every frame until the player's z reaches or passes the boss's z, then shows
            // the exclamation mark once and ends.
            if (SceneManager.instance.playerC.transform.position.z <= transform.position.z) {
                ExclamtionOn();
                yield break;
            }
            yield return null;
        }
    }

    IEnumerator AIStart1Sec() {
        // aiCheck becomes true 1.1 seconds after Start.
        yield return new WaitForSeconds(1.1f);
        aiCheck = true;
    }

    /// <summary>
    /// Puts the car back in standby with zero speed and acceleration, first gear, no pending lane
    /// change, no boost and no blow.
    /// </summary>
    void Reset() {
        carCrash = false;
        boosterUse = false;
        useBooster = false;
        sendBlow = false;

        liftUp = 0;

        state = CarState.standby;
        if (boosterC) {
            boosterC.useBooster = false;
            boosterC.durationTime = 0;
            boosterC.Reset();
        }
        currentSpeed = 0;
        currentGear = 1;
        currentAccel = 0;
        steer = 0f;

        damaged = 0f;
        carForce = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
        clashObject = false;
        clashPuddle = false;

        moveSteer = 0f;
        moveLine = false;

        if (magnetObject) {
            magnetObject.SetActiveRecursively(false);
        }

        // Only when both clips exist, sampling each at time 0 restores the body's starting pose
        // after the clips are stopped.
        if (bodyPivot && animations[0] && animations[1]) {
            bodyPivot.animation.Stop(animations[0].name);
            bodyPivot.animation.Stop(animations[1].name);
            bodyPivot.SampleAnimation(animations[0], 0f);
            bodyPivot.SampleAnimation(animations[1], 0f);
        }
    }

	// Update is called once per frame
	void Update () {

        carPos = transform.position;
        
        // Action runs first so that Intro has assigned player before the distance check below
        // reads it.
        Action();

        if (isKillTime) {
            bossKillTime -= Time.deltaTime;
            if (bossKillTime < 0)
                bossState = BossState.RunAway;
        }

        // Once the boss is more than 600 units ahead of the player it is marked Dead, and Action
        // destroys it on the next frame.
        if (gameObject.transform.position.z > player.transform.position.z + 600) {
            bossState = BossState.Dead;
        }

        if (isCrash) {
            Indemnification();
        }

        // Game end overrides whatever state the checks above set on the same frame.
        if(SceneManager.instance.gameEnd) {
            bossState = BossState.RunAway;
        }
	}

    /// <summary>
    /// Clears isCrash and sets isCrash2 on every call, but pays out only on the first call because
    /// of isGet. Score is always added then. With isBossKill, a roll from 1 to 100 is compared with
    /// IndemnityChance. With a chance of 30, a roll of 25 pays IndemnityDia as cash and a roll of
    /// 31 pays IndemnityGold as money. Either branch saves the player info immediately. Without
    /// isBossKill, only the diamond display is selected and no currency is added.
    /// </summary>
    void Indemnification() {
        isCrash = false;
        isCrash2 = true;
        if (!isGet) {
            isGet = true;
            SceneManager.instance.bossScore += SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Score;
            if (PlayerData.instance.myInfo.isBossKill) {
                int random = Random.Range(1, 101);
                if (random <= SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].IndemnityChance) {
                    BossDirection.instance.DiaOrGold(0);
                    IndeDia.instance.SettingText(SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].IndemnityDia);
                    PlayerData.instance.myInfo.cash += SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].IndemnityDia;
                    SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
                }
                else {
                    BossDirection.instance.DiaOrGold(1);
                    IndeGold.instance.SettingText(SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class);
                    PlayerData.instance.myInfo.money += SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].IndemnityGold;
                    SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
                }
            }
            else {
                BossDirection.instance.DiaOrGold(0);
            }
            
        }
    }

    /// <summary>
    /// Runs the handler for the current state, then, unless the boss is Dead, possibly starts a
    /// random lane change.
    /// </summary>
    void Action() {
        switch (bossState) {
            case BossState.Intro:
                Intro();
                break;
            case BossState.Composure:
                Composure();
                break;
            case BossState.Pursued:
                Pursued();
                break;
            case BossState.RunAway:
                RunAway();
                break;
            case BossState.Dead:
                Dead();
                break;
        }
        if (bossState != BossState.Dead) {
            moveTime += Time.deltaTime;
            if (moveTime > 2) {
                moveTime = 0;

                // The integer Random.Range excludes its maximum, so the roll is 1 to 100. With a
                // Movement value of 40, rolls from 1 to 40 trigger a move, which is a 40 percent
                // chance every 2 seconds.
                int random = Random.Range(1, 101);
                if (random <= SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Movement) {
                    // Near the road edges the move is forced back toward the middle: below x = -8
                    // it always goes right and above 8 always left. Otherwise Range(0, 2) yields 0
                    // or 1 as a coin flip.
                    if (transform.position.x < -8f) {
                        MoveRight();
                    } else if (transform.position.x > 8f) {
                        MoveLeft();
                    } else {
                        int move = Random.Range(0, 2);
                        if (move == 0) {
                            MoveRight();
                        } else {
                            MoveLeft();
                        }
                    }
                }

            }
        }
    }

    void Intro() {
        // Only the x component of this copy feeds the decision below.
        Vector3 Piv = SceneManager.instance.playerC.carPos;
        Piv.z -= 10;
        Piv.y = 0.5f;
        // The cast truncates toward zero. A player x of -0.7 becomes 0 and the boss moves left,
        // while -1.2 becomes -1 and it moves right.
        int pivotX = (int)Piv.x;
        if (pivotX < 0)
            MoveRight();
        else
            MoveLeft();

        // Boosting at 500 lets the boss catch up; Intro ends once the boss is more than 50 units
        // ahead of the player.
        boosterSpeed = 500f;
        state = CarState.booster;

        player = SceneManager.instance.player.transform;
        if (gameObject.transform.position.z > player.transform.position.z + 50) {
            bossState = BossState.Composure;
        }

        BoosterEffect();
    }

    /// <summary>
    /// Cruising ahead of the player. The boss drops gears while the player is slower, and switches
    /// to Pursued when the player closes in by speed or by distance.
    /// </summary>
    void Composure() {
        if (!isSetobj) {
            isSetobj = true;
            Exclamation.instance.scaledown = true;
            Invoke("SpeedBarOn", 0.3f);
        }

        isBack = false;
        // Matches the player's boost speed so that any boost phase while in Composure keeps pace
        // with the player.
        boosterSpeed = SceneManager.instance.playerC.boosterSpeed;
        isKillTime = true;
        state = CarState.run;

        player = SceneManager.instance.player.transform;
        float dis = Vector3.Distance(player.position, transform.position);
        

        // The player must be more than 30 faster to trigger a pursuit. With the boss at 150, a
        // player at 185 starts Pursued and a player at 170 causes a GearDown; exactly 180 does
        // neither.
        if (SceneManager.instance.playerC.currentSpeed > currentSpeed + 30) {
            bossState = BossState.Pursued;
        }
        else if (SceneManager.instance.playerC.currentSpeed < currentSpeed + 30) {
            GearDown();
        }

        // A lead under 80 units forces Pursued even when the speed test did not.
        if (gameObject.transform.position.z < player.transform.position.z + 80) {
            bossState = BossState.Pursued;
        }

        // The booster, shield and duration effects are hidden on every Composure frame;
        // BoosterEffect shows them again in the other states.
        bossBoosterBase.SetActiveRecursively(false);

        shield.SetActiveRecursively(false);

        for(int i = 0; i < 2; ++i) {
            boostDuration[i].SetActiveRecursively(false);
        }

    }

    /// <summary>
    /// Composure is re-entered only beyond a 100-unit lead, while Composure switches to Pursued
    /// below 80. A lead of 90 therefore keeps whichever of the two states is current.
    /// </summary>
    void Pursued() {

        if (gameObject.transform.position.z > player.transform.position.z + 100) {
            bossState = BossState.Composure;
        }
        // Within 50 units the booster effects show until a crash has been paid out, and are hidden
        // after that.
        if (gameObject.transform.position.z < player.transform.position.z + 50) {
            if (!isCrash2)
                BoosterEffect();
            else
                OffEffect();
        }
        // Once behind the player the boss drops to first gear, and more than 10 units behind it
        // goes back to Intro and its 500 boost.
        if (gameObject.transform.position.z < player.transform.position.z) {
            currentGear = 1;
            if (gameObject.transform.position.z < player.transform.position.z - 10) {
                bossState = BossState.Intro;
            }
        }
        }

    /// <summary>
    /// Boosts at 500 to pull away from the player and hides the speed bar; isRunaway makes the
    /// announcement text play only once.
    /// </summary>
    void RunAway() {
        boosterSpeed = 500f;    
        state = CarState.booster;
        BossSpeedObj.SetActiveRecursively(false);

        BoosterEffect();

        if(!isRunaway) {
            isRunaway = true;
            BossTextShow.instance.SettingText(1, SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum-1].Index);
            BossTextShow.instance.ActStart();
        }
    }

    void Dead() {
        // isBossInit is cleared before the object is destroyed; Destroy takes effect at the end of
        // the frame.
        SceneManager.instance.isBossInit = false;
        Destroy(gameObject);
    }

    void FixedUpdate() {
        // ByCrash sets destroyCheck when the launch ends, and from then on all driving stops here.
        if (destroyCheck) return;
        
        // If the boss is less than 20 units ahead of the player, or behind, it boosts. In Pursued
        // it matches the player's boost speed, plus 50 while the player is in fever. More than 150
        // ahead it drops to normal running, except in RunAway, which keeps its boost.
        if (SceneManager.instance.playerC.carPos.z + 20 > gameObject.transform.position.z) {
            if (bossState == Boss.BossState.Pursued) {
                if (SceneManager.instance.playerC.state == CarState.fever) {
                    boosterSpeed = SceneManager.instance.playerC.boosterSpeed + 50;
                }
                else {
                    boosterSpeed = SceneManager.instance.playerC.boosterSpeed;
                }
            }


            state = CarState.booster;
            baseAccel = 55;
        }
        else if(SceneManager.instance.playerC.carPos.z + 150 < gameObject.transform.position.z && bossState != BossState.RunAway) {
            
            state = CarState.run;
            baseAccel = 55;
        }

        if (state == CarState.stop) {
            rigidbody.velocity = Vector3.zero;
            return;
        }

        if (state == CarState.run || state == CarState.booster) {

            // Rigidbody speed in metres per second times 3.6 gives km/h; 50 m/s reads as 180.
            currentSpeed = rigidbody.velocity.magnitude * 3.6f;

            UpdateBooster();
            UpdateVelocity();

            // During a blow the stored velocity is applied directly instead of throttle forces.
            if (!sendBlow) {
                ApplyThrottle();
                rigidbody.AddForce(carForce, ForceMode.Acceleration);
            } else {
                rigidbody.velocity = blowVelocity;
            }

            // Gear changes are frozen in Composure, where GearDown is used instead.
            if (bossState != BossState.Composure && currentSpeed >= gearMaxSpeed[currentGear - 1]) {
                UpdateGear();
            }

            if(feverNpc && destroyCheck) {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Completes the automatic boost cycle: UseBoost, then BoosterEnd, then BoosterReady, which
    /// sets readyBooster, which brings the cycle back here.
    /// </summary>
    void UpdateBooster() {
        if (readyBooster) {
            readyBooster = false;

            UseBoost(2);
        }
    }

    /// <summary>
    /// Shows the booster base and both duration effects. It keeps only the booster mesh that
    /// matches this boss, and shows the shield outside Pursued and RunAway.
    /// </summary>
    void BoosterEffect() {
        bossBoosterBase.SetActiveRecursively(true);

        for (int i = 0; i < 2; ++i) {
            boostDuration[i].SetActiveRecursively(true);
        }

        // For bosses 1 to 4, each mesh except index thisTimeBossNum - 1 is turned off; for boss 2
        // only index 1 stays. Boss 5 turns off indices 0 to 2 and leaves index 3 untouched.
        if (SceneManager.instance.thisTimeBossNum != 5) {
            for (int i = 0; i < 4; ++i) {

                if (SceneManager.instance.thisTimeBossNum - 1 != i) {
                    bossBoosterBaseC.meshObject[i].SetActiveRecursively(false);
                }
            }
        } else {
            for (int i = 0; i < 3; ++i) {

                bossBoosterBaseC.meshObject[i].SetActiveRecursively(false);
            }
        }

        if (bossState == BossState.Pursued || bossState == BossState.RunAway) {
            shield.SetActiveRecursively(false);
        }
        else {
            shield.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// The speed cap is the current gear's top speed plus the boost while boosting. A gear top of
    /// 120 with a boost of 500 gives 620.
    /// </summary>
    void UpdateVelocity() {
        currentMaxSpeed = gearMaxSpeed[currentGear - 1];
        if (state == CarState.booster)
            currentMaxSpeed += boosterSpeed;
    }

    void ApplyThrottle() {

        // The launch ignores gears. Its sideways force is liftUp times xVelocity, so liftUp 35
        // with xVelocity -2 gives -70, and its forward force is twice the player's maxSpeed.
        if (liftUp != 0) {
            carForce.Set(liftUp * xVelocity, liftUp, SceneManager.instance.playerC.maxSpeed * 2);
        }
        else {
            switch (state) {
                // The run and booster cases are identical; the difference between them lies only
                // in currentMaxSpeed from UpdateVelocity. When the speed equals the cap exactly,
                // currentAccel keeps its previous value.
                case CarState.run:
                    if (currentSpeed < currentMaxSpeed)
                        currentAccel = baseAccel * gearRatio[currentGear - 1];
                    else if (currentSpeed > currentMaxSpeed)
                        currentAccel = slowDown;
                    else
                        carForce.z = 0;
                    break;
                case CarState.booster:
                    if (currentSpeed < currentMaxSpeed)
                        currentAccel = baseAccel * gearRatio[currentGear - 1];
                    else if (currentSpeed > currentMaxSpeed)
                        currentAccel = slowDown;
                    else
                        carForce.z = 0;
                    break;
            }

            // This replaces carForce entirely, so the z value set in the switch above does not
            // survive; only currentAccel matters.
            carForce = transform.forward * currentAccel;

            // The sideways limit is halved below the first gear's top speed. With weight 8 it is 4
            // when slow and 8 otherwise.
            if (currentSpeed < gearMaxSpeed[0]) {
                xVelocity = weight * 0.5f;
            }
            else {
                xVelocity = weight;
            }

            // Within the sideways limit the car either continues a requested lane change or is
            // pinned to the centre of its current lane with no sideways velocity.
            if (rigidbody.velocity.x <= xVelocity && rigidbody.velocity.x >= -xVelocity) {
                if (moveLine) {
                    MoveLine();
                } else {
                    moveSteer = 0f;
                    carForce.x = 0;
                    Vector3 vel = rigidbody.velocity;
                    vel.x = 0;
                    rigidbody.velocity = vel;
                    wantedLine = currentLine;
                    carPos = transform.position;
                    carPos.x = lineOffsets[currentLine];
                    transform.position = carPos;
                }
            } else {
                // Beyond the limit a counter force of ten times the limit pushes the car back,
                // e.g. -80 when drifting right with xVelocity 8.
                if (rigidbody.velocity.x > xVelocity) {
                    carForce.x = -xVelocity * 10;
                }
                else if (rigidbody.velocity.x < -xVelocity) {
                    carForce.x = xVelocity * 10;
                }
            }

            // damaged is added to the forward force only above a forward speed of 10; a car
            // rolling backwards gets a fixed forward push of 10 instead.
            if (rigidbody.velocity.z >= 10) {
                carForce.z += damaged;
            } else if (rigidbody.velocity.z < 0) {
                carForce.z = 10;
            }
        }
    }

    /// <summary>
    /// Starts a one-lane move left, or at minLine cancels any request. If a move is already under
    /// way, StopLine runs instead, which only completes that move if the target has already been
    /// reached.
    /// </summary>
    void MoveLeft() {
        if (moveLine) {
            StopLine();
            return;
        }

        if (currentLine <= minLine) {
            moveLine = false;
            moveSteer = 0f;
            wantedLine = currentLine;
        } else {
            moveLine = true;
            moveSteer = -1;
            wantedLine = currentLine - 1;
        }
    }

    /// <summary>
    /// Mirror of MoveLeft toward maxLine.
    /// </summary>
    void MoveRight() {
        if (moveLine) {
            StopLine();
            return;
        }

        if (currentLine >= maxLine) {
            moveLine = false;
            moveSteer = 0f;
            wantedLine = currentLine;
        } else {
            moveLine = true;
            moveSteer = 1;
            wantedLine = currentLine + 1;
        }
    }

    /// <summary>
    /// Steers toward wantedLine until the car's x crosses that lane's offset, then adopts the lane
    /// and snaps x onto lineOffsets. Going from lane 1 to 2, the car is pushed right until x &gt;=
    /// lineOffsets[2]. With no difference between the lanes, it recenters.
    /// </summary>
    void MoveLine() {
        if (currentLine < wantedLine) {
            if (carPos.x >= lineOffsets[wantedLine]) {
                currentLine = wantedLine;
                moveLine = false;
                moveSteer = 0;
                carPos.x = lineOffsets[wantedLine];
                carForce.x = 0;
                transform.position = carPos;
            }
            else {
                moveLine = true;
                moveSteer = 1;
                carForce.x = (moveSteer * xVelocity * 10);
            }
        }
        else if (currentLine > wantedLine) {
            if (carPos.x <= lineOffsets[wantedLine]) {
                currentLine = wantedLine;
                moveLine = false;
                moveSteer = 0;
                carPos.x = lineOffsets[wantedLine];
                carForce.x = 0;
                transform.position = carPos;
            }
            else {
                moveLine = true;
                moveSteer = -1;
                carForce.x = (moveSteer * xVelocity * 10);
            }
        }
        else {
            wantedLine = currentLine;
            carPos.x = lineOffsets[wantedLine];
            carForce.x = 0;
            transform.position = carPos;
            moveSteer = 0;
            moveLine = false;
        }

    }

    /// <summary>
    /// Finishes a lane change only if the target offset has already been reached; otherwise it
    /// leaves the move state unchanged.
    /// </summary>
    void StopLine() {
        if (currentLine < wantedLine) {
            if (carPos.x >= lineOffsets[wantedLine]) {
                currentLine = wantedLine;
                moveLine = false;
                moveSteer = 0;
                carPos.x = lineOffsets[wantedLine];
                carForce.x = 0;
                transform.position = carPos;
            }
        }
        else if (currentLine > wantedLine) {
            if (carPos.x <= lineOffsets[wantedLine]) {
                currentLine = wantedLine;
                moveLine = false;
                moveSteer = 0;
                carPos.x = lineOffsets[wantedLine];
                carForce.x = 0;
                transform.position = carPos;
            }
        }
    }

    /// <summary>
    /// Starts a timed boost only from run, while not in a puddle and not already boosting; it
    /// returns whether the boost started. The type argument is not read.
    /// </summary>
    public bool UseBoost(int type) {
        if (state == CarState.run) {
            if (clashPuddle) return false;
            if (!useBooster) {
                useBooster = true;
                if (damaged != 0f) {
                    damaged = 0f;
                }
                state = CarState.booster;
                StartCoroutine(BoosterEnd());

                if (boosterC) {
                    boosterC.useBooster = true;
                    boosterC.durationTime = boosterDurationTime;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Once the boost duration ends, the car returns to run unless it was stopped in the meantime,
    /// and a random cooldown starts.
    /// </summary>
    IEnumerator BoosterEnd() {
        yield return new WaitForSeconds(boosterDurationTime);
        if (state != CarState.stop) {
            state = CarState.run;
        }
        useBooster = false;

        StartCoroutine(BoosterReady());
    }

    public IEnumerator BoosterReady() {
        // The wait is a random number of seconds between 2 and boosterCoolTime.
        float ranTime = Random.Range(2f, boosterCoolTime);
        yield return new WaitForSeconds(ranTime);
        readyBooster = true;
    }

    /// <summary>
    /// A new collision is processed only while the object is active.
    /// </summary>
    public void ClashProcessing(int direction, int upDown, float disparity, float velocity) {
        StopCoroutine("MoveSteer");
        StopCoroutine("ClashObject");

        if (gameObject.active == true) {
            StartCoroutine(ClashObject(direction, upDown, disparity, velocity));
        }
    }
    /// <summary>
    /// Sets blowVelocity to the current velocity with z rescaled: 1.5 times the given velocity when
    /// upDown is 1, otherwise half. A dir of 1 moves the car left and 2 moves it right. There is no
    /// yield before the end, so the whole routine runs inside StartCoroutine, and sendBlow is false
    /// again when the call returns.
    /// </summary>
    IEnumerator ClashObject(int dir, int upDown, float disparity, float velocity) {
        clashObject = true;
        sendBlow = true;
        blowVelocity = rigidbody.velocity;
        if (upDown == 1) {
            blowVelocity.z = velocity * 1.5f;
        }
        else if (upDown == 2) {
            blowVelocity.z = velocity * 0.5f;
        }
        else {
            blowVelocity.z = velocity * 0.5f;
        }


        if (dir == 1) {
            MoveLeft();
        }
        else if (dir == 2) {
            MoveRight();
        }

        clashObject = false;
        sendBlow = false;
        yield break;
    }

    /// <summary>
    /// Plays the crash effect, emits once from every particle child of the explosion, and starts
    /// ByCrash only while the boss has not already finished a crash launch.
    /// </summary>
    public void DestroyedByCrash(int dir) {
        if (carClash) {
            carClash.SetActiveRecursively(true);
            carClash.animation.Play();
        }
        if (explosion) {
            explosion.SetActiveRecursively(true);
            for (int i = 0; i < explosion.transform.GetChildCount(); i++) {
                Transform child = explosion.transform.GetChild(i);
                if (child) {
                    child.gameObject.particleEmitter.Emit();
                }
            }
        }

        StopCoroutine("ClashObject");
        StopCoroutine("MoveSteer");
        if (destroyCheck == false) {
            StartCoroutine(ByCrash(dir));
        }
    }

    /// <summary>
    /// Creates the BossDirection effect and hands it this boss's score. It pushes the boss forward
    /// by 3 percent of the player's speed, so 200 gives 6 units, and launches it with a random
    /// liftUp between 30 and 40, to the left for dir 1. After 1.5 seconds it ends the launch and
    /// sets destroyCheck, which stops FixedUpdate.
    /// </summary>
    IEnumerator ByCrash(int dir) {
        Instantiate(Resources.Load("Effect/BossDirection"));
        BossDirection.instance.sc = SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Score;
        bodyPivot.animation.Play(byCrashAni.name);
        Vector3 pos = transform.localPosition;
        pos.z += SceneManager.instance.playerC.currentSpeed * 0.03f;
        transform.localPosition = pos;
        liftUp = Random.Range(30f, 40f);
        if (dir == 1) {
            xVelocity = -2;
        }
        else {
            xVelocity = 2;
        }
        SceneManager.instance.playerC.NpcDestroyBoost(aiType);
        yield return new WaitForSeconds(1.5f);
        if(carClash)
            carClash.SampleAnimation(carClash.animation.clip, 0);
        liftUp = 0;
        destroyCheck = true;
    }

    /// <summary>
    /// Hides the booster base, both duration effects and the speed bar, without touching the
    /// shield.
    /// </summary>
    public void OffEffect() {
        bossBoosterBase.SetActiveRecursively(false);

        for (int i = 0; i < 2; ++i) {
            boostDuration[i].SetActiveRecursively(false);
        }

        BossSpeedObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Called through Invoke 0.3 seconds after the first Composure frame.
    /// </summary>
    void SpeedBarOn() {
        BossSpeedObj.SetActiveRecursively(true);
        StartCoroutine("ObjScaleUp");
    }

    /// <summary>
    /// Grows the bar by frame time, so from 0 it reaches full size after about one second, then
    /// clamps to 1 and stops. Because scaleUp is not reset, a later run would clamp on its first
    /// frame.
    /// </summary>
    IEnumerator ObjScaleUp() {
        while (true) {
            scaleUp += Time.deltaTime;
            BossSpeedObj.transform.localScale = new Vector3(scaleUp, scaleUp, 1);

            if (scaleUp > 1) {
                BossSpeedObj.transform.localScale = new Vector3(1, 1, 1);
                yield break;
            }
            yield return null;
        }

    }

    void ExclamtionOn() {
        exclamationMark.SetActiveRecursively(true);
    }

    /// <summary>
    /// Builds the boss's effect objects as inactive children; the state handlers switch them on and
    /// off.
    /// </summary>
    void SetupEffect() {
        bossBoosterBase = Instantiate(Resources.Load("Effect/BossBoosterBase")) as GameObject;
        bossBoosterBase.transform.parent = transform;
        bossBoosterBase.transform.localPosition = new Vector3(0, 1, -11);
        bossBoosterBase.SetActiveRecursively(false);
        bossBoosterBaseC = bossBoosterBase.GetComponent<BossBoosterBase>();

        // These two boss IDs use booster base type 1; all others use type 0.
        if(SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].ID == 10404 || SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].ID == 10405) {
            bossBoosterBaseC.SetBBType(1);
        }else {
            bossBoosterBaseC.SetBBType(0);
        }

        // The boss class picks a tint for the two booster particle animators, rewriting all five
        // colour keys of the first and the third key of the second. Classes 4 and 5 share one
        // tint, and any other class keeps the prefab colours.
        if(SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 1) {
            ParticleAnimator bb1 = bossBoosterBaseC.base1.GetComponent<ParticleAnimator>();
            Color[] color = bb1.colorAnimation;
            color[0] = new Color(255 / 255f, 0 / 255f, 0 / 255f, 0 / 255f);
            color[1] = new Color(255 / 255f, 48 / 255f, 0 / 255f, 227 / 255f);
            color[2] = new Color(255 / 255f, 0 / 255f, 0 / 255f, 16 / 255f);
            color[3] = new Color(255 / 255f, 0 / 255f, 0 / 255f, 83 / 255f);
            color[4] = new Color(255 / 255f, 0 / 255f, 0 / 255f, 0 / 255f);
            bb1.colorAnimation = color;

            ParticleAnimator bb2 = bossBoosterBaseC.base2.GetComponent<ParticleAnimator>();
            Color[] color2 = bb2.colorAnimation;
            color2[2] = new Color(255 / 255f, 34 / 255f, 34 / 255f, 255 / 255f);
            bb2.colorAnimation = color2;
            
        }
        else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 2) {
            ParticleAnimator bb1 = bossBoosterBaseC.base1.GetComponent<ParticleAnimator>();
            Color[] color = bb1.colorAnimation;
            color[0] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 0 / 255f);
            color[1] = new Color(0 / 255f, 84 / 255f, 255 / 255f, 227 / 255f);
            color[2] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 16 / 255f);
            color[3] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 83 / 255f);
            color[4] = new Color(0 / 255f, 0 / 255f, 255 / 255f, 0 / 255f);
            bb1.colorAnimation = color;

            ParticleAnimator bb2 = bossBoosterBaseC.base2.GetComponent<ParticleAnimator>();
            Color[] color2 = bb2.colorAnimation;
            color2[2] = new Color(12 / 255f, 82 / 255f, 255 / 255f, 255 / 255f);
            bb2.colorAnimation = color2;
        } else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 3) {
            ParticleAnimator bb1 = bossBoosterBaseC.base1.GetComponent<ParticleAnimator>();
            Color[] color = bb1.colorAnimation;
            color[0] = new Color(255 / 255f, 187 / 255f, 0 / 255f, 0 / 255f);
            color[1] = new Color(255 / 255f, 145 / 255f, 0 / 255f, 227 / 255f);
            color[2] = new Color(255 / 255f, 187 / 255f, 0 / 255f, 16 / 255f);
            color[3] = new Color(255 / 255f, 187 / 255f, 0 / 255f, 83 / 255f);
            color[4] = new Color(255 / 255f, 187 / 255f, 0 / 255f, 0 / 255f);
            bb1.colorAnimation = color;

            ParticleAnimator bb2 = bossBoosterBaseC.base2.GetComponent<ParticleAnimator>();
            Color[] color2 = bb2.colorAnimation;
            color2[2] = new Color(255 / 255f, 251 / 255f, 13 / 255f, 255 / 255f);
            bb2.colorAnimation = color2;

        } else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 4 || SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 5) {
            ParticleAnimator bb1 = bossBoosterBaseC.base1.GetComponent<ParticleAnimator>();
            Color[] color = bb1.colorAnimation;
            color[0] = new Color(255 / 255f, 0 / 255f, 255 / 255f, 0 / 255f);
            color[1] = new Color(145 / 255f, 46 / 255f, 255 / 255f, 227 / 255f);
            color[2] = new Color(255 / 255f, 0 / 255f, 255 / 255f, 16 / 255f);
            color[3] = new Color(255 / 255f, 0 / 255f, 255 / 255f, 83 / 255f);
            color[4] = new Color(255 / 255f, 0 / 255f, 255 / 255f, 0 / 255f);
            bb1.colorAnimation = color;

            ParticleAnimator bb2 = bossBoosterBaseC.base2.GetComponent<ParticleAnimator>();
            Color[] color2 = bb2.colorAnimation;
            color2[2] = new Color(173 / 255f, 34 / 255f, 255 / 255f, 255 / 255f);
            bb2.colorAnimation = color2;
        }

        // The shield is parented 4 units behind the car's origin and shown by BoosterEffect.
        shieldResource = Resources.Load("Effect/ShieldEffect") as GameObject;
        shield = Instantiate(shieldResource) as GameObject;
        shield.transform.parent = transform;
        shield.transform.localPosition = new Vector3(0, 0, -4);
        shield.SetActiveRecursively(false);

        // Both fire points are looked up under bodyPivot/body. A missing fire point leaves its
        // slot null, and no effects are made for it.
        if (transform.FindChild("bodyPivot").FindChild("body").FindChild("fire_L")) {
            boostFire[0] = transform.FindChild("bodyPivot").FindChild("body").FindChild("fire_L").gameObject;
        }
        if (transform.FindChild("bodyPivot").FindChild("body").FindChild("fire_R")) {
            boostFire[1] = transform.FindChild("bodyPivot").FindChild("body").FindChild("fire_R").gameObject;
        }

        GameObject normalEffect = Resources.Load("Effect/NormalRun") as GameObject;
        // BoosterEffect, Composure and OffEffect use both boostDuration slots, so those effects
        // need both fire points and a class from 1 to 5. Each position is set before parenting, so
        // localPosition is still the world position, and the parent assignment keeps the effect at
        // that world spot: 0.2 behind the fire point.
        for (int i = 0; i < 2; ++i) {
            if (boostFire[i] != null) {
                Vector3 BooPos = Vector3.zero;
                if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 1) {
                    boostDuration[i] = Instantiate(Resources.Load("Effect/Player_BoosterDuration")) as GameObject;
                    BooPos = boostFire[i].transform.position;
                    BooPos.z -= 0.2f;
                    boostDuration[i].transform.localPosition = BooPos;
                    boostDuration[i].transform.parent = boostFire[i].transform;
                    boostDuration[i].SetActiveRecursively(false);
                } else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 2) {
                    boostDuration[i] = Instantiate(Resources.Load("Effect/Player_BoosterDuration2")) as GameObject;
                    BooPos = boostFire[i].transform.position;
                    BooPos.z -= 0.2f;
                    boostDuration[i].transform.localPosition = BooPos;
                    boostDuration[i].transform.parent = boostFire[i].transform;
                    boostDuration[i].SetActiveRecursively(false);
                } else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 3) {
                    boostDuration[i] = Instantiate(Resources.Load("Effect/Player_BoosterDuration3")) as GameObject;
                    BooPos = boostFire[i].transform.position;
                    BooPos.z -= 0.2f;
                    boostDuration[i].transform.localPosition = BooPos;
                    boostDuration[i].transform.parent = boostFire[i].transform;
                    boostDuration[i].SetActiveRecursively(false);
                } else if (SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 4 || SceneManager.instance.bossList[SceneManager.instance.thisTimeBossNum - 1].Class == 5) {
                    boostDuration[i] = Instantiate(Resources.Load("Effect/Player_BoosterDuration4")) as GameObject;
                    BooPos = boostFire[i].transform.position;
                    BooPos.z -= 0.2f;
                    boostDuration[i].transform.localPosition = BooPos;
                    boostDuration[i].transform.parent = boostFire[i].transform;
                    boostDuration[i].SetActiveRecursively(false);
                }

                // The normal-run effect sits 0.25 above and 4 behind each fire point, using the
                // same set-then-parent order as above.
                normal[i] = Instantiate(normalEffect) as GameObject;
                Vector3 normalPos = boostFire[i].transform.position;
                normalPos.y += 0.25f;
                normalPos.z -= 4.0f;
                normal[i].transform.localPosition = normalPos;
                normal[i].transform.parent = boostFire[i].transform;
                normal[i].SetActiveRecursively(false);
            }
        }
    }
}
