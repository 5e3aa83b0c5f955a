/*
 * Holds one CameraMode handler per Mode and routes camera behaviour through whichever is current.
 * The constructor publishes itself as the static instance, enters the None handler, then registers
 * a handler for every other Mode, which needs a scene object named "CamControl". Switching through
 * cameraModeId calls onLeave on the old handler before onEnter on the new one, and handlers can be
 * replaced or removed at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraMgr {
    public static CameraMgr instance;

    public enum Mode {
        None,
        First,
        Third,
        ThirdClose,
        Overview,
        Inventory,
        Customize,
        Free,
        Dialog,
        DialogThird,
        Ride
    }

    protected Mode myCamModeId; 

    protected CameraMode currentCamMode;
    protected Dictionary<Mode, CameraMode> dictMode = new Dictionary<Mode, CameraMode>();
    public Camera camMain;

    public CameraMgr(Camera cam) {
        instance = this;
        camMain = cam;
        dictMode.Add(Mode.None, new CameraMode(cam));
        currentCamMode = dictMode[Mode.None];
        currentCamMode.onEnter();
        Transform tCamControl = GameObject.Find("CamControl").transform;
        dictMode.Add(Mode.First, new CameraModeFirst(cam, tCamControl));
        dictMode.Add(Mode.Third, new CameraModeThird(cam, tCamControl));
        dictMode.Add(Mode.ThirdClose, new CameraModeThirdClose(cam, tCamControl));
        dictMode.Add(Mode.Inventory, new CameraModeInventory(cam, tCamControl));
        dictMode.Add(Mode.Free, new CameraModeFree(cam, tCamControl));
        dictMode.Add(Mode.Customize, new CameraModeCustomize(cam, tCamControl));
        dictMode.Add(Mode.Dialog, new CameraModeDialog(cam, tCamControl));
        dictMode.Add(Mode.DialogThird, new CameraModeDialogThird(cam, tCamControl));
        dictMode.Add(Mode.Overview, new CameraModeOverview(cam, tCamControl));
        dictMode.Add(Mode.Ride, new CameraModeRide(cam, tCamControl));
    }

    public static float CAM_NEAR_FIRST = 0.1f;
    public static float CAM_NEAR_DEFAULT = 0.3f;
    public static float MAX_CAMERA_SHAKE_DISTANCE = 30;


    public void setCameraModeHandler(Mode modeId, CameraMode camMode) {
        dictMode[modeId] = camMode;
    }

    public void removeCameraModeHandler(Mode modeId) {
        dictMode.Remove(modeId);
    }

    /// <summary>
    /// Setting the current value does nothing; a new value must have a registered handler or the
    /// dictionary lookup throws, and the old handler's onLeave runs while myCamModeId still holds
    /// the old mode.
    /// </summary>
    public Mode cameraModeId {
        get {
            return myCamModeId;
        }
        set {
            if(value != myCamModeId) {
                currentCamMode.onLeave();
                myCamModeId = value;
                currentCamMode = dictMode[myCamModeId];
                currentCamMode.onEnter();
            }
        }
    }

    /// <summary>
    /// Unlike the setter, this returns null for an unregistered mode instead of throwing.
    /// </summary>
    public CameraMode getCameraModeHandler(Mode modeId) {
        if(dictMode.ContainsKey(modeId)) {
            return dictMode[modeId];
        }
        return null;
    }


    public CameraMode cameraMode {
        get {
            return currentCamMode;
        }
        set {
        }
    }

    /// <summary>
    /// Shakes are dropped for nonpositive duration or power, or when the source is more than
    /// MAX_CAMERA_SHAKE_DISTANCE (30) units from the main camera; otherwise the current handler
    /// decides how to shake.
    /// </summary>
    public void shakeCamera(Vector3 sourcePos, float power, float duration) {
        if(duration <= 0) {
            return;
        }
        if(power <= 0) {
            return;
        }
        float dist = Vector3.Distance(sourcePos, instance.camMain.transform.position);
        if(dist > MAX_CAMERA_SHAKE_DISTANCE) {
            return;
        }
        currentCamMode.shakeCamera(sourcePos, power, duration);
    }
}
