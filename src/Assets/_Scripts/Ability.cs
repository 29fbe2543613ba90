/*
 * Adds up to three car ability bonuses into private totals. SetAbility looks up each positive id
 * in DataManager, skips missing entries, and hands each entry's Type and Data to CalcAbility.
 */
using UnityEngine;

public class Ability : MonoBehaviour {
    float carDestoryScoreInc;
    float life;
    float scoreInc;
    float goldInc;
    bool puddleIgnore;
    float expInc;
    float feverTimeInc;

    public void SetAbility(int ab1, int ab2, int ab3)
    {
        Data_CarAbility info = null;

        if (ab1 > 0)
        {
            info = DataManager.instance.GetCarAbility(ab1);
            if (info != null)
            {
                CalcAbility(info.Type, info.Data);
            }
        }

        if (ab2 > 0)
        {
            info = DataManager.instance.GetCarAbility(ab2);
            if (info != null)
            {
                CalcAbility(info.Type, info.Data);
            }
        }

        if (ab3 > 0)
        {
            info = DataManager.instance.GetCarAbility(ab3);
            if (info != null)
            {
                CalcAbility(info.Type, info.Data);
            }
        }
    }

    /// <summary>
    /// Types 1–4, 6 and 7 add data to a running total, type 5 only sets the puddle flag, and other
    /// types are ignored. Nothing resets the totals, so a repeated call or a duplicate id adds
    /// again.
    /// </summary>
    void CalcAbility(int type, float data)
    {
        switch (type)
        {
            case 1: carDestoryScoreInc += data; break;
            case 2: life += data; break;
            case 3: scoreInc += data; break;
            case 4: goldInc += data; break;
            case 5: puddleIgnore = true; break;
            case 6: expInc += data; break;
            case 7: feverTimeInc += data; break;
        }
    }
}
