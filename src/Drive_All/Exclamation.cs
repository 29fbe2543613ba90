/*
 * Shrinks the object once scaledown is set, then destroys it.
 */
using UnityEngine;

public class Exclamation : MonoBehaviour {
	public bool scaledown;

	public float timeScale;

	private static Exclamation _instance = null;
    public static Exclamation instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(Exclamation)) as Exclamation;
            }
            return _instance;
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(scaledown)
		{
			// timeScale grows each frame and is subtracted from the scale, so the shrink speeds up
			// until x goes negative.
			timeScale +=Time.deltaTime * 0.5f;
			
			gameObject.transform.localScale -= new Vector3 (timeScale, timeScale,0);

			if(gameObject.transform.localScale.x < 0)
			{
				DestoryOBJ();
			}

		}
	}

	public void DestoryOBJ()
	{
		Destroy(gameObject);
	}
}
