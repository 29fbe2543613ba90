/*
 * Holds one serializable row of battle NPC values: ID, name, license level, type, car percentage,
 * weight, speed limits, acceleration, booster settings and AI type.
 */
using UnityEngine;

[System.Serializable]
public class Data_BattleNpc {
	public int ID = 0;
	public string Name = string.Empty;
	public int LicenseLv = 0;
	public int Type = 0;
	public float CarPersent = 0f;
	public float Weight = 0f;
	public float Speed_Min = 0f;
	public float Speed_Max = 0f;
	public float Speed_Acc = 0f;
	public float BoosterSpeed = 0f;
	public float BoosterAcc = 0f;
	public float BoosterCoolTime = 0f;
	public int AIType = 0;
}
