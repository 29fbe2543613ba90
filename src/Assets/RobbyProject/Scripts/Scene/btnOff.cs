using UnityEngine;

/// <summary>
/// Hides this object once tt_InGame[0] is true. The flag is checked at start and again every frame,
/// so it also catches a change made later.
/// </summary>
public class btnOff : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start ()
	{
		if (PlayerData.instance.myInfo.tt_InGame[0]) {
			gameObject.SetActiveRecursively(false);
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (PlayerData.instance.myInfo.tt_InGame[0]) {
			gameObject.SetActiveRecursively(false);
			return;
		}
		
	}
}
