/*
 * Holds per-model animation data: named sounds, moves, animation groups and chains of groups,
 * looked up by name, with null returned when a name is absent. AnimConfig records one clip's
 * timing, and AnimTrack steps a playing clip through START, READY, RELEASE and FINISH by elapsed
 * time. AnimGroup picks clips from its list either at random or in order. AnimGroupChain steps
 * through its groups in order and restarts when too much time passes between calls. Clone methods
 * give each user its own stepping positions.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ActorModelDef
{
	public string id;
	public bool ragdollDeath;

	protected Dictionary<string, AnimSound> dictAnimSound = new Dictionary<string, AnimSound>();

	protected Dictionary<string, AnimMove> dictAnimMove = new Dictionary<string, AnimMove>();

	protected Dictionary<string, AnimGroup> dictGroups = new Dictionary<string, AnimGroup>();

	protected Dictionary<string, AnimGroupChain> dictGroupChains = new Dictionary<string, AnimGroupChain>();

	public ActorModelDef(string id)
	{
		this.id = id;
	}

	public override string ToString()
	{
		var text = id + " \n";
		foreach( KeyValuePair<string, AnimGroupChain> kvp in dictGroupChains ) {
			text += "Chain: "+kvp.Key +"\n";
			foreach( AnimGroup animGroup in kvp.Value.groups ) {
				text += animGroup.groupName + "\n";
				foreach( AnimConfig animConfig in animGroup.listAnimConfig ) {
				text += animConfig.ToString() + "\n";
				}
			}
		}
		return text;
	}

	/// <summary>
	/// The copy shares the same sound and move dictionaries by reference; its group and chain
	/// dictionaries start empty.
	/// </summary>
	public ActorModelDef getInstance()
	{
		ActorModelDef newInst = new ActorModelDef(id);
		newInst.dictAnimMove = dictAnimMove;
		newInst.dictAnimSound = dictAnimSound;
		newInst.ragdollDeath = ragdollDeath;
		return newInst;
	}


	public void addAnimSound(string name, AnimSound animSound)
	{
		// Dictionary.Add throws ArgumentException on a duplicate key, so each name can be
		// registered once; the other add methods behave the same way.
		dictAnimSound.Add(name, animSound);
	}

	public AnimSound getAnimSound(string name)
	{
		AnimSound itemFound = null;
		if (dictAnimSound.TryGetValue(name, out itemFound))
		{
			return itemFound;
		}
		return null;
	}

	public void addAnimMove(string name, AnimMove animMove)
	{
		dictAnimMove.Add(name, animMove);
	}

	public AnimMove getAnimMove(string name)
	{
		AnimMove itemFound = null;
		if (dictAnimMove.TryGetValue(name, out itemFound))
		{
			return itemFound;
		}
		return null;
	}

	public void addAnimGroupChain(AnimGroupChain groupChain)
	{
		dictGroupChains.Add(groupChain.groupChainName, groupChain);
	}

	public void addAnimGroup(AnimGroup animGroup)
	{	
		dictGroups.Add(animGroup.groupName, animGroup);
	}

	public AnimGroupChain getGroupChain(string id)
	{
		// Null is checked first because TryGetValue throws ArgumentNullException on a null key.
		if (id == null) {
			return null;
		}
		AnimGroupChain itemFound = null;
		if (dictGroupChains.TryGetValue(id, out itemFound))
		{
			return itemFound;
		}
		return null;

	}
	public AnimGroupChain getGroupChain(string id, string fallbackId)
	{
		// Tries the primary id and then fallbackId, returning null when neither is registered.
		AnimGroupChain itemFound = null;
		if (dictGroupChains.TryGetValue(id, out itemFound))
		{
			return itemFound;
		}
		if (dictGroupChains.TryGetValue(fallbackId, out itemFound))
		{
			return itemFound;
		}
		return null;

	}

	public AnimGroup getGroup(string id)
	{
		AnimGroup itemFound = null;
		if (dictGroups.TryGetValue(id, out itemFound))
		{
			return itemFound;
		}
		return null;
	}

	public AnimGroup getGroup(string id, string fallbackId)
	{
		AnimGroup itemFound = null;
		if (dictGroups.TryGetValue(id, out itemFound))
		{
			return itemFound;
		}
		if (dictGroups.TryGetValue(fallbackId, out itemFound))
		{
			return itemFound;
		}
		return null;
	}
}

public class AnimSound
{
	public float delay;
	public SoundPoolCombatSource.EventId eventId = SoundPoolCombatSource.EventId.ATTACK;
	public int percent;

	public AnimSound(SoundPoolCombatSource.EventId eventId, float delay)
	{
		this.eventId = eventId;
		this.delay = delay;
		// Every sound starts at 100 percent, since the constructor takes no value for it.
		this.percent = 100;
	}
}

public class AnimMove
{
	/// <summary>
	/// Exposes the AnimConfig.Direction values as floats so they can be stored in the float dir
	/// field: RIGHT is 1, LEFT is 2 and BACKWARD is 6.
	/// </summary>
	public static class Dir { public const float RIGHT = (float)AnimConfig.Direction.RIGHT, LEFT = (float)AnimConfig.Direction.LEFT, BACKWARD = (float)AnimConfig.Direction.BACK; }
	public float speed;
	public float duration;
	public float dir;
	public float jumpPower;
	public float delay;

	public float timeStart;
	public float timeFinish;

	public AnimMove(float speed, float duration, float dir, float jumpPower, float delay)
	{
		this.speed = speed;
		this.duration = duration;
		this.dir = dir;
		this.jumpPower = jumpPower;
		this.delay = delay;
	}
	public override string ToString()
	{
		return "speed: "+speed + ", duration: "+duration+", dir: "+dir+", jumpPower: "+jumpPower+", delay: "+delay;
	}
}

public class AnimTrack
{
	public AnimConfig animConfig;
	public Phase animPhase;

	public float timeStarted;
	protected float timeElapsed = 0;

	public AnimTrack ()
	{
	}

	public void init(AnimConfig animConfig)
	{
		this.animConfig = animConfig;
		this.animPhase = Phase.NONE;
		// Records the start time; the phase stays NONE until the first updatePhase call.
		this.timeStarted = Time.time;
	}

	public void updatePhase()
	{
		// The phase advances at most one step per call, so reaching FINISH takes at least four
		// calls. With readyTime 0, releaseTime 0.3 and finishTime 1.2, calls at 0, 0.1, 0.35 and
		// 1.3 seconds after init give START, READY, RELEASE and FINISH. FINISH then stays until
		// clear.
		timeElapsed = Time.time - timeStarted;
		if (animPhase == Phase.NONE)
		{
			animPhase = Phase.START;
		}
		else if (animPhase == Phase.START)
		{
			if (timeElapsed >= animConfig.readyTime )
			{
				animPhase = Phase.READY;
			}
		}
		else if( animPhase == Phase.READY )
		{
			if( timeElapsed >= animConfig.releaseTime )
			{
				animPhase = Phase.RELEASE;
			}
		}
		else if( animPhase == Phase.RELEASE )
		{
			if( timeElapsed >= animConfig.finishTime )
			{
				animPhase = Phase.FINISH;
			}
		}
	}

	public void clear()
	{
		animPhase = Phase.NONE;
	}

	public enum Phase
	{
		NONE,
		START,
		READY,
		RELEASE,
		FINISH
	}


}

public class AnimConfig
{
	public string name;
	public Direction dirHit = Direction.BACK;
	public float speed;

	public float readyTime;
	public float releaseTime;
	public float finishTime;

	public string resetAnim;
	public string tag;

	public float shakeDuration;
	public float shakePower;

	public int animLayer;

	public enum Direction
	{
		NONE,
		RIGHT,
		LEFT,
		UP,
		DOWN,
		FORWARD,
		BACK
	}

	public AnimConfig(string name)
	{
		this.name = name;
		// By default the clip plays at normal speed, is ready at once and releases 0.3 seconds in.
		// finishTime stays 0 until configure derives it.
		this.speed = 1;
		this.readyTime = 0;
		this.releaseTime = 0.3f;
	}

	public static Direction convertDirFromString(string s)
	{
		// Walks every Direction value and compares its name exactly, so matching is case-sensitive
		// and an unknown string gives NONE.
		for (Direction dir = Direction.NONE; dir <= Direction.BACK; dir++)
		{
			if (dir.ToString() == s)
			{
				return dir;
			}
		}
		return Direction.NONE;
	}

	public override string ToString()
	{
		return name + " speed: " + speed + ", readyTime:" + readyTime + ", releaseTime: " + releaseTime + ", finishTime: "+finishTime;
	}

	public void configure(Animation modelAnimation, int layer, WrapMode wrapMode)
	{
		// A clip the Animation component lacks is left untouched.
		if (modelAnimation[this.name] == null) {
			return;
		}
		modelAnimation[this.name].speed = this.speed;
		modelAnimation[this.name].layer = layer;
		modelAnimation[this.name].wrapMode = wrapMode;
		// A zero finishTime is derived from the clip. A 1.5 second clip at speed 1 finishes at
		// 1.5/1 - 0.3 = 1.2 seconds; at speed 2 it finishes at 0.45.
		if( finishTime == 0 ) {
			finishTime = modelAnimation[this.name].length/speed - 0.3f;
		}
	}
}

public class AnimGroupChain
{
	public string groupChainName;
	public List<AnimGroup> groups;

	/// <summary>
	/// These fields hold the index of the next group, the idle timeout in seconds and the time of
	/// the last getNextAnim call.
	/// </summary>
	int chainIndex;
	float chainResetTime;
	float lastChainTime;

	public AnimGroupChain(string groupChainName)
	{
		this.groupChainName = groupChainName;
		this.groups = new List<AnimGroup>();
		this.chainResetTime = 1;
	}

	public void setChainResetTime(float t)
	{
		this.chainResetTime = t;
	}

	public void reset()
	{
		chainIndex = 0;
	}

	public AnimGroupChain getCloneInstance()
	{
		// Each group is cloned too, so the new chain keeps its own group positions.
		AnimGroupChain inst = new AnimGroupChain(this.groupChainName);
		inst.chainIndex = 0;
		inst.chainResetTime = this.chainResetTime;
		inst.chainIndex = 0;
		inst.lastChainTime = 0;
		foreach( AnimGroup group in this.groups ) {
			inst.groups.Add(group.getCloneInstance());
		}
		return inst;
	}

	public AnimConfig getNextAnim()
	{
		// With a positive chainResetTime, stepping restarts at the first group when more than that
		// many seconds have passed since the previous call. Zero or less disables the timeout.
		if (chainResetTime > 0)
		{
			if( Time.time - lastChainTime > chainResetTime )
			{
				chainIndex = 0;
			}
		}

		lastChainTime = Time.time;
		// Asks the current group for a clip, then advances and wraps to 0 after the last group.
		// With three groups and a 1 second reset, quick calls use groups 0, 1, 2, 0; a pause of
		// more than 1 second starts again at 0.
		AnimConfig config = groups[chainIndex].getNextAnim();
		chainIndex++;
		if( chainIndex >= groups.Count )
		{
			chainIndex = 0;
		}

		return config;
	}

	public void addAnimGroup(AnimGroup animGroup)
	{
		this.groups.Add(animGroup);
	}

	public bool isEmpty()
	{
		if (groups.Count < 1 )
		{
			return true;
		}
		return false;
	}

	public void stopChain(Animation modelAnimation)
	{
		// Stops every clip named in every group on the given Animation component.
		foreach( AnimGroup group in this.groups ) {
			foreach( AnimConfig animConfig in group.listAnimConfig ) {
				modelAnimation.Stop(animConfig.name);
			}
		}
	}
}

public class AnimGroup
{
	public List<AnimConfig> listAnimConfig;
	public string groupName;
	public bool isChain;

	protected int chainIndex;
	protected float chainResetTime;
	protected float lastChainTime;

	public AnimGroup(string groupName)
	{
		this.groupName = groupName;
		this.listAnimConfig = new List<AnimConfig>();
	}

	public AnimGroup getCloneInstance()
	{
		// MemberwiseClone copies fields shallowly, so the clone shares listAnimConfig with the
		// original, while its stepping position and last-call time restart at zero.
		AnimGroup inst = (AnimGroup)this.MemberwiseClone();
		inst.lastChainTime = 0;
		inst.chainIndex = 0;
		return inst;
	}

	public AnimConfig getNextAnim()
	{
		if ( isChain == false ) {
			// Outside chain mode a clip is picked at random. The int overload of Random.Range
			// excludes its upper bound, so any index from 0 to Count-1 can come up.
			return listAnimConfig[UnityEngine.Random.Range(0, listAnimConfig.Count)];
		}

		// Uses the same ordered stepping and timeout rule as AnimGroupChain.getNextAnim, applied
		// to clips instead of groups.
		if (chainResetTime > 0)
		{
			if( Time.time - lastChainTime > chainResetTime )
			{
				chainIndex = 0;
			}
		}

		lastChainTime = Time.time;
		AnimConfig config = listAnimConfig[chainIndex];
		chainIndex++;
		if( chainIndex >= listAnimConfig.Count )
		{
			chainIndex = 0;
		}

		return config;
	}

	public void configAnimChain(float timeReset)
	{
		// Switches the group from random picks to ordered stepping. timeReset is the idle time in
		// seconds after which stepping restarts at the first clip.
		isChain = true;
		chainResetTime = timeReset;
	}

	public void configure(ActorModel actorModel, int animLayer, WrapMode wrap)
	{

		foreach( AnimConfig animConfig in this.listAnimConfig ) {
			// Each clip is configured through the actor model by name, with the group's layer and
			// wrap mode.
			actorModel.configureAnim(animConfig.name, animLayer, wrap);
		}
	}

	// returns null if not found
	public AnimConfig addAnim(Animation modelAnimation, string animName)
	{
		// Only clips present on the Animation component are added, each with AnimConfig defaults.
		if( modelAnimation[animName] != null ) {
			var animConfig = new AnimConfig(animName);
			listAnimConfig.Add(animConfig);
			return animConfig;
		}
		return null;
	}

	public bool isEmpty()
	{
		if (listAnimConfig.Count < 1)
		{
			return true;
		}
		return false;
	}
}
