/*
 * Holds one car's driving values (speed, acceleration, gears, steering, lane and clash flags) and
 * prepares its scene hierarchy. SetupObject must run before UpdateGear, because it sizes and fills
 * gearMaxSpeed from license and maxSpeed. It also finds the Body and Magnet children, builds a
 * bodyPivot object with left and right rotation clips, and moves the visual children under that
 * pivot. UpdateGear, GearUp and GearDown then move currentGear along the speed bands that
 * gearMaxSpeed sets up.
 */
using UnityEngine;
using System.Collections.Generic;
public class Car : MonoBehaviour {
	
	public CarState state; 
	public bool useBooster = false;
	
	public bool sendBlow = false;
	/// <summary>
	/// Value 
	/// 1 mean direct left and maximum turn radius
	/// 0 mean straight
	/// -1 mean direct right and maximum turn radius
	/// </summary>
	public float steer = 0;		
	public float moveSteer = 1f;
	
	public float maxSpeed = 1000;	
	public float baseAccel = 20;	
	
	public float handle = 20;
	
	public float currentSpeed = 0;
	public float currentMaxSpeed=0;

	public float currentAccel = 0;
	public float feverTime = 3f;
	public float boosterSpeed = 100;
	public float boosterAccel = 20f;
	/// <summary>
	/// One-based gear index: gear n tops out at gearMaxSpeed[n-1] and starts at gearMaxSpeed[n-2],
	/// or at 0 for gear 1.
	/// </summary>
	public int currentGear = 1;
	public int numberOfGear =0;
	public float[] gearMaxSpeed;
	public float[] gearRatio = {1f,1f,1f,1f,1f,1f,1f};
	
	public Vector3 carPos = Vector3.zero;
	public Vector3 carForce = Vector3.zero;
	public Vector3 relativeVelocity = Vector3.zero;	
	public bool clashPuddle;
	public bool clashObject;	
	protected System.Collections.IEnumerator clashRoutine;	// the running ClashObject, stopped by the next clash
	public Vector3 blowVelocity = Vector3.zero;
	public int license = 1;
	
	public GameObject magnetObject;
	public int maximumTurn = 30;	
	public int minimumTurn = 5;
	public float slowDown = -100f;
	
	public AnimationClip[] animations = new AnimationClip[2];	
	public float damaged;
	public GameObject body;
	public GameObject bodyPivot;
	public Vector3 bodyPivotInitPosition = Vector3.zero;
	public BoxCollider boxCollider;
	public Booster boosterC;
	public float boosterDurationTime = 3f;
	
	//team game...
	public int currentLine = 2;
	public int wantedLine = 2;
	public bool moveLine = false;
	public int minLine;
	/// <summary>
	/// Indexed by line number 0 to 4, so the default currentLine and wantedLine of 2 pick offset 0.
	/// </summary>
	public float[] lineOffsets = {-10, -5, 0, 5, 10};
	public int maxLine = 4;
	public bool npcDestroy;
	
