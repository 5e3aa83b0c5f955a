/*
 * Moves an object between two parent transforms. Under tNormal it gets back the local pose it had
 * when it woke; under tBack it is zeroed and passed to MountInfoSheathed. configureMountPoints
 * applies one mode to every such component under a given object.
 */
using UnityEngine;

public class MountPointConfigInfo {

    public Vector3 pos;
    public Quaternion rot;

}

public class MountPointConfig : MonoBehaviour {

    public enum MountPointMode
    {
        NORMAL,
        BACK
    }

    public Transform tNormal;
    public Transform tBack;

    protected MountPointMode currentMode;

    protected Vector3 posOriginal;
    protected Quaternion rotOriginal;

    public MountPointConfig() {
    }

    /// <summary>
    /// Captures the local pose before any reparenting so that NORMAL mode can restore it; a setMode
    /// call before Awake would restore default zero values instead.
    /// </summary>
    void Awake() {
        posOriginal = transform.localPosition;
        rotOriginal = transform.localRotation;
    }

    public void setMode(MountPointMode mode) {

        currentMode = mode;
        if (currentMode == MountPointMode.NORMAL) {
            transform.parent = tNormal;
            transform.localPosition = posOriginal;
            transform.localRotation = rotOriginal;
        }
        else if (currentMode == MountPointMode.BACK) {
            transform.parent = tBack;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;

            MountInfoSheathed.configureIfExists(gameObject);
        }
    }

    public static void configureMountPoints(GameObject obj, MountPointMode mode) {

        // GetComponentsInChildren includes obj itself but, by default, skips inactive children, so
        // mount points on inactive objects keep their mode.
        MountPointConfig[] configs = obj.GetComponentsInChildren<MountPointConfig>();
        for (int i = 0; i < configs.Length; i++) {
            configs[i].setMode(mode);
        }
    }
}
