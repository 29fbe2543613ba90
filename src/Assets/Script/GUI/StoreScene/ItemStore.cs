/*
 * Sells five consumable items for gold and shows how many of each the player owns. nSelect holds a
 * game item id, not a slot index. Tapping slots 0 to 4 maps it to 341, 351, 361, 331 or 371, and
 * that id both prices the item and picks which counter OnClickBuy raises. Count[0] to Count[4]
 * follow slot order, from boosterNoDelayCnt to timeIncCnt, and Start, OnClickBuy and Update_Store
 * all fill them in that order. A purchase deducts gold, raises a counter, advances mission type 7,
 * saves the player and shows a success popup.
 */
using UnityEngine;

public class ItemStore : MonoBehaviour
{
    public UIButton[] BtnItem;
    public PackedSprite[] Selected;
    public SpriteText[] Count;

    public PackedSprite TargetIcon;
    public SpriteText TargetCount;

    public UIButton BtnBuy;
    public SpriteText TextPrice;
    public PackedSprite TargetComment;

    /// <summary>
    /// Selected game item id. Start sets it to 341 before any purchase can read it.
    /// </summary>
    private int nSelect = 0;
    
    // Use this for initialization
	void Start ()
    {

        for (int TagCnt = 0; TagCnt < BtnItem.Length; TagCnt++)
        {
            BtnItem[TagCnt].SetInputDelegate(BtnItemInputDelegate);
        }

        BtnBuy.scriptWithMethodToInvoke = this;
        // The buy button calls OnClickBuy by this name string, so the two must stay in step.
        BtnBuy.methodToInvoke = "OnClickBuy";
        BtnBuy.SetInputDelegate(BtnInputDelegate);

        for (int TagCnt = 0; TagCnt < BtnItem.Length; TagCnt++)
        {
            if (TagCnt == 0)
            {
                // Slot 0 starts selected as item 341, with boosterNoDelayCnt as its owned count.
                nSelect = 341;

                Selected[TagCnt].gameObject.SetActiveRecursively(true);
                TargetIcon.PlayAnim(0);
                TargetIcon.SetCurFrame(TagCnt);
                TargetIcon.PauseAnim();

                TextPrice.Text = DataManager.instance.GetGameItem(nSelect).Price_Gold.ToString();
                TargetCount.Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();

                TargetComment.PlayAnim(0);
                TargetComment.SetCurFrame(TagCnt);
                TargetComment.PauseAnim();
                TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);
            }
            else
            {
                Selected[TagCnt].gameObject.SetActiveRecursively(false);
            }
        }
        // Requires at least five Count labels, in slot order.
        Count[0].Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();
        Count[1].Text = PlayerData.instance.myInfo.boosterTimeIncCnt.ToString();
        Count[2].Text = PlayerData.instance.myInfo.destroyScoreIncCnt.ToString();
        Count[3].Text = PlayerData.instance.myInfo.expIncCnt.ToString();
        Count[4].Text = PlayerData.instance.myInfo.timeIncCnt.ToString();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnClickBuy()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Money below Price_Gold brings up the not-enough-gold window. Money equal to the price is
        // enough.
        if (PlayerData.instance.myInfo.money < DataManager.instance.GetGameItem(nSelect).Price_Gold)
        {
            PopupWindow.Instance.MessagePopup_NotEnoughGold.Show(0);
            return;
        }

        PlayerData.instance.myInfo.money -= DataManager.instance.GetGameItem(nSelect).Price_Gold;
        
        // The gold label is updated only when a WindowManager exists; the purchase goes ahead
        // either way.
        if( WindowManager.instance != null )
            WindowManager.instance.WndTop.textGold.Text = PlayerData.instance.myInfo.money.ToString();

