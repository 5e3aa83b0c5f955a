/*
 * Keeps a camera trailing a followed transform through a smoothed pivot object, holding its
 * distance within a min/max range and easing it to look at that pivot each LateUpdate. init must
 * run first: it builds the pivot, uses the "Player" object when tFollow is unset, and registers
 * with SimpleGUI, whose drag calls orbit the camera around the pivot while isInBounds limits input
 * to a band of the screen height.
 */
using UnityEngine;

public class CameraFollow : SimpleGUIElement {
    public Transform tFollow;
    public float minDistance;
    public float maxDistance;

    public float followOffsetY = 2.0f;
    protected Vector3 vOffset;
    protected Transform tCamTarget;

    public float dampFactor = 6.0f;

    protected Vector3 myTargetPos;

    public bool enableSwipeToLook;
    public float turnSpeed = 20;

    protected Quaternion qTarget;

    protected float screenYMin;
    protected float screenYMax;
    public float minRelY   = 0.20f;
    public float maxRelY   = 0.85f;

    private void Start() {
    }

    public override void init() {
        myTransform = transform;
        GameObject go = new GameObject("CameraTarget");
        if(tFollow == null) {
            tFollow = GameObject.Find("Player").transform;
        }
        tCamTarget = go.transform;
        vOffset.y = followOffsetY;
        guiLayer = - 10;
        screenYMin = minRelY * Screen.height;
        screenYMax = maxRelY * Screen.height;
        SimpleGUI.instance.addElement(this, true);
    }

    protected float tmp;
    protected float lastTurnSpeed;
    /// <summary>
    /// Each drag step turns by posDelta.x × turnSpeed × deltaTime plus half the previous step, e.g.
    /// 10 × 20 × 0.02 = 4 degrees plus 0.5 × last; a step with no horizontal movement turns nothing
    /// and keeps lastTurnSpeed.
    /// </summary>
    public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId) {
        tmp = 0; 
        if (Mathf.Abs(posDelta.x) > 0) {
            tmp = posDelta.x * turnSpeed * Time.deltaTime + lastTurnSpeed*0.5f;
            lastTurnSpeed = tmp;
        }
        if(tmp != 0) {
            myTransform.RotateAround(tCamTarget.position, Vector3.up, tmp);
        }
        return true;
    }

    private void LateUpdate() {
        tCamTarget.position = Vector3.Lerp(tCamTarget.position, tFollow.position + vOffset, Time.deltaTime * dampFactor);

        myTargetPos = myTransform.position;
        float dist = Vector3.Distance(myTransform.position, tCamTarget.position);
        // The camera moves along its own forward by the excess, e.g. max 10 and distance 12 gives
        // 2 units toward the pivot; below minDistance the delta is negative and moves it back.
        if(dist > maxDistance) {
            float delta = dist - maxDistance;
            myTargetPos = (myTransform.position + myTransform.forward * delta);
        }
        else if(dist < minDistance) {
            float delta = dist - minDistance;
            myTargetPos = (myTransform.position + myTransform.forward * delta);
        }
        // The camera height always matches the pivot's height.
        myTargetPos.y = tCamTarget.position.y;

        myTransform.position = Vector3.Lerp(myTransform.position, myTargetPos, Time.deltaTime * dampFactor);
        Vector3 vDir = tCamTarget.position - myTransform.position;
        vDir.Normalize();
        myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(vDir), Time.deltaTime * dampFactor);
    }

    public override bool isInBounds(Vector2 pos, int fingerId) {
        if(pos.y < screenYMin) {
            return false;
        }
        if(pos.y > screenYMax) {
            return false;
        }
        return true;
    }
}
