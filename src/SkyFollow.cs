/*
 * Copies tFollow's rotation every LateUpdate, after normal updates, leaving this object's position
 * unchanged.
 */
using UnityEngine;

public class SkyFollow : MonoBehaviour {
    private Transform myTransform;
    public Transform tFollow;

    private void Start() {
        myTransform = transform;
    }

    private void LateUpdate() {
        myTransform.rotation = tFollow.rotation;
    }
}
