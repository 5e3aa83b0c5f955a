/*
 * Kills any GameActor that enters the trigger on a listed layer by removing one more than its
 * maximum health, after spawning the inherited effect at its position.
 */
using UnityEngine;

public class EnvironmentEffectDeathZone : EnvironmentEffect {
	
	void OnTriggerEnter(Collider other) {
        // The entry counts only if the two bounds overlap or the other object's position lies
        // inside this trigger's bounds.
        if (!collider.bounds.Intersects(other.bounds)) {
            if (!collider.bounds.Contains(other.transform.position)) {
                return;
            }
        }
        for (int i = 0; i < triggerLayers.Length; ++i) {
            if (other.gameObject.layer == triggerLayers[i]) {
                GameActor ga = other.gameObject.GetComponent<GameActor>();
                if (ga != null) {
                    createEffect(other.transform.position);
                    ga.applyHealthChange(-1 * (ga.getMaxHealth() + 1), null);
                }
    			break;
            }
        }
    }
}
