/*
 * Runs a game character: it holds health, mana, level and experience, moves the actor through a
 * CharacterController each frame, resolves melee hits, blocks, parries, knockdowns and fall
 * damage, and keeps weapons, move animation groups and mount points in step with the inventory.
 * doMovement is the per-frame path: it scales or zeroes the move vector, folds in turning, applied
 * force and animation-driven pushes, adds gravity, then moves the controller and reacts to
 * landing. Melee runs from startMeleeAttack through doMeleeAttack and doHitCheck to checkHits,
 * which passes each verified target to the weapon's onHit, while onHit and onHitAbility on a
 * victim change its health and queue reaction animations. Hit, interrupt and attack times are kept
 * newest first in lists that isStunned, isInCombat and the time-since queries read at index 0. The
 * attribute manager, inventory and effect manager components are added on first access, and
 * subclasses supply player or NPC behaviour through the virtual hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements the InventoryListener callbacks, which reattach gear and rebind the weapon and its
/// animation groups when equipment changes.
/// </summary>
public class GameActor : Actor , InventoryListener
{
	// these are persistent
	public static int MAX_LEVEL = 100;
	/// <summary>
	/// Key names for the values marked persistent; nothing in this class reads or writes values
	/// through these keys.
	/// </summary>
	public static string PROP_CURRENT_HEALTH = "CurrentHealth";
	public static string PROP_CURRENT_MANA = "CurrentMana";
	public static string PROP_LEVEL = "Level";
	public static string PROP_XP = "XP";
	public static string PROP_POSITION = "Position";
	public static string PROP_FACING = "Facing";
	public static string PROP_DEAD = "Dead";
	public static string PROP_DEAD_REMOVED = "DeadRemoved";

	//non-persistent
	public enum CombatState 
	{
		/// <summary>
		/// States are grouped by weapon family; setCombatState moves between them and stamps
		/// timeCombatState, and isInCombat counts BLOCK and PARRY as combat whatever the timers
		/// say.
		/// </summary>
		NONE, UNSHEATHING, SHEATHING,		
		MELEE_IDLE, MELEE, MELEE_READY_POWER_ATTACK, MELEE_POWER_ATTACK, BLOCK, 
		BOW_IDLE, BOW_AIM, BOW_SHOOT,
		CROSSBOW_IDLE, CROSSBOW_AIM, CROSSBOW_SHOOT,
		GUN_IDLE, GUN_AIM, GUN_SHOOT,
		MAGIC_IDLE, MAGIC_HOLD, MAGIC_RELEASE,
		PARRY, SNEAK
	}

	/// <summary>
	/// Outcome picked in onHit: Hit unless the victim was blocking or parrying while facing the
	/// attacker; this class never produces Invalid.
	/// </summary>
	public enum HitResult
	{
		Hit, Block, Parry, Invalid
	}

	/// <summary>
	/// Set by startJump; doMovement keeps an airborne NPC on its jump heading for one second after
	/// this time.
	/// </summary>
	public float timeLastJump{get;set;} 

	/// <summary>
	/// Depends only on effectRidable, which setGameEffectRidable sets and dismount clears.
	/// </summary>
	public bool isRiding
	{
		get
		{
			if ( effectRidable == null )	
				return false;
			return true;
		}
	}

	/// <summary>
	/// Unscaled speed; calcBaseSpeed multiplies it by the ride or move speed attribute factor to
	/// produce speed.
	/// </summary>
	public float baseSpeed = 4; 
	public float speed = 4; // speed modified by factors such as weight, moodie, ridding, attributes
	public float gravity = -9.8f;
	public float jumpPower = 4f;
	public int currentHealth = 100;
	public int currentMana = 100;
	public int level = 1;
	/// <summary>
	/// Seconds after the latest hit taken or attack made during which isInCombat stays true;
	/// static, so one value for every actor.
	/// </summary>
	protected static float timeCombatFlag = 7; 
	public float timePowerAttackBonus{get;set;}
	public float powerAttackAttMod{get;set;}
	/// <summary>
	/// Progress toward the next level; addXP subtracts 100 per level gained, so after a call it is
	/// below 100.
	/// </summary>
	public float xp{get;set;}
	public bool canReceiveForce = true;

	/// <summary>
	/// Time of the latest knockdown; the large negative start keeps isKnockedDown false from the
	/// first frame.
	/// </summary>
	protected float timeKnockdown = -9999f;
	public float timeKnockdownReset = 2f;

	//scratch
	protected List<float> listTimeHit = new List<float>(); // array of floats
	/// <summary>
	/// Like listTimeHit, these lists are newest first: each record call inserts at index 0, so the
	/// time-since queries only need to read the first entry.
	/// </summary>
	protected List<float> listTimeInterrupt = new List<float>(); // array of floats
	protected List<float> listTimeAttack = new List<float>(); // array of floats
	protected List<GameModel> listGameModels = new List<GameModel>();  

	/// <summary>
	/// Candidates from checkHits keyed by distance, so iteration runs nearest first; key 0 pushes
	/// the player's current target to the front, and two colliders at exactly the same distance
	/// overwrite one another. doHitCheck clears it after each check.
	/// </summary>
	protected SortedList<float, GameObject> hitList = new SortedList<float,GameObject>();  
	/// <summary>
	/// Actors already struck in the current check, so an actor with several colliders is hit only
	/// once.
	/// </summary>
	protected List<GameActor> listActorsHit = new List<GameActor>();  
	protected int climbMask = 1 << MyGameMgr.LAYER_CLIMBABLE;

	/// <summary>
	/// Multiplier applied to moveDir each frame; updateMoveSpeedScale eases it toward
	/// targetMoveSpeedScale.
	/// </summary>
	public float moveSpeedScale = 1f;
	public float targetMoveSpeedScale = 1f;
	/// <summary>
	/// Velocity in units per second until doMovement multiplies it by deltaTime just before handing
	/// it to the controller.
	/// </summary>
	public Vector3 moveDir;
	protected Vector3  lastMoveDir;
	/// <summary>
	/// Horizontal heading captured at jump time from the previous frame's move vector.
	/// </summary>
	protected Vector3  jumpDir;
	/// <summary>
	/// Vertical velocity; gravity accumulates into it while airborne and every grounded frame
	/// resets it to -3.
	/// </summary>
	public float moveY;
	/// <summary>
	/// Per-second decay of applied force power in updateAppliedForce.
	/// </summary>
	protected float friction = 20f;
	public float timeLastGrounded = 0;

	public ActionTimer timerAttack;
	public ActionTimer timerMove;
	public ActionTimer timerSpecial;
	public CombatState combatState;
	/// <summary>
	/// Smallest dot of the ground normal with up that counts as walkable; doMovement sets it to 0.3
	/// where climbing is allowed and 0.5 elsewhere.
	/// </summary>
	protected float minGroundNormal = 0.5f;
	/// <summary>
	/// Fraction of max mana drained by each block or parry; with max mana 200 that is 20 points.
	/// </summary>
	protected float baseDefendEnergyFactor = 0.1f;

	public	ActorWeapon	currentWeapon;
	public bool isClimbing = false;
	public bool isFlying = false;
	/// <summary>
	/// Set by setWeapon to weapon range plus controller radius, or 100 for ranged weapons;
	/// checkHits ignores colliders farther than this.
	/// </summary>
	public float maxAttackRange;
	/// <summary>
	/// Dot threshold that isInView and isInViewWithRaycast pass to isPositionInView.
	/// </summary>
	public float minDotView = 0.85f;
	public Footstep footstep = null;
	public GameObject prefabDeathEffect;
	/// <summary>
	/// Set once by setCurrentHealth when health reaches 0; nothing in this class sets it back to
	/// false.
	/// </summary>
	protected bool hasDied = false;
	/// <summary>
	/// Damage the player has dealt to this actor while it was alive, summed by applyHealthChange.
	/// </summary>
	protected int playerDamageTotal = 0; 


	/// <summary>
	/// Time of the last combat state change, compared by isCombatStateTimeElapsed.
	/// </summary>
	protected float timeCombatState;
	protected float timeForceStart;//time when force was added
	/// <summary>
	/// forcePower and vForceDir build up over applyForce calls and decay together in
	/// updateAppliedForce.
	/// </summary>
	protected float forcePower;
	protected Vector3 vForceDir;
	protected 	Transform tCam;
	
	protected GameModel 		gameModel;
	/// <summary>
	/// This actor's latest attack configuration: its shake values drive camera shake and a victim's
	/// knockdown chance, and its hit direction and animation layer shape how victims react.
	/// </summary>
	protected AnimConfig	lastAttackAnimConfig;
	protected AnimationState lastAttackAnimState;
	protected AnimTrack animTrack;
	protected AnimMove animMove;
	protected Vector3 animMoveDir;
	/// <summary>
	/// Window during which updateAnimationMovement pushes the actor along animMoveDir.
	/// </summary>
	protected float timeAnimMoveStart;
	protected float timeAnimMoveEnd;
	
	protected AttributeMgr attributeMgr;
	protected Inventory myInventory;
	
	//scratch
	protected RaycastHit[] hitInfoArray;

	protected ActorStateMgr stateMgr;

	protected GameEffectMgr myGameEffectMgr; 
	/// <summary>
	/// Non-null exactly while riding; isRiding reads nothing else.
	/// </summary>
	protected GameEffectRidable effectRidable; 

	/// <summary>
	/// Normal of the surface under the actor, compared with minGroundNormal in doMovement to detect
	/// slopes too steep to stand on.
	/// </summary>
	protected Vector3 groundNormal;
	protected RaycastHit groundHitInfo;
	/// <summary>
	/// Grounded state at the end of the previous doMovement, used to spot the landing frame and
	/// passed to the footstep handler.
	/// </summary>
	protected bool groundedLastFrame;

	protected bool sneak=false;

	/// <summary>
	/// The setter fires onEnterSneak or onLeaveSneak only when the value actually changes, so
	/// assigning the same value twice calls no hook.
	/// </summary>
	public bool isSneaking
	{
		get{return sneak;}
		set
		{
			if ( value == true )
			{
				if ( sneak == false )
				{
					sneak = true;
					onEnterSneak();
				}
			}
			else // unsneak
			{
				if ( sneak == true )
				{
					sneak = false;
					onLeaveSneak();
				}
			}
		}
	}

	protected bool swim=false;
	/// <summary>
	/// Same change-only pattern as isSneaking, firing onEnterSwim or onLeaveSwim.
	/// </summary>
	public bool isSwimming
	{
		get{return swim;}
		set
		{
			if ( value == true )
			{
				if ( swim == false )
				{
					swim = true;
					onEnterSwim();
				}
			}
			else // unswim
			{
				if ( swim == true )
				{
					swim = false;
					onLeaveSwim();
				}
			}
		}
	}

	protected bool m_sheathe = false;
	/// <summary>
	/// The flag flips at once, while the started coroutine plays the animation and moves weapon
	/// mounts after a short delay; assigning the current value starts nothing.
	/// </summary>
	public bool sheathedWeapons 
	{
		get{return m_sheathe;}
		set
		{
			if ( value == true )
			{
				if ( m_sheathe == false )
				{
					m_sheathe = true;
					onSheathe();
				}
			}
			else // unsheathe
			{
				if ( m_sheathe == true )
				{
					m_sheathe = false;
					onUnsheathe();
				}
			}
		}
	}

	public bool isTurning = false;

	/// <summary>
	/// Riding uses the ride speed bonus, otherwise the move speed bonus; baseSpeed 4 with a
	/// returned factor of 1.25 gives 5.
	/// </summary>
	protected float calcBaseSpeed()
	{
		if (isRiding)
			return baseSpeed * attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.RIDE_SPEED_BONUS);		
		return baseSpeed * attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.MOVE_SPEED_BONUS);
	}


	public void resetSpeed()
	{
		speed = calcBaseSpeed();
	}

	/// <summary>
	/// Shared scratch vector written by getLookRotation, updateMoveDir and turnTowardsPosition.
	/// </summary>
	private Vector3 diff = Vector3.zero;

	/// <summary>
	/// Adds an AttributeMgr component the first time it is read and caches it; the setter discards
	/// its value.
	/// </summary>
	public AttributeMgr attMgr
	{
		get
		{
			if ( attributeMgr == null )
			{
				attributeMgr = gameObject.AddComponent(typeof(AttributeMgr)) as AttributeMgr;
				return attributeMgr;
			}
			else
				return attributeMgr;
		}
		set{ ; }
	}

	/// <summary>
	/// Adds and caches an Inventory component on first read, the same way attMgr does; the setter
	/// discards its value.
	/// </summary>
	public Inventory inventory
	{
		get{
			if ( myInventory == null )
			{
				myInventory = gameObject.AddComponent(typeof(Inventory)) as Inventory;
				return myInventory;
			}
			else
				return myInventory;		
		}
		set{;}
	}
	
	/// <summary>
	/// Adds and caches a GameEffectMgr component on first read; the setter discards its value.
	/// </summary>
	public GameEffectMgr gameEffectMgr
	{
		get{
			if ( myGameEffectMgr == null )
			{
				myGameEffectMgr = gameObject.AddComponent(typeof(GameEffectMgr)) as GameEffectMgr;
				return myGameEffectMgr;
			}
			else
				return myGameEffectMgr;		
		}
		set{;}
	}



	public GameEffectRidable getGameEffectRidable()
	{
		return effectRidable;
	}

	public virtual void setGameEffectRidable(GameEffectRidable ridable)
	{
		effectRidable = ridable;
	}

	/// <summary>
	/// Returns the camera to third person, removes the ridable effect from the effect manager and
	/// clears it, which makes isRiding false.
	/// </summary>
	public void dismount() 
	{
		CameraMgr.instance.cameraModeId = CameraMgr.Mode.Third;
		gameEffectMgr.removeGameEffect(effectRidable);
		effectRidable = null;
	}

	/// <summary>
	/// Riding is refused while swimming or under indoor world lighting; otherwise the player's
	/// current scene info decides, and a scene with no info forbids it. The player's scene is used
	/// even when this is called on another actor.
	/// </summary>
	public bool canRideHere()
	{
		if ( isSwimming )
			return false;
		if ( LightMgr.instance != null )
			if ( LightMgr.instance.worldLightMode == LightMgr.WorldLightMode.INDOOR ) 
				return false;

		if ( GameConfig.getSceneInfo(GameActorPlayer.instance.currentScene) != null )
			return (GameConfig.getSceneInfo(GameActorPlayer.instance.currentScene).allowRiding);
		return false;
	}

	/// <summary>
	/// Ignored while stunned or knocked down. Jump power is scaled by the jump bonus as a
	/// percentage: power 4 with bonus 25 gives 4 * 0.01 * 125 = 5. The heading comes from the
	/// previous frame's move vector flattened to y = 0, and clearing isClimbing lets gravity apply
	/// again in doMovement.
	/// </summary>
	public void startJump(Vector3 jumpDirection)
	{
		if ( !isStunned() && !isKnockedDown() )
		{
			float jump = jumpPower; 
			jump *= 0.01f * ( 100 + attMgr.getAttributeValue(Attribute.AttributeId.JUMP_BONUS) );
			moveY = jump;
			jumpDir = lastMoveDir;
			jumpDir.y = 0;
			timeLastJump = Time.time;
			print ("jumpPower: " + jumpPower + " with bonus: " + jump + " dir: " + jumpDir );
			isClimbing = false;
		}
	}

	public ActorStateMgr getStateMgr()
	{
		return stateMgr;
	}

	public GameModel getGameModel()
	{
		return gameModel;
	}
	public virtual List<GameModel> getGameModels()
	{
		return listGameModels;
	}


	public float getMoveY()
	{
		return moveY;
	}
	public bool isDead()
	{
		return hasDied;
	}

	public virtual bool isPlayer()
	{
		return false;
	}

	/// <summary>
	/// Null items and item types with no equip slot are ignored; otherwise the inventory equips the
	/// item into the slot derived from its type.
	/// </summary>
	public void equipItem(ItemInstance item)
	{		
		if ( item == null )
			return;

		Inventory.EquipSlot slot = ItemDefMgr.getEquipSlotFromItemType(item.def.type);
		if ( slot != Inventory.EquipSlot.NONE)
		{
			inventory.equip(item,slot );			
		}
	}

	/// <summary>
	/// Emptying the primary slot also drops the current weapon, which puts combat state back to
	/// NONE through setWeapon.
	/// </summary>
	public void unequipItem(ItemInstance item)
	{
		print ("unequip item: " + item.def.name);

		Inventory.EquipSlot slot = ItemDefMgr.getEquipSlotFromItemType(item.def.type);		
		if ( slot != Inventory.EquipSlot.NONE)
		{
			inventory.unequip(slot);
			if ( slot == Inventory.EquipSlot.PRIMARY)
				setWeapon( null );
		}
	}

	protected virtual void onEnterSneak()
	{
	}

	protected virtual void onLeaveSneak()
	{
	}

	protected virtual void onEnterSwim()
	{
	}

	protected virtual void onLeaveSwim()
	{
	}

	/// <summary>
	/// For NPCs the push runs opposite the player's facing, except for an actor named Archmage,
	/// which moves along its own forward; for the player it follows the animation's direction
	/// relative to its own facing. The push starts after delay and lasts duration, so delay 0.2 and
	/// duration 0.5 at time 10 push from 10.2 to 10.7. A positive jumpPower adds to vertical
	/// velocity at once.
	/// </summary>
	public virtual void handleAnimationMove(AnimMove animMove)
	{
		this.animMove = animMove;

		if ( isPlayer() == false )
		{
			//ARCHMAGE HACK
			if ( name == "Archmage" )
			{
				animMoveDir = myTransform.forward;
			}
			else
			{
				animMoveDir = -GameActorPlayer.instance.myTransform.forward;
			}
			animMoveDir.y = 0;
			animMoveDir.Normalize();			
		}
		else
		{
			if ( animMove.dir == AnimMove.Dir.RIGHT)
				animMoveDir = myTransform.right;
			else if ( animMove.dir == AnimMove.Dir.LEFT )
				animMoveDir = -myTransform.right;
			else if ( animMove.dir == AnimMove.Dir.BACKWARD )
				animMoveDir = -myTransform.forward;
			else
				animMoveDir = myTransform.forward;
		}
		timeAnimMoveStart = Time.time + animMove.delay ;
		timeAnimMoveEnd = timeAnimMoveStart + animMove.duration ;
		if ( animMove.jumpPower > 0 )
		{
			moveY += animMove.jumpPower;
		}
	}


	/// <summary>
	/// Height difference is dropped so the rotation is yaw only.
	/// </summary>
	public Quaternion getLookRotation(GameActor actor)
	{
		diff = actor.myTransform.position - myTransform.position;
		diff.y = 0;
		return Quaternion.LookRotation(diff.normalized);	

	}

	/// <summary>
	/// Adds the push each frame inside the window and clears animMove once past its end; doMovement
	/// calls it before the deltaTime scaling, so animMove.speed is in units per second.
	/// </summary>
	protected void updateAnimationMovement()
	{
		if ( animMove == null )
			return;
		if ( Time.time >= timeAnimMoveStart )
			moveDir += animMoveDir * animMove.speed;
		if ( Time.time > timeAnimMoveEnd) 
			animMove = null;
	}

	public void clearAnimMove()
	{
		animMove = null;
	}


	/// <summary>
	/// Forces add up: directions sum without normalising and powers sum, so two hits of power 5
	/// give power 10 along the combined direction.
	/// </summary>
	public void applyForce(Vector3 forceDir, float forcePower )
	{
		timeForceStart = Time.time;
		this.forcePower += forcePower; 
		vForceDir  += forceDir;		
	}


	/// <summary>
	/// Power drops by friction each second, so with friction 20 a power of 10 lasts half a second,
	/// after which power and direction reset together.
	/// </summary>
	protected void updateAppliedForce()
	{
		if ( forcePower <= 0 )
			return;
		moveDir += forcePower  * vForceDir;
		forcePower -= friction * Time.deltaTime;
		if ( forcePower <= 0 )
		{
			forcePower = 0;
			vForceDir = Vector3.zero;
		}
	}
	
	/// <summary>
	/// NPCs only: while grounded and not strafing or backing up, turns toward the move direction;
	/// if the point ahead is still out of view after this turn step, movement is cancelled and
	/// isTurning set so the actor turns in place first.
	/// </summary>
	public void updateLookDir()
	{
		if ( moveDir != Vector3.zero && isPlayer() == false )
		{
			isTurning = false;
			if ( moveStateBase != MoveState.STRAFE_LEFT && moveStateBase != MoveState.STRAFE_RIGHT && moveStateBase != MoveState.MOVE_BACK)
			{
				if ( isFlying || controller.isGrounded == false )
				{
					return;
				}

				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(moveDir, Vector3.up), Time.deltaTime * getStateMgr().turnRateMultiplier);
				if ( isPositionInView(myTransform.position + moveDir) == false)
				{
					moveDir = Vector3.zero;
					isTurning = true;
				}
			}
		}
	}

	protected bool isCombatStateTimeElapsed(float totalTime)
	{
		if ( Time.time - timeCombatState > totalTime )
			return true;
		return false;
	}	

	protected virtual void updateCombatState()
	{
	}

	/// <summary>
	/// Seconds since the latest recorded hit, or 9999 if none has been recorded.
	/// </summary>
	public float timeSinceHit()
	{
		if ( listTimeHit.Count > 0 )
			return Time.time - listTimeHit[0];
		return 9999f;

	}

	public float timeSinceInterrupt() 
	{
		if ( listTimeInterrupt.Count > 0 )
			return Time.time - listTimeInterrupt[0];
		return 9999f;
	}

	/// <summary>
	/// Hit at time 10 with no attacks: true at 16, false at 17.5 with the default 7 second window;
	/// blocking or parrying makes it true regardless.
	/// </summary>
	public bool isInCombat()
	{
		if ( listTimeHit.Count > 0 && 
			listTimeHit[0] > Time.time - timeCombatFlag )
			return true;
		if ( listTimeAttack.Count > 0 &&  
			listTimeAttack[0] > Time.time - timeCombatFlag )
			return true;
		if ( combatState == CombatState.BLOCK || combatState == CombatState.PARRY )
			return true;
		return false;
	}
	
	public float getTimeSinceLastAttack()
	{
		if ( listTimeAttack.Count > 0 )
			return Time.time-listTimeAttack[0];
		return 9999f;
	}

	public bool hasTimeElapsedSinceAttack(float t)
	{
		if ( getTimeSinceLastAttack() >= t )
			return true;
		return false;
	}


	public void recordAttackTime()
	{
		listTimeAttack.Insert(0, Time.time);
	}

	public void recordHitTime()
	{
		listTimeHit.Insert(0, Time.time);
		LogMgr.log(MyGameMgr.LOG_COMBAT, name + " times Hit: " + listTimeHit.Count );
	}

	public void recordInterruptTime()
	{
		listTimeInterrupt.Insert(0, Time.time);
	}

	/// <summary>
	/// percent is a fraction of max health; the amount is scaled by the regen bonus and truncated,
	/// with a floor of 1 point. Max 200, percent 0.01 and factor 1.5 give 3.
	/// </summary>
	protected void regenHealth(float percent)
	{
		int amt = (int) (getMaxHealth() * percent);
	    
		amt = (int)( amt * attributeMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.HEALTH_REGEN_BONUS));
		if ( amt < 1 )
			amt = 1;
		applyHealthChange(amt, null);
	}

	protected void regenMana(float percent)
	{
		int amt = (int)( getMaxMana() * percent );
		amt = (int)( amt * attributeMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.MANA_REGEN_BONUS));
		if ( amt < 1 )
			amt = 1;
		applyManaChange(amt, null);
	}

	/// <summary>
	/// Overflow carries across levels: xp 90 plus 230 gives 320, which loops through three level
	/// ups and leaves 20.
	/// </summary>
	public void addXP(float relXP)
	{
		if ( level == MAX_LEVEL )
			return;
		xp += relXP;
		while ( xp >= 100 )
		{
			onLevelUp();
			xp -= 100;
		}

	}

	/// <summary>
	/// Grants an attribute point, plus a talent point for the player, and refills health to the new
	/// maximum; a pooled level-up particle is placed at the controller centre, parented to the
	/// actor and handed back to the pool.
	/// </summary>
	protected void onLevelUp()
	{
		level++;
		attMgr.attributePointsToSpend++;
		if ( isPlayer() )
			asPlayer().talentMgr.talentPointsToSpend++;
		setCurrentHealth( getMaxHealth() );
		GameObject part = ObjectPoolMgr.instance.retrieveAutoObject("particles/LevelUp");
		part.transform.position = myTransform.position + getCharacterController().center;
		part.transform.parent = myTransform;
		ObjectPoolMgr.instance.returnObjectSaveParent(part, 4f, 2f ); 

		if (isPlayer())
			GameEventLog.instance.onGameEvent("LEVEL UP");
	}

	/// <summary>
	/// The leave hook runs with the old state before assignment and the enter hook with the new one
	/// after; setting the current state again calls no hook and keeps the state timer.
	/// </summary>
	public void setCombatState(CombatState state)
	{
		if ( combatState != state )
		{
			onLeaveCombatState(combatState);
			combatState = state;
			timeCombatState = Time.time;
			onEnterCombatState(combatState);
		}
	}


	protected virtual void onEnterCombatState(CombatState state)
	{}

	protected virtual void onLeaveCombatState(CombatState state)
	{}

	/// <summary>
	/// Direct cast that throws if this actor is not a GameActorPlayer; every call in this class is
	/// guarded by isPlayer.
	/// </summary>
	public GameActorPlayer asPlayer()
	{
		return (GameActorPlayer)this;
	}

	public GameActorNpc asNpc()
	{
		return (GameActorNpc)this;
	}

	/// <summary>
	/// Builds the effect from its definition, sets its level and registers it on this actor aimed
	/// at the preferred target.
	/// </summary>
	public GameEffect createEffect(string effectId, int effectLevel)
	{
		GameEffect effect = GameEffect.createGameEffectInstance( EffectDefMgr.getEffectDef(effectId) );
		effect.effectLevel = effectLevel;
		gameEffectMgr.addGameEffect(effect, this, getPreferredTarget() );
		return effect;
	}

	public void startMeleeAttack(float swingTime)
	{
		StartCoroutine(doMeleeAttack(swingTime));
	}

	/// <summary>
	/// Records the attack and starts the weapon swing, waits swingTime seconds of game time, then
	/// checks hits only if the latest interrupt is older than the swing; an interrupt during the
	/// swing cancels the strike.
	/// </summary>
	IEnumerator doMeleeAttack(float swingTime)
	{
		recordAttackTime();
		currentWeapon.onSwing();
		float timeElapsed = 0;
		while ( timeElapsed < swingTime )
		{
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		if ( timeSinceInterrupt() > swingTime )
		{
			doHitCheck();
		}
			
	}

	public virtual GameActor getPreferredTarget()
	{
		 return stateMgr.targetEnemy;
	}

	/// <summary>
	/// Shakes the camera when the latest attack config asks for it, hits at most three targets,
	/// then empties both scratch collections so the next check starts clean.
	/// </summary>
	public void doHitCheck()
	{
		if ( canAttack() == false )
			return;
		if ( lastAttackAnimConfig != null && lastAttackAnimConfig.shakeDuration > 0)
		{
			CameraMgr.instance.shakeCamera(myTransform.position, lastAttackAnimConfig.shakePower, lastAttackAnimConfig.shakeDuration);
		}

		checkHits(getPreferredTarget(), currentWeapon, 3 );
		hitList.Clear();
		listActorsHit.Clear();
	}

	/// <summary>
	/// A dead actor resets its weapon instead of firing; otherwise the attack is recorded and the
	/// weapon releases, with camera shake only for the player.
	/// </summary>
	public void startRangedAttack()
	{
		if ( isDead() )
		{
			currentWeapon.onReset();
			return;
		}
		recordAttackTime();
		//release the projectile as the bow/gun fires at the targetted enemy
		currentWeapon.onRelease();
		if (isPlayer() )
		{ 
			CameraMgr.instance.shakeCamera(myTransform.position, currentWeapon.cameraShakePower, currentWeapon.cameraShakeDuration);
		}

	}

	// for max targets to hit
	public void checkHits(GameActor preferredTarget, ActorWeapon weapon, int maxNumberOfTargets)
	{
		// Casts a 0.4 radius capsule one unit tall for 50 units, forward or toward the preferred
		// target when it is in view, against the weapon's layers plus world objects. Hits within
		// maxAttackRange, measured to each collider's closest bound point, go into hitList by
		// distance. Walking nearest first, actors that pass verifyHit are struck once each, while
		// other objects get an impact effect, an impulse and a WorldTarget notification; both
		// kinds count toward maxNumberOfTargets.
		int hitCount = 0;
		int hitWorldCount = 0;
		GameActor targetHit = null;

		// do a check on world layers
		int fullMask = getWeaponEffectLayerList().layerMask;
		// Masking the layer index with 31 keeps the shift inside the 32 mask bits.
		fullMask |= 1 << (MyGameMgr.LAYER_WORLD_OBJECT & 31);

		Vector3 lookDir = myTransform.forward;
		Vector3 origin = myTransform.position;
		if ( preferredTarget != null && isInView(preferredTarget) )
		{
			lookDir = preferredTarget.myTransform.position - myTransform.position;
			lookDir.Normalize();		
		}
		hitInfoArray = Physics.CapsuleCastAll(origin, origin + Vector3.up, 0.4f,
		                                      lookDir, 50f, fullMask);
		Debug.DrawRay(origin, lookDir * maxAttackRange, Color.white, 3f);
		for ( int i = 0; i < hitInfoArray.Length; i++)
		{
			float dist = Vector3.Distance(myTransform.position, hitInfoArray[i].collider.ClosestPointOnBounds(myTransform.position) );
			if ( dist <= maxAttackRange)
			{
				if ( isPlayer() && GameActorPlayer.instance.isMyTarget(hitInfoArray[i].collider.gameObject)) 
				{
					// The player's own target is keyed at distance 0 so it sorts first.
					hitList[0f] = hitInfoArray[i].collider.gameObject;
				}
				else
					hitList[dist] = hitInfoArray[i].collider.gameObject;					

			}
			else
			{
				print ("target too far away: " + hitInfoArray[i].collider.gameObject.name + " range:  " + maxAttackRange + " distance : " + dist );
			}
		}

		foreach ( GameObject go in hitList.Values )
		{
			if ( hitCount < maxNumberOfTargets)
			{
				// Objects on the weapon's effect layers are treated as actors; anything else the
				// world-object bit matched is handled as a world object.
				if ( getWeaponEffectLayerList().containsLayer(go.layer) )
				{
					targetHit = go.transform.root.gameObject.GetComponent<GameActor>();
					if ( targetHit != null )
					{
						if ( listActorsHit.Contains(targetHit) == false )
						{
							if ( targetHit.verifyHit(weapon) )
							{
								Vector3 hitPoint = go.collider.ClosestPointOnBounds(origin);
                                currentWeapon.onHit(targetHit, hitPoint ) ;

								listActorsHit.Add(targetHit);
								hitCount++;
							}
						}
					}
				}
				else
				{
					hitCount++;
					hitWorldCount++;
					print ("hit object: " + go.name ); 

			        // The impact point starts at the weapon and is moved onto the struck
			        // collider's bounds when it has one.
			        Vector3 particlePos = weapon.transform.position; 
					if ( go.collider != null )
					{
						particlePos = go.collider.ClosestPointOnBounds(particlePos);
			        }
						currentWeapon.onHit(null, particlePos); 
	
					if ( go.rigidbody != null )
					{
						// Impulse along (1, 1, 1) scaled by the weapon's knockback, applied at the
						// attacker's position.
						go.rigidbody.AddForceAtPosition(Vector3.one * weapon.knockbackPower, myTransform.position, ForceMode.Impulse);
					}


					WorldTarget wt = go.GetComponent<WorldTarget>();
					if ( wt != null )
					{
						wt.onHit(particlePos, weapon.getItemDefWeapon().damageType );
					}					
				}
			}
		}
		
			
	}
	
	
	/// <summary>
	/// Flat move vector toward pos at full speed: a target 3 right and 4 ahead with speed 4 gives
	/// (2.4, 0, 3.2).
	/// </summary>
	public void updateMoveDir(Vector3 pos)
	{
		diff = pos - myTransform.position;
		moveDir = diff;
		moveDir.y = 0;
		moveDir.Normalize();
		moveDir *= speed;
	}
	
	/// <summary>
	/// One slerp step per call; repeated calls converge on facing pos at a rate set by the state
	/// manager's turn multiplier.
	/// </summary>
	public void turnTowardsPosition(Vector3 pos)
	{
		diff = pos - myTransform.position;
		diff.y = 0;
		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(diff.normalized, Vector3.up), Time.deltaTime * getStateMgr().turnRateMultiplier);
	}

 
	public bool isSlidingSlope { get; set; }
	public Vector3 climbNormal { get; set; }
	public bool canClimbHere { get; set; }
	
	public void doMovement()
	{
		// Saved before any scaling so startJump takes the frame's intended heading.
		lastMoveDir = moveDir;
		// Dead actors only fall: gravity accumulates while airborne and horizontal motion is
		// dropped, and nothing else in this method runs.
		if ( hasDied )
		{
			moveStateBase = MoveState.DEAD;
			if ( controller != null && controller.isGrounded == false )
			{
				moveY += gravity * Time.deltaTime;
				moveDir = Vector3.zero;
				moveDir.y = moveY;					
				controller.Move(moveDir);
			}
			return;
		}
		// Airborne NPCs keep their jump heading for one second after jumping.
		if ( controller.isGrounded == false && isPlayer() == false && (Time.time - timeLastJump < 1f) )
		{
			moveDir.x = jumpDir.x;
			moveDir.z = jumpDir.z;			
		}

		updateMoveSpeedScale();
		moveDir *= moveSpeedScale;

		// When not flying, stun, knockdown or a move timer that is not ready stop horizontal
		// motion and force the IDLE move state.
		if ( isFlying == false )
		{
			if ( isStunned() || isKnockedDown()) 
			{
				moveDir.x = 0;
				moveDir.z = 0;
				moveStateBase = MoveState.IDLE;
			}
		
			if ( timerMove.isReady() == false )
			{
				moveDir.x = 0;
				moveDir.z = 0;
				moveStateBase = MoveState.IDLE;
			}		
		}
		
		// Turning, applied force and animation pushes run after the freeze, so knockback and
		// animation motion still move a stunned or knocked-down actor.
		updateLookDir();
		updateAppliedForce();
		updateAnimationMovement();

		// Climbing and flying take moveY as set, with no gravity.
		if ( isClimbing || isFlying )
		{
			moveDir.y = moveY;
		}
		else
		{
			moveY += gravity * Time.deltaTime;
			moveDir.y = moveY;			
		}

		// From here moveDir is a displacement for this frame rather than a velocity.
		moveDir *= Time.deltaTime;
		isSlidingSlope = false;
		// Only a grounded player on foot gets the slope test; other actors walk any slope the
		// controller allows.
		if ( !isFlying && !isClimbing && !isSwimming && controller.isGrounded && isPlayer() )
		{
			if ( canClimbHere)
			minGroundNormal = 0.3f;
			else
			minGroundNormal = 0.5f;
	
			// A dot of 0.4 (about 66 degrees) counts as too steep at the 0.5 threshold but
			// walkable at 0.3 where climbing is allowed. Too steep pushes the controller along the
			// normal, and isSlidingSlope is set when a short downward ray finds no world ground
			// within 0.1 below the feet.
			if ( Vector3.Dot(groundNormal, Vector3.up) < minGroundNormal )
			{
				if ( (controller.collisionFlags & CollisionFlags.Below ) != 0)
				{
					controller.Move(new Vector3(groundNormal.x, gravity * groundNormal.y, groundNormal.z) * Time.deltaTime);
				}
				else if ( (controller.collisionFlags & CollisionFlags.Sides ) != 0 )
				{
					controller.Move(new Vector3(groundNormal.x, gravity * groundNormal.y, groundNormal.z) * Time.deltaTime);
				}

				//check for standing on something really high
				if ( Physics.Raycast(myTransform.position + 0.1f * Vector3.up, -Vector3.up, out groundHitInfo, 0.2f, MyGameMgr.layerMaskWorldWithDefault ) == false )
				{				
					isSlidingSlope = true;
				}
			}		
		}
		
		controller.Move(moveDir);
		
		if ( controller.isGrounded )
		{
			timeLastGrounded = Time.time;

			// Landing after falling faster than 5 units per second plays the land animation; for
			// the player, faster than 8 also shakes the camera and applies fall damage.
			if ( groundedLastFrame == false && moveY < -5 )
			{
				gameModel.queueAnimation(GameModel.ANIM_LAND, gameModel.landAnimBlendTime);
				if ( isPlayer() )
				{
					CameraMgr.instance.cameraMode.onLanded(-moveY);
					if ( moveY < -8 )
					{
						print ("fall damage moveY: " + moveY);
						CameraShakeHandler.instance.shake(GameActorPlayer.instance.myTransform.position, -moveY, 0.4f );
								calcFallDamage();
					}
				}
			}
			// A small constant downward speed keeps the controller pressing into the ground on
			// every grounded frame.
			moveY = -3f;
		
			groundedLastFrame = true;
		}
		else
		{
			groundedLastFrame = false;
			// Past 50 units per second downward, fall damage applies on each airborne frame, for
			// any actor.
			if ( moveY < -50 )
			{
				calcFallDamage();
			}
		}

		if ( footstep != null )
			footstep.onMovement(moveStateBase, moveSpeedScale, groundedLastFrame, isSneaking,isSwimming); 

		gameModel.updateModelAnimation();
	}

	/// <summary>
	/// Fall speed minus 8 times the resist factor, floored at 0, is squared, and actors below level
	/// 4 get 50 off. moveY -12 with factor 1 gives 12 - 8 = 4, squared 16, which a level 3 actor
	/// takes as nothing and a level 5 actor as 16 damage.
	/// </summary>
	protected void calcFallDamage()
	{
		int damage = (int)(-moveY);
		damage = (int)(damage - 8*attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.FALL_DAMAGE_RESIST));
		print ("fall damage1: " + damage);
		if ( damage < 0 )
			damage = 0;
		int damage2 = damage * damage;
		print ("fall damage2: " + damage);
		if ( level < 4 )
			damage2 -= 50;
		print ("fall damage3: " + damage);
		if ( damage2 <= 0 )
			return;

		print ("fall damage: " + damage2);
		applyHealthChange(-damage2, null); 
		if ( isDead() == false )
			SoundPoolMgr.instance.getSoundPoolCombatSource(gameModel.combatSourcePoolId).playPoolClip(gameObject, SoundPoolCombatSource.EventId.PAIN);
	}


	protected float getStealthSpeedScale()
	{
		// The floor of 0.25 applies before the stealth move attribute adds its percent.
		return 0.25f + attMgr.getAttributeValueAsPercent(Attribute.AttributeId.STEALTH_MOVE);
	}

	/// <summary>
	/// Lerps 5 * deltaTime of the way each frame, about 8 percent at 60 frames per second; when the
	/// target is zero the scale snaps to exactly 0 once it is approximately there.
	/// </summary>
	protected void updateMoveSpeedScale()
	{
		if ( targetMoveSpeedScale == 0)
		{
			if ( Mathf.Approximately(moveSpeedScale, 0f) )
			{
				moveSpeedScale = 0;
			}
			else
			{
				moveSpeedScale = Mathf.Lerp(moveSpeedScale, targetMoveSpeedScale, Time.deltaTime * 5f);
			}
		}
		else
		{
			moveSpeedScale = Mathf.Lerp(moveSpeedScale, targetMoveSpeedScale, Time.deltaTime * 5f);
		}
	}
	
	/// <summary>
	/// Sneaking applies the stealth cap at once; otherwise the scale eases back to 1.
	/// </summary>
	public void setMoveSpeedScaleDefault()
	{
		if ( isSneaking )
		{
			setMoveSpeedScaleImmediate( getStealthSpeedScale() ); 
		}
		else
			targetMoveSpeedScale = 1f;
	}
	
	/// <summary>
	/// While sneaking the requested scale is clamped to the stealth cap, so 1.0 with a cap of 0.4
	/// becomes 0.4; otherwise it is taken as given.
	/// </summary>
	public void setMoveSpeedScale(float f)
	{
		float mod;
		if ( isSneaking )
		{
			mod = Mathf.Clamp(f, 0f, getStealthSpeedScale());
		}
		else
			mod = f;
		targetMoveSpeedScale = mod;
	}

	/// <summary>
	/// Scratch value shared with getManaCost.
	/// </summary>
	float scratchModFactor;
	public void setMoveSpeedScaleImmediate(float f)
	{
		if ( isSneaking )
		{
			scratchModFactor = Mathf.Clamp(f, 0f, getStealthSpeedScale());
		}
		else
			scratchModFactor = f;
		moveSpeedScale = scratchModFactor;
		targetMoveSpeedScale = scratchModFactor;
	}
	
	
	public virtual void onAttack()
	{
	}

	protected void createDeathEffect()
	{
		
		// With no death prefab nothing is spawned; otherwise a pooled copy appears at the actor
		// and goes back to the pool after 4 seconds.
		if ( prefabDeathEffect != null)
		{
			GameObject	go = ObjectPoolMgr.instance.retrieveAutoObject(prefabDeathEffect);
			go.transform.position = myTransform.position; 
			ObjectPoolMgr.instance.returnObject(go, 4f);
		}
	}	
		
	public virtual void onDeath()
	{
	}
	
	public virtual void onSkillSuccess(Attribute.AttributeId attId, int successTargetLevel)
	{
	}

	public virtual void onHit(ActorWeapon weapon)
	{
		// Hits on a dead actor are ignored before any time is recorded.
		if ( hasDied)
		{
			print ("weapon hit dead actor");
			return;
		}
		recordHitTime();

		// Being hit ends sneaking, and an attacker that was sneaking gets a stealth skill success
		// at the victim's level.
		isSneaking		 = false;
		if ( weapon.actor.isSneaking )  
		    weapon.actor.onSkillSuccess( Attribute.AttributeId.STEALTH, level );

		int finalDamage = MyGameMgr.getInstance().calcWeaponDamage(this, weapon);
		GameActor.HitResult		  result	    = GameActor.HitResult.Hit;
		// A block counts only when facing the attacker: it pushes the attacker's next attack back
		// a second, drains a tenth of max mana and subtracts the shield's block power.
		if ( combatState == CombatState.BLOCK)
		{
			if ( isInView(weapon.actor ) )
			{
				result = GameActor.HitResult.Block;
				weapon.actor.timerAttack.resetWithInterval(1.0f);
				print ("Blocked Power:" + getBlockPower());
				float blockPowerDrain = baseDefendEnergyFactor;
				applyManaChange( (int)(-blockPowerDrain*getMaxMana()), weapon.actor);
				finalDamage -= getBlockPower();				
			}
		}
		else if ( combatState == CombatState.PARRY && isInView(weapon.actor) && weapon.getWeaponType() != ActorWeapon.WeaponType.RANGED )
		{
			// Parry works only against non-ranged weapons in view, subtracting parry power and
			// draining the same mana as a block.
			result = GameActor.HitResult.Parry;
			print ("Parried Power: " + getParryPower() );
			finalDamage -= getParryPower();				
			float parryPowerDrain = baseDefendEnergyFactor; 
			applyManaChange( (int)(-parryPowerDrain*getMaxMana()), weapon.actor);
		}

		print (weapon.name + " " + finalDamage + " damage to " + name);

		// Block or parry power larger than the damage leaves 0, so no health change and no weapon
		// skill success.
		if ( finalDamage < 0 )
			finalDamage = 0;
		if ( finalDamage > 0 ) 
		{
			applyHealthChange(-finalDamage, weapon.actor);
			weapon.actor.onSkillSuccess( weapon.getItemDefWeapon().attId , level );
		}

		// A killing blow skips the defence skill, state manager and interrupt logic: NPCs get a
		// ragdoll push and a hit animation in the attack's direction, then the hit sound plays.
		if ( hasDied )
		{
			recordInterruptTime();
			if ( isPlayer() == false )
			{
				if ( weapon.actor.lastAttackAnimConfig != null )
					applyRigidbodyForce(weapon.actor.lastAttackAnimConfig.dirHit, weapon.knockbackPower*10f);
				if ( weapon.actor.lastAttackAnimConfig != null)
				{
					gameModel.rewindAnimationByTag( GameModel.hitAnimTagFromDir(weapon.actor.lastAttackAnimConfig.dirHit) );
					gameModel.queueAnimationByTag( GameModel.hitAnimTagFromDir(weapon.actor.lastAttackAnimConfig.dirHit) );
				}
				else
				{
			        // no attack animation was executed. default to animHitRight
			        gameModel.queueAnimationByTag( GameModel.ANIM_HIT_RIGHT);
		        }
	        }
			SoundPoolMgr.instance.getSoundPoolCombatTarget(gameModel.combatTargetPoolId).playPoolClip(gameObject, SoundPoolCombatTarget.EventId.HIT);
			return;
		}

		//if hit successfully, victim uses defense
		onSkillSuccess( Attribute.AttributeId.DEFEND, weapon.actor.level);
		weapon.actor.isSneaking = false;
		if ( stateMgr != null )
			stateMgr.onHit(weapon.actor, finalDamage);
		
		// A player attacker with no target targets this actor, and has an 8 percent chance of
		// triggering bullet time.
		if ( weapon.actor.isPlayer() )
		{
			if ( weapon.actor.asPlayer().actorTarget == null)
				weapon.actor.asPlayer().setTarget(this);

			if ( Random.Range(0, 100) < 8 )
				MyGameMgr.getInstance().bulletTime(1.25f);

		}		
		
		// A player victim may show blood splatter in first person on a plain hit (50 percent),
		// targets the attacker if it is alive and inside a wide 0.1 dot cone, and loses auto-move;
		// NPC victims flash instead.
		if (isPlayer() )
		{	
			if ( CameraMgr.instance.cameraModeId == CameraMgr.Mode.First && result == HitResult.Hit && Random.Range(0,100) < 50 )
			    SimpleGUI.instance.showElementsWithTag("GuiBloodSplatter" );
			if (asPlayer().actorTarget == null && !weapon.actor.isDead() && isPositionInView(weapon.actor.myTransform.position, 0.1f))
				asPlayer().actorTarget = weapon.actor;

			asPlayer().clearAutoMove();
		}
		else
		{
			StartCoroutine(doFlashHit());
		}
		CameraMgr.instance.shakeCamera(weapon.actor.myTransform.position, weapon.cameraShakePower, weapon.cameraShakeDuration);	
		
		bool isInterrupt = true;
		//if my attack is lower animLayer, I can't interrupt
		if ( lastAttackAnimConfig != null && weapon.actor.lastAttackAnimConfig != null && weapon.actor.lastAttackAnimConfig.animLayer < lastAttackAnimConfig.animLayer)
		{
			isInterrupt = false;
		}

		//chance to avoid hit interrupt based on difference in levels
		if (Random.Range(0,100 ) < 25 + (level - weapon.actor.level)*5 )
			isInterrupt = false; 
		
		//chance to knockback
		if ( checkKnockdown(weapon, finalDamage) )
		{
			// Knockdown wins over the block, parry and hit reactions below; those only play when
			// no knockdown happens.
			onKnockdown( weapon.knockbackPower);
		}
		else if ( result == HitResult.Block )
		{
			gameModel.queueAnimation(GameModel.ANIM_BLOCK_HIT);
		}
		else if ( result == HitResult.Parry )
		{
			gameModel.queueAnimation(GameModel.ANIM_PARRY_HIT);
		}
		else if ( weapon.actor.lastAttackAnimConfig != null )
		{
			if ( isInterrupt )
			{
				recordInterruptTime();
				gameModel.rewindAnimationByTag( GameModel.hitAnimTagFromDir(weapon.actor.lastAttackAnimConfig.dirHit) );
				gameModel.queueAnimationByTag( GameModel.hitAnimTagFromDir(weapon.actor.lastAttackAnimConfig.dirHit) );
			}
		}
		else if ( isInterrupt )
		{
				// no attack animation was executed. default to animHitRight
				recordInterruptTime();
				gameModel.queueAnimationByTag( GameModel.ANIM_HIT_RIGHT);
		}
		
		// Plain hits play the hit sound and, when interrupting, hold the victim's next attack for
		// half a second; blocks and parries play their own clips.
		if (result == HitResult.Hit )
		{
			SoundPoolMgr.instance.getSoundPoolCombatTarget(gameModel.combatTargetPoolId).playPoolClip(gameObject, SoundPoolCombatTarget.EventId.HIT);
			if ( isInterrupt)
			{
				print ("Hit is interrupt");
				if ( isPlayer() )
					timerAttack.setMinDelayFromNow(0.5f);
				else
					timerAttack.setMinDelayFromNow(0.5f);
			}
		}
		else if (result == HitResult.Block )
		{
			SoundPoolMgr.instance.playClip(gameObject, MyGameMgr.getInstance().clipBlock );
		}
		else if (result == HitResult.Parry )
		{
			SoundPoolMgr.instance.playClip(gameObject,  MyGameMgr.getInstance().clipParry);
		}		
	}
	
	/// <summary>
	/// Sets the dissolve value to 1, then to 0, 0.05 seconds apart, for one brief flash; it stops
	/// early if the actor dies.
	/// </summary>
	IEnumerator doFlashHit()
	{
		bool done = false;
		int count = 0;
		while ( !done)
		{
			if ( hasDied )
				done = true;
			if ( !done)
			{
				if ( count % 2 == 0)
				{
					gameModel.setModelShaderFloat(GameModel.PROP_DISSOLVE_POWER, 1f);
				}
				else
				{
					gameModel.setModelShaderFloat(GameModel.PROP_DISSOLVE_POWER, 0f);
				}
				if ( count == 1 )
					done = true;
			}
			count ++;
			yield return new WaitForSeconds(0.05f); 
		}
	}

	/// <summary>
	/// damage is a signed health change passed straight to applyHealthChange, so a negative value
	/// hurts. Unlike onHit there is no block or parry: a surviving target always gets the upward
	/// hit reaction, an interrupt and a one second attack delay.
	/// </summary>
	public virtual void onHitAbility(GameActor srcActor, int damage, float knockbackPowerDeath)
	{
		if ( hasDied )
			return;

		isSneaking		 = false;
		recordHitTime();
		applyHealthChange(damage, srcActor);
		srcActor.onSkillSuccess( Attribute.AttributeId.MAGIC , level );

		if ( hasDied )
		{
			if ( isPlayer() == false )
			{
				applyRigidbodyForce(AnimConfig.Direction.BACK, knockbackPowerDeath*10f);
				gameModel.rewindAnimationByTag( GameModel.ANIM_HIT_UP );
				gameModel.queueAnimationByTag( GameModel.ANIM_HIT_UP );
			}
			return;
		}
	
		if (stateMgr != null )
			stateMgr.onHit(srcActor, damage);

		gameModel.rewindAnimationByTag( GameModel.ANIM_HIT_UP);
		gameModel.queueAnimationByTag( GameModel.ANIM_HIT_UP);
		recordInterruptTime();
		timerAttack.setMinDelayFromNow(1f);
		
		SoundPoolMgr.instance.getSoundPoolCombatSource(gameModel.combatSourcePoolId).playPoolClip(gameObject, SoundPoolCombatSource.EventId.PAIN);
	}


	public void setKnockdownTime(float t)
	{
		timeKnockdown = t;
	}
	
	/// <summary>
	/// Ignored while an earlier knockdown is still inside knockdownDuration. Otherwise plays the
	/// knockdown, lifts the actor with moveY 1, pushes it backward from its facing with the
	/// weapon's knockback power and holds attacks for the duration.
	/// </summary>
	public void onKnockdown(float knockbackPower)
	{
		if ( Time.time - timeKnockdown < knockdownDuration) 
			return;

		print("************knockdown!!!!!");

		timeKnockdown = Time.time;
		gameModel.queueAnimation(GameModel.ANIM_KNOCKDOWN);
		Vector3 forceDir = -myTransform.forward;
		forceDir.Normalize();
		moveY = 1f;
		applyForce(forceDir, knockbackPower);
		timerAttack.setMinDelayFromNow(knockdownDuration);
		recordInterruptTime();
	}

	protected float knockdownDuration = 3f;

	/// <summary>
	/// Acts only on a non-kinematic root rigidbody; left, right, back and forward are taken from
	/// the actor's facing, up and down from world up.
	/// </summary>
	public void applyRigidbodyForce(AnimConfig.Direction hitDir, float forceFactor)
	{
		Rigidbody rb = gameModel.getRootRigidbody();
		if ( rb == null )
		   return;
		if ( rb.isKinematic == true )
			return;
		Vector3 force = Vector3.zero;
		if ( hitDir == AnimConfig.Direction.RIGHT )
			force = forceFactor * myTransform.right;
		else if ( hitDir == AnimConfig.Direction.LEFT )
			force = -forceFactor * myTransform.right;
		else if ( hitDir == AnimConfig.Direction.DOWN )
			force = -forceFactor * Vector3.up;
		else if ( hitDir == AnimConfig.Direction.UP )
			force = forceFactor * Vector3.up;
		else if ( hitDir == AnimConfig.Direction.BACK )
			force = -forceFactor * myTransform.forward;
		else if ( hitDir == AnimConfig.Direction.FORWARD )
			force = forceFactor * myTransform.forward;

		rb.AddForce(force, ForceMode.Impulse );
	}
	
	/// <summary>
	/// 20 per level plus endurance point: level 5 with endurance 10 gives 300.
	/// </summary>
	public int getMaxHealth()
	{
		return 20*(level+attMgr.getAttributeValueInt(Attribute.AttributeId.ENDURANCE));
    }

    /// <summary>
    /// Same form as max health using intellect: level 5 with intellect 5 gives 200.
    /// </summary>
    public int getMaxMana()
    {
		return 20*(level+attMgr.getAttributeValueInt(Attribute.AttributeId.INTELLECT));
    }

	/// <summary>
	/// Strength 8 gives 160 + 40 = 200 carry weight.
	/// </summary>
	public int getMaxWeight()
	{
		return 160+ attMgr.getAttributeValueInt(Attribute.AttributeId.STRENGTH)*5;
	}

	public bool isEncumbered()
	{
		// Dead actors never count as encumbered.
		if ( hasDied )
			return false;
		if ( inventory.getTotalWeight() > getMaxWeight() )
			return true;
		return false;
	}
	
	public bool isExhausted()
	{
		// Dead actors never count as exhausted.
		if ( hasDied )
			return false;

		if ( currentMana <= 0 )
			return true;
		return false;
	}

    /// <summary>
    /// Clamps into 0 to max health; the first time health reaches 0 it sets hasDied and calls
    /// onDeath, and later zero values only clamp.
    /// </summary>
    public void setCurrentHealth(int val)
    {
		currentHealth = val;
        if (currentHealth <= 0)
        {
			currentHealth = 0;
			if ( hasDied == false )
			{
				hasDied = true;
				print ( name + " died");
				onDeath();
			}
        }
        else if (currentHealth > getMaxHealth())
        {
            currentHealth = getMaxHealth();
        }
	}
	
	public void setCurrentMana(int val)
	{
		currentMana = val;
		if ( currentMana <= 0 )
		{
			currentMana = 0;
		}
		else if (currentMana > getMaxMana())
		{
			currentMana = getMaxMana();
		}
	}
	
	/// <summary>
	/// No change at all while a cutscene runs. Damage the player deals to another living actor is
	/// added to playerDamageTotal before health changes.
	/// </summary>
	public void applyHealthChange(int amt, GameActor srcActor) 
	{
		if ( CutScene.cutSceneIsRunning )
			return;

		if (srcActor != null && amt < 0)
		{
			if ( srcActor == this)
			{
			}
			else
			{
				if ( srcActor.isPlayer() && ! hasDied )
				{
					addPlayerDamage(-amt);
				}
			}
		}
		currentHealth += amt;
	    this.setCurrentHealth(currentHealth);
	}

	public void addPlayerDamage(int n)
	{
		playerDamageTotal += n;
	}
	
	/// <summary>
	/// Blocked during cutscenes like health changes; setCurrentMana clamps the result to 0 to max
	/// mana.
	/// </summary>
	public void applyManaChange(int amt, GameActor srcActor)
	{
		if ( CutScene.cutSceneIsRunning )
			return;

		currentMana += amt;
		this.setCurrentMana(currentMana);
	}
	
	/// <summary>
	/// Fails without spending when mana is short; the player hears an exert sound and sees a
	/// message, at most once every 2 seconds.
	/// </summary>
	public bool payManaCost(int mana)
	{
		if ( currentMana < mana )
		{
			print ("Failed to pay mana cost: " + mana + " currentMana: " + currentMana );
			if (isPlayer() && Time.time - timeLastEnergyMessage > 2f )
			{
				timeLastEnergyMessage = Time.time;
			    SoundPoolMgr.instance.getSoundPoolCombatSource(gameModel.combatSourcePoolId).playPoolClip(gameObject, SoundPoolCombatSource.EventId.EXERT);
				if ( currentMana == 0)
				   MyGameMgr.getInstance().showMessage("You are exhausted.");
				else
				   MyGameMgr.getInstance().showMessage("You need more energy.");
			}

			return false;
		}
		applyManaChange(-mana, null);
		return true;
	}

	public int getManaCost(float baseCost )
	{
		return getManaCost(baseCost, true );
	}

	int scratchLeveledCost;
	/// <summary>
	/// Cost grows with level and, for magic costs, falls by the efficiency bonus percent: base 2.5
	/// at level 4 gives 10, and a bonus of 20 makes it 8.
	/// </summary>
	public int getManaCost(float baseCost, bool isMagicCost )
	{
		scratchLeveledCost = (int)(baseCost * (float)level );
		if ( isMagicCost )
			scratchModFactor = 1.0f - 0.01f * attMgr.getAttributeValue(Attribute.AttributeId.MAGIC_EFFICIENCY_BONUS);
		else
			scratchModFactor = 1f; 
		return (int)(scratchModFactor*(float)scratchLeveledCost);
	}
	
	
	/// <summary>
	/// Needs at least 2 damage and an attack config with positive shake power; shake power minus
	/// knockdown resist is the percent chance, so 30 minus 10 gives 20 percent.
	/// </summary>
	protected bool checkKnockdown(ActorWeapon weaponHit, int damage)
	{
		if ( Mathf.Abs(damage) < 2)
			return false;
		if ( weaponHit.actor.lastAttackAnimConfig != null && weaponHit.actor.lastAttackAnimConfig.shakePower > 0 )
		{
			float totalChance = weaponHit.actor.lastAttackAnimConfig.shakePower;
			totalChance -= attMgr.getAttributeValue(Attribute.AttributeId.KNOCKDOWN_RESIST);
			if ( Random.Range(0,100) < totalChance) 
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Null clears the weapon and returns to NONE. Otherwise range is weapon range plus controller
	/// radius (1.5 + 0.5 = 2), or 100 for ranged weapons, and the weapon is configured for this
	/// actor before the idle state for its attribute is entered.
	/// </summary>
	public void setWeapon(GameObject objWeapon)
	{
		if ( objWeapon == null )
		{
			currentWeapon = null;
			setCombatState(CombatState.NONE);
			return;
		}		
		currentWeapon = objWeapon.GetComponent<ActorWeapon>();
		maxAttackRange = currentWeapon.getItemDefWeapon().range + controller.radius;
		if ( currentWeapon.getItemDefWeapon().type == ItemDef.ItemType.WEAPON_RANGE )
		{
			maxAttackRange = 100f;
		}
		
		currentWeapon.configure(this);
		setCombatState( ItemDefMgr.getIdleCombatStateFromAttribute(currentWeapon.getItemDefWeapon().attId) );		
	}
	
	/// <summary>
	/// The base returns null; checkHits reads its layerMask, so any actor that runs hit checks
	/// needs an override returning a list.
	/// </summary>
	public virtual LayerList getWeaponEffectLayerList()
	{
		return null;
	}

    protected void onSheathe()
    {
       StartCoroutine(doSheathe());
    }
    
	protected float timeLastEnergyMessage=0f;

    /// <summary>
    /// Plays the left-hand sheathe for bows or the normal one for other weapons, waits 0.7 seconds,
    /// plays the melee sheathe sound, and moves weapons to the back mounts only if the model was
    /// not swapped meanwhile; the move animation group is refreshed either way.
    /// </summary>
    protected IEnumerator doSheathe()
    {
       GameModel gameModelCurrent = getGameModel();

       if ( hasBowEquipped() )
       {
           gameModelCurrent.queueAnimation(GameModel.ANIM_SHEATHE_LEFT);
	   }
   	   else if ( hasWeaponEquipped() )
   	   {
           gameModelCurrent.queueAnimation(GameModel.ANIM_SHEATHE );
	   }
        
       yield return new WaitForSeconds(0.7f);
       if ( hasMeleeWeaponEquipped() )
       {
		   audio.clip = MyGameMgr.getInstance().clipSheatheMelee;
		   audio.Play();
	   }
       if ( gameModelCurrent == getGameModel() ) // if no body change
	   {
           positionMounts();
       }
       else
       {
			print ("game model changed during sheathe!" );
   	   }
   	   updateAnimMoveGroup();
	}


   	protected void onUnsheathe()
   	{
   	    StartCoroutine(doUnsheathe());
    }
    
    /// <summary>
    /// Mirrors doSheathe with a 0.65 second wait; in first person the player's drawn crossbow or
    /// gun also gets its ready animation.
    /// </summary>
    protected IEnumerator doUnsheathe()
    {
       GameModel gameModelCurrent = getGameModel();
       
       if ( hasBowEquipped() )
	   {
           gameModelCurrent.queueAnimation(GameModel.ANIM_UNSHEATHE_LEFT);
	   }
   	   else if ( hasWeaponEquipped() )
   	   {
           gameModelCurrent.queueAnimation(GameModel.ANIM_UNSHEATHE );
	   }

       yield return new WaitForSeconds(0.65f);
       if ( hasMeleeWeaponEquipped() )
       {
		   audio.clip = MyGameMgr.getInstance().clipUnsheatheMelee;
		   audio.Play();
	   }

       if ( gameModelCurrent == getGameModel() ) // if no body change
		{
       		positionMounts();
       		if ( isPlayer() && CameraMgr.instance.cameraModeId == CameraMgr.Mode.First)
       		{
			   if ( hasCrossbowEquipped() || hasPowderEquipped() )
			   {
				   getGameModel().queueAnimation(GameModel.ANIM_READY_CROSSBOW);
			   }
			}
		}
   		updateAnimMoveGroup();
    }

    /// <summary>
    /// Sheathed weapons go to the back mount points, drawn ones to the normal points.
    /// </summary>
    protected void positionMounts()
    {
       if ( sheathedWeapons )
       {
			print ("position mounts sheathed: " + getGameModel().gameObject.name);
           MountPointConfig.configureMountPoints(getGameModel().gameObject, MountPointConfig.MountPointMode.BACK);
	   }
       else
       {
			print ("position mounts unsheathed: " + getGameModel().gameObject.name);
           MountPointConfig.configureMountPoints(getGameModel().gameObject, MountPointConfig.MountPointMode.NORMAL);
	    }
    }

    /// <summary>
    /// Reapplies the mount layout every frame until a little over half a second has passed, timed
    /// by SimpleGUI's timeDeltaReal.
    /// </summary>
    IEnumerator doPositionMounts()
    {
		float timeElapsed  = 0;
		bool done = false;
		while ( done == false)
		{
			if ( timeElapsed > 0.5f )
				done = true;

		    if ( sheathedWeapons )
		    {
				print ("position mounts sheathed: " + getGameModel().gameObject.name);
		        MountPointConfig.configureMountPoints(getGameModel().gameObject, MountPointConfig.MountPointMode.BACK);
			}
		    else
		    {
				print ("position mounts unsheathed: " + getGameModel().gameObject.name);
		        MountPointConfig.configureMountPoints(getGameModel().gameObject, MountPointConfig.MountPointMode.NORMAL);
			}

			timeElapsed += SimpleGUI.instance.timeDeltaReal;
			yield return null;
		}
    }

	/// <summary>
	/// Empty hand or sheathed weapons use the default group, or the shield group with a shield;
	/// blade, axe and blunt use the sword group, or sword-and-shield with a shield; bow, crossbow,
	/// gun and magic have their own groups, and anything else uses default.
	/// </summary>
	public void updateAnimMoveGroup()
	{
		ItemInstance gearRight = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( gearRight == null)
		{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT);
			if (hasShieldEquipped())
			{
				print ("****Has shield equipped, using Moveshield Group");
				gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SHIELD );
			}
		}
		else if ( sheathedWeapons )
		{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT );
			if (hasShieldEquipped())
			{
				print ("****Has shield equipped, using Moveshield Group");
				gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SHIELD );
			}
		}
	   	else if ( gearRight.def.attId == Attribute.AttributeId.BLADE )
	   	{
	       gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD );
		   if (hasShieldEquipped())
		      gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD_AND_SHIELD);
	   	}
        else if ( gearRight.def.attId == Attribute.AttributeId.AXE )
	   	{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD);
			if (hasShieldEquipped())
				 gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD_AND_SHIELD);
	   	}
        else if ( gearRight.def.attId == Attribute.AttributeId.BLUNT )
	   	{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD);
			if (hasShieldEquipped())
			    gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_SWORD_AND_SHIELD);
	   	}
        else if ( gearRight.def.attId == Attribute.AttributeId.BOW )
	   	{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_BOW);
	   	}
        else if ( gearRight.def.attId == Attribute.AttributeId.CROSSBOW )
	   	{
			 gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_CROSSBOW);
	   	}
        else if ( gearRight.def.attId == Attribute.AttributeId.POWDER )
	   	{
           	gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_GUN);
	   	}
		else if ( gearRight.def.attId == Attribute.AttributeId.MAGIC )
		{
           	gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_MAGIC);
       	}
		else
		{
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT);
		}
	}


	//--- InventoryListener - START
	public void onItemAdded(ItemInstance itemInstance)
	{}
	
	public void onItemRemoved(ItemInstance itemInstance)
	{}
	
	/// <summary>
	/// Reattaches all equipped gear first. For the primary slot the item data is bound to the
	/// prefab's ActorWeapon before setWeapon reads its range and attribute, and the player also
	/// gets mounts repositioned and, in first person, a drawn crossbow or gun readied.
	/// </summary>
	public virtual void onEquipped(ItemInstance itemInstance, Inventory.EquipSlot slot)
	{
		updateModelFromInventory();
		if ( slot == Inventory.EquipSlot.PRIMARY)
		{
			GameObject go = itemInstance.getPrefab();
			if ( go != null)
			{
				ActorWeapon actorWeapon = go.GetComponent<ActorWeapon>();
				
				actorWeapon.setItemInstanceWeapon( itemInstance, itemInstance.def as ItemDefWeapon);
				setWeapon(itemInstance.getPrefab());
				if ( isPlayer() )
				{
					positionMounts();

					if ( CameraMgr.instance.cameraModeId == CameraMgr.Mode.First)
					{
						if ( actorWeapon.getItemDefWeapon().attId == Attribute.AttributeId.CROSSBOW ||  actorWeapon.getItemDefWeapon().attId == Attribute.AttributeId.POWDER )
						{
							if ( sheathedWeapons == false )
							{
								getGameModel().queueAnimation(GameModel.ANIM_READY_CROSSBOW);
							}
						}
					}
				}
			}
		}
	}
	
	public void onUnequipped(ItemInstance itemInstance)
	{


		// Detaching the item is the only work done on unequip; weapon state is cleared by
		// unequipItem.
		itemInstance.detach();
	}
	
	public virtual void onEquipmentChanged()
	{
		updateAnimMoveGroup();
	}
	//--- InventoryListener - END
	
	
	public void updateModelFromInventory()
	{
		//make sure all gear marked as equipped has been added
		List<ItemInstance> listItems = inventory.getEquippedItems();
		// Attaches every equipped item to the current model; a weapon in the primary slot then
		// sets the attack chain group, and a non-melee weapon moves an equipped shield's prefab to
		// the hidden layer.
		foreach ( ItemInstance item in listItems)
		{
			item.attach( gameModel );
		}
		//update animations if necessary
		ItemInstance itemEquipedPrimary = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemEquipedPrimary != null && itemEquipedPrimary.def.isWeapon() )
		{
			ItemDefWeapon weaponDef = itemEquipedPrimary.def as ItemDefWeapon;
			gameModel.setCurrentAnimChainGroup(weaponDef.animGroupChain);
			if ( weaponDef.type != ItemDef.ItemType.WEAPON_MELEE )
			{
				ItemInstance itemEquippedSecondary = inventory.getEquippedItem(Inventory.EquipSlot.SECONDARY);
				if ( itemEquippedSecondary != null && itemEquippedSecondary.def.type == ItemDef.ItemType.SHIELD ) 
				{
					if ( itemEquippedSecondary.getPrefab() != null )
					{
						itemEquippedSecondary.getPrefab().layer = MyGameMgr.LAYER_HIDDEN;
					}
				}
			}
		}
		updateAnimMoveGroup();
	}

	
	/// <summary>
	/// Total armor minus shield power only when a ranged weapon is held: total 50 with a 12 power
	/// shield gives 38 with a bow, 50 with a sword.
	/// </summary>
	public int getActiveArmorRating()
	{
	    // for archer, rating is total of armor except shield if a ranged weapon equipped
		float armor = inventory.getTotalArmor();
		ItemInstance item = inventory.getEquippedItem(Inventory.EquipSlot.SECONDARY);
		if ( item != null )
		{
			if ( item.def.type == ItemDef.ItemType.SHIELD && hasRangedWeaponEquipped() )
			{
				armor -= item.def.power;
			}
		}
		return (int) armor;
	}

	/// <summary>
	/// Always leaves the shield's power out of the total.
	/// </summary>
	public int getPassiveArmorRating()
	{
		float armor = inventory.getTotalArmor();
		ItemInstance item = inventory.getEquippedItem(Inventory.EquipSlot.SECONDARY);
		if ( item != null )
		{
			if ( item.def.type == ItemDef.ItemType.SHIELD )
			{
				armor -= item.def.power;
			}
		}
		return (int) armor;
	}


	/// <summary>
	/// Scratch slot shared by the equipment queries and the block and parry power getters; each
	/// call overwrites it.
	/// </summary>
	protected ItemInstance itemScratch;
	public bool hasWeaponEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.isWeapon() )
		{
			return true;
		}
		return false;	
	}
	
	
	public int getBlockPower()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.SECONDARY);
		if ( itemScratch != null && itemScratch.def.type == ItemDef.ItemType.SHIELD )
		{
			// Shield power scaled by the block bonus: power 20 with factor 1.5 gives 30.
			return (int) (itemScratch.def.power * attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.BLOCK_BONUS));
		}
		return 0;
	}
	
	public int getParryPower()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.type == ItemDef.ItemType.WEAPON_MELEE )
		{
			// Half the melee weapon's power, scaled by the same block bonus: power 20 with factor
			// 1.2 gives 12.
			return (int)(itemScratch.def.power*0.5f* attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.BLOCK_BONUS));
		}
		return 0;
	}

	
	public bool hasMeleeWeaponEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.type == ItemDef.ItemType.WEAPON_MELEE )
		{
			return true;
		}
		return false;	
	}
	
	public bool hasRangedWeaponEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.type == ItemDef.ItemType.WEAPON_RANGE )
		{
			return true;
		}
		return false;	
	}
	
	public bool hasBowEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.attId == Attribute.AttributeId.BOW )
		{
			return true;
		}
		return false; 
	}


	public bool hasNaturalWeaponEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.attId == Attribute.AttributeId.NATURAL )
		{
			return true;
		}
		return false; 
	}

	
	public bool hasCrossbowEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.attId == Attribute.AttributeId.CROSSBOW )
		{
			return true;
		}
		return false; 
	}
	
	public bool hasPowderEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.PRIMARY);
		if ( itemScratch != null && itemScratch.def.attId == Attribute.AttributeId.POWDER )
		{
			return true;
		}
		return false; 
	}
	
	public bool hasShieldEquipped()
	{
		itemScratch = inventory.getEquippedItem(Inventory.EquipSlot.SECONDARY);
		if ( itemScratch != null && itemScratch.def.type == ItemDef.ItemType.SHIELD )
		{
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Stunned for half a second after the latest recorded hit.
	/// </summary>
	public bool isStunned()
	{
		if ( listTimeHit.Count < 1)
			return false;
		if ( Time.time - listTimeHit[0] < 0.5f )
			return true;
		return false;
	}
	
	/// <summary>
	/// Rejects dead targets, hits on the attacker itself and attacks from dead actors.
	/// </summary>
	public bool verifyHit(ActorWeapon weapon)
	{
		if ( isDead() )
			return false;
		if ( weapon.actor == this )
			return false;
		if ( weapon.actor.isDead() )
			return false;
		return true;
	}
	
	public bool canAttack()
	{
		// Knockdown, a FREEZE state, death or having no weapon each block attacking.
		if ( isKnockedDown() )
			return false;
		if ( isFrozen() )
			return false;
		if ( isDead() )
			return false;
		if ( currentWeapon == null)
		{
			print ("canAttack?: current weapon is null");
			return false;
		}
		return true;
	}

	public bool isKnockedDown()
	{
		// True for 3 seconds after timeKnockdown.
		if (Time.time - timeKnockdown < 3f)
			return true;
		return false;
	}
	
	public bool isFrozen()
	{
		if ( stateMgr != null && stateMgr.getCurrentStateId() == ActorState.StateId.FREEZE )
			return true;
		return false;
	}

	public virtual void notifyStartDeadRemove()
	{ 
	}

	public virtual void notifyFinishDeadRemove()
	{
	}

	public bool isInViewWithRaycast(GameActor actor, float maxDistance)
	{
		return isInViewWithRaycast(actor.myTransform.position, maxDistance);
	}

	/// <summary>
	/// Passes only when the position is inside the view cone, within maxDistance measured between
	/// points one unit above each position, and no world-layer collider lies on the line between
	/// them.
	/// </summary>
	public bool isInViewWithRaycast(Vector3 pos, float maxDistance)
	{
		if ( isPositionInView(pos, minDotView ) == true )
		{
			tmpPos = pos + Vector3.up;
			tmpPos = tmpPos - (myTransform.position + Vector3.up) ;
			if (tmpPos.magnitude > maxDistance )
			{
				return false;
			}
			if ( Physics.Raycast(myTransform.position + Vector3.up, tmpPos.normalized, tmpPos.magnitude, MyGameMgr.layerMaskWorld ) == false)
			{
				return true;
			}
			else
			{
				return false;
			}	
		}
		return false;
	}
	
	public bool isInView(GameActor actor)
	{
		return isPositionInView(actor.myTransform.position, minDotView);
	}
	
	public bool isRagdoll()
	{
		// A disabled animation component is taken to mean the ragdoll is active.
		return ! gameModel.getModelAnimation().enabled ;
	}
	
	/// <summary>
	/// Does nothing for models without ragdoll death; the coroutine waits minDelay and then until
	/// the controller is grounded before switching.
	/// </summary>
	public void setRagdoll(bool enableRagdoll, float minDelay)
	{
		if ( gameModel.getModelDef().ragdollDeath == false )
			return;
		StartCoroutine(doSetRagdoll(enableRagdoll, minDelay));
	}
	
	IEnumerator doSetRagdoll(bool enableRagdoll, float minDelay)
	{
		yield return new WaitForSeconds(minDelay);
			
		// wait till grounded in case actor is falling
		while ( !controller.isGrounded )
			yield return null;

		if ( enableRagdoll )
		{	
			gameModel.getModelAnimation().enabled = false;
			gameModel.setKinematic( false );//disables the main rigidbody as well
		}
		else
		{
			// Leaving ragdoll snapshots the current bone pose and blends back into animation, then
			// plays a knockdown or right-side hit reaction and starts a knockdown window that
			// blocks attacks while getting up.
			gameModel.boneBlender.captureSnapshot();
			gameModel.boneBlender.animateBlend(gameModel.ragdollBlendTime);
			gameModel.getModelAnimation().enabled = true;
			recordInterruptTime();

			if ( gameModel.ragdollBlendKnockdown )
			{
				gameModel.queueAnimation(GameModel.ANIM_KNOCKDOWN, 0.3f);
			}
			else
			{
			    gameModel.rewindAnimationByTag( GameModel.hitAnimTagFromDir(AnimConfig.Direction.RIGHT) );
			    gameModel.queueAnimationByTag( GameModel.hitAnimTagFromDir(AnimConfig.Direction.RIGHT) );
		    }
			setKnockdownTime(Time.time);
			gameModel.setKinematic(true);//enables the main rigidbody as well
		}
	}

	/// <summary>
	/// Same switch as the delayed form, applied at once without waiting for the ground.
	/// </summary>
	public void setRagdoll(bool enableRagdoll)
	{
		if ( gameModel.getModelDef().ragdollDeath == false )
			return;
		if ( enableRagdoll )
		{	
			gameModel.getModelAnimation().enabled = false;
			gameModel.setKinematic( false );//disables the main rigidbody as well
		}
		else
		{
			gameModel.boneBlender.captureSnapshot();
			gameModel.boneBlender.animateBlend(gameModel.ragdollBlendTime);
			gameModel.getModelAnimation().enabled = true;
			recordInterruptTime();

			if ( gameModel.ragdollBlendKnockdown )
			{
				gameModel.queueAnimation(GameModel.ANIM_KNOCKDOWN, 0.3f);
			}
			else
			{
			    gameModel.rewindAnimationByTag( GameModel.hitAnimTagFromDir(AnimConfig.Direction.RIGHT) );
			    gameModel.queueAnimationByTag( GameModel.hitAnimTagFromDir(AnimConfig.Direction.RIGHT) );
		    }
			setKnockdownTime(Time.time);
			gameModel.setKinematic(true);//enables the main rigidbody as well
		}
	}

	//--- NPC dialog methods - START
	protected string emoteGroupName;
	protected string lastClipName;
	/// <summary>
	/// Returns the clip length in seconds, or 0 with no clip. If the model has an animation named
	/// like the clip it plays once; otherwise every AudioAnimator child loads dialog animation data
	/// for the clip and emotes from the group play while audio runs. The emote group is stored even
	/// when no clip name is given.
	/// </summary>
	public float onVoiceDialog(string clipName, string emoteGroupName)
	{
		this.emoteGroupName = emoteGroupName;
		if ( clipName == null || clipName == string.Empty )
			return 0f;
		
		lastClipName = clipName;
		AudioClip clip = DialogDefMgr.getClip(clipName);
		if ( clip != null )
		{
			audio.clip = clip;
			audio.Play();	
			print("playing audio clip");
			if ( getGameModel().getModelAnimation().animation[clipName] != null )
			{
			    getGameModel().configureAnim(clipName, 1, WrapMode.Once);	
				getGameModel().queueAnimation( clipName );
			}
			else
			{
				AudioAnimator[] aaArr = getGameModel().GetComponentsInChildren<AudioAnimator>();
				for ( int i = 0; i < aaArr.Length; i++ )
				{
					if ( aaArr[i].loadAnimationData( clipName ) )
					{
						aaArr[i].startDialogAnimation();
					}
					else
					{
						print ("failed to find load animation data: " + clipName );
					}
				}
			    StartCoroutine("playEmotes");
			}
			return clip.length;
		}
		else
		{
			print("voice audio clip is null");
		}		
		return 0f;
	}
	
	public void stopVoiceDialog()
	{
	    // Stops audio, blends out the last clip's animation, stops the emote coroutine by name and
	    // halts every AudioAnimator child.
	    if (audio.isPlaying)
		    audio.Stop();
		if ( lastClipName != null)
			getGameModel().blendOut(lastClipName);
		StopCoroutine("playEmotes");
		AudioAnimator[] aaArr = getGameModel().GetComponentsInChildren<AudioAnimator>();
		for ( int i = 0; i < aaArr.Length; i++ )
		{
			aaArr[i].stopDialogAnimation();
		}
	}

	/// <summary>
	/// Queues the group's next animation and waits its length, repeating while audio plays; it is
	/// started and stopped by name so StopCoroutine can find it.
	/// </summary>
	protected IEnumerator playEmotes()
	{
		if ( emoteGroupName != null )
		{
		    AnimGroup animGrp = getGameModel().getModelDef().getGroup( emoteGroupName );
		    if ( animGrp != null)
		    {
			    animGrp.configure(getGameModel(), 1, WrapMode.Once);	
		        while ( audio.isPlaying )
		        {
				    AnimationState animState = getGameModel().queueAnimation( animGrp.getNextAnim().name );
				    yield return new WaitForSeconds( animState.length );		
			    }
		    }
		}
		print ("play emotes finished" );
	}
	//--- NPC dialog methods - END

	public virtual void onPrefabAttached(PrefabDef prefabDef)
	{
	}
	/// <summary>
	/// Empty hooks for subclasses to react to prefabs attached or detached.
	/// </summary>
	public virtual void onPrefabDetached(PrefabDef prefabDef)
	{
	}

}
