/*
 * Spawns a pooled effect when an object on one of triggerLayers enters the trigger, and can also
 * apply a named game effect to the entering actor. The public createEffect overloads are reused by
 * the derived damage, death zone, ram and water triggers.
 */
using UnityEngine;

public class EnvironmentEffect : MonoBehaviour {
	
	public GameObject objEffectPrefab;
	public float effectDuration = 2f;
    public int[] triggerLayers = { MyGameMgr.LAYER_PLAYER };
    public string gameEffectId = null;

	void OnTriggerEnter(Collider other) {
        // The first matching layer wins; the break stops one entry from spawning several effects.
        for (int i = 0; i < triggerLayers.Length; ++i) {
            if (other.gameObject.layer == triggerLayers[i]) {
                createEffect(other.transform.position);

                // A null or empty id skips the actor effect, while the visual effect is still
                // spawned.
                if (gameEffectId != null && gameEffectId != string.Empty) {
                    GameActor ga = other.gameObject.GetComponent<GameActor>();
                    if (ga != null) {
                        ga.createEffect(gameEffectId, 1);
                    }
                }
    			break;
            }
        }
    }

    public void createEffect() {
        createEffect(transform.position);
    }

    public void createEffect(Vector3 pos) {
		if (objEffectPrefab != null) {
            // The pooled object goes back to the pool after effectDuration, passing half of it as
            // the second argument; with the default 2 these are 2 and 1. No prefab means nothing
            // is spawned.
            GameObject autoGo = ObjectPoolMgr.instance.retrieveAutoObject(objEffectPrefab);			
(autoGo).transform.position = pos;
			ObjectPoolMgr.instance.returnObject(autoGo, effectDuration, effectDuration * 0.5f);
		}
	}
}
