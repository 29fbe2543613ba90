/*
 * Keeps one persistent audio manager that indexes the AudioSources under its child groups by
 * GameObject name and controls their playback, volume and mute. Awake keeps the first instance and
 * destroys later copies, and the static accessor falls back to searching the scene. Start runs
 * Init, which fills BgmList from the children of a "BGM" child and SfxList from the children of
 * "SFX" and "VOICE", then applies the volumes saved in PlayerData. Until Init has run both
 * dictionaries are empty, so every name lookup logs a warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	public bool isSfxMute;
	
	public Dictionary<string, AudioSource> BgmList = new Dictionary<string, AudioSource>();
	public Dictionary<string, AudioSource> SfxList = new Dictionary<string, AudioSource>();
	
	private static SoundManager _instance = null;
	public static SoundManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			}
			
			return _instance;
		}
	}
	
	void Awake()
	{
		// A later manager destroys its own GameObject, so only the first one survives and stays
		// across scene loads.
		if (_instance && _instance != this)
		{
			DestroyImmediate(this.gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}
	
	void Start()
	{
		StartCoroutine(Init());
	}
	
	public System.Collections.IEnumerator Init()
	{
		// Only direct children are grouped, and any child not named as one of the three groups is
		// logged and skipped.
		for(int i = 0; i<transform.GetChildCount(); ++i)
		{
			Transform sound = transform.GetChild(i);
			if(sound)
			{
				if(sound.name == "BGM")
				{
					for(int j = 0; j <sound.GetChildCount(); ++j)
					{
						// Dictionary.Add throws on a duplicate key, so two sources with the same
						// name in one group, or an SFX and a VOICE child sharing a name, end Init
						// with an exception.
						var go = sound.GetChild(j).gameObject;
						if(go)
							BgmList.Add(go.name, go.GetComponent<AudioSource>() );
						
					}
				}
				else if(sound.name == "SFX" || sound.name == "VOICE")
				{
					for(int j = 0; j <sound.GetChildCount(); ++j)
					{
						var go = sound.GetChild(j).gameObject;
						if(go)
							SfxList.Add(go.name, go.GetComponent<AudioSource>() );
						
					}
					
				}
				else
				{
					LogManager.LogWarning("What!!!? Error "+ sound.name);
				}
			}
		}
		
		// PlayerData.instance must already hold its data here, because the saved volumes are read
		// as soon as the lists are built.
		SetBGMVolume(PlayerData.instance.myInfo.bgmVolume);
		SetSFXVolume(PlayerData.instance.myInfo.sfxVolume);
		
		yield break;
	}
	
	#region mute and volume
	
	public void SetBGMVolume(float v)
	{
		foreach(var item in BgmList)
		{
			// Each call re-enables the source before changing it, so a source disabled elsewhere
			// becomes active again.
			item.Value.enabled = true;
			item.Value.volume = v;
		}
	}
	
	public void SetSFXVolume(float v)
	{
		foreach(var item in SfxList)
		{
			item.Value.enabled = true;
			item.Value.volume = v;
		}
	}

	public void SetBGMMute(bool b)
	{
		foreach(var item in BgmList)
		{
			item.Value.enabled = true;
			item.Value.mute = b;
		}
	}

	public void SetSFXMute(bool b)
	{
		// Only SFX mute is stored in a flag; SetBGMMute keeps no record of its state.
		if(b) {
			isSfxMute = true;
		} else {
			isSfxMute = false;
		}
		
		foreach(var item in SfxList)
		{
			item.Value.enabled = true;
			item.Value.mute = b;
		}
	}
	
	public void StopAllSound()
	{
		foreach(var item in BgmList)
		{
			item.Value.enabled = true;
			item.Value.Stop();
		}
		foreach(var item in SfxList)
		{
			item.Value.enabled = true;
			item.Value.Stop();
		}
	}
	
	#endregion
	
	#region BGM function
	public void StopAllBGM()
	{
		foreach(var item in BgmList)
		{
			item.Value.enabled = true;
			item.Value.Stop();
		}
	}
	
	public void PlayBGM(string name)
	{
		if(BgmList.ContainsKey(name) )
		{
			BgmList[name].enabled = true;
			BgmList[name].Play();
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
	}
	
	public void StopBGM(string name)
	{
		if(BgmList.ContainsKey(name) )
		{
			BgmList[name].enabled = true;
			BgmList[name].Stop();
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
	}
	
	public bool IsPlayingBGM(string name)
	{
		if(BgmList.ContainsKey(name) )
		{
			return BgmList[name].isPlaying;
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
		return false;
	}
	#endregion
	
	#region SFX Function
	public void PlaySFX(string name)
	{
		if(SfxList.ContainsKey(name) )
		{
			SfxList[name].enabled = true;
			SfxList[name].Play();
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
	}
	/// <summary>
	/// An unknown name logs a warning and returns null, so callers must check the result.
	/// </summary>
	public AudioSource GetSFXSource(string name)
	{
		if(SfxList.ContainsKey(name) )
		{
			return SfxList[name];
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
		return null;
	}
	public void StopSFX(string name)
	{
		if(SfxList.ContainsKey(name) )
		{
			SfxList[name].enabled = true;
			SfxList[name].Stop();
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
	}
	
	public bool IsPlayingSFX(string name)
	{
		if(SfxList.ContainsKey(name) )
		{
			return SfxList[name].isPlaying;
		}
		else
		{
			LogManager.LogWarning("[SOUND] " + name + "Not Found");
		}
		return false;
	}
	
	public void StopAllSFX()
	{
		foreach(var item in SfxList)
		{
			item.Value.enabled = true;
			item.Value.Stop();
		}
	}
	#endregion
}
