/*
 * Base class for game objects that receive game-level events through virtual hooks; each hook does
 * nothing unless a subclass overrides it. It also carries update-interval bookkeeping properties.
 * On destruction each instance unregisters itself from GameMgr. asPersistent is a plain cast, so
 * calling it on an object that is not a GameBehaviourPersistent throws InvalidCastException.
 */
using UnityEngine;

public class GameBehaviour : MonoBehaviour {
    public enum InitLevel {
        ZERO,
        ONE,
        TWO,
        THREE
    }

    public float updateInterval { get; set; }
    public float timeUpdateElapsed { get; set; }
    public bool updateFrame { get; set; }

    public virtual void onGameInit(InitLevel initLevel) { }
    public virtual void onUpdate() { }
    public virtual void onFrame() { }
    public virtual void onGamePause() { }
    public virtual void onGameUnpause() { }
    public virtual void onGameTick() { }
    public virtual void onGameSave() { }
    public virtual void onGameLoad() { }
    public virtual void onSceneChange() { }

    public virtual bool isPersistent() { return false; }

    public GameBehaviourPersistent asPersistent() {
        return (GameBehaviourPersistent)this;
    }

    void OnDestroy() {
        GameMgr.unregisterGameBehaviour(this);
    } // end OnDestroy
}
