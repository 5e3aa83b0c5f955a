/*
 * First-person riding mode built for one ridable effect: on enter it shows the first-person model,
 * places the camera at CamControl plus the ridable model's cameraBoneOffset and parents it to the
 * head mount. Each update turns CamControl toward the requested rotation and, while flying, tilts
 * the camera 10 degrees of roll for strafes or 15 of pitch for backing up.
 */
using UnityEngine;

public class CameraModeRideFirst : CameraMode {
    public GameEffectRidable gameEffectRidable;

    protected Vector3 targetLocalPos;

    public CameraModeRideFirst(GameEffectRidable gameEffectRidable, Camera cam, Transform tCamControl)
        : base(cam) {
            this.tCamControl = tCamControl;
            this.gameEffectRidable = gameEffectRidable;
    }

    public override void update(Quaternion qCameraTarget) {
        tCamControl.localRotation = Quaternion.Slerp(tCamControl.localRotation, qCameraTarget, 10 * Time.smoothDeltaTime);
        // if flying, add some rotation
        if(GameActorPlayer.instance.isFlying) {
            if(GameActorPlayer.instance.getCharacterController().isGrounded) {
                // Landing while flying switches the manager to Third, which runs this handler's
                // onLeave.
                CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
            }
            else {
                if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.STRAFE_LEFT) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(0, 0, -10), 3 * Time.deltaTime);

                }
                else if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.STRAFE_RIGHT) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(0, 0, 10), 3 * Time.deltaTime);

                }
                else if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.MOVE_BACK) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(-15, 0, 0), 3 * Time.deltaTime);
                }
                else {
                    // Otherwise the camera eases back to CamControl's rotation at rate deltaTime.
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation, Time.deltaTime);
                }
            }
        }
    }

    public override void onEnter() {
        GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelFirst());
        tCam.position = tCamControl.position + gameEffectRidable.getRidableModel().cameraBoneOffset;
        tCam.rotation = tCamControl.rotation;
        tCam.parent = GameActorPlayer.instance.getGameModelFirst().getMountPointByName(GameModel.MOUNT_HEAD);
        targetLocalPos = tCam.localPosition;
    }

    /// <summary>
    /// Leaving unparents the camera, drops the Ride handler from the manager so Ride has none until
    /// one is set again, and removes this ridable effect from the player.
    /// </summary>
    public override void onLeave() {
        tCam.parent = null;
        CameraMgr.instance.removeCameraModeHandler(CameraMgr.Mode.Ride);
        GameActorPlayer.instance.gameEffectMgr.removeGameEffect(gameEffectRidable);
    }

    public override void shakeCamera(Vector3 sourcePos, float power, float duration) {
        CameraShakeHandler.instance.shake(sourcePos, power, duration, true);
    }
}
