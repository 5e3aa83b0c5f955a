/*
 * Damages and pushes GameActors hit by a moving physics body, both scaled by how fast that body is
 * going. Below minDamageVelocity nothing happens at all.
 */
using UnityEngine;

public class EnvironmentEffectRam : EnvironmentEffect {
    public GameObject physicsBody;
    public int minDamage = 20;
    public int maxDamage = 40;
    public float minDamageVelocity = 0.5f;
    public float maxDamageVelocity = 5.0f;
    public float minPushForce = 10.0f;
    public float maxPushForce = 15.0f;
	
	void OnTriggerEnter(Collider other) {
        // Entries are ignored while the body moves slower than minDamageVelocity, so a resting ram
        // does no harm.
        if (physicsBody.rigidbody.velocity.magnitude < minDamageVelocity) return;

        for (int i = 0; i < triggerLayers.Length; ++i) {
            if (other.gameObject.layer == triggerLayers[i]) {
                GameActor ga = other.gameObject.GetComponent<GameActor>();
                if (ga != null) {
                    ga.isSneaking = false;

                    float mag = physicsBody.rigidbody.velocity.magnitude - minDamageVelocity;
                    // The speed is mapped onto 0 to 1 between the two velocity limits: at 2.75
                    // with limits 0.5 and 5, t is 2.25 / 4.5 = 0.5, giving 30 damage and a push of
                    // 12.5 with the defaults.
                    float t = mag / (maxDamageVelocity - minDamageVelocity);
                    t = Mathf.Clamp(t, 0.0f, 1.0f);

                    ga.applyHealthChange((int)(-1 * Mathf.Lerp(minDamage, maxDamage, t)), null);

                    // The push is horizontal, away from the trigger's centre.
                    Vector3 dir = ga.myTransform.position - transform.position;
                    dir.y = 0;
                    
                    ga.getGameModel().queueAnimationByTag(GameModel.ANIM_HIT_RIGHT);
                    ga.applyForce(dir.normalized, Mathf.Lerp(minPushForce, maxPushForce, t));

                    SoundPoolMgr.instance.getSoundPoolCombatTarget(ga.getGameModel().combatTargetPoolId).playPoolClip(ga.gameObject, SoundPoolCombatTarget.EventId.HIT);
                    createEffect(other.transform.position);
                }
                else {
                    createEffect(transform.position);
                }
            }
        }
    }
}
