/*
 * Keeps two child objects named "1" and "2" in step with this object's active state, and hides
 * child 1 once the player's booster has 0.5 seconds or less left. FindChild finds both children by
 * name and logs a warning for any other child.
 */
using UnityEngine;

public class PlayerBoosterDuration : MonoBehaviour {
    public GameObject child1;
    public GameObject child2;

    void Start()
    {
        FindChild();
    }

    void OnEnable()
    {
        if (child1 == null || child2 == null)
        {
            FindChild();
        }
        else
        {
            child1.SetActiveRecursively(true);
            child2.SetActiveRecursively(true);
        }
    }

    void OnDisable()
    {
        if (child1 != null && child2 != null)
        {
            child1.SetActiveRecursively(false);
            child2.SetActiveRecursively(false);
        }
    }

    void Update()
    {
        if (!gameObject.active)
            return;

        if (SceneManager.instance.player == null || SceneManager.instance.playerC.boosterC == null)
            return;

        // FindChild runs here only when both references are missing.
        if (child1 == null && child2 == null)
            FindChild();

        // With durationTime at 0.4, child 1 turns off while child 2 stays on; OnEnable turns child
        // 1 back on the next time this object is activated.
        if (SceneManager.instance.playerC.boosterC.durationTime <= 0.5f)
        {
            if (child1.active == true)
            {
                child1.SetActiveRecursively(false);
            }
        }
    }

    void FindChild()
    {
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            Transform childObject = transform.GetChild(i);
            if (childObject)
            {
                if (childObject.name == "1")
                {
                    child1 = childObject.gameObject;
                }
                else if (childObject.name == "2")
                {
                    child2 = childObject.gameObject;
                }
                else
                {
                    LogManager.LogWarning("Error");
                }
            }
        }
    }//FindChild()
}
