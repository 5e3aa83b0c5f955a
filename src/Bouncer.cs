/*
 * Moves the object's local position between -0.5 and +0.5 times bounceOffset and back, every
 * 2/speed seconds.
 */
using UnityEngine;

public class Bouncer : MonoBehaviour {
    public Vector3 bounceOffset = Vector3.up;
    public float speed = 1f;

    protected Transform myTransform;

    private void Start() {
        myTransform = transform;
    }

    private void Update() {
        myTransform.localPosition = (Mathf.PingPong(speed * Time.time, 1f) -0.5f) * bounceOffset;
    }
}
