/*
 * Holds one serializable row of NPC AI values: a score, six type weights and a maximum car count.
 */
using UnityEngine;

[System.Serializable]
public class Data_BattleNpcAI {
	public int ID = 0;
	public float Score = 0f;
	public float Type1 = 0f;
	public float Type2 = 0f;
	public float Type3 = 0f;
	public float Type4 = 0f;
	public float Type5 = 0f;
	public float Type6 = 0f;
	public int MaxCar = 0;
}
