/*
 * Holds links to the shared popups and hands them out through a singleton found on first use.
 * DontDestroyOnLoad keeps the object, and so the cached Instance, across level loads.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour {
	private static PopupWindow _instance;
	
	public MessagePopup_l MessagePopup_Large;
	public MessagePopup_s MessagePopup_Small;
	public MessagePopup_Mission MessagePopup_Mission;
	public MessagePopup_Title MessagePopup_Title;
	public MessagePopup_NotEnoughDia MessagePopup_NotEnoughDia;
	public MessagePopup_NotEnoughGold MessagePopup_NotEnoughGold;
	public LevelUpPopup LevelUp;
	public MissionAllClearPopup MissionAllClear;
	
	public static PopupWindow Instance {
		get {
			if(_instance == null)
				_instance = FindObjectOfType(typeof(PopupWindow)) as PopupWindow;
			return _instance;
		}
	}

	void Awake() {
		DontDestroyOnLoad(this);
	}
}
