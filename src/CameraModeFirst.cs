/*
 * First-person mode: on enter it lerps the camera onto the CamControl point, then switches the
 * player to the first-person model and parents the camera to its head mount, after which each
 * update turns CamControl toward the requested rotation and eases the camera back to its parented
 * local position. hasActivatedModel separates the two phases and is cleared by onEnter and
 * onLeave.
 */
using UnityEngine;


public class CameraModeFirst : CameraMode {
    protected Vector3 targetLocalPos;

    protected bool hasActivatedModel;
    protected float timeEnter;

    public CameraModeFirst(Camera cam, Transform tCamControl)
        : base(cam) {
        this.tCamControl = tCamControl;
    }

    public override void update(Quaternion qCameraTarget) {
        if(hasActivatedModel) {
            tCamControl.localRotation = Quaternion.Slerp(tCamControl.localRotation, qCameraTarget, 10 * Time.smoothDeltaTime);
            tCam.localPosition = Vector3.Lerp(tCam.localPosition, targetLocalPos, Time.deltaTime * GameActorPlayer.instance.positionDamping);
        }
        else {
            if(Vector3.Distance(tCam.position, tCamControl.position) < 0.2f) {
                readyFirstPersonModel();
            }
            else {
                // The blend factor reaches 1 half a second after entering, e.g. 0.25 s gives 0.5,
                // so the camera lands on CamControl by then and the 0.2-unit check activates the
                // model.
                tCam.position = Vector3.Lerp(tCam.position, tCamControl.position, (Time.time - timeEnter) / 0.5f);
            }
        }
    }

    public override void onEnter() {
        hasActivatedModel = false;
        timeEnter = Time.time;
        cam.near = CameraMgr.CAM_NEAR_FIRST;
    }

    protected void readyFirstPersonModel() {
        GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelFirst());
        tCam.position = tCamControl.position;
        tCam.parent = GameActorPlayer.instance.getGameModelFirst().getMountPointByName(GameModel.MOUNT_HEAD);
        // This fixed local rotation is applied again after a shake in shakeCameraFinished.
        tCam.localRotation = Quaternion.Euler(270, 90, 0);
        targetLocalPos = tCam.localPosition;

        hasActivatedModel = true;
    }

    public override void onLeave() {
        hasActivatedModel = false;
        cam.near = CameraMgr.CAM_NEAR_DEFAULT;
    }

    public override void shakeCamera(Vector3 sourcePos, float power, float duration) {
        CameraShakeHandler.instance.shake(sourcePos, power, duration, true);
    }

    public override void shakeCameraFinished() {
        tCam.position = tCamControl.position;
        tCam.localRotation = Quaternion.Euler(270, 90, 0);
        targetLocalPos = tCam.localPosition;
    }

    public override void onReset() {
        readyFirstPersonModel();
    }
}
