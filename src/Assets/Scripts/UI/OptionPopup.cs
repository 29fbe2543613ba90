/*
 * Runs the options popup: two volume sliders, a terms button, a leave button and a close button.
 * Start loads the saved volumes into the sliders and the SoundManager, and the slider delegates
 * then write each change to myInfo and apply it immediately. Changes are saved to disk only when
 * the popup is closed, and leaving deletes the saved player info and returns to the Login scene.
 */
using UnityEngine;

public class OptionPopup : MonoBehaviour
{
    public UISlider sliderBGM;
    public UISlider sliderEffect;

    public UIButton BtnAccessTerms;
    public UIButton BtnMemberLeave;
    public UIButton BtnClose;


    public TermWindow WndTerm;


    // Use this for initialization
    void Start()
    {
        BtnAccessTerms.scriptWithMethodToInvoke = this;
        BtnAccessTerms.methodToInvoke = "OnClickAccessTerms";
        BtnAccessTerms.SetInputDelegate(BtnInputDelegate);

        BtnMemberLeave.scriptWithMethodToInvoke = this;
        BtnMemberLeave.methodToInvoke = "OnClickMemberLeave";
        BtnMemberLeave.SetInputDelegate(BtnInputDelegate);

        BtnClose.scriptWithMethodToInvoke = this;
        BtnClose.methodToInvoke = "OnClickClose";
        BtnClose.SetInputDelegate(BtnInputDelegate);


        // Sliders take their default and current values from the saved volumes before the
        // SoundManager is set to the same values.
        sliderBGM.defaultValue = PlayerData.instance.myInfo.bgmVolume;
        sliderEffect.defaultValue = PlayerData.instance.myInfo.sfxVolume;

        sliderBGM.SetValueChangedDelegate(BGMVolumeChanaged);
        sliderEffect.SetValueChangedDelegate(SFXVolumeChanaged);

        sliderBGM.Value = PlayerData.instance.myInfo.bgmVolume;
        sliderEffect.Value = PlayerData.instance.myInfo.sfxVolume;

        SoundManager.instance.SetBGMVolume(PlayerData.instance.myInfo.bgmVolume);
        SoundManager.instance.SetSFXVolume(PlayerData.instance.myInfo.sfxVolume);


    }

    void OnEnable()
    {
        // Opening the options hides the oil recharge popup if it is showing; the WindowManager
        // check skips this when no instance exists.
        if (WindowManager.instance && WindowManager.instance.WndTop.OilRechargePopup.active == true)
        {
            WindowManager.instance.WndTop.OilRechargePopup.SetActiveRecursively(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void BGMVolumeChanaged(IUIObject obj)
    {
        PlayerData.instance.myInfo.bgmVolume = sliderBGM.Value;
        SoundManager.instance.SetBGMVolume(PlayerData.instance.myInfo.bgmVolume);
    }
    public void SFXVolumeChanaged(IUIObject obj)
    {
        PlayerData.instance.myInfo.sfxVolume = sliderEffect.Value;
        SoundManager.instance.SetSFXVolume(PlayerData.instance.myInfo.sfxVolume);

        // Plays a click as a volume preview, but not while one is still playing, so dragging does
        // not stack clicks.
        if (SoundManager.instance.IsPlayingSFX("CLICK0") == false)
        {
            SoundManager.instance.PlaySFX("CLICK0");
        }
    }


    //Delegate Methods

    void OnClickAccessTerms()
    {
        // Brings the terms window into view; its own OK button moves it back out to x = 1500.
        WndTerm.transform.localPosition = new Vector3(0.0f, 0.0f, 100.0f);
        SoundManager.instance.PlaySFX("CLICK0");
    }

    void OnClickMemberLeave()
    {
        SoundManager.instance.PlaySFX("CLICK0");

        // Frees memory and unused assets before the saved player info is deleted and the Login
        // scene loads.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        SaveDataManager.DeletePlayerInfo();
        SoundManager.instance.StopAllSound();
        Application.LoadLevel("Login");

    }

    void OnClickClose()
    {
        SoundManager.instance.PlaySFX("CLICK0");
        gameObject.SetActiveRecursively(false);

        // Volume changes made in this popup are written to disk here.
        SaveDataManager.SavePlayerInfo(PlayerData.instance.myInfo);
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
