/*
 * Drives the keyboard-controlled car along fixed lanes. Start places the car and creates its
 * hidden child effects. Update turns arrow, Up and Space keys into lane changes, boost requests
 * and fever requests, and FixedUpdate runs the gear, speed cap, booster visuals, steering tilt and
 * throttle in that order while the state is run, booster or fever. LeftMove and RightMove set
 * wantedLine and moveLine, and ApplyThrottle then calls UpdateMove every physics step until
 * carPos.x reaches lineOffsets[wantedLine]. Collision entry points start timed coroutines that set
 * carCrash, sendBlow, clashObject or clashPuddle and clear them later, which locks input or
 * overrides velocity for that time. Reset(type) restores position, lane 2, speed and effects
 * before a round, and type 0 also restores lives and the per-run counters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : Car 
{ 
	/// <summary>
	/// While carCrash is true, UpdateInput ignores the keyboard. CarCrashing holds it true for 0.5
	/// s after a clash and 0.4 s after a destroy. speedUp raises the speed cap in UpdateVelocity.
	/// protect follows the shield's visibility in ProtectEvent.
	/// </summary>
	public bool						carCrash, speedUp, protect, unbeatable;
	public float					boosterCount = 5.0f;

    /// <summary>
    /// Lives spent by PuddleSystem before a puddle spins the car out. Reset(0) derives the value
    /// from license.
    /// </summary>
    public float currentLife;
    /// <summary>
    /// UseBoost and NpcDestroyBoost truncate this to int to pick the booster tier: 0–29 gives index
    /// 0, 30–59 gives 1, 60–89 gives 2, and 90 or more gives 3.
    /// </summary>
    public float currentCombo;
    /// <summary>
    /// Per-run statistics, all zeroed by Reset(0). In this class only destroyCount (NpcDestory) and
    /// boosterUseCount (UseBoost with type 0) are incremented.
    /// </summary>
    public float maxCombo;
    public float destroyCount;
    public float boosterUseCount;
    public float feverUseCount;
    public float randomItemGetCount;
    public float continueUse;
    public float itemUse_Exp2x;
    public float itemUse_BoosterDirect;
    public float itemUse_BoosterTimeUp;
    public float itemUse_DestroyScoreInc;
    public float itemUse_ItemInc;
    /// <summary>
    /// Filled one field at a time by SetupAbility.
    /// </summary>
    public CarAbility ability = new CarAbility();

	/// <summary>
	/// Tilt rotation carried from one physics step to the next. ApplySteer slerps from prevRot
	/// toward a target and writes the result to bodyPivot, so the tilt eases in and out instead of
	/// snapping.
	/// </summary>
	private Quaternion				prevRot = Quaternion.identity, currentRot = Quaternion.identity;
	/// <summary>
	/// Only z is ever written, so currentSpeed is the forward speed alone and ignores sideways
	/// lane-change velocity.
	/// </summary>
	private Vector3					calcVelocity = Vector3.zero;
	/// <summary>
	/// Eight local offsets for the spark effect. ClashObject, NpcDestory and BossDestory index them
	/// with dirPos - 1.
	/// </summary>
	private List<Vector3>			strikePositions = new List<Vector3>();


	/// <summary>
	/// True while that arrow is held and accepted. Each flag blocks the opposite key, and in
	/// UpdateMove it keeps a lane change going past the target lane.
	/// </summary>
	public bool						moveLeft, moveRight;

	// effect
	private GameObject				eatResource;
	private GameObject				explosionResource;
	private GameObject				sparkResource;
	private GameObject				shieldResource;
	private GameObject				protectiveCoatResource;
	public GameObject				eventEatEffect;
	/// <summary>
	/// Sideways speed set to ±handle by UpdateMove and applied as velocity.x in ApplyThrottle.
	/// </summary>
	private float					xForce;
	private GameObject				carSpark, shield, protectiveCoat, fever, boosterBase;
	/// <summary>
	/// Cached so SetupEffect and the booster methods can call SetBBType and SetBBKind without
	/// looking up the component again.
	/// </summary>
	public BoosterBase				boosterBaseC;


    /// <summary>
    /// Copied into boosterDurationTime by Reset(0). UseBoost uses that value as the full booster
    /// duration.
    /// </summary>
    public float BoostMaxValue;


	private void Start() 
    {
		// gamescene에서 시작한 경우 메인화면에서 시작할 경우 번쩍거림현상(init 끝나기전 렌더링되서 발생
		if(SceneManager.instance.startPosition != Vector3.zero)
		{
			transform.position = SceneManager.instance.startPosition;
			carPos = transform.position;
		}
		
		// Without player info no effect objects are created. SetupEffect reads myInfo.currentCar,
		// so it cannot run without it.
		if(PlayerData.instance.myInfo == null) 
		{
			LogManager.LogWarning("PlayerInfo is Null");
			return;
		}


        SetupObject();
        SetupEffect();
    }

    /// <summary>
    /// Maps a numeric ability code to one CarAbility field. For example, SetupAbility(4, 0.1f) sets
    /// goldAdd to 0.1. Code 2 and any code outside 1 and 3–7 change nothing.
    /// </summary>
    public void SetupAbility(int type, float data)
    {
        switch (type)
        {
            case 1: 
                ability.carDestroyScore = data;
                break;
            
            case 3: 
                ability.scoreAdd = data;
                break;

            case 4: 
                ability.goldAdd = data;
                break;

            case 5: 
                ability.puddleIgnore = data;
                break;

            case 6: 
                ability.expGain = data;
                break;

            case 7: 
                ability.feverTimeInc = data;
                break;
        }
    }


	/// <summary>
	/// Loads the effect prefabs and clones each one as a deactivated child of the car, so the
	/// clones move with it and are shown only on demand. It also picks fever placement and booster
	/// base type by the current car.
	/// </summary>
	private void SetupEffect()
	{
		explosionResource					= Resources.Load("Effect/Explosion") as UnityEngine.GameObject;
		eatResource							= Resources.Load("Effect/BoosterPointEat") as UnityEngine.GameObject;
		sparkResource						= Resources.Load("Effect/Spark") as UnityEngine.GameObject;
		shieldResource						= Resources.Load("Effect/ShieldEffect") as UnityEngine.GameObject;
		protectiveCoatResource				= Resources.Load("Effect/ProtectiveCoat") as UnityEngine.GameObject;
		
		// Filled only when empty, so a second call does not append duplicates. tmp is changed in
		// place and each Add stores a copy of the struct. The list becomes (0,0,-0.1),
		// (1.6,0,-0.1), (1.6,0,-2.9), (1.6,0,-5.8), (0,0,-5.8), (-1.6,0,-5.8), (-1.6,0,-2.9) and
		// (-1.6,0,-0.1).
		if(strikePositions.Count == 0)
		{
			Vector3 tmp						= Vector3.zero;
			tmp.z							= -0.1f;
			strikePositions.Add(tmp);
			tmp.x							= 1.6f;
			strikePositions.Add(tmp);
			tmp.z							= -2.9f;
			strikePositions.Add(tmp);
			tmp.z							= -5.8f;
			strikePositions.Add(tmp);
			tmp.x							= 0.0f;
			strikePositions.Add(tmp);
			tmp.x							= -1.6f;
			strikePositions.Add(tmp);
			tmp.z							= -2.9f;
			strikePositions.Add(tmp);
			tmp.z							= -0.1f;
			strikePositions.Add(tmp);
		}

		// The clone is parented to the car so it follows it, and it is deactivated until an eat
		// event turns it on.
		if(eatResource)
		{
			eventEatEffect					= Instantiate(eatResource) as UnityEngine.GameObject;
			eventEatEffect.transform.parent	= transform;
			eventEatEffect.SetActiveRecursively(false);
		}

		if(sparkResource)
		{
			carSpark						= Instantiate(sparkResource) as UnityEngine.GameObject;
			carSpark.transform.parent		= transform;
			carSpark.transform.localPosition= Vector3.zero;
			carSpark.SetActiveRecursively(false);
		}

		// shield effect
		if(shieldResource)
		{
			shield							= Instantiate(shieldResource) as UnityEngine.GameObject;
			shield.transform.parent			= transform;
			// The shield sits 4 units back along local z. The car ID checks below only enlarge it
			// for three specific cars.
			shield.transform.localPosition	= new Vector3(0.0f, 0.0f, -4.0f);
			shield.SetActiveRecursively(false);

			if(PlayerData.instance.myInfo.currentCar.carID == 10305) 		// 기존 프렌지 트럭
				shield.transform.localScale	= new Vector3(1.1f, 1.1f, 1.1f);
			else if(PlayerData.instance.myInfo.currentCar.carID == 10404) 	// 익스프레스
				shield.transform.localScale	= new Vector3(1.25f, 1.25f, 1.25f);
			else if(PlayerData.instance.myInfo.currentCar.carID == 10405)	// 위대한전설(타입 99)
				shield.transform.localScale	= new Vector3(1.35f, 1.35f, 1.4f);
		}

		if(protectiveCoatResource)
		{
			protectiveCoat					= Instantiate(protectiveCoatResource) as UnityEngine.GameObject;
			protectiveCoat.transform.parent	= transform;
			protectiveCoat.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			protectiveCoat.SetActiveRecursively(false);
		}

		// boosterbase
		boosterBase							= Instantiate(Resources.Load("Effect/BoosterBase")) as UnityEngine.GameObject;
		boosterBase.transform.parent		= transform;
		boosterBase.transform.localPosition	= new Vector3(0.0f, 1.0f, -11.0f);
		boosterBase.SetActiveRecursively(false);
		boosterBaseC						= boosterBase.GetComponent<BoosterBase>();

		// fever
		fever								= Instantiate(Resources.Load("Effect/Fever")) as UnityEngine.GameObject;
		fever.transform.parent				= transform;

		// Two cars, matched by name, get their own fever offset, a fixed particle size of 20 and
		// booster base type 1. Every other car gets the default offset and type 0.
		if(PlayerData.instance.myInfo.currentCar.name == "Super Truck" || PlayerData.instance.myInfo.currentCar.name == "Type 99")
		{
			if(PlayerData.instance.myInfo.currentCar.name == "Super Truck")
				fever.transform.localPosition	= new Vector3(0.0f, 1.8f, 5.0f);
			else if(PlayerData.instance.myInfo.currentCar.name == "Type 99")
				fever.transform.localPosition	= new Vector3(0.0f, 2.0f, 2.0f);

			Transform tmp = fever.transform.FindChild("FeverLand");
			if(tmp != null)
			{
				if(tmp.gameObject.GetComponent<ParticleEmitter>())
				{
					tmp.gameObject.GetComponent<ParticleEmitter>().minSize = 20.0f;
					tmp.gameObject.GetComponent<ParticleEmitter>().maxSize = 20.0f;
				}
			}
			
			boosterBaseC.SetBBType(1);
		}
		else
		{
			fever.transform.localPosition	= new Vector3(0.0f, 1.25f, 1.5f);
			boosterBaseC.SetBBType(0);
		}
		// Kind -1 is set before any booster runs. UseBoost and NpcDestroyBoost later pass the tier
		// index 0–3.
		boosterBaseC.SetBBKind(-1);
		fever.SetActiveRecursively(false);
	}

	/// <summary>
	/// Type 0 is a full restart: standby state, start position, lives and counters. Any other type
	/// leaves the car stopped and keeps lives and counters. Type 1 also keeps the current z and
	/// only snaps x to lane 2. The object is reactivated first because MyDestroy deactivates it.
	/// </summary>
	public void Reset(int type)
	{
		if(gameObject.active == false) gameObject.SetActiveRecursively(true);
		carCrash = speedUp = protect = useBooster = sendBlow = false;

		if(type == 0) state = CarState.standby;
		else state = CarState.stop;

		// BoosterTimmer copies the car's state in Update, so it is also put back to standby here.
		if(BoosterTimmer.instance != null && BoosterTimmer.instance.state != CarState.standby) 
			BoosterTimmer.instance.state = CarState.standby;


		// The booster falls back to tier 0 with no time left, and its effects are reset and
		// stopped.
		if(boosterC)
		{
			if(boosterC.index != 0) boosterC.index = 0;
			boosterC.useBooster = false;
			boosterC.durationTime = 0.0f;
			
			boosterC.Reset();
			boosterC.Stop();
		}

		if(boosterBase && boosterBase.active) boosterBase.SetActiveRecursively(false);

		StopSteerAniamtion();
		BodyPivotReset();

		transform.rotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		moveSteer = 0.0f;
		// Lane 2 is the starting lane for both current and target, so no lane change is pending.
		currentLine = 2;
		wantedLine = 2;
		moveLine = false;
		currentSpeed = 0.0f;
		currentGear = 1;
		currentAccel = 0.0f;
		steer = 0.0f;
		damaged = 0.0f;
		carForce = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		
		// With type 1 the car keeps its z and only x snaps to lane 2's offset. Otherwise it moves
		// to SceneManager's startPosition when one is set.
		if(type == 1)
		{
			carPos = transform.position;
			carPos.x = lineOffsets[wantedLine];
			transform.position = carPos;
		}
		else if(SceneManager.instance.startPosition != Vector3.zero)
		{
			transform.position = SceneManager.instance.startPosition;
			carPos = transform.position;
		}
		
		prevRot = currentRot = Quaternion.identity;
		clashObject = false;
		clashPuddle = false;
		
		if(magnetObject) magnetObject.SetActiveRecursively(false);
		if(shield) shield.SetActiveRecursively(false);
		if(carSpark) carSpark.SetActiveRecursively(false);
		if(fever) fever.SetActiveRecursively(false);
		if(protectiveCoat) protectiveCoat.SetActiveRecursively(false);

		// License n gives n - 1 lives. For example, license 3 gives 2 puddle hits before a
		// spin-out. A license outside 1–4 leaves currentLife unchanged.
		if(type == 0)
		{
			switch(license)
			{
			case 1: currentLife = 0; break;
			case 2: currentLife = 1; break;
			case 3: currentLife = 2; break;
			case 4: currentLife = 3; break;
			}

			currentCombo = 0.0f;
			maxCombo = 0.0f;
			destroyCount = 0.0f;
			boosterUseCount = 0.0f;
			feverUseCount = 0.0f;
			randomItemGetCount = 0.0f;
			continueUse = 0.0f;
			itemUse_Exp2x = 0.0f;
			itemUse_BoosterDirect = 0.0f;
			itemUse_BoosterTimeUp = 0.0f;
			boosterDurationTime = BoostMaxValue;	// the car's own time, before BuyItemSetting adds the item's 0.5 again
			itemUse_DestroyScoreInc = 0.0f;
			itemUse_ItemInc = 0.0f;
		}
	}

	private void BodyPivotReset()
	{
		if(bodyPivot) bodyPivot.transform.localPosition = bodyPivotInitPosition;
	}

	private void Update()
	{
		// Input is read only in driving states. relativeVelocity is refreshed here for ApplySteer.
		if(state != CarState.standby)
		{
			if(state == CarState.run || state == CarState.booster || state == CarState.fever)
			{
				relativeVelocity = transform.InverseTransformDirection(rigidbody.velocity);
				UpdateInput();
			}

			// In these conditions the booster timer copies the car's state every frame.
			if(PlayerData.instance.myInfo.tt_InGame[0] || TTGame.instance.state == TTGame.State.state5 ||
			   TTGame.instance.state == TTGame.State.state4 || TTGame.instance.state == TTGame.State.state3) 
				BoosterTimmer.instance.state = state;
		}
	}

	/// <summary>
	/// The order matters. UpdateVelocity sets the cap that ApplyThrottle compares against, and
	/// ApplyThrottle may call UpdateMove, which moves carPos.x. UpdateLimitedPosition then clamps x
	/// before carPos is written back to the transform.
	/// </summary>
	private void FixedUpdate()
	{
		if(state == CarState.run || state == CarState.booster || state == CarState.fever)
		{
			carPos = transform.position;

			UpdateGear();
			calcVelocity.z = rigidbody.velocity.z;
			// Forward speed scaled by 3.6. ClashObject divides currentMaxSpeed by the same 3.6 to
			// compare it with a raw velocity.
			currentSpeed = calcVelocity.magnitude * 3.6f;

			UpdateVelocity();
			UpdateBooster();

			ApplySteer();

			// While a clash coroutine has sendBlow set, throttle and lane movement are skipped,
			// and the velocity is forced to blowVelocity for 0.5 s.
			if(!sendBlow)
			{
				ApplyThrottle();
			}
			else
			{
				rigidbody.velocity = blowVelocity;
			}

			UpdateLimitedPosition();

			transform.position = carPos;
		}
		else if(state == CarState.stop)
		{
            currentGear = 1;
            currentSpeed = 0.0f;
            currentAccel = 0.0f;
            steer = 0.0f;
			if(rigidbody.velocity.z <= 0.0f)
			{
				rigidbody.velocity = Vector3.zero;
			}
			else 
			{
				carForce = new Vector3(0,0,slowDown);
				rigidbody.AddForce(carForce, ForceMode.VelocityChange);
			}
		}
		
	}

	private void UpdateInput()
	{
		// A crash or puddle spin locks all keys. Left and right are exclusive: whichever is held
		// first blocks the other until it is released.
		if(!carCrash && !clashPuddle)
		{
 			if(Input.GetKey(KeyCode.LeftArrow))
            {
                if (!moveRight)
                {
                    LeftMove();
                    moveLeft = true;
                }
            }
            else
            {
                moveLeft = false;
            }

            if (Input.GetKey(KeyCode.RightArrow))
            {
                if (!moveLeft)
                {
                    RightMove();
                    moveRight = true;
                }
            }
            else
            {
                moveRight = false;
            }

            // GetKey is true on every frame the key is held, so these UI handlers are called
            // repeatedly while it stays down.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                SceneManager.instance.inGameUI.OnClickBoost();
            }

            if (Input.GetKey(KeyCode.Space))
            {
                SceneManager.instance.inGameUI.OnClickFever();
            }
		}
	}

	/// <summary>
	/// Chooses which booster flames and the booster base are visible for the current state, and
	/// ends an expired booster. It does nothing once the game has ended.
	/// </summary>
	private void UpdateBooster()
	{
		if(SceneManager.instance.gameEnd) return;

		if(clashPuddle)
		{
			if(boosterC)
			{
				for(int i = 0; i < 2; i++) if(boosterC.normal[i].active) boosterC.normal[i].SetActiveRecursively(false);
			}
			if(boosterBase.active) boosterBase.SetActiveRecursively(false);
		}
		else
		{
			if(state == CarState.booster)
			{
				if(boosterC)
				{
					for(int i = 0; i < 2; i++) if(boosterC.normal[i].active) boosterC.normal[i].SetActiveRecursively(false);

					// booster use
					if(boosterC.durationTime <= 0.0f || !boosterC.useBooster) BoosterEnd();
					else if(boosterC.durationTime <= 0.5f) 
					{
						if(boosterBase.active) boosterBase.SetActiveRecursively(false);
					}
					else
					{
						if(!boosterBase.active) boosterBase.SetActiveRecursively(true);
					}
				}
			}
			else if(state == CarState.run)
			{
				// 기어검사
				if(boosterC)
				{
					// In normal driving the two normal flames appear at 200 or more and are hidden
					// below it. Any inactive flame at that speed triggers NormalUse.
					for(int i = 0; i < 2; i++) 
					{
						if(currentSpeed >= 200.0f)
						{
							if(!boosterC.normal[i].active) boosterC.NormalUse();
						}
						else
						{
							if(boosterC.normal[i].active) boosterC.normal[i].SetActiveRecursively(false);
						}
					}
					
					if(boosterBase.active) boosterBase.SetActiveRecursively(false);
				}
			}
			else if(state == CarState.fever)
			{
				if(boosterC)
				{		
					for(int i = 0; i < 2; i++) 
					{
						if(boosterC.normal[i].active) boosterC.normal[i].SetActiveRecursively(false);
					}
					if(boosterBase.active) boosterBase.SetActiveRecursively(false);
				}
			}
		}
	}

	/// <summary>
	/// At the left edge with no move pending, this only cancels steering. Otherwise the first press
	/// starts a one-lane move toward minLine with a sound. While moving, it extends the target by
	/// one more lane only once UpdateMove has set currentLine to wantedLine. For example, holding
	/// left from lane 2 targets lane 1; on arrival with the key still held, the target becomes lane
	/// 0 if minLine is below 1.
	/// </summary>
	public void LeftMove()
	{
		if(currentLine == minLine && moveLine == false)
		{
			moveLine = false;
			moveSteer = 0.0f;
			wantedLine = currentLine;
		}
		else
		{
			if(!moveLine) 
			{
				moveLine = true;
				moveSteer = -1;
				wantedLine = currentLine - 1;
                SoundManager.instance.PlaySFX("car_move1");
			}
			else
			{
				if(currentLine == wantedLine)
				{
					if(wantedLine > minLine)
						wantedLine = currentLine - 1;
				}
			}
		}
	}

	/// <summary>
	/// Mirror of LeftMove toward maxLine, using moveSteer +1.
	/// </summary>
	public void RightMove()
	{
		if(currentLine == maxLine && moveLine == false)
		{
			moveLine = false;
			moveSteer = 0.0f;
			wantedLine = currentLine;
		}   
		else
		{

			if(!moveLine) 
			{
				moveLine = true;
				moveSteer = 1;
				wantedLine = currentLine + 1;
                SoundManager.instance.PlaySFX("car_move1");
			}
			else
			{
				if(currentLine == wantedLine)
				{
					if(wantedLine < maxLine)
						wantedLine = currentLine + 1;
				}
			}
		}
	}

	/// <summary>
	/// Runs each physics step during a lane change. It pushes xForce toward the target until
	/// carPos.x reaches or passes that lane's offset. If the key is released by then, the car
	/// lands: x snaps to the offset, steering stops and moveLine clears. If the key is still held,
	/// only currentLine advances, so LeftMove or RightMove can extend the move. If they do not, the
	/// final branch ends it on the next step.
	/// </summary>
	private void UpdateMove()
	{
		if(currentLine < wantedLine)
		{
			if(carPos.x >= lineOffsets[wantedLine])
			{
				if(!moveRight)
				{
					currentLine = wantedLine;

					moveLine = false;
					moveSteer = 0.0f;
					
					carPos.x = lineOffsets[wantedLine];
					xForce = 0.0f;
					transform.position = carPos;
				}
				else currentLine = wantedLine;
			}
			else
			{
				moveLine = true;
				moveSteer = 1;
				xForce = moveSteer * handle;
			}
		}
		else if(currentLine > wantedLine)
		{
			if(carPos.x <= lineOffsets[wantedLine])
			{
				if(!moveLeft)
				{
					currentLine = wantedLine;

					moveLine = false;
					moveSteer = 0.0f;
					
					carPos.x = lineOffsets[wantedLine];
					xForce = 0.0f;
					transform.position = carPos;
				}
				else currentLine = wantedLine;
			}
			else
			{
				moveLine = true;
				moveSteer = -1;
				xForce = moveSteer * handle;
			}
		}
		else
		{
			carPos.x = lineOffsets[currentLine];
			xForce = 0.0f;
			moveSteer = 0.0f;
			moveLine = false;
			
			StopSteerAniamtion();
		}
	}

	// 속도에 영향을 주는 요소들 계산
	private void UpdateVelocity()
	{
		currentMaxSpeed = gearMaxSpeed[currentGear - 1];
		if(state == CarState.fever)
		{
			currentMaxSpeed += boosterSpeed + 50.0f;
			if(speedUp) currentMaxSpeed += 50.0f;
		}
		else
		{
			if(state == CarState.booster) currentMaxSpeed += boosterSpeed;
			if(speedUp) currentMaxSpeed += 100.0f;
		}
	}

	private void UpdateLimitedPosition()
	{
		if(carPos.x > lineOffsets[maxLine]) carPos.x = lineOffsets[maxLine];
		else if(carPos.x < lineOffsets[minLine]) carPos.x = lineOffsets[minLine];
	}



	/// <summary>
	/// Sets the tilt easing rate from steer and speed. steer 0 gives Angle 90° and steering 1.
	/// steer 1 gives 60°, so steering is about 1.155. rotationAngle is forward speed divided by
	/// steering, clamped to ±speedTurn/30 and then multiplied by 5. For example, with speedTurn 15
	/// the bound is 0.5, so the rate is at most 2.5. At a 0.02 s step the slerp moves 0.05 of the
	/// way when turning and 0.125 when straightening.
	/// </summary>
	private void ApplySteer()
	{
		// moveSteer == 0 직진 운동
		// moveSteer == 1 오른쪽 회전
		// moveSteer == -1 왼쪽 회전
        var Angle = (90 - (steer * 30.0f)) * Mathf.Deg2Rad;

		float steering		= 1 / Mathf.Sin(Angle);
		float speedTurn		= EvaluateSpeedToTurn(rigidbody.velocity.magnitude);

		float rotationAngle	= Mathf.Clamp((relativeVelocity.z / steering), -speedTurn / 30.0f, speedTurn / 30.0f) * 5;


		// 직진
		if(moveSteer == 0.0f && !clashObject)
		{
			currentRot = Quaternion.Slerp(prevRot, Quaternion.identity, rotationAngle * Time.deltaTime * 2.5f);
			prevRot = currentRot;
		}
		else if(moveSteer == 1.0f) // right
		{
			Quaternion rot		= new Quaternion(transform.rotation.x, 0.065f, transform.rotation.z, transform.rotation.w);
			currentRot			= Quaternion.Slerp(prevRot, rot, rotationAngle * Time.deltaTime);
			prevRot				= currentRot;
		}
		else if(moveSteer == -1.0f) // left
		{
			Quaternion rot		= new Quaternion(transform.rotation.x, -0.065f, transform.rotation.z, transform.rotation.w);
			currentRot			= Quaternion.Slerp(prevRot, rot, rotationAngle * Time.deltaTime);
			prevRot				= currentRot;
		}

		bodyPivot.transform.rotation = currentRot;
	}

	/// <summary>
	/// Below the cap the car accelerates at twice baseAccel in fever, or at baseAccel times the
	/// gear ratio otherwise. Above the cap it uses slowDown. At exactly the cap, currentAccel keeps
	/// its previous value.
	/// </summary>
	private void ApplyThrottle()
	{
		switch(state)
		{
		case CarState.run:
        case CarState.booster:
        case CarState.fever:	
			// 최대 속도보다 낮으면 가속
			if (currentSpeed < currentMaxSpeed) 
			{
				if(state == CarState.fever) currentAccel = baseAccel * 2.0f;
				else currentAccel = baseAccel * gearRatio[currentGear - 1];
			}
			// 최대 속도를 초과하면 감속
			else if (currentSpeed > currentMaxSpeed)
			{
				currentAccel = slowDown;
			}
			// 최대 도달
			else
			{
				carForce.z = 0.0f;
			}
			break;
		}

		carForce = Vector3.forward * currentAccel;

		// Below the first gear's top speed the lane-change speed is halved. For example, with
		// handle 20 the car moves sideways at 10 instead of 20.
		Vector3 velocity = rigidbody.velocity;
		// lower gear
		if(currentSpeed < (gearMaxSpeed[0]))
			velocity.x = xForce * 0.5f;
		else
			velocity.x = xForce;

		// UpdateMove runs after velocity.x has been taken from xForce, so a new xForce takes
		// effect on the next step. With no move pending, x is pinned to the lane centre and
		// sideways velocity is zeroed.
		if(moveLine) UpdateMove();
		else
		{
			moveSteer = 0.0f;
			carForce.x = 0.0f;
			velocity.x = 0.0f;
			rigidbody.velocity = velocity;
			carPos.x = lineOffsets[currentLine];
			transform.position = carPos;
		}

		rigidbody.velocity = velocity;
		// Acceleration mode applies the force without regard to the rigidbody's mass.
		rigidbody.AddForce(carForce, ForceMode.Acceleration); 

	}

	public void GearUp()
	{
		body.animation.CrossFade("GearUp");
	}


	/// <summary>
	/// nType 0 is a player request: it is refused during a puddle spin or fever, counts toward
	/// boosterUseCount and checks the bonus mission. nType 1, sent by StopFever, skips these
	/// checks. The tier comes from the combo. The multiplier effect (1, 2, 4 or 8) plays only when
	/// the tier index changes, and BoosterUpgrade runs only at a combo of exactly 0, 30, 60 or 90.
	/// The duration always restarts at the full boosterDurationTime.
	/// </summary>
	public void UseBoost(int nType) // 0 normal 1 fever
	{
		if(nType == 0) 
		{
			if(clashPuddle) return;
			if(state == CarState.fever) return;
			
			boosterUseCount++;

			if(SceneManager.instance.BonusMissionCheck()) SceneManager.instance.inGameUI.BonusMission_ActStart();
		}

		useBooster = true;
		if(damaged != 0.0f) damaged = 0.0f;
		state = CarState.booster;

		if(boosterC)
		{
			int tmpCombo = (int)(currentCombo);
			if(tmpCombo == 0 || tmpCombo == 30 || tmpCombo == 60 || tmpCombo == 90) boosterC.BoosterUpgrade();

			if(tmpCombo >= 90)
			{
				if(boosterC.index != 3)
				{
					boosterC.index = 3;
					SceneManager.instance.inGameUI.ComboMultipleEff.Act(8.0f);
				}
			}
			else if(tmpCombo >= 60)
			{
				if(boosterC.index != 2)
				{
					boosterC.index = 2;
					SceneManager.instance.inGameUI.ComboMultipleEff.Act(4.0f);
				}
			}
			else if(tmpCombo >= 30)
			{
				if(boosterC.index != 1)
				{
					boosterC.index = 1;
					SceneManager.instance.inGameUI.ComboMultipleEff.Act(2.0f);
				}
			}
			else // 0
			{
				if(boosterC.index != 0)
				{
					boosterC.index = 0;
					SceneManager.instance.inGameUI.ComboMultipleEff.Act(1.0f);
				}
			}
			
            SoundManager.instance.PlaySFX("car_booster" + (boosterC.index + 1));
			boosterC.BoostDurationSet(boosterC.index, true);

            boosterC.useBooster = true;
            boosterC.durationTime = boosterDurationTime;
			if(boosterBaseC) boosterBaseC.SetBBKind(boosterC.index);
		}
	}

	/// <summary>
	/// A running booster is stopped before fever takes over. Fever grows the car to 1.66 times its
	/// size over 0.3 s and widens the box collider to 5 on x.
	/// </summary>
	public void UseFever()
	{
		if(state == CarState.booster) 
		{
			if(boosterC) boosterC.Stop();
			useBooster = false;
		}

		state = CarState.fever;
		fever.SetActiveRecursively(true);
        iTween.ScaleTo(this.gameObject, new Vector3(1.66f, 1.66f, 1.66f), 0.3f);
		if(boxCollider)
		{
			Vector3 tmp = boxCollider.size;
			tmp.x = 5.0f;
			boxCollider.size = tmp;
		}
	}

	/// <summary>
	/// Hides only the direct fever children named "fever1" and "ap_f". All other children stay
	/// active.
	/// </summary>
	public void FeverReduce()
	{
		if(fever != null)
		{
			for(int i = 0; i < fever.transform.GetChildCount(); i++)
			{
				Transform child = fever.transform.GetChild(i);
				if(child)
				{
					if(child.name == "fever1") child.gameObject.SetActiveRecursively(false);
					else if(child.name == "ap_f") child.gameObject.SetActiveRecursively(false);
				}
			}
		}
	}

	/// <summary>
	/// Restores the scale of 1 and a collider x of 3, then starts a booster straight away through
	/// UseBoost(1).
	/// </summary>
	public void StopFever()
	{
		state = CarState.run;
		fever.SetActiveRecursively(false);
        iTween.ScaleTo(this.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
		if(boxCollider)
		{
			Vector3 tmp = boxCollider.size;
			tmp.x = 3.0f;
			boxCollider.size = tmp;
		}
		UseBoost(1);
	}

	/// <summary>
	/// During a booster, a destroyed NPC refreshes the tier the same way UseBoost does, but adds
	/// only 1 s capped at boosterDurationTime. For example, 2.4 s left with a cap of 3 becomes 3.0.
	/// In every state the kill is counted by group: aiType 1–3 and unlisted types go to key 1, 6 to
	/// key 2, and 4–5 to key 3.
	/// </summary>
	public void NpcDestroyBoost(int aiType)
	{
		if(state == CarState.booster)
		{
			useBooster = true;
			if(damaged != 0.0f) damaged = 0.0f;
			
            if (boosterC)
            {
                int tmpCombo = (int)(currentCombo);
                if (tmpCombo == 0 || tmpCombo == 30 || tmpCombo == 60 || tmpCombo == 90) boosterC.BoosterUpgrade();

                if (tmpCombo >= 90)
                {
                    if (boosterC.index != 3)
                    {
                        boosterC.index = 3;
                        SceneManager.instance.inGameUI.ComboMultipleEff.Act(8.0f);
                    }
                }
                else if (tmpCombo >= 60)
                {
                    if (boosterC.index != 2)
                    {
                        boosterC.index = 2;
                        SceneManager.instance.inGameUI.ComboMultipleEff.Act(4.0f);
                    }
                }
                else if (tmpCombo >= 30)
                {
                    if (boosterC.index != 1)
                    {
                        boosterC.index = 1;
                        SceneManager.instance.inGameUI.ComboMultipleEff.Act(2.0f);
                    }
                }
                else // 0
                {
                    if (boosterC.index != 0)
                    {
                        boosterC.index = 0;
                        SceneManager.instance.inGameUI.ComboMultipleEff.Act(1.0f);
                    }
                }

                boosterC.BoostDurationSet(boosterC.index, true);

                boosterC.useBooster = true;
                boosterC.durationTime += 1;
                if (boosterC.durationTime > boosterDurationTime) boosterC.durationTime = boosterDurationTime;

                if (boosterBaseC) boosterBaseC.SetBBKind(boosterC.index);
                SoundManager.instance.PlaySFX("car_booster" + (boosterC.index + 1));
            }
		}


		int tmp = 1;
		switch(aiType)
		{
		case 1: case 2: case 3: tmp = 1; break;
		case 6:	tmp = 2; break;
		case 4: case 5:	tmp = 3; break;
		}

		// The key is added at 0 before incrementing, so the first kill in a group records 1.
		if(!SceneManager.instance.npcDestroyCount.ContainsKey(tmp))
			SceneManager.instance.npcDestroyCount.Add(tmp, 0.0f);

		SceneManager.instance.npcDestroyCount[tmp] ++;

		// aiType 3 is also counted under key 4 and awards 30 through GetCoinItem.
		if(aiType == 3) 
		{
			if(!SceneManager.instance.npcDestroyCount.ContainsKey(4))
				SceneManager.instance.npcDestroyCount.Add(4, 0.0f);

			SceneManager.instance.npcDestroyCount[4] ++;
			
			SceneManager.instance.inGameUI.GetCoinItem(30.0f);
		}
	}

	public void TimeOver()
	{
        StartCoroutine(SmoothStop());
	}

	/// <summary>
	/// Stops events, sounds, the booster and steering, and sets damaged to -30% of maxSpeed for 1.5
	/// s. Then state becomes stop, so FixedUpdate brakes the car. gameEnd is set only when
	/// gameStart is false.
	/// </summary>
	private IEnumerator SmoothStop()
	{
		EventManager.instance.eventStart = false;
        SoundManager.instance.StopAllSFX();
		damaged = -(maxSpeed * 0.3f);
		if(boosterC) boosterC.Stop();
		xForce = 0.0f;
		steer = 0.0f;
		moveSteer = 0.0f;

		yield return new WaitForSeconds(1.5f);

		damaged = 0.0f;
		state = CarState.stop;
        if (!SceneManager.instance.gameStart) SceneManager.instance.gameEnd = true;
	}

	/// <summary>
	/// If the car is already stopped or destroyed, it keeps that state instead of going back to
	/// run.
	/// </summary>
	public void BoosterEnd()
	{
		if(state != CarState.stop && state != CarState.destroy)
			state = CarState.run;

		useBooster = false;

		if(boosterC) boosterC.Stop();
		if(boosterBase.active) boosterBase.SetActiveRecursively(false);
	}

	/// <summary>
	/// While lives remain, a puddle costs one life and flashes the protective coat for 0.4 s with
	/// no spin. For example, with 2 lives the third puddle spins the car. The spin coroutine is
	/// started by name so that StopCoroutine with the same string can cancel a running one first.
	/// </summary>
	public void PuddleSystem()
	{
        if (currentLife > 0)
        {
			SceneManager.instance.inGameUI.Damaged();
            currentLife--;
            StartCoroutine(ProtectiveCoatActive());
        }
        else
        {
            currentLife = 0;
            StopCoroutine("_PuddleSystem");
            StartCoroutine("_PuddleSystem");
        }
	}

	/// <summary>
	/// Clears the combo and sets clashPuddle, which locks input and hides booster flames. An active
	/// booster is cancelled. Random.Range(0, 100) returns 0–99, so 51–99 (49 values) shift one lane
	/// toward minLine and 0–50 (51 values) shift one lane toward maxLine. If a lane change is in
	/// progress, the car lands in its target lane instead.
	/// </summary>
	private IEnumerator _PuddleSystem()
	{
		SceneManager.instance.inGameUI.PangComboDelete();
		clashPuddle = true;
		if(state == CarState.booster)
		{
			state = CarState.run;
			useBooster = false;

			if(boosterC)
			{
				boosterC.useBooster = false;
				boosterC.durationTime = 0.0f;
				boosterC.Reset();
			}
		}

		if(animations[0] == null || animations[1] == null) 
		{
            LogManager.LogWarning("Check animation");
			yield break;
		}

		Vector3 pos = transform.localPosition;
		int i = Random.Range(0, 100);
		if(i > 50) // right to left
		{
			moveSteer = 0.0f;
			if(moveLine)
			{
				pos.x = lineOffsets[wantedLine];
				moveLine = false;
			}
			else
			{
				if(currentLine - 1 < minLine)
				{
					currentLine = minLine;
					pos.x = lineOffsets[minLine];
				}
				else
				{
					currentLine -= 1;
					pos.x = lineOffsets[currentLine];
				}
				wantedLine = currentLine;
			}
			blowVelocity.x = 0.0f;
			transform.localPosition = pos;

			if(bodyPivot) bodyPivot.animation.Play(animations[1].name);
		}
		else if(i <= 50) // left to right
		{
			moveSteer = 0.0f;
			if(moveLine)
			{
				pos.x = lineOffsets[wantedLine];
				moveLine = false;
			}
			else
			{
				if(currentLine + 1 > maxLine)
				{
					pos.x = lineOffsets[maxLine];
					currentLine = maxLine;
				}
				else
				{
					currentLine += 1;
					pos.x = lineOffsets[currentLine];
				}
				wantedLine = currentLine;
			}
			blowVelocity.x = 0.0f;
			transform.localPosition = pos;

			if(bodyPivot) bodyPivot.animation.Play(animations[0].name);
		}
		
		// After 0.99 s both spin clips are stopped and sampled at time 0 to restore the body pose
		// before input unlocks.
		yield return new WaitForSeconds(0.99f);
		
		if(bodyPivot)
		{
			bodyPivot.animation.Stop(animations[0].name);
			bodyPivot.animation.Stop(animations[1].name);
			bodyPivot.SampleAnimation(animations[0],0);
			bodyPivot.SampleAnimation(animations[1],0);
		}

		steer = 0.0f;
		clashPuddle = false;
	}

	public IEnumerator ProtectiveCoatActive()
	{
		if(protectiveCoat) protectiveCoat.SetActiveRecursively(true);
		yield return new WaitForSeconds(0.4f);
		if(protectiveCoat) protectiveCoat.SetActiveRecursively(false);
	}

	/// <summary>
	/// Only one knock-back runs at a time: the stored coroutine is stopped before a new one starts.
	/// CarCrashing runs alongside it to lock input for 0.5 s.
	/// </summary>
	public void ClashProcessing(int direction, int upDown, float disparity, float velocity)
	{
		if(clashRoutine != null) StopCoroutine(clashRoutine);
		clashRoutine = ClashObject(direction, upDown, disparity, velocity);
		StartCoroutine(clashRoutine);
		StartCoroutine(CarCrashing(0.5f));
	}

	/// <summary>
	/// Builds blowVelocity from the current velocity. A hit from above (upDown 1) gives 1.5 times
	/// the given velocity, capped at currentMaxSpeed/3.6. For example, velocity 40 with a cap of
	/// 180 gives 60, capped to 50. Any other upDown gives half the velocity. The (upDown, dir) pair
	/// maps to strikePositions slot 1–8 for the spark, and a middle hit from the front leaves
	/// dirPos 0 with no spark.
	/// </summary>
	private IEnumerator ClashObject(int dir, int upDown, float disparity, float velocity)
	{
		SceneManager.instance.inGameUI.PangComboDelete();
		blowVelocity = rigidbody.velocity;
		int dirPos = 0;

		if(upDown == 1) // up
		{
			blowVelocity.z = velocity * 1.5f;
			if(velocity * 1.5f >= (currentMaxSpeed / 3.6f)) 
				blowVelocity.z = (currentMaxSpeed / 3.6f);

			switch(dir)
			{
			case 0: // front
				dirPos = 5;
				break;
			case 1: // left
				dirPos = 4;
				break;
			case 2: // right
				dirPos = 6;
				break;
			}
		}
		else if(upDown == 2) // down
		{
			blowVelocity.z = velocity * 0.5f;
			switch(dir)
			{
			case 0: // front
				dirPos = 1;
				break;
			case 1: // left
				dirPos = 2;
				break;
			case 2: // right
				dirPos = 8;
				break;
			}
		}
		else // middle
		{
			blowVelocity.z = velocity * 0.5f;
			switch(dir)
			{
			case 1: // left
				dirPos = 3;
				break;
			case 2: // right
				dirPos = 7;
				break;
			}
		}

		if(dirPos != 0 && dirPos <= 8)
		{
			if(carSpark)
			{
				carSpark.SetActiveRecursively(true);
				carSpark.transform.localPosition = Vector3.zero;
				carSpark.transform.localPosition += strikePositions[dirPos - 1];
			}
		}

		// clashObject freezes the tilt in ApplySteer, and sendBlow makes FixedUpdate hold
		// blowVelocity until the 0.5 s wait ends.
		clashObject = true;
		sendBlow = true;

		Vector3 pos = transform.localPosition;
		// dir 1 shifts the car one lane toward minLine and dir 2 one lane toward maxLine, each
		// clamped at the edge. A front hit (dir 0) keeps the lane.
		if(dir == 1)
		{
			moveSteer = 0.0f;
			if(moveLine)
			{
				pos.x = lineOffsets[wantedLine];
				moveLine = false;
			}
			else
			{
				if(currentLine - 1 < minLine)
				{
					currentLine = minLine;
					pos.x = lineOffsets[minLine];
				}
				else
				{
					currentLine -= 1;
					pos.x = lineOffsets[currentLine];
				}
				wantedLine = currentLine;
			}
			blowVelocity.x = 0.0f;
			transform.localPosition = pos;

		}
		else if(dir == 2)
		{
			moveSteer = 0.0f;
			if(moveLine)
			{
				pos.x = lineOffsets[wantedLine];
				moveLine = false;
			}
			else
			{
				if(currentLine + 1 > maxLine)
				{
					pos.x = lineOffsets[maxLine];
					currentLine = maxLine;
				}
				else
				{
					currentLine += 1;
					pos.x = lineOffsets[currentLine];
				}
				wantedLine = currentLine;
			}
			blowVelocity.x = 0.0f;
			transform.localPosition = pos;
		}

		yield return new WaitForSeconds(0.5f);
		
		sendBlow = false;
		clashObject = false;

        if (carSpark && carSpark.active) carSpark.SetActiveRecursively(false);
	}

	/// <summary>
	/// Uses the same spark mapping as ClashObject but applies no knock-back. Input locks for 0.4 s,
	/// destroyCount and the bonus mission advance, and the UI adds 0.5 to the time effect in fever
	/// or 1.0 otherwise.
	/// </summary>
	public void NpcDestory(int direction, int upDown, int nType)
	{
		SoundManager.instance.PlaySFX("car_explode2");

		int dirPos = 0;
		if(upDown == 1) // up
		{
			switch(direction)
			{
			case 0: // front
				dirPos = 5;
				break;
			case 1: // left
				dirPos = 4;
				break;
			case 2: // right
				dirPos = 6;
				break;
			}
		}
		else if(upDown == 2) // down
		{
			switch(direction)
			{
			case 0: // front
				dirPos = 1;
				break;
			case 1: // left
				dirPos = 2;
				break;
			case 2: // right
				dirPos = 8;
				break;
			}
		}
		else // middle
		{
			switch(direction)
			{
			case 1: // left
				dirPos = 3;
				break;
			case 2: // right
				dirPos = 7;
				break;
			}
		}

		if(dirPos != 0 && dirPos <= 8)
		{
			if(carSpark)
			{
				carSpark.SetActiveRecursively(true);
				carSpark.transform.localPosition = Vector3.zero;
				carSpark.transform.localPosition += strikePositions[dirPos - 1];
			}
		}

		carCrash = false;
		StartCoroutine(CarCrashing(0.4f));
		npcDestroy = true;

		destroyCount ++;
		if(SceneManager.instance.BonusMissionCheck()) SceneManager.instance.inGameUI.BonusMission_ActStart();

		SceneManager.instance.inGameUI.Pang(nType);

		if(SceneManager.instance.fever) 
			SceneManager.instance.inGameUI.TimeAddEff.Act(0.5f); 
		else 
			SceneManager.instance.inGameUI.TimeAddEff.Act(1.0f); 

	}

	/// <summary>
	/// Same as NpcDestory except that it does not count toward destroyCount, the bonus mission or
	/// npcDestroy.
	/// </summary>
	public void BossDestory(int direction, int upDown, int nType)
	{
		SoundManager.instance.PlaySFX("car_explode2");

		int dirPos = 0;
		if(upDown == 1) // up
		{
			switch(direction)
			{
			case 0: // front
				dirPos = 5;
				break;
			case 1: // left
				dirPos = 4;
				break;
			case 2: // right
				dirPos = 6;
				break;
			}
		}
		else if(upDown == 2) // down
		{
			switch(direction)
			{
			case 0: // front
				dirPos = 1;
				break;
			case 1: // left
				dirPos = 2;
				break;
			case 2: // right
				dirPos = 8;
				break;
			}
		}
		else // middle
		{
			switch(direction)
			{
			case 1: // left
				dirPos = 3;
				break;
			case 2: // right
				dirPos = 7;
				break;
			}
		}

		if(dirPos != 0 && dirPos <= 8)
		{
			if(carSpark)
			{
				carSpark.SetActiveRecursively(true);
				carSpark.transform.localPosition = Vector3.zero;
				carSpark.transform.localPosition += strikePositions[dirPos - 1];
			}
		}
		
		carCrash = false;
		StartCoroutine(CarCrashing(0.4f));
		
		SceneManager.instance.inGameUI.Pang(nType);
		
		if(SceneManager.instance.fever) 
			SceneManager.instance.inGameUI.TimeAddEff.Act(0.5f); 
		else 
			SceneManager.instance.inGameUI.TimeAddEff.Act(1.0f); 
	}

	/// <summary>
	/// The car is deactivated first. The explosion is spawned one unit above carPos without a
	/// parent, so it is not hidden along with the car. Reset reactivates the object.
	/// </summary>
	public void MyDestroy()
	{
        EventManager.instance.eventStart = false;
        SoundManager.instance.StopAllSFX();
		state = CarState.destroy;
		gameObject.SetActiveRecursively(false);

		SoundManager.instance.PlaySFX("car_explode2");
		if(explosionResource)
		{
			Vector3 pos	= carPos;
			pos.y++;
			Instantiate(explosionResource, pos, Quaternion.identity);
		}

		SceneManager.instance.RacingFinish(0);
	}

	/// <summary>
	/// Keeps the protect flag and the shield's visibility in step.
	/// </summary>
	public void ProtectEvent(bool enable)
	{
		protect = enable;
		shield.SetActiveRecursively(enable);
	}
	
	IEnumerator CarCrashing(float sec)
	{
		carCrash = true;
		yield return new WaitForSeconds(sec);
		carCrash = false;
	}

	public void PlaySteerAnimation(string name)
	{
		if(bodyPivot)
		{
			bodyPivot.animation.CrossFade(name, 1.0f);
		}
	}

	/// <summary>
	/// Clears the pivot's local rotation. Any playing steer clip is stopped and sampled at time 0
	/// so the body returns to its first-frame pose.
	/// </summary>
	public void StopSteerAniamtion()
	{
		if(bodyPivot)
		{
			bodyPivot.transform.localRotation = Quaternion.identity;
			if(bodyPivot.animation.isPlaying)
			{
				AnimationClip[] myClip = new AnimationClip[2];
				myClip[0] = bodyPivot.animation.GetClip("BodySteer_Left");
				myClip[1] = bodyPivot.animation.GetClip("BodySteer_Right");
				for(int i = 0; i < 2; i++)
				{
					if(myClip[i] && bodyPivot.animation.IsPlaying(myClip[i].name))
					{
						bodyPivot.animation.Stop(myClip[i].name);
						bodyPivot.SampleAnimation(myClip[i],0);
					}
				}
			}
		}
	}

	/// <summary>
	/// Cross-fades only when the body has a clip with that name.
	/// </summary>
	private void PlayBodyAnimation(string name)
	{
		if(body)
		{
			AnimationClip anim = body.animation.GetClip(name);
			if(anim)
			{
				body.animation.CrossFade(anim.name);
			}
		}
	}

	/// <summary>
	/// Above half of maxSpeed this returns minimumTurn. Below that it blends linearly from
	/// maximumTurn at rest down to minimumTurn. For example, with maxSpeed 100, speed 25, minimum
	/// 10 and maximum 30, the ratio is 0.5 and the result is 20.
	/// </summary>
	private float EvaluateSpeedToTurn(float speed)
	{
		if (speed > maxSpeed / 2.0f)
		{
			return minimumTurn;
		}
		else
		{
			float speedRatio = 1.0f - (speed / (maxSpeed / 2.0f));
			return minimumTurn + speedRatio * (maximumTurn - minimumTurn);
		}
	}
}
