/*
 * Turns a named bone toward the player around axis, blending the turn in while the player stays
 * within maxAngle of the object's forward direction and out again otherwise. It runs in
 * LateUpdate, after the frame's other updates, so the rotation is added on top of the bone's pose
 * for that frame.
 */
using UnityEngine;

public class BoneSwivel : MonoBehaviour {

	public Vector3 axis = Vector3.up;
    public float maxAngle = 45;
	public string boneName;
	
	protected Transform myTransform;

	protected Transform tBone;
	protected float angle;
    protected Vector3 dir;
    protected float timeStart;
    protected float t;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		tBone = GameUtil.FindTFromBase(gameObject, boneName);
	}

    // Update is called once per frame
    void LateUpdate() {
        // Nothing turns until a player exists.
        if (GameActorPlayer.instance == null) return;

        dir = GameActorPlayer.instance.myTransform.position - myTransform.position;
        // Flattening to the horizontal plane means height differences do not add to the angle.
        dir.y = 0;
        dir = dir.normalized;
        angle = Vector3.Angle(myTransform.forward, dir);
        // t is taken before timeStart changes this frame, so it lags one frame.
        t = timeStart / 1;
        if (angle < maxAngle) {
            // timeStart moves between 0 and 1 at one unit per second, so the full turn fades in
            // over a second and fades out the same way.
            timeStart = Mathf.Min(timeStart + Time.deltaTime, 1);
            if (t > 1) {
                t = 1;
            }
        }
        else {
            timeStart -= Time.deltaTime;
            if (timeStart < 0) {
                timeStart = 0;
            }
        }
        // The sign follows which side of the object the player is on; with an angle of 30 and t of
        // 0.5 the bone turns 15 degrees.
        if (myTransform.InverseTransformDirection(dir).x < 0.0f) {
            tBone.Rotate(axis, angle * t, Space.World);
        }
        else {
            tBone.Rotate(axis, -angle * t, Space.World);
        }
	}
}