	public void SetupObject()
	{		
		animations[0] = Resources.Load("Animation/Rotate_left") as AnimationClip;
		animations[1] = Resources.Load("Animation/Rotate_r") as AnimationClip;
		// Licenses not listed here leave numberOfGear at its current value, which is 0 by default
		// and gives an empty gearMaxSpeed.
		switch(license)
		{
		case 1:
		case 2:
			numberOfGear = 5;
			break;
		case 3:
			numberOfGear = 6;
			break;
		case 4:
			numberOfGear = 7;
			break;
		case 99:
			numberOfGear = 5;
			break;
		}
		gearMaxSpeed = new float[numberOfGear];		
		// Gears split maxSpeed into equal bands: maxSpeed 1000 with 5 gears gives step 200 and
		// tops of 200, 400, 600, 800 and 1000.
		float velocityStep = maxSpeed / numberOfGear;				
	    for(int i=0; i< numberOfGear;i++)
		{
			if(i == 0)
			{
				gearMaxSpeed[i] = velocityStep;
			}else{
				gearMaxSpeed[i] = gearMaxSpeed[i-1] + velocityStep;
			}
		}				
		steer = 0;		
		
		// Keeps the last child tagged Body. It also deactivates a Magnet child, adopting the first
		// one found only when magnetObject was not already set.
		for(int i=0; i<gameObject.transform.GetChildCount();i++)
		{
			Transform childObject = gameObject.transform.GetChild(i);
			if(childObject.tag == "Body")
			{
				body = childObject.gameObject;
			}else if (childObject.name.Contains("Magnet"))
			{
				if(magnetObject == null)
				{
					magnetObject = childObject.gameObject;
					magnetObject.SetActiveRecursively(false);
				}else{
					magnetObject.SetActiveRecursively(false);
				}
			}
		}					
		// Without a Body child the pivot keeps the position it was created with, and its local
		// offset is still recorded below.
		bodyPivot = new GameObject("bodyPivot");
		bodyPivot.transform.parent = transform;		
		if(body)
		{
			Vector3 bodyPivotPos = body.transform.position;						
			bodyPivot.transform.position = bodyPivotPos;
		}
		bodyPivotInitPosition = bodyPivot.transform.localPosition;
		Animation animation = bodyPivot.AddComponent<Animation>();
		animation.cullingType = AnimationCullingType.BasedOnRenderers;
		// Nothing plays on its own; clips are added under their own names and set to play once.
		animation.playAutomatically = false;
		for(int i=0 ;i < animations.Length;i++)
		{
			if(animations[i] != null)
			{
				animations[i].wrapMode = WrapMode.Once;
				animation.AddClip(animations[i],animations[i].name);
				animation.Sample();	
			}
			
		}						
		// Children are collected first and reparented afterwards, because moving a child while
		// looping over GetChild indices would shift the indices and skip children.
		List<Transform> list = new List<Transform>();
		for(int i=0; i<gameObject.transform.GetChildCount();i++)
		{
			Transform child = gameObject.transform.GetChild(i);
			// CameraLock children, the pivot itself and the CarCollider stay directly under the
			// car; every other child moves under bodyPivot.
			if(child.name.Contains("CameraLock") || child == bodyPivot.transform)continue;
			if(child.name.Contains("CarCollider"))
			{
				boxCollider = child.GetComponent<BoxCollider>();
			}else{
				list.Add(child);
			}
		}
		foreach(Transform child in list)
		{
			child.parent = bodyPivot.transform;
		}
	}
	/// <summary>
	/// Shifts up once speed passes 99% of the current band. Example: gear 2 spans 200 to 400, so
	/// speed 399 gives 199/200 = 0.995 and the car moves to gear 3.
	/// </summary>
	public void UpdateGear()
	{
		float velocityBeforeGearingDown = currentSpeed - GetCurGearMinVelocity();
		float velocityOfGear = gearMaxSpeed[currentGear-1] - GetCurGearMinVelocity();
		
		float progressOfGear = velocityBeforeGearingDown / velocityOfGear;
		// The clamp keeps speeds below the band at 0, so this method never shifts down.
		progressOfGear = Mathf.Clamp(progressOfGear, 0, 1);
		if (progressOfGear > 0.99f)
		{
			if (currentGear < numberOfGear)
				GearUp();
		}
	}
	float GetCurGearMinVelocity ()
	{
		if (currentGear <= 1)
			return 0;
		return gearMaxSpeed[currentGear - 2];
	}

	// ----------------------
	// Change Gear
	// ----------------------
	bool GearUp ()
	{
		if (currentGear < numberOfGear)
		{
			currentGear++;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true even when already in gear 1 and nothing changed, unlike GearUp, which reports
	/// whether it shifted.
	/// </summary>
	public bool GearDown ()
	{
		if (currentGear > 1)
		{
			currentGear--;
		}
		return true;
	}

}
