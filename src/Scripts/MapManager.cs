/*
 * Keeps two track segments 800 units apart and, as the player drives forward, moves the segment
 * behind the player to 800 units beyond the one ahead, counting each move in distanceCount.
 * CreateMap must run first: it instantiates two of the three variants for a stage, places a start
 * marker and applies that stage's skybox, fog and ambient colour. FixedUpdate runs the looping
 * only when the game is unpaused and started and a player car exists. Reset puts existing segments
 * back at z 0 and 800 and clears the counter.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
{
	static MapManager _instance = null;
	public static MapManager instance
	{
		get
		{
			if( _instance == null)
			{
				_instance = FindObjectOfType(typeof(MapManager)) as MapManager;
			}
			return _instance;
		}
	}

	public List<GameObject> mapList = new List<GameObject>();

	public GameObject startPoint;

	public Material [] skyboxs = new Material[3];

	public int distanceCount;
	/// <summary>
	/// False means currentMap[1] is the front segment and is checked next; true means currentMap[0]
	/// is in front.
	/// </summary>
	bool upDown;

	public Color [] lights = new Color[3];
	public Color [] fogs = new Color[3];

	/// <summary>
	/// Filled by CreateMap; until both entries exist MapLooping does nothing.
	/// </summary>
	GameObject [] currentMap = new GameObject[2];
	

	// Use this for initialization
	void Awake ()
	{
		Reset();
	}

	public void Reset()
	{
		distanceCount = 0;
		if(currentMap[0] != null )
		{
			currentMap[0].transform.localPosition = Vector3.zero;
		}
		if(currentMap[1] != null )
		{
			currentMap[1].transform.localPosition = new Vector3(0, 0, 800f );
		}
		upDown = false;
	}
	
	// Update is called once per frame
	void Update () 
	{


	}

	void FixedUpdate()
	{
		// Also returns while timeScale is 0, so segments never move during a pause.
		if( Time.timeScale == 0f )
		{
			return;
		}
		if(SceneManager.instance.playerC == null )
		{
			return;
		}

		if(SceneManager.instance.gameStart == false )
		{
			return;
		}
		
		MapLooping();
	}

	void MapLooping()
	{
		if(currentMap[0] == null ||
		   currentMap[1] == null  )
		{
			return;
		}

		// With segment 1 at z 800, the player reaching z 815 moves segment 0 to 1600 and flips
		// upDown. The player then reaching 1615 moves segment 1 to 2400.
		if(upDown == false )
		{
			float targetZ = currentMap[1].transform.localPosition.z;
			if( SceneManager.instance.playerC.carPos.z >= targetZ + 15f )
			{
				Vector3 pos = currentMap[1].transform.localPosition;
				pos.z += 800f;
				currentMap[0].transform.localPosition = pos;
				upDown = true;
				distanceCount ++;
				// Returning here keeps this frame from also testing the other branch after upDown
				// has just flipped.
				return;
			}
		}

		if(upDown == true )
		{
			float targetZ = currentMap[0].transform.localPosition.z;
			if( SceneManager.instance.playerC.carPos.z >= targetZ + 15f )
			{
				Vector3 pos = currentMap[0].transform.localPosition;
				pos.z += 800f;
				currentMap[1].transform.localPosition = pos;
				upDown = false;
				distanceCount ++;
			}
		}
	}

	
	public void CreateMap(int index)
	{
		
		// The integer Range excludes its max, so this drops one of variants 0 to 2 and nums keeps
		// the other two in ascending order.
		int skipIndex = Random.Range(0, 3);
		List<int> nums = new List<int>();

		for (int i = 0; i < 3; i++) 
		{
			if(i != skipIndex)
			{
				nums.Add(i);
			}
		}

		//Parent 0
		int mapIndex = index*3 + nums[0];
		if(mapList[mapIndex] != null )
		{
			currentMap[0] = Instantiate(mapList[mapIndex]) as GameObject;
			currentMap[0].transform.parent = transform;
			currentMap[0].transform.localPosition = Vector3.zero;
		}

		//Parent 1
		mapIndex = index*3 + nums[1];
		if(mapList[mapIndex] != null )
		{
			currentMap[1] = Instantiate(mapList[mapIndex]) as GameObject;
			currentMap[1].transform.parent = transform;
			currentMap[1].transform.localPosition =  new Vector3(0,0,800 );
		}

		if(startPoint != null )
		{
			GameObject spd = Instantiate(startPoint) as GameObject;
			spd.transform.parent = transform;
			spd.transform.localPosition =  new Vector3(0,0.01f,100 );
		}

		// skyboxs, fogs and lights hold three entries, so index must be 0 to 2.
		if(skyboxs[index] != null )
		{
			RenderSettings.skybox = skyboxs[index];
		}

		//fog
		if( fogs[index] != Color.black )
		{
			RenderSettings.fog = true;
			RenderSettings.fogColor = fogs[index];
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogDensity = 0.01f;
			RenderSettings.fogStartDistance = 0;
			RenderSettings.fogEndDistance = 700;
		}

		//ambientLight
		if( lights[index] != Color.black )
		{
			RenderSettings.ambientLight = lights[index];
		}
		
	}
}
