/*
 * Drives an AI traffic car built on Car. Start sets the ray distances from the car's license and
 * the player's top speed, creates the clash and explosion effects, and turns the AI on after 1.1
 * s. While the car is running, each FixedUpdate reads its speed in km/h and fires a pending boost.
 * It then runs lane-change AI from a forward raycast and a backward sphere cast toward the player,
 * and applies either throttle force or a fixed blow velocity. It also flags the car once it drifts
 * out of range of the player. A lane change only sets wantedLine and moveLine; MoveLine, called
 * from ApplyThrottle, then pushes the car sideways until it reaches that lane's lineOffsets value.
 * Puddles, clashes and crashes run as coroutines that take over velocity, lane or liftUp for a
 * fixed time.
 */
using UnityEngine;
using System;
using System.Collections;

public class Npc : Car
{
	/// <summary>
	/// Upper bound of the random wait in BoosterReady, which draws between 2 and this value.
	/// </summary>
	public float boosterCoolTime = 1.0f;
	
	/// <summary>
	/// Base for the sideways speed cap: xVelocity is this value, or half of it below first gear's
	/// top speed, and lane-change force is ten times xVelocity.
	/// </summary>
	public float weight  = 8.0f;
	public bool carCrash;
	public bool boosterUse;
	public bool readyBooster;
	/// <summary>
	/// Once set, FixedUpdate skips all movement. It is set by UpdateCompare when the car is out of
	/// range, by the end of ByCrash, and by MyDestroy.
	/// </summary>
	public bool destroyCheck;
	/// <summary>
	/// True while a dodge or cut-in is in progress; it blocks new raycast decisions until the car
	/// sits in its wanted lane.
	/// </summary>
	public bool collisionCheck;
	public bool playerCheck;
	/// <summary>
	/// Stays false for the first 1.1 s (AIStart1Sec), so a freshly placed car does not react at
	/// once.
	/// </summary>
	public bool aiCheck;
	public bool destroyer;
	/// <summary>
	/// Types 4 and 5 look up tail lamps and the skull blink, and ignore obstacles. Types 2, 3, 5
	/// and 6 react to the player behind them.
	/// </summary>
	public int aiType;
	/// <summary>
	/// Nonzero only during ByCrash; ApplyThrottle then replaces normal driving with a launch force.
	/// </summary>
	public float liftUp = 0.0f;
	/// <summary>
	/// A fever NPC is destroyed in the FixedUpdate where UpdateCompare marks it out of range.
	/// </summary>
	public bool feverNpc;
	
	private float timeCheck;
	private float frontRayDistance = 20.0f;
	private float backRayDistance = 20.0f;
	/// <summary>
	/// Current sideways speed cap. ByCrash sets it to -2 or 2 so that liftUp*xVelocity gives the
	/// sideways part of the launch force.
	/// </summary>
	private float xVelocity;
	private float truckSkullCheckTime = 0.0f;
	
	/// <summary>
	/// Set while RedTruckAI waits, so the same truck does not start a second signal-and-move.
	/// </summary>
	private bool truckAI = false;
	
	private GameObject carClash;
	private GameObject explosion;	// 폭발.
	
	/// <summary>
	/// Index 0 is the left lamp and 1 the right. Both stay null unless aiType is 4 or 5, and
	/// TailLight does nothing unless both were found.
	/// </summary>
	GameObject[] tailLights = new GameObject[2];
	
	private AnimationClip byCrashAni;
	
	public ObjectBlink skullObjectBlink;
	
