/*
 * Turns the player's yaw into one of eight compass labels and writes it to a sibling SimpleText,
 * rewriting the text only when the sector changes.
 */
using UnityEngine;

public class Compass : GameBehaviour {

    protected SimpleText txt;

    protected float angle;
    protected string[] compassDirs = { "N", "NE", "E", "SE", "S", "SW", "W", "NW" };
    /// <summary>
    /// -1 matches no sector, so the first update always sets the text.
    /// </summary>
    protected int lastIndex = -1;

    public Compass() {
    }

	void Awake () {
        GameMgr.registerGameBehaviour(this, 0.3f);

        txt = GetComponent<SimpleText>();
	}

    public override void onUpdate() {
        angle = GameActorPlayer.instance.myTransform.eulerAngles.y;

        // Shifting by half of a 45-degree sector centres each label on its heading: a yaw of 350
        // becomes 372.5, wraps to 12.5 and falls in sector 0, "N".
        angle += 22.5f;

        while (angle < 0) {
            angle += 360;
        }
        while (angle >= 360) {
            angle -= 360;
        }

        for (int i = 0; i < 8; i++) {
            if (angle < (i + 1) * 45) {
                if (i != lastIndex) {
                    txt.setText(compassDirs[i]);

                    lastIndex = i;
                }
                break;
            }
        }
    }
}
