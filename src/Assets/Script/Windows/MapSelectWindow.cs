/*
 * Runs the map-selection screen. Start wires each map button to OnClickMap1, OnClickMap2 and so on
 * by index, and wires the back button to OnClickBack. Update slides the button group and caption
 * in or out while the inherited state is Act_Show or Act_Close. A map click first checks oil, then
 * either starts the map or goes through a payment, purchase or the SimplicityStore panel, keeping
 * the map in selectedMap for ReturnedMapFunc. MapSelect locks the buttons and runs _MapSelect,
 * which spends oil, saves, animates an oil icon, picks music and shows the loading screen.
 * thisClick blocks repeat clicks until a failure path or OnClickBack clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class MapSelectWindow : Window {

	public UIButton[]	BtnMap;
	public GameObject	oilSubtrack;
	public UIButton		BtnBack;
	public GameObject	Center;				// 버튼들 부모
	public GameObject	Bottom;				// 맵선택멘트 부모
	public Loading loading;
	public GameObject SimplicityStore;
	/// <summary>
	/// Map index (0 to 2) kept while the SimplicityStore panel is open; ReturnedMapFunc passes it
	/// on to MapSelect.
	/// </summary>
	public int selectedMap;
	private Color	initColor;
	private Vector3	initPosition;
	/// <summary>
	/// Local positions the oil icon flies to, one per map index; _MapSelect indexes this with the
	/// chosen map, so only 0 to 2 are valid.
	/// </summary>
	private Vector3[] wantPositions;

	/// <summary>
	/// Click lock: set at the start of every map click, cleared on the no-oil path, a failed
	/// purchase callback and OnClickBack.
	/// </summary>
	public bool thisClick;

	void Start () {
		thisClick = false;

		initColor = Color.gray;
		// Resting place of the oil icon; _MapSelect puts it back here after each animation.
		initPosition.Set(92, 215, -138);
		wantPositions = new Vector3[3];
		wantPositions[0] = new Vector3(-240, -110, -138);
		wantPositions[1] = new Vector3(0, -110, -138);
		wantPositions[2] = new Vector3(240, -110, -138);
		
		oilSubtrack.gameObject.SetActiveRecursively(false);
		oilSubtrack.transform.localPosition = initPosition;
		oilSubtrack.renderer.material.color = initColor;
		
		for(int i=0; i< BtnMap.Length; i++)
		{
			BtnMap[i].scriptWithMethodToInvoke = this;
			// Button i calls OnClickMap(i+1), so BtnMap[0] goes to OnClickMap1 and map index 0;
			// only three such methods exist in this class.
			BtnMap[i].methodToInvoke = "OnClickMap" + (i+1);
			BtnMap[i].SetInputDelegate(BtnInputDelegate);
		}
		BtnBack.scriptWithMethodToInvoke = this;
		BtnBack.methodToInvoke = "OnClickBack";
		BtnBack.SetInputDelegate(BtnInputDelegate);
	}

	void Update()
	{
		switch(state)
		{
			case State.Act_Show:
			{
				// Easing uses t = 1 - fActTime², so at fActTime 0.5, t is 0.75 and Center sits at
				// x = 200 on its way from 800 to 0; falling at 5 per second, a pass from 1 to 0
				// takes about 0.2 s.
				fActTime -= Time.deltaTime * 5f;
				
				Center.transform.localPosition = Vector3.Lerp(new Vector3(800,0,0),new Vector3(0,0,0),1f - fActTime*fActTime);				
				Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-315,-300,0),new Vector3(-315,-196,0),1f - fActTime*fActTime);				
				// Past zero, snap to the exact end positions and re-enable the top bar and buttons
				// that Close disabled.
				if ( fActTime < 0f )
				{
					Center.transform.localPosition = new Vector3(0,0,0);
					Bottom.transform.localPosition = new Vector3(-315,-196,0);
					state = State.Act_None;
					WindowManager.instance.WndTop.Dia.controlIsEnabled = true;
					WindowManager.instance.WndTop.Gold.controlIsEnabled = true;
					WindowManager.instance.WndTop.Oil.controlIsEnabled = true;
					WindowManager.instance.WndTop.BtnOption.controlIsEnabled = true;
					for(int i=0; i< BtnMap.Length; i++)
					{
						BtnMap[i].controlIsEnabled = true;					
					}
					BtnBack.controlIsEnabled = true;
				}
			}
			break;
			case State.Act_Close:
			{
				// Runs the same curve backward, sending Center back toward x = 800 as fActTime
				// climbs past 1.
				fActTime += Time.deltaTime * 5f;
				Center.transform.localPosition = Vector3.Lerp(new Vector3(800,0,0),new Vector3(0,0,0),1f - fActTime*fActTime);				
				Bottom.transform.localPosition = Vector3.Lerp(new Vector3(-315,-300,0),new Vector3(-315,-196,0),1f - fActTime*fActTime);				
				if ( fActTime > 1f )
				{
					Center.transform.localPosition = new Vector3(800,0,0);
					Bottom.transform.localPosition = new Vector3(-315,-300,0);
					state = State.Act_None;
					// The next window (ShowWnd) is shown only after the slide-out ends; the
					// background is re-shown unless the window now current is the store.
					WindowManager.instance.Show(ShowWnd);
					if(WindowManager.instance.GetCurrentWindow() != Window.Main.Store)
						WindowManager.instance.background.Show();
				}
			}
			break;
		}
	}
	public void ReturnedMapFunc()
	{
		// Values other than 0, 1 or 2 do nothing.
		switch(selectedMap)
		{
		case 0 :
			MapSelect(0);
			break;
		case 1 :
			MapSelect(1);
			break;
		case 2 :
			MapSelect(2);
			break;
		}

	}
	#region  Button delegate functions
	
	void OnClickMap1()
	{
		if(thisClick == true)
			return;
		thisClick = true;
		// With no oil, open the oil purchase flow and release the click lock so the player can try
		// again.
		if(PlayerData.instance.myInfo.oil < 1)
		{
			PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.NotEnoughOil,1);
			WindowManager.instance.WndTop.OnClickOil();
			thisClick = false;
			return;
		}

		// When tt_InGame[0] is false the map starts at once; otherwise the SimplicityStore panel
		// opens and the index waits in selectedMap.
		if(!PlayerData.instance.myInfo.tt_InGame[0])
		{
			MapSelect(0);
		}
		else
		{
			selectedMap = 0;
			this.SimplicityStore.SetActiveRecursively(true);
		}
	}

	void OnClickMap2()
	{
		if(thisClick == true)
			return;
		thisClick = true;
		if(PlayerData.instance.myInfo.oil < 1)
		{
			PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.NotEnoughOil,1);
			WindowManager.instance.WndTop.OnClickOil();
			thisClick = false;
			return;
		}
		// The path depends only on mapBuy; if neither test holds, nothing further happens and
		// thisClick stays set until OnClickBack.
		if(PlayerData.instance.myInfo.mapBuy == 1 || PlayerData.instance.myInfo.mapBuy % 9 == 0)
		{
			// With phoneType 1 the map buttons are locked and PaymentWindow takes over with code
			// 6; otherwise OnBuyItem reports a result that either opens SimplicityStore for map 1
			// or releases the click lock.
			if(BaiduManager.instance.phoneType == 1)
			{
				BtnMap[0].controlIsEnabled = false;
				BtnMap[1].controlIsEnabled = false;
				BtnMap[2].controlIsEnabled = false;


				PaymentWindow.instance.Init(6);
			}
			else
			{
				BaiduManager.instance.OnBuyItem(311, (ret) =>
		        {
		            if (ret == true)
					{
						selectedMap = 1;
						this.SimplicityStore.SetActiveRecursively(true);
					}
					else
					{
						thisClick = false;
					}
		        });
			}
		}
		else if(PlayerData.instance.myInfo.mapBuy % 8 == 0 || PlayerData.instance.myInfo.mapBuy % 89 == 0)
		{
			selectedMap = 1;
			this.SimplicityStore.SetActiveRecursively(true);
		}
	}

	void OnClickMap3()
	{
		if(thisClick == true)
			return;
		thisClick = true;
		if(PlayerData.instance.myInfo.oil < 1)
		{
			PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.NotEnoughOil,1);
			WindowManager.instance.WndTop.OnClickOil();
			thisClick = false;
			return;
		}
		// Same flow as OnClickMap2, with its own mapBuy tests, payment code 7, purchase id 321 and
		// map index 2.
		if(PlayerData.instance.myInfo.mapBuy == 1 || PlayerData.instance.myInfo.mapBuy % 8 == 0)
		{
			if(BaiduManager.instance.phoneType == 1)
			{
				BtnMap[0].controlIsEnabled = false;
				BtnMap[1].controlIsEnabled = false;
				BtnMap[2].controlIsEnabled = false;
				
				

				PaymentWindow.instance.Init(7);
			}
			else
			{
				BaiduManager.instance.OnBuyItem(321, (ret) =>
	            {
	                if (ret == true)
					{
						selectedMap = 2;
						this.SimplicityStore.SetActiveRecursively(true);
					}
					else
					{
						thisClick = false;
					}
	            });
			}
		}
		else if(PlayerData.instance.myInfo.mapBuy % 9 == 0 || PlayerData.instance.myInfo.mapBuy % 89 == 0)
		{
			selectedMap = 2;
			this.SimplicityStore.SetActiveRecursively(true);
		}
	}

	void MapSelect(int selectMap)
    {
		// Buttons stay locked from here; only the show animation in Update turns them back on.
		BtnMap[0].controlIsEnabled = false;
		BtnMap[1].controlIsEnabled = false;
		BtnMap[2].controlIsEnabled = false;

		// Mission
		SceneManager.instance.GetBonusMission();

        StartCoroutine(_MapSelect(selectMap));
    }
    
    IEnumerator _MapSelect(int n)
    {
        SoundManager.instance.PlaySFX("Click_Start");

        // Charge Oil
        if( PlayerData.instance.myInfo.oil == PlayerData.instance.myInfo.MAX_CHARGE_OIL )
        {
            if( PlayerData.instance.myInfo.oilTime == null || PlayerData.instance.myInfo.oilTime == string.Empty )
            {
                PlayerData.instance.myInfo.oilTime = System.DateTime.Now.AddMinutes(7).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                PlayerData.instance.myInfo.oilTime = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
        
        // Oil is spent only when tt_InGame[0] is true; the UI refresh and save run either way.
        if( PlayerData.instance.myInfo.tt_InGame[0] == true )
        {
            PlayerData.instance.myInfo.oil--; // ActionTutorial
        }
        
        WindowManager.instance.WndTop.UpdateOilUI();
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

        // Action
        oilSubtrack.SetActiveRecursively(true);
        oilSubtrack.transform.localScale = Vector3.one;
        // The icon flies 0.5 s to the chosen button, then fades and doubles in size over 0.5 s;
        // the 0.6 s wait leaves margin for those tweens.
        iTween.MoveTo(oilSubtrack, iTween.Hash("position",wantPositions[n], "time",0.5f, "islocal",true));
        yield return new WaitForSeconds(0.5f);

        iTween.FadeTo(oilSubtrack,0,0.5f);
        iTween.ScaleTo(oilSubtrack, new Vector3(2f,2f,1f), 0.5f);
        yield return new WaitForSeconds(0.6f);

        // Remove leftover iTween components one per frame, so no tween overwrites the scale,
        // position and colour reset below.
        while(null != oilSubtrack.GetComponent<iTween>())
        {
            Destroy(oilSubtrack.GetComponent<iTween>());
            yield return new WaitForEndOfFrame();
        }
        oilSubtrack.transform.localScale = Vector3.one;
        oilSubtrack.transform.localPosition = initPosition;
        oilSubtrack.renderer.material.color = initColor;
        oilSubtrack.SetActiveRecursively(false);
        
        SceneManager.instance.selectMapIndex = n;

        // Random BGM
        int bgmNum = UnityEngine.Random.Range(1,3);

        SoundManager.instance.StopAllBGM();
        SoundManager.instance.PlayBGM("drive" + bgmNum);

        // Scene Load
        loading.Show();

    }
    
	void OnClickBack()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        this.Close(Window.Main.Ready);

		// Clearing the lock lets a map be chosen again when this window returns.
		thisClick = false;
    }
	
	#endregion
	
	#region  Common
	/// <summary>
	/// Shrinks the touched button to 80% while pressed, held or dragged, and restores full size on
	/// any other event.
	/// </summary>
	void BtnInputDelegate(ref POINTER_INFO ptr)	
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS		// 버튼이 눌리는 순간 이벤트
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
			|| ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)	// 버튼이 눌린 상태로 드래그
		{
			ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else
		{
			ptr.targetObj.transform.localScale = new Vector3(1, 1, 1);
		}
	}
	#endregion
	
	#region  Override functions(or methods) inherited from parents
	public void Show()
	{
		base.Show();
	}
	
	/// <summary>
	/// Locks the top bar and every button during the slide-out; Update re-enables them at the end
	/// of the next show.
	/// </summary>
	public override void Close(Window.Main WndShow)
	{
		WindowManager.instance.WndTop.Dia.controlIsEnabled = false;
		WindowManager.instance.WndTop.Gold.controlIsEnabled = false;
		WindowManager.instance.WndTop.Oil.controlIsEnabled = false;
		WindowManager.instance.WndTop.BtnOption.controlIsEnabled = false;
		for(int i=0; i< BtnMap.Length; i++)
		{
			BtnMap[i].controlIsEnabled = false;
		}
		BtnBack.controlIsEnabled = false;
		base.Close(WndShow);
	}
	#endregion
}
