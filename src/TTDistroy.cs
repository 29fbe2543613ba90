using UnityEngine;
using ProtocolData;

public class TTDistroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    public Transform player;
	
	// Update is called once per frame
	void Update () {
        player = SceneManager.instance.player.transform;
        // Destroys this object once the player is more than 50 units past it on z.
        if (this.transform.position.z + 50 < player.transform.position.z)
        {
            Destroy(this.gameObject);
        }
	}
}
