/*
 * Holds one serializable title row: title, needed score, hint, two add types, reward and weight.
 */
using UnityEngine;

[System.Serializable]
public class Data_Mission_Title {
	public int ID = 0;
	public string Title = string.Empty;
	public int NeedScore = 0;
	public string Hint = string.Empty;
	public int Add_Type = 0;
	public int Add_Type2 = 0;
	public int Add_Reward = 0;
	public float Add_Weight = 0f;
}
