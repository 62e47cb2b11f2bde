/*
 * Spin button for a slot UI. A short press spins the reels once, while holding for 0.8 seconds
 * turns autospin on instead. Every press first turns autospin off. Update swaps the sprite
 * whenever the shared AutospinMenu flag changes, so the sprite also follows autospin changes made
 * elsewhere.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class SpinButton : MonoBehaviour {


    [SerializeField]
    private SlotUIWrapper SlotUI;

    private tk2dSprite sprite;
    [SerializeField]
    private string regularSprite;
    [SerializeField]
    private string autospinSprite;

    private bool wasAutoSpinning;

    /// <summary>
    /// 800 ms written in seconds so it can be compared with Time.time.
    /// </summary>
    private const float HoldTime = 800f / 1000f;
    private float downtime;
    private bool down;
    private bool held;


    [SerializeField]
    private float PressedScale = 0.9f;

    [SerializeField]
    private Color PressedTint = new Color(0.9f, 0.9f, 0.9f);


    private Vector3 BaseScale;
    private Color BaseColor;

    void Start() {
        sprite = GetComponent<tk2dSprite>();
        sprite.SetSprite(regularSprite);
        BaseScale = sprite.scale;
        BaseColor = sprite.color;
    }

    void Update() {
        bool AutoSpinning = AutospinMenu.AutoSpinning;

        // The hold triggers once per press: held blocks repeats, and it also makes ButtonUp skip
        // the spin.
        if (!AutoSpinning && down && !held && Time.time - downtime >= HoldTime) {
            held = true;
            AutoSpinning = AutospinMenu.AutoSpinning = true;
        }

        if (wasAutoSpinning && !AutoSpinning) {
            sprite.SetSprite(regularSprite);
            wasAutoSpinning = false;
        } else if (!wasAutoSpinning && AutoSpinning) {
            sprite.SetSprite(autospinSprite);
            wasAutoSpinning = true;
        }
    }

    void ButtonDown() {
        downtime = Time.time;
        held = false;
        down = true;

        //ALWAYS STOP AUTO SPIN!
        AutospinMenu.AutoSpinning = false;

        sprite.SetSprite(regularSprite);

        // Scales x and y only, and z is fixed at 1.
        sprite.scale = new Vector3(BaseScale.x * PressedScale, BaseScale.y * PressedScale, 1f);

        sprite.color = PressedTint;
    }



    void ButtonUp() {
        sprite.scale = BaseScale;
        sprite.color = BaseColor;
        down = false;
        // A press released before 0.8 s spins. For example, a release at 0.5 s still has held
        // false.
        if (!held) {
            SlotUI.spinReels();
        }
    }
}
