/*
 * Shows a purchase popup for one of three cars and buys the chosen car with diamonds.
 * SetPopupIndex brings the popup into view and turns on only the background image for that index;
 * OnClickMove maps the index to a goods ID, charges the player, adds the car and saves. Both
 * buttons hide the popup again by moving it to x = 1000 and resetting the index to -1.
 */
using UnityEngine;

public class BuyCarPopup : MonoBehaviour
{
    public PackedSprite[] BackgroundImages;

    public UIButton BtnMove;
    public UIButton BtnClose;

    public DiaPackageBuy18 diaPackage;
    public DiaPackageBuy18[] prefabs;

    int currentIndex = -1;

	// Use this for initialization
    void Awake()
    {
        // phoneType 1 selects the second prefab; any other value selects the first.
        if (BaiduManager.instance.phoneType == 1)
        {
            diaPackage = prefabs[1];
        }
        else
        {
            diaPackage = prefabs[0];
        }

        currentIndex = -1;

        BtnMove.scriptWithMethodToInvoke = this;
        BtnMove.methodToInvoke = "OnClickMove";
        BtnMove.SetInputDelegate(BtnInputDelegate);

        BtnClose.scriptWithMethodToInvoke = this;
        BtnClose.methodToInvoke = "OnClickClose";
        BtnClose.SetInputDelegate(BtnInputDelegate);

        foreach (PackedSprite sprite in BackgroundImages)
        {
            sprite.gameObject.SetActiveRecursively(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetPopupIndex(int index) 
    {
        // While this flag is off, the popup stays where it is and the index is not changed.
        if (!PlayerData.instance.myInfo.tt_InGame[0])
        {
            return;
        }

        transform.localPosition = new Vector3(0f, 0f, 8f);

        currentIndex = index;

        // Only the first three images are looped over; an index outside 0 to 2 leaves them all
        // hidden.
        for (int i=0; i<3; ++i)
        {
            if (i == currentIndex)
            {
                BackgroundImages[i].gameObject.SetActiveRecursively(true);
            }
            else
            {
                BackgroundImages[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    void OnClickMove()
    {
        int goodsId = 0;

        // Any index other than 1 or 2 leaves goodsId at 0.
        if (currentIndex == 1) goodsId = 10402;
        else if (currentIndex == 2) goodsId = 10405;

        Data_Car carInfo = DataManager.instance.GetCar(goodsId);
        // These early returns skip the hide at the end, so the popup stays open.
        if (carInfo == null) return;

        Data_GameItem goodsInfo = DataManager.instance.GetGameItem(goodsId);
        if (goodsInfo == null) return;

        if (PlayerData.instance.myInfo.cash >= goodsInfo.Price_Diamond)
        {
            // A player who already owns the car is neither charged nor shown a message, but the
            // popup still closes.
            if (!PlayerData.instance.myInfo.myCarList.ContainsKey(carInfo.ID.ToString()))
            {
                PlayerData.instance.myInfo.cash -= goodsInfo.Price_Diamond;

                MyCar newCar = new MyCar();
                newCar.Set(carInfo);
                PlayerData.instance.myInfo.myCarList.Add(newCar.carID.ToString(), newCar);
                PlayerData.instance.isNewMyCar = true;
                if (PlayerData.instance.myInfo.isBuyCar == false)
                {
                    PlayerData.instance.myInfo.isBuyCar = true;
                }
                SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);

                PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.BuySuccess, 1.0f);
            }
        }
        else
        {
            PopupWindow.Instance.MessagePopup_Small.Show(MessagePopup_s.MessageType.NotEnoughDia, 1.0f);
        }
        currentIndex = -1;
        transform.localPosition = new Vector3(1000f, 0f, 8f);
    }

    private void OnClickClose()
    {
        currentIndex = -1;
        transform.localPosition = new Vector3(1000f, 0f, 8f);

    }

    //Delegates
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        // Buttons shrink to 80% while pressed, held or dragged and return to full size on any
        // other event.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE || ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            ptr.targetObj.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        }
        else
        {
            ptr.targetObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