	/// <summary>
	/// The order matters: SetupObject comes first because the values below read maxSpeed, bodyPivot
	/// and license.
	/// </summary>
	void Start ()
	{
		SetupObject();
		
		xVelocity = weight;
		currentSpeed = maxSpeed;
		state = CarState.run;
		carPos = transform.position;
		
		// NPC 초기속도를 Player와 근접하게 변경
		rigidbody.velocity = new Vector3(0, 0, currentSpeed * 0.2f);
		
		// The clip is added under its own name so ByCrash can play it by name later.
		byCrashAni = EventManager.instance.byCrashAnimation;
		bodyPivot.animation.AddClip(byCrashAni, byCrashAni.name);
		
		// The forward look-ahead grows with license: 1 gives 30, 2 gives 40, any other value 50.
		switch (license)
		{
		case 1:
			frontRayDistance = 30.0f;
			break;
		case 2:
			frontRayDistance = 40.0f;
			break;
		default:
			frontRayDistance = 50.0f;
			break;
		}
		backRayDistance = 60.0f;
		
		// The backward sphere cast reaches further when the player is fast. Example: a player top
		// speed of 550 with license 2 gives 60 × 1.3 = 78.
		if (SceneManager.instance.playerC.currentMaxSpeed >= 500.0f && SceneManager.instance.playerC.currentMaxSpeed < 600.0f)
		{
			if (license == 1)
			{
				backRayDistance *= 1.1f;
			}
			else if (license == 2)
			{
				backRayDistance *= 1.3f;
			}
			else
			{
				backRayDistance *= 1.5f;
			}
		}
		else if (SceneManager.instance.playerC.currentMaxSpeed >= 600.0f)
		{
			if (license == 1)
			{
				backRayDistance *= 1.2f;
			}
			else if (license == 2)
			{
				backRayDistance *= 1.4f;
			}
			else
			{
				backRayDistance *= 1.6f;
			}
		}
		
		// The clash effect sits 15 units ahead of the car and stays inactive until
		// DestroyedByCrash.
		if (EventManager.instance.clashResource != null)
		{
			carClash = Instantiate(EventManager.instance.clashResource) as GameObject;
			carClash.transform.parent = transform;
			Vector3 vPos = Vector3.zero;
			vPos.z = 15;
			carClash.transform.localPosition = vPos;
			carClash.SetActiveRecursively(false);
		}
		
		// The explosion sits 1 unit above the car and stays parented, so it follows the car until
		// MyDestroy detaches it.
		if (EventManager.instance.explosionResource != null)
		{
			Vector3 pos = transform.position;
			pos.y += 1;
			explosion = Instantiate(EventManager.instance.explosionResource, pos, Quaternion.identity) as GameObject;
			
			explosion.transform.parent = transform;
			
			explosion.SetActiveRecursively(false);
		}
		
		// Only the type 4 and 5 models are searched for lamps and a "Back" child with ObjectBlink.
		if ((aiType == 4) || (aiType == 5))
		{
			for (int i = 0; i < bodyPivot.transform.GetChildCount(); ++i)
			{
				Transform child = bodyPivot.transform.GetChild(i);
				if (child)
				{
					if (child.name == "TailLamp_L")
					{
						tailLights[0] = child.gameObject;
						// tail light blink효과
						iTween.FadeTo(tailLights[0], iTween.Hash("alpha", 0, "time", 0.3, "delay", 0.3, "looptype", iTween.LoopType.pingPong));
					}
					else if (child.name == "TailLamp_R")
					{
						tailLights[1] = child.gameObject;
						// tail light blink효과
						iTween.FadeTo(tailLights[1],iTween.Hash("alpha", 0, "time", 0.3, "delay", 0.3, "looptype", iTween.LoopType.pingPong));
					}
                    else if (child.name == "Back")
                    {
                        this.skullObjectBlink = child.GetComponent<ObjectBlink>();
                    }
				}
			}
		}

        // Both lamps start off; they light only as turn signals through TailLight.
        TailLight(2, false);
		StartCoroutine(AIStart1Sec());
    }
	
	IEnumerator AIStart1Sec()
	{
		yield return new WaitForSeconds(1.1f);
		aiCheck = true;
	}
	
    /// <summary>
    /// Returns the car to standby with all motion, boost, damage and lane-change state cleared.
    /// FixedUpdate then holds its velocity at zero until state changes.
    /// </summary>
    void Reset()
    {
        carCrash = false;
		boosterUse = false;
		useBooster = false;
		sendBlow = false;
		liftUp = 0.0f;
		
		state = CarState.standby;
		
		if (boosterC)
		{
			boosterC.useBooster = false;
			boosterC.durationTime = 0.0f;
			boosterC.Reset();
		}
		
		currentSpeed = 0.0f;
		currentGear = 1;
		currentAccel = 0.0f;
		steer = 0.0f;
		damaged = 0.0f;
		carForce = Vector3.zero;
		rigidbody.velocity = Vector3.zero;
		clashObject = false;
		clashPuddle = false;
		moveSteer = 0.0f;
		moveLine = false;
		
		truckAI = false;
		
		if (magnetObject)
		{
			magnetObject.SetActiveRecursively(false);
		}
		
		TailLight(2, false);
		
		// Rewinds both puddle swerve animations to frame 0 so the body is upright again.
		if (bodyPivot != null && animations[0] != null && animations[1] != null)
		{
			bodyPivot.animation.Stop(animations[0].name);
			bodyPivot.animation.Stop(animations[1].name);
			bodyPivot.SampleAnimation(animations[0], 0);
			bodyPivot.SampleAnimation(animations[1], 0);
		}
	}
	
