/*
 * Base camera behaviour with no-op hooks; by default it shakes through CameraShakeHandler and,
 * outside cut scenes, forwards landings to the player's game model. tCamControl stays unset here
 * and subclasses assign it.
 */
using UnityEngine;

public class CameraMode {
    public Camera cam;
    public Transform tCam;
    public Transform tCamControl;

    public CameraMode(Camera cam) {
        this.cam = cam;
        this.tCam = cam.transform;
    }

    public virtual void update (Quaternion qCameraTarget) {
    }

    public virtual void onEnter() {
    }

    public virtual void onLeave() {
    }

    public virtual void shakeCamera(Vector3 sourcePos, float power, float duration) {
        CameraShakeHandler.instance.shake(sourcePos, power, duration);
    }

    public virtual void shakeCameraFinished() {
    }

    public virtual void onLanded(float landPower) {
        if (CutScene.cutSceneIsRunning) { return; }
        GameActorPlayer.instance.getGameModel().onLanded();
    }

    public virtual void onReset() {
    }
}
