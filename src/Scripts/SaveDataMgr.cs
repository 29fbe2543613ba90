/*
 * Reads and writes one MyInfo profile at racing_data under the persistent data path, as JSON
 * passed through FileLoader with encryption on. Loading fills the title list through CheckMyInfo.
 * Creating new data needs a DataManager, saves at once and returns the profile, or null.
 */
using UnityEngine;
using System.IO;
using JsonFx.Json;

public class SaveDataManager
{
	public SaveDataManager ()
	{
	}
	
	
	private static bool useEncrypt = true;
	private static string pathFile = Application.persistentDataPath + "/racing_data";
	
	public static void DeletePlayerInfo()
	{
		File.Delete( pathFile );
	}
	
	public static void SavePlayerInfo( MyInfo info )
	{
		string data = JsonWriter.Serialize( info );
		
		FileLoader.SaveFile( pathFile, data, useEncrypt );
	}
	
	//Load LocalData
	public static MyInfo LoadPlayerInfo()
	{
		// Assumes the file exists; IsExistSaveData can be checked first.
		string data = FileLoader.LoadFile( pathFile, useEncrypt );
		
		MyInfo info = JsonReader.Deserialize<MyInfo>( data );
		
		info.CheckMyInfo();
		
		return info;
	}
	
	public static MyInfo CreateNewData()
	{
		if( !DataManager.instance )
			return null;
		
		MyInfo info = new MyInfo();
		
		info.CreateMyInfo();
		
		SavePlayerInfo( info );
		
		return info;
	}
	
	public static bool IsExistSaveData()
	{
		return File.Exists( pathFile );
	}
}
