/*
 * Holds one serializable engine upgrade row: car limit, price, speed values and level.
 */
using UnityEngine;

[System.Serializable]
public class Data_Engine {
	public int ID = 0;
	public string Name = string.Empty;
	public int CarLimit = 0;
	public int Price = 0;
	public float Speed_Max = 0f;
	public float Speed_Acc = 0f;
	public int Lv = 0;
}
