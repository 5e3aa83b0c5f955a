/*
 * Drives registered game behaviours from one scene component. Newly registered behaviours wait in
 * a pending list, run through four init levels on the next frame, then join the active list. Each
 * frame it runs timed updates and frame hooks. Once per tick period it sends a game tick, but not
 * while paused or while a cut scene runs. Save, load, scene change and pause notices go to the
 * manager first and then to each active behaviour. The lists and flags are static, so every
 * instance shares them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMgr : MonoBehaviour {
	
    // constants
    public static int DEVICE_GEN1 = 1;
    public static int DEVICE_GEN2 = 2;
    public static int DEVICE_GEN3 = 3;
    public static int DEVICE_GEN4 = 4;
    public static int DEVICE_GEN5 = 5;
    public static int DEVICE_GEN6 = 6;
    public static int DEVICE_GEN_PC = 7;


    // instance
	private static GameMgr myInstance = null;
	public static GameMgr instance {
		get {
            // Finds the component in the scene on first access and caches it; stays null if none
            // exists.
            if (GameMgr.myInstance == null) {
				GameMgr.myInstance = (GameMgr) GameObject.FindObjectOfType(typeof(GameMgr));
			}
			return GameMgr.myInstance;
		}
		
	}
	
    // GEN
    public static int DEVICE_GEN;


    // stuff needed to init after some of the other stuff is ready
    protected static List<GameBehaviour> listGbNeedInit = new List<GameBehaviour>();
	/// <summary>
	/// Behaviours that have finished init; only these get updates, ticks and notices.
	/// </summary>
	protected static List<GameBehaviour> listGb = new List<GameBehaviour>();

    // Pause/Unpause Stuff
    protected static float timeLastTick = 0.0f;
    protected static bool isPaused = false;
    protected static bool runUpdate = true;

    public void initAwake() {
        // Resets the tick clock so the first game tick comes one tick period after this call.
        timeLastTick = Time.time;
    }

    private void Update() {
        if (listGbNeedInit.Count > 0) {
            // Runs level 0 for every pending behaviour, then level 1 for all, up to level 3, so
            // each level has run everywhere before the next starts.
            for (int i = 0 ; i < 4 ; ++i) {
                foreach (GameBehaviour gb in listGbNeedInit) {
                    gb.onGameInit((GameBehaviour.InitLevel) i);
                }
            }
            foreach (GameBehaviour gb in listGbNeedInit) {
                listGb.Add(gb);
            }
            listGbNeedInit.Clear();
        }

        onFrame();

        // if we don't need to run updates, that's it
        if (!runUpdate) {
            return;
        }

        foreach (GameBehaviour gb in listGb) {
            if (gb.gameObject.active) {
                // An interval of 0 or less disables onUpdate. Otherwise time accumulates: with
                // interval 0.5 and 0.2 s frames it fires on the third frame at 0.6 s and resets to
                // 0, dropping the extra 0.1.
                if (gb.updateInterval > 0.0f) {
                    gb.timeUpdateElapsed += Time.deltaTime;
                    if (gb.timeUpdateElapsed >= gb.updateInterval) {
                        gb.onUpdate();
                        gb.timeUpdateElapsed = 0.0f;
                    }
                }

                if (gb.updateFrame) {
                    gb.onFrame();
                }
            }
        }

        // make sure we care about time (if time is running)
        if (!isPaused && !CutScene.cutSceneIsRunning && (Time.time - timeLastTick > getTickTime())) {
            timeLastTick = Time.time;
            this.onGameTick();
            foreach (GameBehaviour gb in listGb) {
                if (gb.gameObject.active) {
                    gb.onGameTick();
                }
            }
        }
        
    }

    public static void registerGameBehaviour(GameBehaviour gb) {
        registerGameBehaviour(gb, 0.0f);
    }

    /// <summary>
    /// Behaviours that are already pending or active are ignored, so a second call keeps their old
    /// interval.
    /// </summary>
    public static void registerGameBehaviour(GameBehaviour gb, float updateInterval) {
        if (listGb.Contains(gb)) {
            return;
        }
        if (listGbNeedInit.Contains(gb)) {
            return;
        }
        listGbNeedInit.Add(gb);
        gb.updateInterval = updateInterval;
        gb.timeUpdateElapsed = 0.0f;
    }

    public static void unregisterGameBehaviour(GameBehaviour gb) {
        listGbNeedInit.Remove(gb);
        listGb.Remove(gb);
    }

    public virtual float getTickTime() {
        return 2.0f;
    }

    public void notifySaveGame() {
        this.onGameSave();
        foreach (GameBehaviour gb in listGb) {
            gb.onGameSave();
        }
    }

    public void notifyLoadGame() {
        this.onGameLoad();
        foreach (GameBehaviour gb in listGb) {
            gb.onGameLoad();
        }
    }

    public void notifyChangeScene() {
        this.onSceneChange();
        foreach (GameBehaviour gb in listGb) {
            gb.onSceneChange();
        }
    }

    public void pauseGame() {
        isPaused = true;
        Time.timeScale = 0.0f;
        this.onPause();
        foreach (GameBehaviour gb in listGb) {
            gb.onGamePause();
        }
    }

    public void unpauseGame() {
        Time.timeScale = 1.0f;
        this.onUnpause();
        foreach (GameBehaviour gb in listGb) {
            gb.onGameUnpause();
        }
        // Cleared last, so isGamePaused still reports true while the unpause callbacks run.
        isPaused = false;
    }

    public bool isGamePaused() {
        return isPaused;
    }

    public static void setRunUpdate(bool b) {
        runUpdate = b;
    }

    /// <summary>
    /// Searches pending behaviours first, then active ones, and returns the first persistent match
    /// or null. Reading ID may generate it on the spot.
    /// </summary>
    public static GameBehaviourPersistent findPersistentById(string id) {
        foreach (GameBehaviour gb in listGbNeedInit) {
            if (gb.isPersistent() && gb.asPersistent().ID == id) {
                return gb.asPersistent();
            }
        }
        foreach (GameBehaviour gb in listGb) {
            if (gb.isPersistent() && gb.asPersistent().ID == id) {
                return gb.asPersistent();
            }
        }
        return null;
    }
    
    public virtual void onFrame() {}
    public virtual void onGameTick() {}
    public virtual void onPause() {}
    public virtual void onUnpause() {}
    public virtual void onGameSave() {}
    public virtual void onGameLoad() {}
    public virtual void onSceneChange() {}


    /// <summary>
    /// Waits in scaled time through a coroutine, so a pause with timeScale 0 also holds the
    /// callback back.
    /// </summary>
    public void invokeCallbackVoid(float delay, CallbackVoid cb) {
        StartCoroutine(doInvokeCallbackVoid(delay, cb));
    }

    protected IEnumerator doInvokeCallbackVoid(float delay, CallbackVoid cb) {
        yield return new WaitForSeconds(delay);
        cb();
    }

    public void invokeCallbackGameObject(float delay, CallbackGameObject cb, GameObject obj) {
        StartCoroutine(doInvokeCallbackGameObject(delay, cb, obj));
    }

    protected IEnumerator doInvokeCallbackGameObject(float delay, CallbackGameObject cb, GameObject obj) {
        yield return new WaitForSeconds(delay);
        cb(obj);
    }

    public static void detectDeviceGen() {
        print("System Memory: " + SystemInfo.systemMemorySize);
        // systemMemorySize is in megabytes. Under 512 gives GEN2 and anything else GEN3, and the
        // editor always gets GEN3.
        int memSize = SystemInfo.systemMemorySize;
        if (memSize < 512) {
            DEVICE_GEN = GameMgr.DEVICE_GEN2;
        }
        else if (memSize < 1024) {
            DEVICE_GEN = GameMgr.DEVICE_GEN3;
        }
        else {
            DEVICE_GEN = GameMgr.DEVICE_GEN3;
        }
        if (Application.isEditor) {
            DEVICE_GEN = DEVICE_GEN3;
        }
    }

    public void initSocial() {
        // The result arrives asynchronously in ProcessAuthentication.
        if (GameMgr.DEVICE_GEN != GameMgr.DEVICE_GEN1) {
            Social.localUser.Authenticate(ProcessAuthentication);
        }
    }

    void ProcessAuthentication (bool success) {
        if (success) {
            // In the editor, a successful login leaves isSocialActive unchanged.
            if (!Application.isEditor) {
                Debug.Log ("Social user Authenticated");
                AchievementMgr.isSocialActive = true;
            }
        } else {
            AchievementMgr.isSocialActive = false;
            Debug.Log ("Failed to authenticate");
        }
    }

	
}
