using UnityEngine;

/// <summary>
/// Holds inspector references only; it has no behaviour of its own.
/// </summary>
public class TTcItem : MonoBehaviour {

	public PackedSprite icon;
	public UIButton btn;
	public UIButton btn2;

	public GameObject objBG;
	public GameObject obj;

	public GameObject[] uiObj;

	// Use this for initialization
	void Start () 
	{
		

	}
	
	// Update is called once per frame
	void Update () 
	{

	}

}
