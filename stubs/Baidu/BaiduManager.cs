// Stand-in for the Baidu payment and statistics wrapper (BaiduManager). No store is reached: every purchase is
// answered unpaid (callback false). As the payment screen does, the app is taken away before the answer and brought
// back after it (OnApplicationPause true, then false), and a paid answer credits the item's diamonds to the player
// before the callback. Statistics are written as a log line. phoneType 0 (phone), freePass false.
// Built into src/Game.csproj, as it reads the game's PlayerData and DataManager.
using UnityEngine;

public partial class BaiduManager : MonoBehaviour
{
	public delegate void onComplete_BaiduDelegate(bool ret);

	// for tests only: makes OnBuyItem answer paid; nothing in the game or the host sets it
	public static bool testAnswerPaid = false;

	private static BaiduManager _instance = null;
	public static BaiduManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof(BaiduManager)) as BaiduManager;
			return _instance;
		}
	}

	public int phoneType = 0;
	public bool freePass = false;

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void OnBuyItem(int itemId, onComplete_BaiduDelegate callback)
	{
		Debug.Log("BaiduManager.OnBuyItem " + itemId + (testAnswerPaid ? " paid" : " unpaid"));
		Engine.Broadcast("OnApplicationPause", true);
		if (testAnswerPaid)
			PlayerData.instance.myInfo.cash += DataManager.instance.GetGameItem(itemId).Add_Diamond;
		callback(testAnswerPaid);
		Engine.Broadcast("OnApplicationPause", false);
	}

	public void OnStatistics(string eventId, string label, int value)
	{
		Debug.Log("BaiduManager.OnStatistics " + eventId + " " + label + " " + value);
	}
}
