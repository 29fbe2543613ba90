/*
 * Wraps Unity's Debug.Log, LogError and LogWarning, each with and without a context object, and
 * drops every message unless the static Debugstate flag is true.
 */
using UnityEngine;

public class LogManager{

	/// <summary>
	/// Shared by all callers and false by default, so nothing is logged until something sets it to
	/// true.
	/// </summary>
	public static bool Debugstate = false;

	public static void Log (string strText){
		if(Debugstate){
			Debug.Log (strText);
		}
	}
	public static void Log (string strText, Object context){
		if(Debugstate){
			Debug.Log (strText, context);
		}
	}
	public static void LogError (string strText){
		if(Debugstate){
			Debug.LogError (strText);
		}
	}
	public static void LogError (string strText, Object context){
		if(Debugstate){
			Debug.LogError (strText, context);
		}
	}
	public static void LogWarning (string strText){
		if(Debugstate){
			Debug.LogWarning (strText);
		}
	}
	public static void LogWarning (string strText, Object context){
		if(Debugstate){
			Debug.LogWarning (strText, context);
		}
	}

}
