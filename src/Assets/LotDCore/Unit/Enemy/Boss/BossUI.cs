/*
 * Keeps a boss exclamation sprite hidden until OnExclamation shows it for three seconds; callers
 * reach the component through a static accessor that finds and caches it on first use.
 */
using UnityEngine;

public class BossUI : MonoBehaviour
{
	public PackedSprite ExclamationMark;
	
	static private BossUI _instance = null;
	static public BossUI instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(BossUI)) as BossUI;
            }
            return _instance;
        }
    }
	
	void Start ()
	{
		ExclamationMark.gameObject.SetActiveRecursively(false);
	}
	
	void Update ()
	{
	
	}
	
	public void OnExclamation()
	{
		ExclamationMark.gameObject.SetActiveRecursively(true);
		// Invoke finds OffExclamation by its name, so renaming that method stops the sprite from
		// hiding.
		Invoke("OffExclamation", 3);
	}
	
	void OffExclamation()
	{
		ExclamationMark.gameObject.SetActiveRecursively(false);
	}	
}