	void Update ()
	{
		carPos = transform.position;
	}
	
	/// <summary>
	/// The skull blink is turned off when the car is finished or when fever or player protection is
	/// active; otherwise it is set to Normal. The Off branch for fever or protection calls SetState
	/// every step without checking the current state.
	/// </summary>
	void FixedUpdate ()
	{
        if (this.skullObjectBlink != null)
        {
            if (this.destroyCheck)
            {
                if (this.skullObjectBlink.state != ObjectBlink.State.Off)
                {
                    this.skullObjectBlink.SetState(ObjectBlink.State.Off);
                }
            }
            else if (SceneManager.instance.fever || SceneManager.instance.playerC.protect)
            {
                this.skullObjectBlink.SetState(ObjectBlink.State.Off);
            }
            else
            {
                if (this.skullObjectBlink.state != ObjectBlink.State.Normal)
                {
                    this.skullObjectBlink.SetState(ObjectBlink.State.Normal);
                }
            }
        }

        if (this.destroyCheck)
            return;
		
		// stop
		if (state == CarState.standby)
		{
			rigidbody.velocity = Vector3.zero;
			return;
		}
		
		if (state == CarState.run || state == CarState.booster)
		{
			// Rigidbody speed is in m/s, and 3.6 converts it to km/h; for example, 25 m/s gives
			// 90.
			currentSpeed = rigidbody.velocity.magnitude * 3.6f;
			
			UpdateBooster();
			
			if (aiCheck)
			{
				ArtificialIntelligence();
			}
			
			UpdateVelocity();
			// While ClashObject runs, the velocity is pinned to blowVelocity and no throttle force
			// is applied.
			if (sendBlow == false)
			{
				ApplyThrottle();
				rigidbody.AddForce(carForce, ForceMode.Acceleration);
			}
			else
			{
				rigidbody.velocity = blowVelocity;
			}
			
			UpdateCompare();
			
			// The base class's UpdateGear is reached only once speed hits the current gear's
			// ceiling.
			if (currentSpeed >= gearMaxSpeed[currentGear-1])
			{
				UpdateGear();
			}
			
			if (feverNpc)
			{
				if (destroyCheck)
				{
					Destroy(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps cars inside a window from 50 units behind to 350 units ahead of the player. Example:
	/// with the player at z 1000, a car at 1350 or at 950 is flagged.
	/// </summary>
	void UpdateCompare()
	{
		float playerPos = SceneManager.instance.playerC.carPos.z;
		
		if (this.carPos.z >= playerPos + 350.0f)
		{
			destroyCheck = true;
		}
		
		if (this.carPos.z <= playerPos - 50.0f)
		{
			destroyCheck = true;
		}
	}
	
	/// <summary>
	/// readyBooster is set by BoosterReady and consumed here, so each cooldown triggers at most one
	/// boost.
	/// </summary>
	void UpdateBooster()
	{
		if (readyBooster)
		{
			readyBooster = false;
			UseBoost(2);
		}
	}
	
	/// <summary>
	/// The speed cap is the current gear's top speed, plus boosterSpeed while boosting.
	/// </summary>
	void UpdateVelocity()
	{
		currentMaxSpeed = gearMaxSpeed[currentGear-1];
		
		if (state == CarState.booster)
		{
			currentMaxSpeed += boosterSpeed;
		}
	}
	
	void ApplyThrottle()
	{
		// A crash launch overrides everything else. Example: liftUp 35 with xVelocity -2 gives a
		// force of (-70, 35, twice the player's maxSpeed).
		if (liftUp != 0)
		{
			this.carForce.Set(liftUp*xVelocity, liftUp, SceneManager.instance.playerC.maxSpeed*2);
		}
		else
		{
			switch (state)
			{
				case CarState.run :
				case CarState.booster :
					if (currentSpeed < currentMaxSpeed)
					{
						currentAccel = baseAccel * gearRatio[currentGear-1];
					}
					else
					{
						if (currentSpeed > currentMaxSpeed)
						{
							currentAccel = slowDown;
						}
						else
						{
							carForce.z = 0.0f;
						}
					}
				break;
			}
			
			// The force acts only along the car's forward axis; the sideways part is added below.
			this.carForce = transform.forward * currentAccel;
			
			if (currentSpeed < gearMaxSpeed[0])
			{
				xVelocity = weight*0.5f;
			}
			else
			{
				xVelocity = weight;
			}
			
			// Within the sideways cap, the car either carries on its lane change or snaps to the
			// centre of its lane with zero sideways velocity. That snap keeps cars that are not
			// changing lanes exactly on their line.
			if (rigidbody.velocity.x <= xVelocity && rigidbody.velocity.x >= -xVelocity)
			{
				if (moveLine)
				{
					MoveLine();
				}
				else
				{
					moveSteer = 0;
					carForce.x = 0;
					Vector3 vec = rigidbody.velocity;
					vec.x = 0;
					rigidbody.velocity = vec;
					
					wantedLine = currentLine;
					carPos = transform.position;
					carPos.x = lineOffsets[currentLine];
					transform.position = carPos;
				}
			}
			else
			{
				// Above the cap, a counter-force of ten times xVelocity pushes the sideways speed
				// back inside it.
				if (rigidbody.velocity.x > xVelocity)
				{
					carForce.x = -xVelocity*10.0f;
				}
				else if (rigidbody.velocity.x < (-xVelocity))
				{
					carForce.x = xVelocity*10.0f;
				}
			}
			
			// damaged is added to the forward force only while the car moves forward at 10 or
			// more; a car drifting backward gets a fixed forward push of 10.
			if (rigidbody.velocity.z >= 10.0f)
			{
				carForce.z += damaged;
			}
			else if (rigidbody.velocity.z < 0.0f)
			{
				carForce.z = 10.0f;
			}
		}
	}

	void ArtificialIntelligence()
	{
        // The AI is paused while the player object is inactive.
        if (!SceneManager.instance.player.active)
        {
            return;
        }

		// A dodge ends once the car has finished moving and sits in the lane it wanted.
		if (this.collisionCheck && !moveLine)
		{
			if (currentLine == wantedLine)
			{
				collisionCheck = false;
			}
		}
		
		if (this.collisionCheck == false)
		{
			// No new decisions are made while the car is launched by a crash.
			if (liftUp == 0)
			{
				RaycastHit hit;
				if (Physics.Raycast(carPos, Vector3.forward, out hit, frontRayDistance))
				{
					if (hit.transform.tag == "Obstacle")
					{
						// Types 4 and 5 drive straight into obstacles without dodging.
						if ((aiType == 4) || (aiType == 5))
						{
							return;
						}
						
						collisionCheck = true;
						
						// At the edge lanes there is only one way to go. Elsewhere, Range(0, 100)
						// gives 0 to 99, so values 51 to 99 go right (49 in 100) and the rest go
						// left.
						if (currentLine == minLine)
						{
							MoveRight();
						}
						else if (currentLine == maxLine)
						{
							MoveLeft();
						}
						else
						{
							int moveDirection = UnityEngine.Random.Range(0, 100);
							
							if (moveDirection > 50)
							{
								MoveRight();
							}
							else
							{
								MoveLeft();
							}
						}
					}
					else
					{
						if (hit.transform.root != null)
						{
							// Types 1 and 4 do not dodge other NPCs ahead of them.
							if ((hit.transform.root.tag == "Npc") && (aiType != 1) && (aiType != 4))
							{
								collisionCheck = true;
								if (currentLine == minLine)
								{
									MoveRight();
								}
								else if (currentLine == maxLine)
								{
									MoveLeft();
								}
								else
								{
									int moveDirection = UnityEngine.Random.Range(0, 100);
							
									if (moveDirection > 50)
									{
										MoveRight();
									}
									else
									{
										MoveLeft();
									}
								}
							}
						}
					}
				}
				
				RaycastHit rayhit;
				// The backward check runs only when the player is behind the car or at most 3
				// units ahead of it.
				if (SceneManager.instance.playerC.carPos.z <= carPos.z + 3f)
				{
					if (Physics.SphereCast(carPos, 5f, Vector3.back, out rayhit, backRayDistance))	// a lane wide, so the lanes beside are seen too
					{
						if (rayhit.transform.root != null)
						{
							if (rayhit.transform.root.tag == "Player")
							{
								int playerLine = SceneManager.instance.playerC.currentLine;
								// Types 2, 5 and 6 steer into the player's lane when the player is
								// one lane away. Type 5 first signals with a tail lamp and waits
								// 0.5 s in RedTruckAI. Type 3 dodges out of the player's lane, or
								// moves away when the player is in the lane beside it.
								switch (aiType)
								{
								case 2 :
								case 5 :
								case 6 :
									collisionCheck = true;
									
									if (aiType == 5)
									{
										if (moveLine == false && truckAI == false)
										{
											if (playerLine == minLine && currentLine == (minLine+1))
											{
												StartCoroutine(RedTruckAI(0));
											}
											else if (playerLine == maxLine && currentLine == (maxLine-1))
											{
												StartCoroutine(RedTruckAI(1));
											}
											else
											{
												int lineDistance = Mathf.Abs(playerLine - currentLine);
												if (lineDistance == 1)
												{
													if (playerLine > currentLine)
													{
														StartCoroutine(RedTruckAI(1));
													}
													else
													{
														StartCoroutine(RedTruckAI(0));
													}
												}
											}
										}
									}
									else
									{
										if (playerLine == minLine && currentLine == (minLine+1))
										{
											MoveLeft();
										}
										else if (playerLine == maxLine && currentLine == (maxLine-1))
										{
											MoveRight();
										}
										else
										{
											int lineDistance = Mathf.Abs(playerLine - currentLine);
											if (lineDistance == 1)
											{
												if (playerLine > currentLine)
												{
													MoveRight();
												}
												else
												{
													MoveLeft();
												}
											}
										}
									}
								break;
								
								
								case 3:
									collisionCheck = true;
									if (playerLine == currentLine)
									{
										if (currentLine == minLine)
										{
											MoveRight();
										}
										else if (currentLine == maxLine)
										{
											MoveLeft();
										}
										else
										{
											float direction = UnityEngine.Random.Range(0f, 100f);
											
											if (direction > 50)
											{
												MoveRight();
											}
											else
											{
												MoveLeft();
											}
										}
									}
									else
									{
										int lineDistance = Mathf.Abs(playerLine - currentLine);
										if (lineDistance == 1)
										{
											if (playerLine > currentLine)
											{
												MoveLeft();
											}
											else
											{
												MoveRight();
											}
										}
									}
								break;
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A new request while the car is already moving does not reverse it. StopLine only completes
	/// the current move if the target offset has been reached. At the lowest lane the request is
	/// dropped and the left lamp is cleared.
	/// </summary>
	void MoveLeft()
	{
		if (moveLine)
		{
			StopLine();
		}
		else
		{
			if (currentLine <= minLine)
			{
				moveLine = false;
				moveSteer = 0;
				wantedLine = currentLine;
				TailLight(0, false);
				return;
			}
			
			moveLine = true;
			moveSteer = -1;
			wantedLine = currentLine-1;
		}
	}
	
	/// <summary>
	/// This is the mirror of MoveLeft toward the highest lane index.
	/// </summary>
	void MoveRight()
	{
		if (moveLine)
		{
			StopLine();
		}
		else
		{
			if (currentLine >= maxLine)
			{
				moveLine = false;
				moveSteer = 0;
				wantedLine = currentLine;
				TailLight(1, false);
				return;
			}
			
			moveLine = true;
			moveSteer = 1;
			wantedLine = currentLine+1;
		}
	}
	
	/// <summary>
	/// ApplyThrottle calls this each step while the sideways speed is within the cap. Example:
	/// weight 8 gives a sideways force of 8 × 10 = 80 until the car's x passes the target lane's
	/// offset. The car is then snapped onto that offset and the lamp for that side is turned off.
	/// </summary>
	void MoveLine()
	{
		if (currentLine < wantedLine)
		{
			if (carPos.x >= lineOffsets[wantedLine])
			{
				currentLine = wantedLine;
				moveLine = false;
				moveSteer = 0;
				carPos.x = lineOffsets[wantedLine];
				carForce.x = 0;
				transform.position = carPos;
				TailLight(1, false);
			}
			else
			{
				this.moveLine = true;
				this.moveSteer = 1;
				this.carForce.x = this.moveSteer * this.xVelocity * 10;
			}
		}
		else if (currentLine > wantedLine)
		{
			if (carPos.x <= lineOffsets[wantedLine])
			{
				currentLine = wantedLine;
				moveLine = false;
				moveSteer = 0;
				carPos.x = lineOffsets[wantedLine];
				carForce.x = 0;
				transform.position = carPos;
				TailLight(0, false);
			}
			else
			{
				moveLine = true;
				moveSteer = -1;
				carForce.x = moveSteer * xVelocity * 10;
			}
		}
		else
		{
			TailLight(2, false);
			wantedLine = currentLine;
			carPos.x = lineOffsets[wantedLine];
			carForce.x = 0;
			transform.position = carPos;
			moveSteer = 0;
			moveLine = false;
		}
	}
	
	/// <summary>
	/// Finishes a lane change only if the car has already reached the target offset. Otherwise it
	/// leaves the move running.
	/// </summary>
	void StopLine()
	{
		if (currentLine < wantedLine)
		{
			if (carPos.x >= lineOffsets[wantedLine])
			{
				currentLine = wantedLine;
				moveLine = false;
				moveSteer = 0;
				carPos.x = lineOffsets[wantedLine];
				carForce.x = 0;
				transform.position = carPos;
				TailLight(1, false);
			}
		}
		else if (currentLine > wantedLine)
		{
			if (carPos.x <= lineOffsets[wantedLine])
			{
				currentLine = wantedLine;
				moveLine = false;
				moveSteer = 0;
				carPos.x = lineOffsets[wantedLine];
				carForce.x = 0;
				transform.position = carPos;
				TailLight(0, false);
			}
		}
	}
	
	/// <summary>
	/// A boost starts only from run, outside a puddle, and when no boost is active. It clears
	/// damaged and returns true; every other case returns false.
	/// </summary>
	public bool UseBoost(int type)
	{
		if (state == CarState.run)
		{
			if (clashPuddle)
			{
				return false;
			}
			
			if (!useBooster)
			{
				useBooster = true;
			
				if (damaged != 0)
				{
					damaged = 0;
				}
				
				state = CarState.booster;
				
				StartCoroutine(BoosterEnd());
				
				if (boosterC)
				{
					boosterC.useBooster = true;
					boosterC.durationTime = boosterDurationTime;
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// After the boost duration the car goes back to run, unless it has been stopped. It then
	/// starts the cooldown, which forms the loop BoosterEnd → BoosterReady → readyBooster →
	/// UseBoost.
	/// </summary>
	IEnumerator BoosterEnd()
	{
		yield return new WaitForSeconds(boosterDurationTime);
		if (state != CarState.stop)
		{
			state = CarState.run;
		}
		useBooster = false;
		
		StartCoroutine(BoosterReady());
	}
	
	/// <summary>
	/// The coroutine is started by name so that StopCoroutine can cancel an earlier run. A second
	/// puddle hit therefore restarts the 0.99 s swerve.
	/// </summary>
	public void PuddleSystem()
	{
		StopCoroutine("_PuddleSystem");
		StartCoroutine("_PuddleSystem");
	}
	
	IEnumerator _PuddleSystem()
	{
		clashPuddle = true;
		
		// A puddle cancels any active boost and resets the booster effect.
		if (state == CarState.booster)
		{
			state = CarState.run;
			useBooster = false;
			
			if (boosterC)
			{
				boosterC.useBooster = false;
				boosterC.durationTime = 0.0f;
				boosterC.Reset();
			}
		}
		
		if (animations[0] == null || animations[1] == null)
		{
			LogManager.LogWarning("Check animation");
			yield break;
		}
		
		// The random side matches the animation: right plays animations[0] and left plays
		// animations[1].
		int direction = UnityEngine.Random.Range(0, 100);
		
		if (direction > 50)
		{
			MoveRight();
			if (bodyPivot)
			{
				bodyPivot.animation.Play(animations[0].name);
			}
		}
		else
		{
			MoveLeft();
			if (bodyPivot)
			{
				bodyPivot.animation.Play(animations[1].name);
			}
		}
		
		yield return new WaitForSeconds(0.99f);
		
		if (bodyPivot)
		{
			bodyPivot.animation.Stop(animations[0].name);
			bodyPivot.animation.Stop(animations[1].name);
			bodyPivot.SampleAnimation(animations[0], 0);
			bodyPivot.SampleAnimation(animations[1], 0);
		}
		
		steer = 0.0f;
		
		clashPuddle = false;
	}
	
	public IEnumerator BoosterReady()
	{
		// The cooldown is a random float drawn between 2 and boosterCoolTime.
		float boosterTime = UnityEngine.Random.Range(2, boosterCoolTime);
    	yield return new WaitForSeconds(boosterTime);
		readyBooster = true;
    }
	
	public void ClashProcessing(int direction, int upDown, float disparity, float velocity)
	{
		// The previous clash routine is stopped so that a new hit restarts the 0.5 s blow. The
		// check below is needed because coroutines cannot start on an inactive object.
		StopCoroutine("MoveSteer");
		if (clashRoutine != null) StopCoroutine(clashRoutine);
		if (gameObject.active)
		{
			clashRoutine = ClashObject(direction, upDown, disparity, velocity);
			StartCoroutine(clashRoutine);
		}
	}
	
	IEnumerator ClashObject(int dir, int upDown, float disparity, float velocity)
	{
		clashObject = true;
		sendBlow = true;
		
		blowVelocity = rigidbody.velocity;
		// upDown 1 scales the given velocity by 1.5, and any other value by 0.5. Example: velocity
		// 40 gives 60 or 20.
		if (upDown == 1)
		{
			blowVelocity.z = velocity*1.5f;
		}
		else if (upDown == 2)
		{
			blowVelocity.z = velocity*0.5f;
		}
		else
		{
			blowVelocity.z = velocity*0.5f;
		}
		
		// Types 4 and 5 are not knocked aside at once. They signal with a lamp now and change lane
		// after the 0.5 s.
		if ((aiType == 4) || (aiType == 5))
		{
			if (dir == 1)
			{
				TailLight(0, true);
			}
			else if (dir == 2)
			{
				TailLight(1, true);
			}
		}
		else
		{
			Vector3 pos = transform.localPosition;
			// dir 1 knocks the car one lane toward the lower index, clamped at minLine. If the car
			// was mid-change, it instead snaps back to its current lane.
			if (dir == 1)
			{
				moveSteer = 0;
				
				if (moveLine)
				{
					wantedLine = currentLine;
					pos.x = lineOffsets[wantedLine];
					moveLine = false;
				}
				else
				{
					if (currentLine-1 < minLine)
					{
						pos.x = lineOffsets[minLine];
						currentLine = this.minLine;
					}
					else
					{
						currentLine = currentLine-1;
						pos.x = lineOffsets[currentLine];
					}
					wantedLine = currentLine;
				}
				
				blowVelocity.x = 0;
				transform.localPosition = pos;
			}
			else if (dir == 2)
			{
				moveSteer = 0;
				
				if (moveLine)
				{
					wantedLine = currentLine;
					pos.x = lineOffsets[wantedLine];
					moveLine = false;
				}
				else
				{
					if (currentLine+1 > maxLine)
					{
						pos.x = lineOffsets[maxLine];
						currentLine = this.maxLine;
					}
					else
					{
						currentLine = currentLine+1;
						pos.x = lineOffsets[currentLine];
					}
					wantedLine = currentLine;
				}
				
				blowVelocity.x = 0;
				transform.localPosition = pos;
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if ((aiType == 4) || (aiType == 5))
		{
			if (dir == 1)
			{
				MoveLeft();
			}
			else if (dir == 2)
			{
				MoveRight();
			}
		}
		// Both flags clear together, which returns FixedUpdate to normal throttle.
		clashObject = false;
		sendBlow = false;
	}
	
	/// <summary>
	/// Shows the clash and explosion effects. ByCrash starts only if the car is not already
	/// finished.
	/// </summary>
	public void DestroyedByCrash(int dir)
	{
		if (carClash)
		{
			carClash.SetActiveRecursively(true);
			carClash.animation.Play();
		}
		
		if (explosion)
		{
			explosion.SetActiveRecursively(true);
		
			for (int i = 0; i < explosion.transform.GetChildCount(); ++i)
			{
				Transform child = explosion.transform.GetChild(i);
				if (child)
				{
					child.gameObject.particleEmitter.Emit();
				}
			}
		}
		
		StopCoroutine("ClashObject");
		StopCoroutine("MoveSteer");
		
		if (!destroyCheck)
		{
			StartCoroutine(ByCrash(dir));
		}
	}
	
	/// <summary>
	/// Deactivates the car and flags it finished. The explosion is detached first because a child
	/// of an inactive parent stays hidden; it is then shown and destroyed after 1.5 s.
	/// </summary>
	public void MyDestroy()
	{
		gameObject.SetActiveRecursively(false);
		
		SoundManager.instance.PlaySFX("car_explode3");
		
		if (explosion)
		{
			explosion.transform.parent = null;
			Destroy(explosion, 1.5f);
		}
		
		if (explosion)
		{
			explosion.SetActiveRecursively(true);

			for (int i = 0; i < explosion.transform.GetChildCount(); ++i)
			{
				Transform child = explosion.transform.GetChild(i);
				if (child)
				{
					child.gameObject.particleEmitter.Emit();
				}
			}
		}
		
		destroyCheck = true;
	}
	
	/// <summary>
	/// Launches the wrecked car: it jumps forward by 3% of the player's speed (300 gives 9 units),
	/// and liftUp is drawn from 30 to 40. xVelocity is -2 for dir 1 and 2 otherwise, so
	/// ApplyThrottle throws it sideways.
	/// </summary>
	IEnumerator ByCrash(int dir)
	{
		bodyPivot.animation.Play(byCrashAni.name);
		
		Vector3 pos = transform.localPosition;
		pos.z += SceneManager.instance.playerC.currentSpeed*0.03f;
		transform.localPosition = pos;
		
		liftUp = UnityEngine.Random.Range(30f, 40f);
		
		if (dir == 1)
		{
			xVelocity = -2;
		}
		else
		{
			xVelocity = 2;
		}
		
		// The player is told which aiType was destroyed.
		SceneManager.instance.playerC.NpcDestroyBoost(aiType);
		
		yield return new WaitForSeconds(1.5f);
		
		if (carClash)
		{
			carClash.SampleAnimation(carClash.animation.clip, 0);
		}
		
		// After 1.5 s the launch ends, and destroyCheck then freezes all further movement.
		liftUp = 0;
		
		destroyCheck = true;
		
	}
	
	/// <summary>
	/// dir 0 signals and moves toward the lower lane index, and 1 toward the higher. The move
	/// happens only if the player is still active after the 0.5 s wait.
	/// </summary>
	IEnumerator RedTruckAI(int dir)
	{
		truckAI = true;
		
		if (dir == 0)
		{
			TailLight(0, true);
		}
		else if (dir == 1)
		{
			TailLight(1, true);
		}
		yield return new WaitForSeconds(0.5f);
		
		truckAI = false;
		if (SceneManager.instance.player.gameObject.active)
		{
			if (dir == 0)
			{
				MoveLeft();
			}
			else if (dir == 1)
			{
				MoveRight();
			}
		}
	}
	
	/// <summary>
	/// index 0 is left, 1 right and 2 both. Turning one side on turns the other side off. The
	/// active checks avoid redundant SetActiveRecursively calls.
	/// </summary>
	void TailLight(int index, bool enable)
	{
		if (tailLights[0] == null || tailLights[1] == null)
		{
			return;
		}
		
		if (index == 0) // left
		{
			if (enable)
			{
				if (tailLights[0].active == false)
				{
					tailLights[0].SetActiveRecursively(true);
				}
				if (tailLights[1].active == true)
				{
					tailLights[1].SetActiveRecursively(false);
				}
			}
			else
			{
				if (tailLights[0].active == true)
				{
					tailLights[0].SetActiveRecursively(false);
				}
			}
		}
		else if (index == 1) // right
		{
			if (enable)
			{
				if (tailLights[1].active == false)
				{
					tailLights[1].SetActiveRecursively(true);
				}
				if (tailLights[0].active == true)
				{
					tailLights[0].SetActiveRecursively(false);
				}
			}
			else
			{
				if (tailLights[1].active == true)
				{
					tailLights[1].SetActiveRecursively(false);
				}
			}
		}
		else if (index == 2) // all
		{
			if (enable)
			{
				if (tailLights[0].active == false)
				{
					tailLights[0].SetActiveRecursively(true);
				}
				if (tailLights[1].active == false)
				{
					tailLights[1].SetActiveRecursively(true);
				}
			}
			else
			{
				if (tailLights[0].active == true)
				{
					tailLights[0].SetActiveRecursively(false);
				}
				if (tailLights[1].active == true)
				{
					tailLights[1].SetActiveRecursively(false);
				}
			}
		}
	}	
}
