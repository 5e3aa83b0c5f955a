/*
 * Damages any GameActor that enters the trigger on a listed layer, unless canBlock is set and the
 * actor is blocking, in which case a block animation and sound play instead. The hit or block then
 * spawns the inherited effect at the actor, or at the trigger if the object has no GameActor. With
 * returnOnHit the trigger's own object goes back to the pool after a hit.
 */
using UnityEngine;

public class EnvironmentEffectDamage : EnvironmentEffect {

    public bool canBlock;
    public bool returnOnHit;
    public int minDamage = 50;
    public int maxDamage = 100;

	void OnTriggerEnter(Collider other) {
        for (int i = 0; i < triggerLayers.Length; ++i) {
            if (other.gameObject.layer == triggerLayers[i]) {
                GameActor ga = other.gameObject.GetComponent<GameActor>();
                if (ga != null) {
                    // Being hit always ends sneaking.
                    ga.isSneaking = false;

                    GameActor.HitResult hitResult = GameActor.HitResult.Hit;
                    if (canBlock && ga.combatState == GameActor.CombatState.BLOCK) {
                        hitResult = GameActor.HitResult.Block;
                        ga.getGameModel().queueAnimation(GameModel.ANIM_BLOCK_HIT);
                        ga.audio.clip = MyGameMgr.getInstance().clipBlock;
                        ga.audio.Play();
                    }

                    if (hitResult == GameActor.HitResult.Hit) {
                        // Unity's integer Random.Range excludes its upper bound, so the defaults
                        // deal 50 to 99 damage.
                        ga.applyHealthChange(-1 * UnityEngine.Random.Range(minDamage, maxDamage), null);
                        ga.onKnockdown(5);
                        AudioClip ac = SoundPoolMgr.instance.getSoundPoolCombatTarget(ga.getGameModel().combatTargetPoolId).getClip(SoundPoolCombatTarget.EventId.HIT);
                        ga.audio.clip = ac;
                    }
                    else if (hitResult == GameActor.HitResult.Block) {
                        ga.getGameModel().queueAnimation(GameModel.ANIM_BLOCK_HIT);
                        ga.audio.clip = MyGameMgr.getInstance().clipBlock;
                    }
                    // Plays whichever clip was set above, the hit sound or the block sound.
                    ga.audio.Play();

                    createEffect(other.transform.position);
                }
                else {
                    createEffect(transform.position);
                }

                // This happens for every matching entry, whether or not the object had a
                // GameActor.
                if (returnOnHit) {
                    ObjectPoolMgr.instance.returnObject(gameObject);
                }
            }
        }
    }
}
