/*
 * Handles the confirm and close buttons of a popup that sends the player from the ready screen to
 * the upgrade screen. OK closes the ready window, slides the background, asks the upgrade window
 * to refresh its car data and then hides the popup.
 */
using UnityEngine;

public class CarUpgradePopup : MonoBehaviour
{

    public UIButton BtnOK;
    public UIButton BtnClose;

    // Use this for initialization
    void Awake()
    {
        BtnOK.scriptWithMethodToInvoke = this;
        BtnOK.methodToInvoke = "OnClickOK";
        BtnOK.SetInputDelegate(BtnInputDelegate);

        BtnClose.scriptWithMethodToInvoke = this;
        BtnClose.methodToInvoke = "OnClickClose";
        BtnClose.SetInputDelegate(BtnInputDelegate);
    }

    void OnClickOK()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // After the ready window is closed, the background gets the same slide as a move to the
        // ready window.
        WindowManager.instance.Close(Window.Main.Ready);
        
        WindowManager.instance.background.Move(Window.Main.Ready);
        UpgradeWindow wndUpgrade;
        wndUpgrade = WindowManager.instance.GetWindow(Window.Main.Upgrade) as UpgradeWindow;
        // The upgrade window's car data is set before the Close call that names the upgrade
        // window.
        wndUpgrade.SetCarUpgradeInfo();
        WindowManager.instance.Close(Window.Main.Upgrade);


        gameObject.SetActiveRecursively(false);
    }

    void OnClickClose()
    {
        gameObject.SetActiveRecursively(false);
    }

    //Delegates
    void BtnInputDelegate(ref POINTER_INFO ptr)
    {
        // Buttons shrink to 80% while pressed, held or dragged.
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
