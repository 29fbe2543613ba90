/*
 * Holds one serializable bonus mission row: mission type, description, count, reward and class.
 */
using UnityEngine;

[System.Serializable]
public class Data_Mission_Bonus {
	public int ID = 0;
	public int Type_Mission = 0;
	public string Desc = string.Empty;
	public int AccureCnt = 0;
	public int Reward = 0;
	public int Class = 0;
}
