/*
 * Reacts to the player driving through a road trigger according to its TriggerType: coins and
 * items give rewards, while oil and puddles call the car's own handling. Puddles also affect NPCs.
 * OnEnable clears the enter flag, so each activation reacts to the player once. FixedUpdate
 * retires oil and puddle triggers, and their attention marker, as the car passes. Tutorial state
 * from PlayerData and TTGame changes what some cases do.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{
    public TriggerType type;
    public int id;

    /// <summary>
    /// Set once the player has been handled; OnEnable clears it so a reused object can trigger
    /// again.
    /// </summary>
    bool enter;

    GameObject attentionObject;

    void Start()
    {
        if (type == TriggerType.Puddle || type == TriggerType.Oil)
        {
            // Only the first child is checked; if it is not named Attention, attentionObject stays
            // null.
            Transform childObject = transform.GetChild(0);
            if (childObject)
            {
                if (childObject.name == "Attention")
                {
                    attentionObject = childObject.gameObject;
                }
            }
        }
    }

    void OnEnable()
    {
        enter = false;
    }

    void OnDisable()
    {
    }

    void FixedUpdate()
    {
        if(type == TriggerType.Puddle || type == TriggerType.Oil)
        {
            if (SceneManager.instance.playerC != null)
            {
                // While tt_InGame[0] is false, these triggers are left active.
                if (!PlayerData.instance.myInfo.tt_InGame[0])
                    return;

                if (SceneManager.instance.playerC.carPos.z > 15000 && attentionObject.active)
                {
                    attentionObject.SetActiveRecursively(false);
                }
                // The trigger deactivates once the car is 50 units past it, for example at local z
                // 1000 when carPos.z reaches 1050.
                if (SceneManager.instance.playerC.carPos.z >= transform.localPosition.z + 50 && gameObject.active)
                {
                    gameObject.SetActiveRecursively(false);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (enter)
            return;

        Transform root;
        // The hierarchy root is used, so a collider on any part of the car or an NPC counts.
        if (other.gameObject.transform.root == null)
            root = other.gameObject.transform;
        else
            root = other.gameObject.transform.root;

        if (root == null)
            return;

        if (root.tag == "Player")
        {
            switch (type)
            {
                case TriggerType.BoosterItem:
                    SoundManager.instance.PlaySFX("get_item_coin");
                    ShowEffect();
                    SceneManager.instance.inGameUI.GetBoosterItem();
                    SceneManager.instance.inGameUI.GetCoinItem(1);

                    // With tt_InGame[0] false, the item is counted and destroyed only in TTGame
                    // state2; in any other state it stays in place.
                    if (!PlayerData.instance.myInfo.tt_InGame[0])
                    {
                        if (TTGame.instance.state == TTGame.State.state2)
                        {
                            TTGame.instance.chargeCount++;
                            Destroy(gameObject);
                        }
                    }
                    else
                        gameObject.SetActiveRecursively(false);
                    break;

                case TriggerType.RandomItem:
                    SoundManager.instance.PlaySFX("get_item_random");
                    gameObject.SetActiveRecursively(false);
                    ShowEffect();
                    SceneManager.instance.inGameUI.GetRandomItem();
                    break;

                case TriggerType.Coin1:
                case TriggerType.Coin10:
                    SoundManager.instance.PlaySFX("get_item_coin");
                    gameObject.SetActiveRecursively(false);
                    ShowEffect();
                    // Coin1 adds 10 and Coin10 adds 100 through GetCoinItem.
                    if (type == TriggerType.Coin1)
                        SceneManager.instance.inGameUI.GetCoinItem(10);
                    else
                        SceneManager.instance.inGameUI.GetCoinItem(100);
                    break;

                case TriggerType.Oil:
                    // These early returns skip setting enter, so the hazard can still apply on a
                    // later entry after invulnerability or fever ends.
                    if (SceneManager.instance.playerC.unbeatable || SceneManager.instance.playerC.state == CarState.fever)
                        return;

                    SoundManager.instance.PlaySFX("car_oil4");
                    SceneManager.instance.inGameUI.Oil();

                    if (!PlayerData.instance.myInfo.tt_InGame[0] && TTGame.instance.state == TTGame.State.state1_2)
                        TTGame.instance.interimCheck = false;
                    break;

                case TriggerType.Puddle:
                    if (SceneManager.instance.playerC.unbeatable || SceneManager.instance.playerC.state == CarState.fever)
                        return;

                    // Any puddleIgnore above zero lets the car pass puddles unaffected.
                    if (SceneManager.instance.playerC.ability.puddleIgnore > 0f)
                        return;

                    SoundManager.instance.PlaySFX("car_oil");

                    SceneManager.instance.playerC.PuddleSystem();

                    if (!PlayerData.instance.myInfo.tt_InGame[0] && TTGame.instance.state == TTGame.State.state1_1)
                        TTGame.instance.interimCheck = false;


                    break;

                default:
                    break;
            }
            enter = true;
        }
        else
        {
            // For colliders that are not the player, only puddles react, calling PuddleSystem on
            // NPCs that are not destroyers.
            if (type == TriggerType.Puddle)
            {
                Npc n = root.GetComponent<Npc>();
                if (n != null)
                {
                    if (!n.destroyer)
                    {
                        n.PuddleSystem();
                    }
                }
            }
        }
    }

    public void ShowEffect()
    {
        // Shows the car's pickup effect at local (0, 1, 0) when the car has one.
        if (SceneManager.instance.playerC.eventEatEffect)
        {
            Vector3 effPos = Vector3.zero;
            effPos.y += 1;
            SceneManager.instance.playerC.eventEatEffect.transform.localPosition = effPos;
            SceneManager.instance.playerC.eventEatEffect.SetActiveRecursively(true);
        }
    }
}
