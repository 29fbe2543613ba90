/*
 * Holds one serializable booster-time upgrade row: car limit, price, time and level.
 */
using UnityEngine;

[System.Serializable]
public class Data_BoosterTime {
	public int ID = 0;
	public string Name = string.Empty;
	public int CarLimit = 0;
	public int Price = 0;
	public float BoosterTime = 0f;
	public int Lv = 0;
}
