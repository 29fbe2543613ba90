/*
 * Copies the boss's current speed, truncated to a whole number, into a sprite text each frame. The
 * getter parses that text back.
 */
using UnityEngine;

public class BossCurrentSpeed : MonoBehaviour {
    public SpriteText bossSpeed;
    void Start() {

    }

    void Update() {
        setSpeed = (int)Boss.instance.currentSpeed;
    }

    public int setSpeed {
        get {
            return int.Parse(bossSpeed.Text);
        }
        set {
            bossSpeed.Text = value.ToString();
        }
    }
}
