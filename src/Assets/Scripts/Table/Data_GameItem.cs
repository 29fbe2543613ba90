/*
 * Holds one serializable shop item row: descriptions, item and buy types, gold, diamond and phone
 * prices, the gold, diamond and count it grants, and two product ID strings.
 */
using UnityEngine;

[System.Serializable]
public class Data_GameItem {
	public int ID = 0;
	public string Name = string.Empty;
	public string Desc = string.Empty;
	public string China_Desc = string.Empty;
	public int ItemType = 0;
	public int BuyType = 0;
	public int Price_Gold = 0;
	public int Price_Diamond = 0;
	public float Price_Phone = 0f;
	public int Add_Diamond = 0;
	public int Add_Gold = 0;
	public int Add_Count = 0;
	public string ProductID = string.Empty;
	public string ProductID_MM = string.Empty;
}
