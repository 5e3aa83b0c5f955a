/*
 * Shows or hides a target object according to a set of conditions, checked once at init and again
 * on every game tick. Awake gathers the non-null conditions into one ConditionalDataDef.
 * onGameInit at level THREE applies the result instantly. onGameTick applies it through a
 * coroutine that turns particle effects on or off around the activation change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConditionalObject : GameBehaviour {

    public GameObject objTarget;
    public ConditionDef[] activeConditions;

    protected ConditionalDataDef condDataDef;

    public ConditionalObject() {
    }

    void Awake() {

        // Does nothing, not even registering or building the condition set, when no game manager
        // is present or no target is assigned.
        if (GameMgr.instance == null) {
            return;
        }

        if (objTarget == null) {
            return;
        }

        if (rigidbody != null && !rigidbody.isKinematic) {
            // (this will help prevent a spontaneous explosion of some types of rigidbody objects, so long as the object does not move)
            rigidbody.Sleep();
        }

        GameMgr.registerGameBehaviour(this);
        condDataDef = new ConditionalDataDef();

        // Null entries in activeConditions are skipped, and the remaining ones are combined into
        // the set that updateState checks.
        for (int i = 0; i < activeConditions.Length; i++) {
            if (activeConditions[i] != null) {
                condDataDef.addCondition(activeConditions[i]);
            }
        }
    }

    public override void onGameInit(InitLevel level) {
        if (level == InitLevel.THREE) {
            updateState(true);
        }
    }

    /// <summary>
    /// Acts only when the target's own active flag differs from the conditions' result, so repeated
    /// calls with an unchanged result do nothing. With instant set, the whole hierarchy switches at
    /// once; otherwise the changeState coroutine does it.
    /// </summary>
    public void updateState(bool instant) {

        if (!condDataDef.isConditionsMet()) {
            if (objTarget.active) {
                if (instant) {
                    GameUtil.setActiveRecursively(objTarget.transform, false);
                }
                else {
                    StartCoroutine(changeState(false));
                }
            }
        }
        else {
            if (!objTarget.active) {
                if (instant) {
                    GameUtil.setActiveRecursively(objTarget.transform, true);
                }
                else {
                    StartCoroutine(changeState(true));
                }
            }
        }
    }

    /// <summary>
    /// Activation turns the hierarchy on and then enables particle effects. Deactivation first
    /// disables particle effects, waits one second of scaled time and only then turns the hierarchy
    /// off.
    /// </summary>
    protected IEnumerator changeState(bool activeState) {

        if (activeState) {
            GameUtil.setActiveRecursively(objTarget.transform, true);
            GameUtil.enableAllParticleEffects(objTarget);
            yield return null;
        }
        else {
            GameUtil.disableAllParticleEffects(objTarget);
            yield return new WaitForSeconds(1.0f);
            GameUtil.setActiveRecursively(objTarget.transform, false);
        }

    }

    public override void onGameTick() {
        updateState(false);
    }

}