        // Raises the counter for the selected id and mirrors it in TargetCount. Start and the tap
        // handler only ever set one of these five ids.
        switch (nSelect)
        {
            case 331: // exp
                PlayerData.instance.myInfo.expIncCnt++;
                TargetCount.Text = PlayerData.instance.myInfo.expIncCnt.ToString();
                break;
            case 341: // booster no delay
                PlayerData.instance.myInfo.boosterNoDelayCnt++;
                TargetCount.Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();
                break;
            case 351: // booster time inc
                PlayerData.instance.myInfo.boosterTimeIncCnt++;
                TargetCount.Text = PlayerData.instance.myInfo.boosterTimeIncCnt.ToString();
                break;
            case 361: // destoryscore
                PlayerData.instance.myInfo.destroyScoreIncCnt++;
                TargetCount.Text = PlayerData.instance.myInfo.destroyScoreIncCnt.ToString();
                break;
            case 371: // time
                PlayerData.instance.myInfo.timeIncCnt++;
                TargetCount.Text = PlayerData.instance.myInfo.timeIncCnt.ToString();
                break;
        }

        Count[0].Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();
        Count[1].Text = PlayerData.instance.myInfo.boosterTimeIncCnt.ToString();
        Count[2].Text = PlayerData.instance.myInfo.destroyScoreIncCnt.ToString();
        Count[3].Text = PlayerData.instance.myInfo.expIncCnt.ToString();
        Count[4].Text = PlayerData.instance.myInfo.timeIncCnt.ToString();


        // Every purchase adds 1 to mission type 7. If MainMissionCheck then returns true, the
        // mission-complete popup is moved to (0, 0, 200).
        SceneManager.instance.SetTypeMissionInc(7, 1.0f);

        if (SceneManager.instance.MainMissionCheck())
        {
            SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0, 0, 200);
        }

        // The save comes after the gold and counter changes, so both are in the saved player info.
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

        PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 0.5f);
    }

    /// <summary>
    /// On a tap, maps the slot to its item id and owned count, highlights only that slot, sets the
    /// preview frames from the slot index and prices it from the id. For example, slot 3 shows
    /// frame 3 and the gold price of item 331.
    /// </summary>
    void BtnItemInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for (int i = 0; i < BtnItem.Length; i++)
            {
                if (ptr.targetObj == BtnItem[i])
                {
                    switch ( i )
                    {
                        case 0:
                            nSelect = 341;
                            TargetCount.Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();
                            break;
                        case 1:
                            nSelect = 351;
                            TargetCount.Text = PlayerData.instance.myInfo.boosterTimeIncCnt.ToString();
                            break;
                        case 2:
                            nSelect = 361;
                            TargetCount.Text = PlayerData.instance.myInfo.destroyScoreIncCnt.ToString();
                            break;
                        case 3:
                            nSelect = 331;
                            TargetCount.Text = PlayerData.instance.myInfo.expIncCnt.ToString();
                            break;
                        case 4:
                            nSelect = 371;
                            TargetCount.Text = PlayerData.instance.myInfo.timeIncCnt.ToString();
                            break;
                    }

                    Selected[i].gameObject.SetActiveRecursively(true);
                    TargetIcon.PlayAnim(0);
                    TargetIcon.SetCurFrame(i);
                    TargetIcon.PauseAnim();

                    TargetComment.PlayAnim(0);
                    TargetComment.SetCurFrame(i);
                    TargetComment.PauseAnim();
                    TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);

                    TextPrice.Text = DataManager.instance.GetGameItem(nSelect).Price_Gold.ToString();
                }
                else
                {
                    Selected[i].gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    /// <summary>
    /// Reloads the five counters from PlayerData into the labels, in the same slot order as Start.
    /// </summary>
    public void Update_Store()
    {
        Count[0].Text = PlayerData.instance.myInfo.boosterNoDelayCnt.ToString();
        Count[1].Text = PlayerData.instance.myInfo.boosterTimeIncCnt.ToString();
        Count[2].Text = PlayerData.instance.myInfo.destroyScoreIncCnt.ToString();
        Count[3].Text = PlayerData.instance.myInfo.expIncCnt.ToString();
        Count[4].Text = PlayerData.instance.myInfo.timeIncCnt.ToString();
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
