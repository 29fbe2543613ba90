/*
 * Holds one serializable pair of a level and its experience value.
 */
using UnityEngine;

[System.Serializable]
public class Data_LvExp {
	public int Level = 0;
	public int Exp = 0;
}
