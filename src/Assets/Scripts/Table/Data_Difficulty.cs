/*
 * One difficulty level: SetEvent reads Distance1 to 3, chosen by selectedDifficulty, and treats
 * Bonus == 1 as a level it never skips past.
 */
using UnityEngine;

[System.Serializable]
public class Data_Difficulty {
	public int ID = 0;
	public int Distance1 = 0;
	public int Distance2 = 0;
	public int Distance3 = 0;
	public int Bonus = 0;
}
