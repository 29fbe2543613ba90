/*
 * Holds one serializable boss row: class, name, speed and acceleration, movement, appearance time
 * and chance, indemnity chance and rewards, index and score.
 */
using UnityEngine;

[System.Serializable]
public class Data_Boss {
	public int ID = 0;
	public int Class = 0;
	public string Name = string.Empty;
	public float MaxSpeed = 0.0f;
	public float BaseAccel = 0.0f;
	public int Movement = 0;
	public float AppearTime = 0.0f;
	public int AppearChance = 0;
	public int IndemnityChance = 0;
	public int IndemnityGold = 0;
	public int IndemnityDia = 0;
	public int Index = 0;
	public int Score = 0;
}
