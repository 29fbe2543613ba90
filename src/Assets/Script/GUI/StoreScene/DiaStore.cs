/*
 * Builds a diamond shop page inside a scroll list. Start creates two list rows of three slots
 * each, keeps slots 0 to 3 and hides the rest, registers the tap handlers and preselects slot 0.
 * Tapping a slot stores its index in nSelect. The preview icon, description and phone price then
 * follow game item 101 plus that index. The buy button reaches OnClickBuy by name and either opens
 * PaymentWindow or calls BaiduManager.OnBuyItem, whose callback saves the player and refreshes the
 * diamond label. Update keeps every slot's highlight in step with nSelect.
 */
using UnityEngine;

public class DiaStore : MonoBehaviour
{
    public PackedSprite TargetIcon;
    public UIButton[] BtnDia = new UIButton[9];
    public PackedSprite[] Icon = new PackedSprite[9];
    public PackedSprite[] Text = new PackedSprite[9];
    public PackedSprite[] Selected = new PackedSprite[9];
    public UIButton BtnBuy;
    public SpriteText TextPrice;
    public PackedSprite TargetComment;
    public UIScrollList listDia;
    public DiaListItem listItemPrefab;
    /// <summary>
    /// Index of the chosen slot in BtnDia; the game item id is 101 plus this value. It defaults to
    /// 0, so slot 0 starts selected.
    /// </summary>
    private int nSelect;

    private static BaiduManager.onComplete_BaiduDelegate dp;

	// Use this for initialization
	void Start ()
    {
        // These six-entry arrays replace the nine-entry ones from the field initializers, one
        // entry per slot of the two three-slot rows built below.
        BtnDia = new UIButton[2 * 3];
        Icon = new PackedSprite[2 * 3];
        Text = new PackedSprite[2 * 3];
        Selected = new PackedSprite[2 * 3];

        for ( int i = 0; i < 2; ++i )
        {
            IUIListObject obj = listDia.CreateItem(listItemPrefab.gameObject);
            for ( int j = 0; j < 3; ++j )
            {
                // The flat slot index is row times 3 plus column; for example, row 1, column 2
                // gives 5.
                BtnDia[i * 3 + j] = obj.gameObject.GetComponent<DiaListItem>().BtnDia[j];
                Icon[i * 3 + j] = obj.gameObject.GetComponent<DiaListItem>().Icon[j];
                Selected[i * 3 + j] = obj.gameObject.GetComponent<DiaListItem>().Selected[j];
                Text[i * 3 + j] = obj.gameObject.GetComponent<DiaListItem>().Text[j];

                // Only slots 0 to 3 are used. Slots 4 and 5 are hidden and skip the frame setup
                // below.
                if (i * 3 + j >= 4)
                {
                    BtnDia[i * 3 + j].gameObject.SetActiveRecursively(false);
                    continue;
                }


                // Playing animation 0, jumping to the frame equal to the slot index and pausing
                // leaves a still image chosen by slot; slot 2 shows frame 2.
                Icon[i * 3 + j].PlayAnim(0);
                Icon[i * 3 + j].SetCurFrame(i * 3 + j);
                Icon[i * 3 + j].PauseAnim();


                Text[i * 3 + j].PlayAnim(0);
                Text[i * 3 + j].SetCurFrame(i * 3 + j);
                Text[i * 3 + j].PauseAnim();
                // Resizes the sprite to its new frame's image size.
                Text[i * 3 + j].SetSize(Text[i * 3 + j].ImageSize.x,
                                                                    Text[i * 3 + j].ImageSize.y);
                Selected[i * 3 + j].gameObject.SetActiveRecursively(false);
            }

            obj.gameObject.GetComponent<UIListItemContainer>().ScanChildren();
        }
        listDia.ScrollPosition = 0.0001f;

        for (int TagCnt = 0; TagCnt < BtnDia.Length; TagCnt++)
        {
            BtnDia[TagCnt].SetInputDelegate(BtnItemInputDelegate);
        }

        // The buy button finds OnClickBuy through this name string, so renaming that method breaks
        // the button without a compile error.
        BtnBuy.scriptWithMethodToInvoke = this;
        BtnBuy.methodToInvoke = "OnClickBuy";
        BtnBuy.SetInputDelegate(BtnInputDelegate);

        // Applies the initial selection. With nSelect still 0, slot 0 is highlighted and drives
        // the preview and price, and every other highlight is hidden.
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

                TextPrice.Text = DataManager.instance.GetGameItem(101 + TagCnt).Price_Phone.ToString();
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
	    // Each frame rebuilds every highlight from nSelect, so only the selected slot stays lit.
	    // Null entries are skipped.
	    for ( int TagCnt = 0; TagCnt < BtnDia.Length; TagCnt++ )
        {
            if ( Selected[TagCnt] != null )
            {
                if (TagCnt == nSelect)
                    Selected[TagCnt].gameObject.SetActiveRecursively(true);
                else
                    Selected[TagCnt].gameObject.SetActiveRecursively(false);
            }

            if (TagCnt >= 7 && BtnDia[TagCnt] != null)
                BtnDia[TagCnt].gameObject.SetActiveRecursively(false);
        }
	}

    void OnClickBuy()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // When phoneType is 1, slots 0 to 3 go through PaymentWindow instead. Every other case
        // falls through to OnBuyItem.
        if (BaiduManager.instance.phoneType == 1)
        {
            if (nSelect < 4)
            {
                PaymentWindow.instance.Init(nSelect);
                return;
            }
        }

        // Buys item 101 plus the slot, so slot 3 buys item 104. On failure the callback does
        // nothing. On success it sets bBoughtDia, moves the mission-complete popup if
        // MainMissionCheck returns true, saves, and shows myInfo.cash as it stands when the
        // callback runs.
        BaiduManager.instance.OnBuyItem(101 + nSelect,
                                        (bool ret) =>
                                        {
                                            if (ret == true)
                                            {
                                                PlayerData.instance.myInfo.bBoughtDia = true;

                                                if (SceneManager.instance.MainMissionCheck())
                                                {
                                                    SceneManager.instance.popupMissionComplete.transform.localPosition = new Vector3(0, 0, 200);
                                                }

                                                SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
                                                WindowManager.instance.WndTop.textDia.Text = PlayerData.instance.myInfo.cash.ToString();

                                                PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1);
                                            }
                                        }
                                         );
    }

    /// <summary>
    /// On a tap only, the tapped slot becomes the selection and gets the same preview setup as in
    /// Start, while every other highlight is hidden.
    /// </summary>
    void BtnItemInputDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            for ( int i = 0; i < BtnDia.Length; i++ )
            {
                if (ptr.targetObj == BtnDia[i])
                {
                    nSelect = i;

                    Selected[i].gameObject.SetActiveRecursively(true);
                    TargetIcon.PlayAnim(0);
                    TargetIcon.SetCurFrame(i);
                    TargetIcon.PauseAnim();
                    TextPrice.Text = DataManager.instance.GetGameItem(101 + i).Price_Phone.ToString();

                    TargetComment.PlayAnim(0);
                    TargetComment.SetCurFrame(i);
                    TargetComment.PauseAnim();
                    TargetComment.SetSize(TargetComment.ImageSize.x, TargetComment.ImageSize.y);
                }
                else
                {
                    Selected[i].gameObject.SetActiveRecursively(false);
                }
            }
        }
    }
    /// <summary>
    /// While the button is pressed, held or dragged, it shrinks to 80 percent; any other event,
    /// such as release, restores full scale.
    /// </summary>
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        if ( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS
            || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE
            || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG )
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }    
}
