/*
 * Screens trigger-collider entries before passing them to onGameTriggerEnter, which subclasses
 * override. Each TriggerFilter judges one Collider: by layer, by ignoring a single object, by a
 * game-time window, or by whether an actor's animation is mid-play. GameTrigger checks its filters
 * in the order they were added and drops the entry at the first rejection. With no filters, every
 * entry passes. With requireReset set, entries are ignored until reset is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerFilter {
	public virtual bool acceptTrigger(Collider other) { return true; }
}

public class TriggerFilterLayer : TriggerFilter {
	protected int layer;
	
	public TriggerFilterLayer(int layer) {
		this.layer = layer;
	}
	
	public override bool acceptTrigger(Collider other) {
		if (other.gameObject.layer != layer) {
			return false;
		}
		return true;
	}
}

public class TriggerFilterGameObject : TriggerFilter {
	protected GameObject objToIgnore;
	
	public TriggerFilterGameObject(GameObject objToIgnore) {
		this.objToIgnore = objToIgnore;
	}
	
	public override bool acceptTrigger(Collider other) {
		if (other.gameObject == objToIgnore) {
			return false;
		}
		return true;
	}
}

public class TriggerFilterTimeWindow : TriggerFilter {
	protected float timeStart;
	protected float timeEnd;
	
	public TriggerFilterTimeWindow(float timeStart, float timeEnd) {
		this.timeStart = timeStart;
		this.timeEnd = timeEnd;
	}

	public void setTimeWindow(float timeStart, float timeEnd) {
		this.timeStart = timeStart;
		this.timeEnd = timeEnd;
	}

	public override bool acceptTrigger(Collider other) {
		// Both ends are inclusive and are compared with Time.time, so the window is in scaled
		// seconds since the game started.
		if ((Time.time >= timeStart) && (Time.time <= timeEnd)) {
			return true;
		}
		return false;
	}
}

public class TriggerFilterAnimation : TriggerFilter {
	protected ActorModel model;
	protected string animName;
	
	public TriggerFilterAnimation(ActorModel model, string animName) {
		this.model = model;
		this.animName = animName;
	}
	
	public override bool acceptTrigger(Collider other) {
		// Accepts only between 15% and 95% of the clip's normalized time and at weight 0.1 or
		// more, so the start and end of the animation don't count.
		if (model.isPlayingAnim(animName, 0.15f, 0.95f)) { 
			return true;
		}
		return false;
	}
}

public class GameTrigger : GameBehaviour {
	public Transform myTransform;
	public bool requireReset;
	
	protected bool isReady;
	protected List<TriggerFilter> listFilter = new List<TriggerFilter>();

	private void Awake() {
		myTransform = transform;
		
		// Starts not ready, and only reset sets it; this matters only when requireReset is true.
		isReady = false;	
	} // end Awake
	
	public void addTriggerFilter(TriggerFilter filter) {
		listFilter.Add(filter);
	}
	
	public void clearTriggerFilters() { 
		listFilter.Clear();
	}

	public void setRequireReset(bool b) {  
		requireReset = b; 
	}
	public void reset() {  
		isReady = true;	
	}
	
	public virtual void onGameTriggerEnter(Collider other) { 
	}
	
	void OnTriggerEnter(Collider other) {
		// if reset required, but not ready, return
		if (requireReset && !isReady) {
			return;
		}
		
		// try filters
		foreach (TriggerFilter filter in listFilter) {
			if (!filter.acceptTrigger(other)) {
				return;
			}
		}

		onGameTriggerEnter(other);
	}
}
