using UnityEngine;
using ProtocolData;

public class TTAni : MonoBehaviour {

	// Use this for initialization
	void Start () {
        aniTime = 1.2f;
	}
    public float aniTime;
	// Update is called once per frame
	void Update () {
        // Moves 54 units a second (1.2 × 45) down-left; past x -20, about 0.37 s later, it snaps
        // back to the origin.
        if (gameObject.transform.localPosition.x > -20)
        {
            gameObject.transform.localPosition -= new Vector3(aniTime, aniTime, 0) * Time.deltaTime * 45f;	// aniTime a frame at the game's 45 fps
        }
        else
            gameObject.transform.localPosition = new Vector3(0,0,0);
	}

}
