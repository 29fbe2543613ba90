/*
 * Runs the mission briefing panel that appears while a level loads. Show fills in the panel and
 * starts a slide-in; when the slide-in ends, Update loads the InGame level. In InGame, Start fills
 * the same panel again and makes its collider clickable, and Update pulses the alpha of the text
 * sprite. A click on the panel's collider hands control to SceneManager's countdown and calls
 * Close, which slides the panel out. The tip index passes between scenes through
 * PlayerData.instance.myInfo.tipValue, and fActTime is shared by the slide-in and slide-out.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	public PackedSprite sprite;
	public PackedSprite text;
	public PackedSprite[] spriteMission;
	public PackedSprite spriteBonusMission;
	public SpriteText[] targetValue;
	public SpriteText targetBonusValue;
	public PackedSprite spriteTip;
	/// <summary>
	/// Frame index of the tip sprite. It is rolled only in MainMenu, so the loading screen and the
	/// InGame panel show the same tip.
	/// </summary>
	public int ranValue;

	/// <summary>
	/// Slide progress. Show counts it from 1 down to below 0, and Close counts it from 0 up to
	/// above 1.
	/// </summary>
	protected float fActTime;
	
	protected enum State
	{
		Act_None,
		Act_Show,
		Act_Close
	};
	
	protected State state = State.Act_None;

	/// <summary>
	/// Drives the text pulse. It falls by one per second, and the alpha follows its absolute value.
	/// </summary>
	private float fAlphaTime;


	// Use this for initialization
	void Start () {
		// Random.Range with int bounds excludes the upper bound, so the tip is 0 to 7. It is
		// stored in myInfo so that the next scene's Loading reads it back.
		if(Application.loadedLevelName == "MainMenu")
		{
			int random = Random.Range(0,8);
			PlayerData.instance.myInfo.tipValue = random;
			ranValue = PlayerData.instance.myInfo.tipValue;
		}
		else
		{
			ranValue = PlayerData.instance.myInfo.tipValue;
		}
		
		// The panel only takes clicks in InGame. Elsewhere its collider is turned off.
		if(Application.loadedLevelName.Equals("InGame"))
		{
			collider.enabled = true;
			// Slots beyond currentMission.Count keep whatever they showed before.
			for(int i=0; i<spriteMission.Length; i++)
			{
				if(i < PlayerData.instance.myInfo.currentMission.Count)
				{
					spriteMission[i].PlayAnim(0);
					// Integer division maps a mission ID to a frame. For example, ID 305 gives
					// 305/100 - 1 = 2. IDs below 100 give -1.
					spriteMission[i].SetCurFrame(PlayerData.instance.myInfo.currentMission[i].ID/100 - 1);	
					spriteMission[i].PauseAnim();
					spriteMission[i].SetSize(spriteMission[i].ImageSize.x, spriteMission[i].ImageSize.y);
					
					// Types that are not matched below, such as 0, leave progress at 0 and still
					// show "0 / accure".
					int progress = 0;
					switch(PlayerData.instance.myInfo.currentMission[i].type)
					{
						case 1: progress = (int)PlayerData.instance.myInfo.playTime; break;
						case 2: progress = (int)PlayerData.instance.myInfo.playCount; break;
						case 3: progress = (int)PlayerData.instance.myInfo.goldCount; break;
						case 4: progress = (int)PlayerData.instance.myInfo.destroyCount; break;
						case 5: progress = (int)PlayerData.instance.myInfo.upgradeCount; break;
						case 6: break;
						case 7: progress = (int)PlayerData.instance.myInfo.itemBuyCount; break;
						case 8: progress = (int)PlayerData.instance.myInfo.boosterChargeCount; break;
						case 9: progress = (int)PlayerData.instance.myInfo.feverChargeCount; break;
						case 10: case 11: case 12: break;
					}
					// Types 6 and 10 or higher get no counter text at all.
					if(PlayerData.instance.myInfo.currentMission[i].type == 6 || PlayerData.instance.myInfo.currentMission[i].type >= 10)
					{
						targetValue[i].Text = string.Empty;
					}
					else
					{
						// Progress is cast to int. For example, goldCount 1234 with accure 5000
						// shows "1234 / 5000".
						targetValue[i].Text = progress.ToString()+" / "+PlayerData.instance.myInfo.currentMission[i].accure.ToString();
					}
				}
			}
			spriteTip.PlayAnim(0);
			spriteTip.SetCurFrame(ranValue);	
			spriteTip.PauseAnim();
			// Each tip frame gets its own width at a fixed height of 19. A value outside 0 to 8
			// keeps the sprite's previous size.
			switch(ranValue)
			{
				case 0: case 1: case 2: spriteTip.SetSize(189f, 19f); break;
				case 3: case 4: spriteTip.SetSize(296f, 19f); break;
				case 5: spriteTip.SetSize(384f, 19f); break;
				case 6: spriteTip.SetSize(402f, 19f); break;
				case 7: case 8: spriteTip.SetSize(348f, 19f); break;
			}
			
			int bonusID = SceneManager.instance.currentBonusMission.ID;
			spriteBonusMission.PlayAnim(0);
			spriteBonusMission.SetCurFrame(bonusID/100 - 1);	
			spriteBonusMission.PauseAnim();
			spriteBonusMission.SetSize(spriteBonusMission.ImageSize.x, spriteBonusMission.ImageSize.y);
			
			// The bonus counter always starts at 0 here, whatever has already been collected.
			targetBonusValue.Text = 0.ToString()+" / "+SceneManager.instance.currentBonusMission.AccureCnt.ToString();
			
			// Subtracting half the width puts each sprite's left edge at x = -330. For example, a
			// width of 200 puts the center at -230. The rows sit 23 units apart, and the bonus row
			// is at -25. This needs at least three spriteMission entries.
			spriteMission[0].transform.localPosition = new Vector3(-330 + spriteMission[0].ImageSize.x/2, 85, -1);
			spriteMission[1].transform.localPosition = new Vector3(-330 + spriteMission[1].ImageSize.x/2, 62, -1);
			spriteMission[2].transform.localPosition = new Vector3(-330 + spriteMission[2].ImageSize.x/2, 39, -1);
			
			spriteBonusMission.transform.localPosition = new Vector3(-330 + spriteBonusMission.ImageSize.x/2, -25, -1);
		}
		else
		{
			collider.enabled = false;
		}
	}
	
	// Update is called once per frame
	// 매프레임 호출 됩니다.
	void Update () {
	
		switch(state){
		case State.Act_None:
			break;
		case State.Act_Show:
			// Time runs at 3x, so the slide lasts about a third of a second. Lerp uses t = 1 - f²,
			// which eases out. For example, at f = 0.5, t = 0.75 and x = 1000 - 750 = 250.
			fActTime -= Time.deltaTime * 3.0f;
			sprite.transform.localPosition = Vector3.Lerp(new Vector3(1000f, 0, 200), new Vector3(0, 0, 200), 1.0f - fActTime * fActTime);
			
			
			// The slide snaps to the exact end position before the level load. That load is what
			// moves play into InGame.
			if(fActTime < 0)
			{
				sprite.transform.localPosition = new Vector3(0, 0, 200);
				state = State.Act_None;
				Application.LoadLevel("InGame");
			}
			
			break;
		case State.Act_Close:
			// The slide-out goes from x = 0 (t = 1) to x = -1000 (t = 0) at z = -200. For example,
			// at f = 0.5, x = -250.
			fActTime += Time.deltaTime * 3.0f;
			sprite.transform.localPosition = Vector3.Lerp(new Vector3(-1000f, 0, -200), new Vector3(0, 0, -200), 1.0f - fActTime * fActTime);
			
			// Turning the collider off once the panel is hidden keeps later clicks from reaching
			// the panel.
			if(fActTime > 1)
			{
				sprite.transform.localPosition = new Vector3(-1000f, 0, -200);
				state = State.Act_None;
				collider.enabled = false;
			}
			break;
		}

		if(Application.loadedLevelName.Equals("InGame"))
		{
			// This gives a triangle wave over 2 seconds. A positive value fades the alpha toward
			// 0, then a negative value brings it back up to 1. At -1 the value resets to 1.
			fAlphaTime -= Time.deltaTime;
			if(fAlphaTime < 0)
			{
				text.Color = new Color(1f, 1f, 1f ,-fAlphaTime);
				if(fAlphaTime <= -1.0f)
				{
					fAlphaTime = 1.0f;
				}
			}
			else
			{
				text.Color = new Color(1f, 1f, 1f ,fAlphaTime);
			}
		
			// The ray comes from the in-game UI camera, so screen clicks line up with the panel's
			// collider.
			if(Input.GetMouseButtonDown(0))
			{
				Ray ray = SceneManager.instance.inGameUI.CamUI.ScreenPointToRay(Input.mousePosition);
				RaycastHit rh;
				Physics.Raycast(ray, out rh, Mathf.Infinity);
				
				// Only a hit on this panel's own collider starts the round. The steps run in this
				// order: flag the end of loading, put the car on standby, start the countdown,
				// then slide the panel out.
				if(rh.collider == collider)
				{
					SceneManager.instance.endLoading = true;
					SceneManager.instance.playerC.state = CarState.standby;
					SceneManager.instance.inGameUI.CountStart();
					Close();
				}
			}
		}
		else
		{
			text.Color = new Color(1f, 1f, 1f ,0.0f);
		}
		
	}
	
	/// <summary>
	/// Repeats Start's InGame setup and also starts the slide-in. It reads ranValue, so Start must
	/// already have run on this object.
	/// </summary>
	public void Show()
	{
		// f starts at 1 so that t = 0 and the panel begins off-screen at x = 1000.
		fActTime = 1;
		sprite.transform.localPosition = new Vector3(1000f, 0, 200);
		state = State.Act_Show;
		// A value of 0 starts the pulse at zero alpha, fading in.
		fAlphaTime = 0f;
		collider.enabled = true;
		
		for(int i=0; i<spriteMission.Length; i++)
		{
			if(i < PlayerData.instance.myInfo.currentMission.Count)
			{
				spriteMission[i].PlayAnim(0);
				spriteMission[i].SetCurFrame(PlayerData.instance.myInfo.currentMission[i].ID/100 - 1);	
				spriteMission[i].PauseAnim();
				spriteMission[i].SetSize(spriteMission[i].ImageSize.x, spriteMission[i].ImageSize.y);
				
				int progress = 0;
				switch(PlayerData.instance.myInfo.currentMission[i].type)
				{
					case 1: progress = (int)PlayerData.instance.myInfo.playTime; break;
					case 2: progress = (int)PlayerData.instance.myInfo.playCount; break;
					case 3: progress = (int)PlayerData.instance.myInfo.goldCount; break;
					case 4: progress = (int)PlayerData.instance.myInfo.destroyCount; break;
					case 5: progress = (int)PlayerData.instance.myInfo.upgradeCount; break;
					case 6: break;
					case 7: progress = (int)PlayerData.instance.myInfo.itemBuyCount; break;
					case 8: progress = (int)PlayerData.instance.myInfo.boosterChargeCount; break;
					case 9: progress = (int)PlayerData.instance.myInfo.feverChargeCount; break;
					case 10: case 11: case 12: break;
				}
				
				if(PlayerData.instance.myInfo.currentMission[i].type == 6 || PlayerData.instance.myInfo.currentMission[i].type >= 10)
				{
					targetValue[i].Text = string.Empty;
				}
				else
				{
					targetValue[i].Text = progress.ToString()+" / "+PlayerData.instance.myInfo.currentMission[i].accure.ToString();
				}
			}
		}
		spriteTip.PlayAnim(0);
		spriteTip.SetCurFrame(ranValue);	
		spriteTip.PauseAnim();
		switch(ranValue)
		{
			case 0: case 1: case 2: spriteTip.SetSize(189f, 19f); break;
			case 3: case 4: spriteTip.SetSize(296f, 19f); break;
			case 5: spriteTip.SetSize(384f, 19f); break;
			case 6: spriteTip.SetSize(402f, 19f); break;
			case 7: case 8: spriteTip.SetSize(348f, 19f); break;
		}
		
		int bonusID = SceneManager.instance.currentBonusMission.ID;
		spriteBonusMission.PlayAnim(0);
		spriteBonusMission.SetCurFrame(bonusID/100 - 1);	
		spriteBonusMission.PauseAnim();
		spriteBonusMission.SetSize(spriteBonusMission.ImageSize.x, spriteBonusMission.ImageSize.y);
		targetBonusValue.Text = 0.ToString()+" / "+SceneManager.instance.currentBonusMission.AccureCnt.ToString();
		
		spriteMission[0].transform.localPosition = new Vector3(-330 + spriteMission[0].ImageSize.x/2, 85, -1);
		spriteMission[1].transform.localPosition = new Vector3(-330 + spriteMission[1].ImageSize.x/2, 62, -1);
		spriteMission[2].transform.localPosition = new Vector3(-330 + spriteMission[2].ImageSize.x/2, 39, -1);
		
		spriteBonusMission.transform.localPosition = new Vector3(-330 + spriteBonusMission.ImageSize.x/2, -25, -1);
	}
	
	/// <summary>
	/// f starts at 0 so that t = 1 and the slide-out begins at center. The collider is turned off
	/// at once, so a second click can't call Close again.
	/// </summary>
	public void Close()
	{
		fActTime = 0;
		sprite.transform.localPosition = new Vector3(0, 0, -200);
		state = State.Act_Close;
		collider.enabled = false;
	}
	
}
