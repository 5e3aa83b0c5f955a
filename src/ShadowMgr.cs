/*
 * Runs a single shadow caster for the player and nearby NPCs when shadows are in advanced mode and
 * the game is in play. Start creates the caster and refreshes its targets once per second: NPCs
 * within 20 units of the player get full shadows, those within 30 get simple ones, and farther
 * NPCs get none.
 */
using UnityEngine;

public class ShadowMgr : MonoBehaviour {
    public static ShadowMgr instance;

    public GameObject prefabShadowCaster;

    protected float maxDistanceFullShadow = 20;
    protected float maxDistanceSimpleShadow = 30;

    protected CharacterShadow cs;
    protected Vector3 defaultPos;

    float dist;
    RaycastHit hitInfo;
    /// <summary>
    /// Orders actors by distance to the player, but the difference is cut to an int, so distances
    /// 3.2 and 3.9 compare equal.
    /// </summary>
    public static int Compare(GameActor actor1, GameActor actor2) {
        float dist1 = (Vector3.Distance(actor1.myTransform.position, GameActorPlayer.instance.myTransform.position));
        float dist2 = (Vector3.Distance(actor2.myTransform.position, GameActorPlayer.instance.myTransform.position));
        return (int)(dist1 - dist2);
    }

	// Use this for initialization
	void Awake () {
        defaultPos = transform.position;
        // instance stays null unless Start gets past both checks, so other code sees no manager
        // when shadows are off.
        instance = null;
	}

    void Start() {
        if (MyGameMgr.shadowMode != MyGameMgr.ShadowMode.ADVANCED) {
            // Outside advanced mode the whole object is switched off.
            gameObject.active = false;
            return;
        }
        if (MyGameMgr.globalState != MyGameMgr.GlobalState.PLAY) {
            return;
        }

        instance = this;        

        GameObject shadowGO = Instantiate(prefabShadowCaster) as GameObject;
        shadowGO.transform.position = transform.position;

        cs = shadowGO.GetComponent<CharacterShadow>();

        cs.setTarget(null);
        updateShadowCasters();
        InvokeRepeating("updateShadowCasters", 1.0f, 1.0f);
    }

    public void resetShadowCastPosition() {
        setShadowCastPosition(defaultPos);
    }

    public void setShadowCastPosition(Vector3 v) {
        transform.position = v;
        // The manager and its caster are moved together.
        cs.transform.position = v;
    }

    public void updateShadowCasters() {
        cs.setTarget(GameActorPlayer.instance);
        // All three target lists are cleared on every refresh, although the loop refills only the
        // near and far ones.
        cs.listTargets.Clear();
        cs.listTargetsFar.Clear();
        cs.listTargetsWorld.Clear();
        foreach (GameActorNpc g in GameActorNpc.listAllNpc) {
            dist = Vector3.Distance(GameActorPlayer.instance.myTransform.position, g.myTransform.position);
            if (dist <= maxDistanceFullShadow) {
                cs.addTarget(g);
            }
            else if (dist <= maxDistanceSimpleShadow) {
                cs.addTargetFar(g);
            }
        }
    }
}
