/*
 * Lets the caster hold physics bodies in front of the camera. Activation freezes the caster's
 * movement, and mana is paid on activation and on each tick. The spray particle's component is
 * configured with this effect, and bodies passed to onTriggerEffect have gravity turned off and
 * are collected. Each frame those bodies are steered toward a point along the camera's view, and
 * the stick pushes them nearer or farther. Deactivation restores movement and gravity and returns
 * the spray to the object pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Telekinesis : GameEffect {

    private bool isActive;

    private GameEffectSprayTrigger spray;

    private List<GameActor> listTargetActors = new List<GameActor>();
    private List<GameObject> listBodies = new List<GameObject>();

    public Telekinesis() {
    }

    public override bool onActivate() {

        isActive = true;
        // Movement is stopped at once; onDeactivate sets the scale back to 1 through the
        // non-immediate setter.
        srcActor.setMoveSpeedScaleImmediate(0);

        return true;
    }

    public override bool payCostActivate() {
        // Activation passes 4 to getManaCost and each tick passes 2; the result of payManaCost is
        // returned as is.
        return srcActor.payManaCost(srcActor.getManaCost(4));
    }

    public override bool payCostTick() {
        return srcActor.payManaCost(srcActor.getManaCost(2));
    }

    protected override void onParticleCreate(GameObject objParticle, string particleTag) {

        // The spray component is kept so that onDeactivate can return its object to the pool.
        spray = objParticle.GetComponent<GameEffectSprayTrigger>();

        if (spray != null) {
            spray.configure(srcActor, this);
            spray.onActivate();
        }
    }

    public override void onDeactivate() {
        isActive = false;
        srcActor.setMoveSpeedScale(1);

        // Actors still in ragdoll are knocked down, pushed back with force 500, and have ragdoll
        // turned off with a second argument of 2.
        foreach (GameActor actor in listTargetActors) {

            if (actor.isRagdoll()) {
                actor.onKnockdown(5);
                actor.applyRigidbodyForce(AnimConfig.Direction.BACK, 500);
                actor.setRagdoll(false, 2);
            }
        }


        foreach (GameObject obj in listBodies) {
            obj.rigidbody.useGravity = true;
        }

        if (spray != null) {
            ObjectPoolMgr.instance.returnObject(spray.gameObject, 2, 1);
        }

    }

    public override void onTriggerEffectActor(GameActor actor) {

        if (!isActive) {
            return;
        }
    }

    public override bool onFrame() {

        foreach (GameObject obj in listBodies) {

            // Keeps each body at its current distance from the camera: a body 6 units away aims at
            // the point 6 units along the camera's forward axis, jittered by up to 1 unit.
            float d = Vector3.Distance(obj.transform.position, CameraMgr.instance.camMain.transform.position);

            Vector3 vTarget = CameraMgr.instance.camMain.transform.position + CameraMgr.instance.camMain.transform.forward * d;
             
            vTarget += UnityEngine.Random.insideUnitSphere;
            Vector3 vMove = vTarget - obj.transform.position;

            // Stick input beyond plus or minus 0.1 on y adds or subtracts one unit along the
            // camera's forward axis, pushing the body away or pulling it closer.
            if (GameActorPlayer.instance.getVirtualStick().vDir.y > 0.1f) {
                vMove = vMove + CameraMgr.instance.camMain.transform.forward;
            }
            else if (GameActorPlayer.instance.getVirtualStick().vDir.y < -0.1f) {
                vMove = vMove - CameraMgr.instance.camMain.transform.forward;
            }


            // Bodies within 1 unit of their target keep their velocity. Otherwise velocity is
            // eased toward vMove by 5 times deltaTime, about 8 percent per frame at 60 frames per
            // second.
            if (vMove.magnitude > 1) {
                obj.rigidbody.velocity = Vector3.Lerp(obj.rigidbody.velocity, vMove, 5 * Time.deltaTime);
            }
        }

        return true;
    }

    public override void onTriggerEffect(GameObject obj) {

        if (!isActive) {
            return;
        }

        if (obj.rigidbody == null) {
            return;
        }

        // Bodies with gravity already off are ignored, which covers bodies this effect is already
        // holding.
        if (!obj.rigidbody.useGravity) {
            return;
        }

        // Kinematic bodies are taken only if tagged TAG_WAKE_ON_FORCE; they are made non-kinematic
        // first so that velocity changes move them.
        if (obj.rigidbody.isKinematic) {
            if (obj.tag.Equals(MyGameMgr.TAG_WAKE_ON_FORCE)) {
                obj.rigidbody.isKinematic = false;
            }
            else {
                return;
            }
        }

        // The Contains check keeps each body in the list once, so gravity is switched off and
        // later restored once per body.
        if (!listBodies.Contains(obj)) {
            listBodies.Add(obj);
            obj.rigidbody.useGravity = false;
        }
    }

    public void resetRagdoll(GameObject obj) {
        GameActor actor = obj.GetComponent<GameActor>();

        if (!actor.isDead()) {
            actor.setRagdoll(false);

        }
    }
}
