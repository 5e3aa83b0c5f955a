/*
 * Gives a living caster 100 XP; onActivate always returns false.
 */
using UnityEngine;

public class XpSelf : GameEffect {

    public XpSelf() {
    }

    public override bool onActivate() {

        if (!srcActor.isDead()) {
            srcActor.addXP(100);
        }

        return false;
    }
}
