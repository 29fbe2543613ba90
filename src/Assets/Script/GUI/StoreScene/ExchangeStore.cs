/*
 * Runs an exchange page where diamonds buy either gold or oil. Start picks the DiaPackageBuy18
 * window from phoneType, wires the tap handlers and buy button, and previews slot 0. Tapping a
 * slot sets nSelect: slots 0 to 2 map to game items 201 to 203, and slot 3 maps to item 301.
 * OnClickBuy uses the same split. Items 201 to 203 trade Price_Diamond of cash for Add_Gold of
 * money. Item 301 trades cash for Add_Count of oil, and when cash is too low for it, the diamond
 * package window opens instead.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ExchangeStore : MonoBehaviour
{
    public UIButton[] BtnDia;
    public PackedSprite[] Selected;

    public PackedSprite TargetIcon;

    public UIButton BtnBuy;
    public SpriteText TextPrice;
    public PackedSprite TargetComment;
    public PackedSprite IconDia;
    public PackedSprite IconWon;

    public DiaPackageBuy18 diaPackage18;
    public DiaPackageBuy18[] prefabs;

    /// <summary>
    /// Index of the selected slot in BtnDia. It is 0 by default, so slot 0 starts selected.
    /// </summary>
    private int nSelect;
    // Use this for initialization
	void Start ()
    {
        // When phoneType is 1, prefabs[1] becomes the diamond package window; any other value uses
        // prefabs[0]. OnClickBuy opens whichever one was picked here.
        if (BaiduManager.instance.phoneType == 1)
            diaPackage18 = prefabs[1];
        else
            diaPackage18 = prefabs[0];

        for (int TagCnt = 0; TagCnt < BtnDia.Length; TagCnt++)
        {
            BtnDia[TagCnt].SetInputDelegate(BtnItemInputDelegate);
        }

        BtnBuy.scriptWithMethodToInvoke = this;
        // OnClickBuy is found through this name string, so the string and the method name must
        // match.
        BtnBuy.methodToInvoke = "OnClickBuy";
        BtnBuy.SetInputDelegate(BtnInputDelegate);

        for (int TagCnt = 0; TagCnt < BtnDia.Length; TagCnt++)
        {
            if (TagCnt == nSelect)
            {
                nSelect = TagCnt;

                Selected[TagCnt].gameObject.SetActiveRecursively(true);
                TargetIcon.PlayAnim(0);
                TargetIcon.SetCurFrame(TagCnt);
                TargetIcon.PauseAnim();

                TargetComment.PlayAnim(0);
                TargetComment.SetCurFrame(TagCnt);
                TargetComment.PauseAnim();
                TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);

                // The initial preview always reads item 201, shows the diamond price icon instead
                // of the won icon, and places the price text at (20, 0, -1).
                TextPrice.Text = DataManager.instance.GetGameItem(201 + nSelect).Price_Diamond.ToString();

                IconDia.gameObject.SetActiveRecursively(true);
                IconWon.gameObject.SetActiveRecursively(false);
                TextPrice.transform.localPosition = new Vector3(20, 0, -1);
            }
            else
            {
                Selected[TagCnt].gameObject.SetActiveRecursively(false);
            }
        }

	}
		

	// Update is called once per frame
	void Update ()
    {
        	
	}

    void BtnItemInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < BtnDia.Length; i++)
            {
                if (ptr.targetObj == BtnDia[i])
                {
                    nSelect = i;

                    Selected[i].gameObject.SetActiveRecursively(true);
                    TargetIcon.PlayAnim(0);
                    TargetIcon.SetCurFrame(i);
                    TargetIcon.PauseAnim();
                    // Slot 3 breaks the 201-plus-index pattern and reads its price from item 301.
                    // Its description is first shrunk to zero, then set to frame 3 and resized to
                    // that frame's image size.
                    if (i == 3)
                    {
                        TargetComment.SetSize(0f, 0f);
                        TargetComment.PlayAnim(0);
                        TargetComment.SetCurFrame(3);
                        TargetComment.PauseAnim();
                        TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);

                        TextPrice.Text = DataManager.instance.GetGameItem(301).Price_Diamond.ToString();

                        IconDia.gameObject.SetActiveRecursively(true);
                        IconWon.gameObject.SetActiveRecursively(false);
                        TextPrice.transform.localPosition = new Vector3(20, 0, -1);
                    }
                    else
                    {
                        TargetComment.PlayAnim(0);
                        TargetComment.SetCurFrame(i);
                        TargetComment.PauseAnim();
                        TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);

                        // Other slots read item 201 plus the slot, so slot 2 reads item 203.
                        TextPrice.Text = DataManager.instance.GetGameItem(201 + nSelect).Price_Diamond.ToString();

                        IconDia.gameObject.SetActiveRecursively(true);
                        IconWon.gameObject.SetActiveRecursively(false);
                        TextPrice.transform.localPosition = new Vector3(20, 0, -1);
                    }
                }
                else
                {
                    Selected[i].gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    void OnClickBuy()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Slots 0 to 2 exchange diamonds for gold. Slot 3 or above takes the oil branch.
        if (nSelect < 3)
        {
            // Cash below the price brings up the not-enough-diamond popup. Cash equal to the price
            // is enough and leaves 0.
            if (PlayerData.instance.myInfo.cash < DataManager.instance.GetGameItem(201 + nSelect).Price_Diamond)
            {
                PopupWindow.Instance.MessagePopup_NotEnoughDia.Show(0);
                return;
            }
            PlayerData.instance.myInfo.cash -= DataManager.instance.GetGameItem(201 + nSelect).Price_Diamond;
            PlayerData.instance.myInfo.money += DataManager.instance.GetGameItem(201 + nSelect).Add_Gold;
            SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
            WindowManager.instance.WndTop.textDia.Text = ((int)PlayerData.instance.myInfo.cash).ToString();
            WindowManager.instance.WndTop.textGold.Text = ((int)PlayerData.instance.myInfo.money).ToString();
                         
            PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1f);            
        }
        else
        {
            if (PlayerData.instance.myInfo.cash >= DataManager.instance.GetGameItem(301).Price_Diamond)
            {
                // Oil is bought only while below 999. At 999 or more, the tap does nothing: no
                // charge and no popup.
                if (PlayerData.instance.myInfo.oil < 999)
                {
                    Data_GameItem _item = DataManager.instance.GetGameItem(301);
                    PlayerData.instance.myInfo.cash -= _item.Price_Diamond;
                    PlayerData.instance.myInfo.oil += _item.Add_Count;
                    WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();
                    // Caps oil at 999 after adding, so any part of Add_Count beyond the cap is
                    // dropped. For example, 990 plus 20 stores 999. The cap is applied before the
                    // save below.
                    if (PlayerData.instance.myInfo.oil > 999)
                        PlayerData.instance.myInfo.oil = 999;

                    // Stamps oilTime with the local time in a fixed month/day/year pattern using
                    // the invariant culture, so the stored string does not depend on the device's
                    // locale.
                    PlayerData.instance.myInfo.oilTime = System.DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

                    WindowManager.instance.WndTop.UpdateOilUI();
                    // Above MAX_CHARGE_OIL, the oil label shows the surplus in white; oil 7
                    // against a maximum of 5 shows +2. Exactly at the maximum, the label is
                    // cleared. Below it, the label stays as UpdateOilUI left it.
                    if (PlayerData.instance.myInfo.oil > PlayerData.instance.myInfo.MAX_CHARGE_OIL)
                    {
                        WindowManager.instance.WndTop.textOil.Color = new Color(1, 1, 1, 1);
                        WindowManager.instance.WndTop.textOil.Text = "+" + (PlayerData.instance.myInfo.oil - PlayerData.instance.myInfo.MAX_CHARGE_OIL).ToString();
                    }
                    else if (PlayerData.instance.myInfo.oil == PlayerData.instance.myInfo.MAX_CHARGE_OIL)
                    {
                        WindowManager.instance.WndTop.textOil.Text = string.Empty;
                    }
                    PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1);
                }
            }
            else
            {
                // Without enough diamonds for oil, this opens and initializes the package window
                // picked in Start.
                diaPackage18.gameObject.SetActiveRecursively(true);
                diaPackage18.Init();
            }
        }

        
    }
    /// <summary>
    /// While the button is pressed, held or dragged, it shrinks to 80 percent; other events restore
    /// full scale.
    /// </summary>
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS
            || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
            || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
