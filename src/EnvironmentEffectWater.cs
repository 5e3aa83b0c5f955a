/*
 * Handles objects entering and leaving water. Each entry spawns the inherited splash at the
 * surface height, and each object gets its own ring that a coroutine keeps on the surface in front
 * of it until it leaves. When enableSwimming is set, actors are dismounted, marked as swimming,
 * lifted back when they sink too deep and given a looping sound. The dictionary is the shared
 * state between the trigger callbacks and the coroutines: an entry exists while the object is in
 * the water.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentEffectWater : EnvironmentEffect {
    public GameObject prefabWaterRing;
    public Transform tWaterSurfaceHeight;
    public bool enableSwimming = false;

    /// <summary>
    /// Read once in Start, so moving tWaterSurfaceHeight later has no effect.
    /// </summary>
    protected float effectPosY;
    protected Vector3 pos;

    /// <summary>
    /// Maps each object in the water to its ring; an object already present gets no second ring or
    /// coroutine.
    /// </summary>
    protected Dictionary<GameObject, GameObject> dictWaterRing = new Dictionary<GameObject, GameObject>();
    
    void Start() {
        effectPosY = tWaterSurfaceHeight.position.y;
    }

	void OnTriggerEnter(Collider other) {
        for (int i = 0; i < triggerLayers.Length; ++i) {
            if (other.gameObject.layer == triggerLayers[i]) {
                pos = other.transform.position;
                // The splash sits on the water surface rather than at the object's own height.
                pos.y = effectPosY;
                createEffect(pos);

                if (enableSwimming) {
                    GameActor actor = other.GetComponent<GameActor>();
                    if (actor != null) {
                        if (actor.isRiding) {
                            actor.dismount();
                        }
                        actor.isSwimming = true;
                    }
                }

                if (!dictWaterRing.ContainsKey(other.gameObject)) {
                    GameObject go = Instantiate(prefabWaterRing) as GameObject;
                    go.transform.position = pos;
                    dictWaterRing.Add(other.gameObject, go);
                    StartCoroutine(trackWaterRing(other.gameObject));
                }

                break;
            }
        }
    }

    protected IEnumerator trackWaterRing(GameObject objToTrack) {
        GameActor actor = objToTrack.transform.root.gameObject.GetComponent<GameActor>();
        GameObject objWaterRing;
        // The loop ends on the first frame after OnTriggerExit removes the entry.
        while (dictWaterRing.TryGetValue(objToTrack, out objWaterRing)) {
            pos = objToTrack.transform.position;
            if (actor != null) {
                // Half a unit ahead of an actor, so the ring sits in front of it.
                pos += actor.myTransform.forward * 0.5f;
            }
            pos.y = effectPosY;
            objWaterRing.transform.position = pos;

            if (actor != null) {
                // Ripples are emitted only while the actor is not idle.
                if (actor.moveStateBase == GameActor.MoveState.IDLE) {
                    objWaterRing.particleEmitter.emit = false;
                }
                else {
                    objWaterRing.particleEmitter.emit = true;
                }

                if (enableSwimming) {
                    // An actor more than one unit below the surface has moveY set to 0.2.
                    if (actor.myTransform.position.y < effectPosY - 1) {
                        actor.moveY = 0.2f;
                    }
                    if (audio != null) {
                        if (!audio.isPlaying) {
                            audio.Play();
                        }
                    }
                }
            }

            yield return null;
        }
    }

	void OnTriggerExit(Collider other) {
        GameObject go;
        if (dictWaterRing.TryGetValue(other.gameObject, out go)) {
            go.particleEmitter.emit = false;
            // Emission stops at once, but the ring is destroyed two seconds later so the particles
            // already spawned can fade out.
            Destroy(go, 2);
        }
        dictWaterRing.Remove(other.gameObject);

        GameActor actor = other.GetComponent<GameActor>();
        if (actor != null) {
            actor.isSwimming = false;

            // The sound is shared by every object in this water and stops only when the player
            // leaves.
            if (actor.isPlayer()) {
                if (enableSwimming) {
                    if (audio != null) {
                        if (audio.isPlaying) {
                            audio.Stop();
                        }
                    }
                }
            }
        }
    }
}
