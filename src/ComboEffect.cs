/*
 * Shows a combo count on two overlays that animate separately after SetCombo. Combo1 fades out
 * over seven seconds and then asks the in-game UI to clear the combo unless fever is on. Combo2
 * pops in over an eighth of a second, shrinking toward normal size while fading in, and then hides
 * itself.
 */
using UnityEngine;

public class ComboEffect : MonoBehaviour {
    public GameObject objCombo1;
    public GameObject objCombo2;
    public PackedSprite Combo1;
    public PackedSprite Combo2;
    public ImageNumber numCombo1;
    public ImageNumber numCombo2;
    bool bStartAni;
    bool bStartAni2;
    float fComboTime = 7.0f;
    float fComboTime2 = 0.3f;

    void Start() {
        SetCombo(0);
    }

    public void Update() {
        if (bStartAni) {
            fComboTime += Time.deltaTime;
            // Colour and alpha fall together. Example: after 3.5 s, 1 - 3.5 / 7 = 0.5.
            Combo1.Color = new Color(1 - fComboTime / 7f, 1 - fComboTime / 7f, 1 - fComboTime / 7f, 1 - fComboTime / 7f);
            numCombo1.fontColor = new Color(1 - fComboTime / 7f, 1 - fComboTime / 7f, 1 - fComboTime / 7f, 1 - fComboTime / 7f);

            if (fComboTime > 7.0f) {
                bStartAni = false;
                if (!SceneManager.instance.fever)
                    SceneManager.instance.inGameUI.PangComboDelete();
            }
        }

        if (bStartAni2) {
            // The factor 8 makes fComboTime2 reach 1 after about 0.125 s.
            fComboTime2 += Time.deltaTime * 8;
            // The scale is 2 - t. Example: t 0.5 gives 1.5. The first frame replaces the 1.2 set
            // in SetCombo with nearly 2.
            objCombo2.transform.localScale = new Vector3(2 - fComboTime2 / 1f, 2 - fComboTime2 / 1f, 2 - fComboTime2 / 1f);
            Combo2.Color = new Color(1, 1, 1, fComboTime2 / 1f);
            numCombo2.fontColor = new Color(1, 1, 1, fComboTime2 / 1f);
            if (fComboTime2 > 1f) {
                objCombo2.transform.localScale = new Vector3(1, 1, 1);
                Combo2.Color = new Color(1, 1, 1, 0);
                numCombo2.fontColor = new Color(1, 1, 1, 0);
                objCombo2.SetActiveRecursively(false);
                bStartAni2 = false;
            }
        }
    }

    public void SetCombo(int nCombo) {

        // A count of zero or less hides both overlays and returns before the number, colours or
        // timers change.
        if (nCombo > 0) {
            objCombo1.gameObject.SetActiveRecursively(true);
            objCombo2.gameObject.SetActiveRecursively(true);
        }
        else {
            objCombo1.gameObject.SetActiveRecursively(false);
            objCombo2.gameObject.SetActiveRecursively(false);
            return;
        }

        numCombo1.Number = nCombo;
        numCombo2.Number = nCombo;


        objCombo2.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        Combo2.Color = new Color(1, 1, 1, 0);
        numCombo2.fontColor = new Color(1, 1, 1, 0);


        // Resetting both timers and flags restarts both animations, even if earlier ones are still
        // running.
        fComboTime = 0;
        fComboTime2 = 0;
        bStartAni = true;
        bStartAni2 = true;
    }
}
