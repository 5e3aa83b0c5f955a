/*
 * Riding camera mode: on enter it parents the camera to CamControl and shows the third-person
 * model; each update moves the camera toward a point behind, beside and above the player and,
 * while flying, tilts it by 15 degrees of roll or pitch according to movement. Touching the ground
 * while flying dismounts the player. Landings shake the camera outside cut scenes and are always
 * passed to the ridable's model.
 */
using UnityEngine;

public class CameraModeRide : CameraMode {
    protected Vector3 targetCamPos;
    protected Vector3 offset;
    protected Quaternion qFlyingRot;

    public CameraModeRide(Camera cam, Transform tCamControl)
        : base(cam) {
            this.tCamControl = tCamControl;
    }

    public override void onEnter() {
        tCam.parent = tCamControl;
        tCam.localRotation = Quaternion.identity;
        GameActorPlayer.instance.setActiveModel(GameActorPlayer.instance.getGameModelThird());
        qFlyingRot = tCamControl.rotation;
    }

    public override void onLeave() {
    }

    public override void update(Quaternion qCameraTarget) {
        updateTargetCamPos();
        slerpToTargetCamPos();
        // if flying, add some rotation
        if(GameActorPlayer.instance.isFlying) {
            if(GameActorPlayer.instance.getCharacterController().isGrounded) {
                GameActorPlayer.instance.dismount();
            }
            else {
                // Strafes and backward moves lerp the camera straight toward the tilted CamControl
                // rotation; update never reads qCameraTarget.
                if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.STRAFE_LEFT) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(0, 0, -15), 3 * Time.deltaTime);
                }
                else if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.STRAFE_RIGHT) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(0, 0, 15), 3 * Time.deltaTime);
                }
                else if(GameActorPlayer.instance.moveStateBase == Actor.MoveState.MOVE_BACK) {
                    tCam.rotation = Quaternion.Lerp(tCam.rotation, tCamControl.rotation * Quaternion.Euler(-15, 0, 0), 3 * Time.deltaTime);
                }
                else {
                    // Turning eases qFlyingRot toward a roll whose sign follows turnAggregate
                    // (negative gives -15, zero or positive gives 15), and the camera then follows
                    // qFlyingRot at a slower rate, so banking is smoothed twice.
                    if(GameActorPlayer.instance.isTurning) {
                        if(GameActorPlayer.instance.turnAggregate < 0) {
                            qFlyingRot = Quaternion.Lerp(qFlyingRot, tCamControl.rotation * Quaternion.Euler(0, 0, -15), 5 * Time.deltaTime);
                        }
                        else {
                            qFlyingRot = Quaternion.Lerp(qFlyingRot, tCamControl.rotation * Quaternion.Euler(0, 0, 15), 5 * Time.deltaTime);
                        }
                    }
                    else {
                        qFlyingRot = Quaternion.Lerp(qFlyingRot, tCamControl.rotation, 5 * Time.deltaTime);
                    }
                    tCam.rotation = Quaternion.Slerp(tCam.rotation, qFlyingRot, Time.deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// The target starts at the player's cameraOffset in the player's local space, then steps back
    /// 1.5 × camDistanceWeaponThirdPerson along CamControl's forward, sideways by the shoulder
    /// offset, and up by the height plus 0.2.
    /// </summary>
    protected virtual void updateTargetCamPos() {
        targetCamPos = GameActorPlayer.instance.myTransform.TransformPoint(GameActorPlayer.instance.cameraOffset);
        targetCamPos += tCamControl.forward * (-1.5f * GameActorPlayer.instance.camDistanceWeaponThirdPerson);
        targetCamPos += tCamControl.right * GameActorPlayer.instance.camOffsetShoulderWeapon;
        targetCamPos += tCamControl.up * (GameActorPlayer.instance.camHeightWeaponThirdPerson + 0.2f);
    }

    public void slerpToTargetCamPos() {
        tCam.position = Vector3.Slerp(tCam.position, targetCamPos, Time.deltaTime * GameActorPlayer.instance.positionDamping);
    }

    public override void onLanded(float landPower) {
        if (!CutScene.cutSceneIsRunning) {
            CameraShakeHandler.instance.shake(cam.transform.position, landPower, 0.4f);
        }
        GameActorPlayer.instance.getGameEffectRidable().getRidableModel().onLanded();
    }
}
