/*
 * Drives the booster gauge and the two fire sprites every frame from the car's state. Start reads
 * the player's maximum boost value once. Update reads the remaining boost duration from Booster
 * and slides this object's texture offset to draw the bar. When no boosts and no duration are left
 * outside fever, it swaps the boost buttons. It also raises the fire animations from 12.5 to 20
 * frames per second under set boost and fever conditions.
 */
using UnityEngine;

public class BoosterTimmer : MonoBehaviour {
    public CarState state;
    public PackedSprite FireB;
    public PackedSprite FireF;
    float BMaxVal;
    float durationTime;
    public InGameUI inGameUI;
    #region 인스턴스
    static BoosterTimmer _instance = null;
    public static BoosterTimmer instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(BoosterTimmer)) as BoosterTimmer;
            }
            return _instance;
        }
    }
    #endregion
    void Start() {
        // With no FireB assigned, Start skips setup and Update returns at once, so the component
        // does nothing.
        if (FireB == null)
        { return; }
        // 비율 계산위한 MaxVal
        BMaxVal = SceneManager.instance.playerC.BoostMaxValue;
        FireB.PlayAnim(0);
        FireF.PlayAnim(0);
    }

    void Update() {
        if (FireB == null)
        { return; }

        durationTime = Booster.instance.durationTime;
        if (state == CarState.booster) {
            // Example: BMaxVal 10 and durationTime 4 give (10 - 4) / 5 = 1.2, which SetBar turns
            // into an offset of 0.3.
            SetBar((BMaxVal - durationTime) / (BMaxVal / 2f));
        }
        else if (inGameUI.BoostCount == 0 && durationTime == 0 && state != CarState.fever) {
            // The diamond variant of the disabled button is shown and the plain one hidden.
            inGameUI.BtnBoostDisable_Dia.gameObject.SetActiveRecursively(true);
            inGameUI.BtnBoostDisable.gameObject.SetActiveRecursively(false);
            FireB.gameObject.SetActiveRecursively(false);
            // While tt_InGame[0] is false, the diamond variant is hidden again, so neither
            // disabled button shows.
            if (!(PlayerData.instance.myInfo.tt_InGame[0])) // 튜토리얼이 끝나지 않았다면.
                inGameUI.BtnBoostDisable_Dia.gameObject.SetActiveRecursively(false);
        }
        else {
            SetNoting();
        }

        if (state == CarState.booster) {
            // Example: BMaxVal 10 and durationTime 3 give 0.7, which is above 0.6, so FireB plays
            // at 20 frames per second.
            if ((BMaxVal - durationTime) / BMaxVal > 0.6f)
                FireB.SetFramerate(20f);
            else
                FireB.SetFramerate(12.5f);
        }
        else {
             FireB.SetFramerate(12.5f);
        }

        if(state == CarState.fever) {
            if (SceneManager.instance.playerC.feverTime - SceneManager.instance.feverCheckTime < 3f) {
                FireF.SetFramerate(20f);
            }
            else {
                FireF.SetFramerate(12.5f);
            }
        }
        else {
            FireF.SetFramerate(12.5f);
        }


        // FireF is hidden only outside fever, when the fever timer is within 0.1 of its end and no
        // fever count remains.
        if (state != CarState.fever && SceneManager.instance.playerC.feverTime - SceneManager.instance.feverCheckTime < 0.1f && inGameUI.FeverCount == 0) {
            FireF.gameObject.SetActiveRecursively(false);
        }
    }

    public void SetBar(float v) {
        float b = 0;
        // Halving and clamping maps v onto 0..1, and the offset then spans 0..0.5 of the texture.
        // Example: v 1.2 gives b 0.6 and an x offset of 0.3.
        b = Mathf.Clamp01(v / 2);
        renderer.material.mainTextureOffset = new Vector2(b / 2f, 0);
    }
    public void SetNoting() {
        // A zero offset shows the empty end of the bar.
        renderer.material.mainTextureOffset = new Vector2(0, 0);
    }
}
