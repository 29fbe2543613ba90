/*
 * Pairs a string ID with its Korean text, both empty by default.
 */
using UnityEngine;

public class Data_Message{
	public string ID = string.Empty;
	public string Korean = string.Empty;
}
