/*
 * Holds one serializable car ability row: a type, a float value and a description.
 */
using UnityEngine;

[System.Serializable]
public class Data_CarAbility {
	public int ID = 0;
	public int Type = 0;
	public float Data = 0f;
	public string Desc = string.Empty;
}
