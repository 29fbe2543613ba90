using UnityEngine;

/// <summary>
/// Grows the object from scale 0 to 1 over half a second, then holds it at 1.
/// </summary>
public class DirectionScale : MonoBehaviour {
	
	float timeScale;
	// Use this for initialization
	void Start () {
	

	
	}
	
	// Update is called once per frame
	void Update () {
		timeScale += Time.deltaTime * 2;

		if(timeScale > 1)
		{
			gameObject.transform.localScale = new Vector3(1,1,1);
		}
		else
		{
			gameObject.transform.localScale = new Vector3(timeScale,timeScale,1);
		}
	}


}
