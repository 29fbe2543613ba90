/*
 * One formation row for CreateEvent: Type picks the object, Pos1 to Pos5 and TwoLine are lanes
 * from 1 to 5 with 0 meaning none, and Gap spaces them along z.
 */
using UnityEngine;

[System.Serializable]
public class Data_Pattern{
	public int ID = 0;
	public int Type = 0;
	public float Gap = 0f;
	public int Pos1 = 0;
	public int Pos2 = 0;
	public int Pos3 = 0;
	public int Pos4 = 0;
	public int Pos5 = 0;
	public int TwoLine = 0;
}
