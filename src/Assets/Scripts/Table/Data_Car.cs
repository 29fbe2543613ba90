/*
 * Holds one serializable car row: class, engine and booster levels and their limits, fever time,
 * three ability IDs, and a handling value.
 */
using UnityEngine;

[System.Serializable]
public class Data_Car {
	public int ID = 0;
	public string Name = string.Empty;
	public int Class = 0;
	public int Engine = 0;
	public int BoosterCnt = 0;
	public int BoosterTime = 0;
	public int engineLimit = 0;
	public int boosterCntLimit = 0;
	public int boosterTimeLimit = 0;
	public float Fevertime = 0f;
	public int Ability_1 = 0;
	public int Ability_2 = 0;
	public int Ability_3 = 0;
	public float Handle = 0f;
}
