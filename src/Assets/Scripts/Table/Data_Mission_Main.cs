/*
 * Holds one serializable main mission row: mission and item types, description, count, and the
 * gold and experience it grants.
 */
using UnityEngine;

[System.Serializable]
public class Data_Mission_Main {
	public int ID = 0;
	public int Type_Mission = 0;
	public int Type_Item = 0;
	public string Desc = string.Empty;
	public int AccureCnt = 0;
	public int Add_Gold = 0;
	public int Add_Exp = 0;
}
