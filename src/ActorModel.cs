/*
 * Drives a model's legacy Animation component by animation name or by tag, and attaches sound and
 * movement reactions to the animations it starts. init must run first to cache the transform and
 * find the Animation component; most other methods index that component directly. Tags are indexed
 * from AnimGroup configs into dictTag. Tag-based calls resolve a tag to one AnimConfig, picked at
 * random when several share the tag, and then use the name-based methods. Starting an animation
 * through queueAnimation or the delayed coroutine also looks up an AnimSound to play and an
 * AnimMove to pass to the registered move handler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorModel : MonoBehaviour {
	// Sound Event Setting
	public SoundPoolCombatSource.PoolId combatSourcePoolId; 	// for animation-based sound
	public SoundPoolCombatTarget.PoolId combatTargetPoolId; 	// for damage-based sound
	
	// Model Animation References
	protected Animation modelAnimation;					// actual animation used by the model
	
	protected Transform myTransform;
	protected ActorModelDef modelDef;

	// animation + sound management
	protected Dictionary<string, List<AnimConfig>> dictTag = new Dictionary<string, List<AnimConfig>>();
	protected AnimationMoveHandler animMoveHandler;
	/// <summary>
	/// Name passed to the most recent queueAnimation call, recorded only in the editor and stored
	/// even when that animation does not exist.
	/// </summary>
	protected string lastAnimQueued;

	// these are only used to minimize memory allocation
	protected List<AnimConfig> scratchList;
	/// <summary>
	/// Both scratch fields are overwritten by the next tag lookup, so a value read from them holds
	/// only until another tag method runs.
	/// </summary>
	protected AnimConfig scratchAnimConfig;

	/////////
	// setup
	/////////	
	public virtual void init() {
		myTransform = transform;

		// Takes the first Animation found on this object or its children. The methods that index
		// modelAnimation need this to be non-null; only the stop methods check for null.
		modelAnimation = (Animation)GetComponentInChildren(typeof(Animation));
	}

	/////////////////
	// basic methods	
	/////////////////	
	public Animation getModelAnimation() {
		return modelAnimation;
	}
	
	/////////////////
	// sound handling	
	/////////////////
	public void playAnimSound(string animName) {
		// don't play sound is no def
		if (modelDef == null) {
			return;
		}
		if (audio == null) {
			return;
		}

		AnimSound animSound = modelDef.getAnimSound(animName);
		// Animations with no AnimSound entry in the model definition play without sound.
		if (animSound != null) {
			// Integer Random.Range excludes its upper bound, so rVal runs from 0 to 99. With
			// percent 25, the values 0 to 24 pass, which is a 25% chance; 100 always plays and 0
			// never plays.
			int rVal = Random.Range(0, 100);
			if (rVal < animSound.percent) {
				// The clip plays on this game object through the pool chosen by
				// combatSourcePoolId, after the sound's own delay.
				SoundPoolMgr.instance.getSoundPoolCombatSource(combatSourcePoolId).playPoolClip(gameObject, animSound.eventId, animSound.delay);
			}
		}
	}

	///////////////////
	// movement logic
	///////////////////
	public void setAnimationMoveHandler(AnimationMoveHandler moveHandler) {
		animMoveHandler = moveHandler;
	}
	
	/// <summary>
	/// Passes the definition's AnimMove for this animation to the registered handler. Nothing
	/// happens when there is no model definition, no handler, or no move entry.
	/// </summary>
	protected void processAnimMove(string animName) {
		if (modelDef == null) {
			return;
		}
		if (animMoveHandler == null) {
			return;
		}

		// handle movement / move reaction states
		AnimMove animMove = modelDef.getAnimMove(animName);
		if (animMove != null) {
			animMoveHandler(animMove);
		}
	}

	////////////////////
	// anim tag indexing
	////////////////////
	public void clearTagIndex() {
		dictTag.Clear();
	}

	/// <summary>
	/// Clears every tag this group uses before indexing any of its configs. The group therefore
	/// replaces what earlier groups held under those tags, while several configs in the same group
	/// can still share a tag. Example: 'attack' holds [a1] from an earlier group; a group with b1
	/// and b2 both tagged 'attack' first empties that list and then fills it with [b1, b2]. Tags
	/// this group does not use keep their entries.
	/// </summary>
	public void configureTagIndex(AnimGroup animGroup) {
		foreach (AnimConfig animConfig in animGroup.listAnimConfig) {
			clearOverriddenTags(animConfig);
		}
		foreach (AnimConfig animConfig in animGroup.listAnimConfig) {
			indexAnimConfig(animConfig);
		}
	}

	// allow for animations to take ownership of tags away for the groups
	// an animation's tag don't clear the anim's own group's tag
	public void clearOverriddenTags(AnimConfig animConfig) {
		// Null and empty tags are never indexed, so they are skipped here. The list is emptied in
		// place and stays in the dictionary.
		if ((animConfig.tag != null) && (animConfig.tag != string.Empty) && dictTag.TryGetValue(animConfig.tag, out scratchList)) {
			scratchList.Clear();
		}
	}

	// indexing for animating anim tags
	public void indexAnimConfig(AnimConfig animConfig) {
		if ((animConfig.tag != null) && (animConfig.tag != string.Empty)) {
			if (dictTag.TryGetValue(animConfig.tag, out scratchList)) {
				// Contains stops a config from being listed twice when the same group is indexed
				// again.
				if (!scratchList.Contains(animConfig)) {
					scratchList.Add(animConfig);
				}
			} else {
				scratchList = new List<AnimConfig>();
				scratchList.Add(animConfig);
				dictTag.Add(animConfig.tag, scratchList);
			}
		}
	}
	/// <summary>
	/// Returns null for an unknown tag. When several configs share the tag, integer Random.Range
	/// gives each index from 0 to Count-1 an equal chance.
	/// </summary>
	public AnimConfig getAnimByTag(string animTag) {
		if (dictTag.TryGetValue(animTag, out scratchList)) {
			if (scratchList.Count > 1) {
				// return random entry from list
				return scratchList[Random.Range(0, scratchList.Count)];
			} else {
				return scratchList[0];
			}
		}
		return null;
	}

	////////////////////
	// anim configuring
	////////////////////
	public void configureAnimsByTag(string animTag, int animLayer, WrapMode wrap) {
		configureAnimsByTag(animTag, animLayer, wrap, false);
	}

	/// <summary>
	/// Applies layer, wrap mode and blend mode to every config under the tag, not just one. It then
	/// sets each state's speed from its config.
	/// </summary>
	public void configureAnimsByTag(string animTag, int animLayer, WrapMode wrap, bool blendAdditive) {
		if (dictTag.TryGetValue(animTag, out scratchList)) {
			foreach (AnimConfig animConfig in scratchList) {
				configureAnim(animConfig.name, animLayer, wrap, blendAdditive);
				setAnimSpeed(animConfig.name, animConfig.speed);
			}
		}
	}
	
	public void configureAnim(string animName, int animLayer, WrapMode wrap) {
		configureAnim(animName, animLayer, wrap, false);
	}

	/// <summary>
	/// Names missing from the Animation component are ignored. Passing blendAdditive false sets the
	/// normal Blend mode, so calling again can switch an additive animation back.
	/// </summary>
	public void configureAnim(string animName, int animLayer, WrapMode wrap, bool blendAdditive) {
		if (modelAnimation[animName] != null) {
			modelAnimation[animName].wrapMode = wrap;
			modelAnimation[animName].layer = animLayer;
			if (blendAdditive) {
				modelAnimation[animName].blendMode = AnimationBlendMode.Additive;
			} else {
				modelAnimation[animName].blendMode = AnimationBlendMode.Blend;
			}
		}
	}

	public void setAnimSpeed(string animName, float f) {
		if (modelAnimation[animName] != null) {
			modelAnimation[animName].speed = f;
		}
	}

	///////////////////
	// animation blend
	///////////////////
	public void blendOut(string animName) {
		// Blending to weight 0 fades the animation out without stopping it. This overload uses the
		// component's default fade length.
		if (modelAnimation[animName] != null) {
			modelAnimation.Blend(animName, 0.0f);
		}
	}

	public void blendOut(string animName, float time) {
		if (modelAnimation[animName] != null) {
			modelAnimation.Blend(animName, 0.0f, time);
		}
	}

	///////////////////
	// animation stops
	///////////////////
	public void stopAnimation(string animName) {
		if (modelAnimation != null) {		
			modelAnimation.Stop(animName);
		}
	}
	
	public void stopAnimation() {
		if (modelAnimation != null) {		
			modelAnimation.Stop();
		}
	}
	
	////////////////////
	// animation mixing
	////////////////////
	// use animation mixing to control sub-body movement
	public void addAnimationMixer(string animName, Transform t) {
		// Once a mixing transform is added, the animation drives only that bone and its children.
		// An unknown name or a null transform does nothing.
		if ((modelAnimation[animName] != null) && (t != null)) {
			modelAnimation[animName].AddMixingTransform(t);
		}
	}

	///////////////////
	// animation status
	///////////////////
	public bool isPlayingAnim(string animName) {
		// Uses the whole clip range from 0 to 1, with both ends excluded.
		return isPlayingAnim(animName, 0.0f, 1.0f);
	}
	
	// at least 10% weight and in min/max normalized time window
	public bool isPlayingAnim(string animName, float minTime, float maxTime) {
		if (modelAnimation[animName] == null) {
			return false;
		}
	
		// States below 0.1 weight count as not playing, even while their time advances.
		if (modelAnimation[animName].weight < 0.1f) {
			return false;
		}

		float normTime = modelAnimation[animName].normalizedTime;
		// The bounds are strict, so a state at normalized time exactly 0 reports false even at
		// full weight.
		if ((normTime > minTime) && (normTime < maxTime)) {
			return true;
		}
		return false;
	}

	public void rewindAnimationByTag(string animTag) {
		// When several configs share the tag, a random one is rewound, which may not be the one
		// currently playing.
		scratchAnimConfig = getAnimByTag(animTag);
		if (scratchAnimConfig != null) {
			rewindAnimation(scratchAnimConfig.name);
		}
	}

	public void rewindAnimation(string animName) {
		if (modelAnimation[animName] == null) {
			return;
		}	
		modelAnimation.Rewind(animName);
	}
	
	///////////////////
	// animation queue
	///////////////////	
	public AnimationState queueAnimationByTag(string animTag) {
		// Uses a 0.3 second cross-fade by default.
		return queueAnimationByTag(animTag, 0.3f);
	}
	public AnimationState queueAnimationByTag(string animTag, float blendTime) {
		scratchAnimConfig = getAnimByTag(animTag);
		if (scratchAnimConfig != null) {
			return queueAnimation(scratchAnimConfig.name, blendTime);
		} else {
			return null;
		}
	}
	/// <summary>
	/// Also returns the chosen config, so the caller knows which of several tagged animations
	/// started. Uses the 0.3 second default blend.
	/// </summary>
	public AnimationState queueAnimationByTag(string animTag, out AnimConfig animConfig) {
		animConfig = getAnimByTag(animTag);
		if (animConfig != null) {
			return queueAnimation(animConfig.name);
		} else {
			return null;
		}
	}

	public AnimationState queueAnimation(string animName) {
		return queueAnimation(animName, 0.3f);
	}
	
	/// <summary>
	/// Switches to the fallback only when the first name is missing. The fallback goes through the
	/// same checks and returns null if it is missing too.
	/// </summary>
	public AnimationState queueAnimation(string animName, string animNameFallback) {
		if (modelAnimation[animName] == null) {
			return queueAnimation(animNameFallback, 0.3f);
		} else {
			return queueAnimation(animName, 0.3f);
		}
	}

	public AnimationState queueAnimation(string animName, float blendTime) {
		// this tracking is only for the benefit of the editor display
		if (Application.isEditor) {
			lastAnimQueued = animName;
		}

		// An unknown name returns null and triggers no sound or movement.
		if (modelAnimation[animName] == null) {
			return null;
		}
		// Cross-fades the animation in and fades out others on its layer, then runs the sound roll
		// and the movement hook. The returned state lets callers adjust it further.
		modelAnimation.CrossFade(animName, blendTime);
		playAnimSound(animName);
		processAnimMove(animName);
		return modelAnimation[animName];
	}
	
	public AnimationState queueAnimationSequenced(string animName, float blendTime) {
		if (modelAnimation[animName] == null) {
			print("missing anim sequenced: " + animName);
			return null;
		}

		// CrossFadeQueued plays a queued copy of the state after earlier animations finish, so the
		// configured speed is copied onto that copy. No sound or movement is triggered here.
		AnimationState animState = modelAnimation.CrossFadeQueued(animName, blendTime);
		animState.speed = modelAnimation[animName].speed;
		return animState;
	}
	
	public void queueAnimationDelayed(string animName, float blendTime, float delayTime) {
		if (modelAnimation[animName] == null) {
			print("****** Missing animation: " + animName + " on object: " + gameObject.name + " *******");
		} else {
			// The name is checked now, but the fade starts only after delayTime seconds of scaled
			// game time.
			StartCoroutine(CoQueueAnimation(animName, blendTime, delayTime));
		}
	}
	
	public IEnumerator CoQueueAnimation(string animName, float blendTime, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		
		// Unlike queueAnimation, sound and movement fire before the cross-fade, and no state is
		// returned.
		playAnimSound(animName);
		processAnimMove(animName);
		modelAnimation.CrossFade(animName, blendTime);
		yield return null;
	}

	// time in seconds
	public float getAnimationLength(string animName) {
		// A missing animation reports a length of 0 instead of failing.
		if (modelAnimation[animName] == null) {
			return 0.0f;
		}
		return modelAnimation[animName].length;	
	}

	/////////////////
	// Debug Support
	/////////////////
	public void printTagIndex() {
		// Logs one line per tag and config pair, so a tag with three configs prints three lines.
		print("model: " + gameObject.name);
		foreach (KeyValuePair<string, List<AnimConfig>> pair in dictTag) {
			foreach (AnimConfig animConfig in pair.Value) {
				print("tag: " + pair.Key + " = " + animConfig.name);
			}
		}
	}
}
