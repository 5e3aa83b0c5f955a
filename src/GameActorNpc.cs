/*
 * Drives a non-player combat actor in Unity: setup, combat, death and save state. On init level
 * ZERO it attaches the model prefab, rolls a level from its definition and pulls it toward the
 * player's level, seeds attributes, fills health and mana, generates loot and joins the static NPC
 * list. On init level THREE it restores saved state from its data table, or destroys itself if
 * that table is marked dead-removed. Attacks are gated by timerAttack: melee queues an animation
 * chain, while ranged runs a coroutine that aims, then fires at the animation's release time.
 * storeData and restoreData round-trip level, health, mana, position, yaw, inventory and
 * attributes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameActorNpc : GameActor
{
	public string npcId = string.Empty;
	public bool merchantBuyStolenItems = false;
	public string merchantLootDefId = string.Empty;
	
	public float attackInterval = 1;
	public GameObject prefabGameModel;
	
	/// <summary>
	/// Shared registry of live NPCs, filled at init level ZERO and emptied from OnDestroy,
	/// onRemove, notifyFinishDeadRemove and restoreData; repeated removals are harmless because
	/// List.Remove just returns false.
	/// </summary>
	public static List<GameActorNpc> listAllNpc = new List<GameActorNpc>();
	public static string RESOURCE_BASE = "Npc/";
	
	/// <summary>
	/// Holds the scene object's name from before it is renamed to the definition's display name; it
	/// stays null when no definition is found.
	/// </summary>
	protected string savedPrefabName;

	protected NpcDef def;
	
	void Awake()
	{
		myTransform = transform;
		controller = (CharacterController)gameObject.GetComponent(typeof(CharacterController));
		
		// Paired with unregisterGameBehaviour in OnDestroy and onRemove.
		GameMgr.registerGameBehaviour(this, 0.25f);
		updateFrame = true;
		
		// The AudioSource is added when missing so that the rolloff and playOnAwake settings below
		// have a component to configure.
		if (audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}
		
		audio.rolloffMode = AudioRolloffMode.Linear;
		audio.playOnAwake = false;
		
		maxAttackRange = 2.5f;
		
		stateMgr = GetComponent<ActorStateMgr>();
	}
	
	public string getUniqueNpcId()
	{
		return "NPC_" + npcId;
	}
	
	public string createRandomID()
	{
		return gameObject.name + "_" + this.GetType() + "_" + System.Guid.NewGuid().ToString();
	}

	public string getSavedPrefabName()
	{
		return savedPrefabName;
	}

	public override LayerList getWeaponEffectLayerList()
	{
		return stateMgr.effectLayerList;
	}
	
	public override void onGameInit(GameBehaviour.InitLevel initLevel)
	{
		if (initLevel == GameBehaviour.InitLevel.ZERO)
		{
			tCam = Camera.main.transform;
			
			myTransform.parent = null;
	
			// The model is parented at zero local offset and rotation so it follows the actor's
			// transform exactly.
			GameObject o = Instantiate(prefabGameModel) as GameObject;
			o.transform.parent = myTransform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localRotation = Quaternion.identity;
			
			gameModel = (GameModel)o.GetComponent(typeof(GameModel));
			gameModel.initGameModel(this);
	
			gameModel.configureShaderLOD();
			gameModel.configureDissolve();
			// Clearing first leaves listGameModels holding only this model.
			listGameModels.Clear();
			listGameModels.Add(gameModel);
			
			gameModel.setCurrentAnimMoveGroup(GameModel.ANIM_GROUP_MOVE_DEFAULT);
			
			// configure NPC
			def = NpcDefMgr.getNpcDef(npcId);
			if (def != null)
			{
				savedPrefabName = gameObject.name;
				gameObject.name = def.name;
				
				// Random.Range on ints excludes the maximum, hence the +1: minLevel 3 and maxLevel
				// 5 give 3, 4 or 5.
				level = Random.Range(def.minLevel, def.maxLevel+1);
				
				// auto level
				level += (int)(def.autoLevelFactor * (GameActorPlayer.instance.level - level));
			}
			else
			{
				print("*******Error: Cannot find Npc defintion: " + npcId + ", objectName: " + gameObject.name);
			}
			
			timerMove = new ActionTimer(this, 0.3f);
			timerAttack = new ActionTimer(this, attackInterval);
			timerAttack.reset();
			
			timerSpecial = new ActionTimer(this, 3.0f);
	
			// init attributes
			for (Attribute.AttributeId i = Attribute.AttributeId.STRENGTH; i < Attribute.AttributeId.LAST; ++i)
			{
				// All attributes from STRENGTH up to, but not including, LAST are zeroed before
				// the primaries and skills below overwrite their ranges.
				attMgr.setAttribute(i, 0);
			}
			// Config the primary attributes
			for (Attribute.AttributeId i = Attribute.AttributeId.STRENGTH; i <= Attribute.AttributeId.SPIRIT; ++i)
			{
				// start a bit under player level
				if (i == Attribute.AttributeId.STRENGTH)
					attMgr.setAttribute(i, Mathf.Max(0, level/2-1));
				else
					attMgr.setAttribute(i, level - 1);
			}
			// Config the skills
			for (Attribute.AttributeId i = Attribute.AttributeId.AXE; i <= Attribute.AttributeId.NATURAL; ++i)
			{
				// start a bit under cap
				attMgr.setAttribute(i, MyGameMgr.getMaxSkillLevel(level) - 5);
			}
			// Definition overrides run last, so they win over the generated primaries and skills;
			// they are skipped when no definition was found.
			if (def != null)
			foreach (AttConfig attConfig in def.listAttConfig)
			{
				attMgr.setAttribute(attConfig.attId, attConfig.val);
			}
			// Health and mana start full, read only after every attribute has its final value.
			currentHealth = getMaxHealth();
			setCurrentHealth(currentHealth);
			
			currentMana = getMaxMana();
			setCurrentMana(currentMana);
			
			inventory.addListener(this);
	
			// generate inventory
			LootDef lootDef = (getNpcDef() != null) ? LootDefMgr.getLootDef(getNpcDef().lootId) : null;
			// Loot is generated only when a definition exists and its lootId resolves; each
			// generated id adds one item instance.
			if (lootDef != null)
			{
				inventory.setGold(lootDef.generateGold());
				
				List<string> itemDefs = lootDef.generateLootItemDefs();
				foreach (string itemDefId in itemDefs)
				{
					ItemDef itemDef = ItemDefMgr.getItemDef(itemDefId);
					inventory.addItemInstance(itemDef);
				}
			}
	
			listAllNpc.Add(this);
		}
		else if (initLevel == GameBehaviour.InitLevel.THREE)
		{
			restoreData();
			
			updateAnimMoveGroup();
		}
	}
	
	public void equipMelee()
	{
		// equip best melee weapon
		List<ItemInstance> allItems = inventory.getAllItems();
		// Picks the highest-power melee weapon, keeping the first one on ties, and the first
		// shield found. The shield is equipped only if a melee weapon was found; the -9999 start
		// lets any real power value win.
		ItemInstance bestMelee = null;
		ItemInstance bestShield = null;
		float bestMeleeStat = -9999;
		foreach (ItemInstance item in allItems)
		{
			if (item.def.isWeapon() &&
			    item.def.type == ItemDef.ItemType.WEAPON_MELEE)
			{
				if (item.def.power > bestMeleeStat)
				{
					bestMelee = item;
					bestMeleeStat = item.def.power;
				}
			}
			else if (item.def.type == ItemDef.ItemType.SHIELD && bestShield == null)
			{
				bestShield = item;
			}
		}
		
		if (bestMelee != null)
		{
			equipItem(bestMelee);
			if (bestShield != null)
			{
				equipItem(bestShield);
			}
		}
	}
	
	public void equipRanged()
	{
		// Melee weapon and shield are removed first, so if no ranged weapon is found the NPC ends
		// up with no primary weapon.
		if (hasMeleeWeaponEquipped())
		{
			inventory.unequip(Inventory.EquipSlot.PRIMARY);
		}
		if (hasShieldEquipped())
		{
			inventory.unequip(Inventory.EquipSlot.SHIELD);
		}
		
		List<ItemInstance> allItems = inventory.getAllItems();
		ItemInstance bestRanged = null;
		float bestRangedStat = -9999;
		foreach (ItemInstance item in allItems)
		{
			if (item.def.isWeapon() &&
			    item.def.type == ItemDef.ItemType.WEAPON_RANGE &&
			    item.def.power > bestRangedStat)
			{
				bestRanged = item;
				bestRangedStat = item.def.power;
			}
		}
		
		if (bestRanged != null)
		{
			equipItem(bestRanged);
		}
	}
	
	public override void onDeath()
	{
		// gameplay death, i.e. triggered from kill quest - everything else is just for scene load handling
		bool gameplayDeath = false;
		// PROP_DEAD is written by storeData once the NPC is dead, so a corpse reloaded from saved
		// data counts as a non-gameplay death and gives no XP, quest progress, death sound or
		// death effect again.
		if (!getDataTable().getBool(PROP_DEAD))
		{
			gameplayDeath = true;
		}
		
		print("is gameplay death: " + gameplayDeath);
		
		if (gameModel.getModelDef().ragdollDeath)
		{
			// Remove joint constraints otherwise we end up with the characters legs
			// stretching to the floor which causes problems when the PLAYER walks around!
			CharacterJoint joint = gameModel.getRootRigidbody().gameObject.GetComponent<CharacterJoint>();
			if (joint != null)
			{
				Destroy(joint);
			}

			gameModel.getRootRigidbody().constraints = RigidbodyConstraints.None;

			setRagdoll(true);
			if (gameplayDeath)
			{
				SoundPoolMgr.instance.getSoundPoolCombatSource(gameModel.combatSourcePoolId).playPoolClip(gameObject, SoundPoolCombatSource.EventId.DIE);				
			}
		}
		else
		{
			if (gameplayDeath)
			{
				gameModel.queueAnimation(GameModel.ANIM_DEATH);
			}
			else
			{	
				// don't play animation for other types of deaths
				if (gameModel.getModelAnimation()[GameModel.ANIM_DEATH] != null)
				{
    				gameModel.getModelAnimation().Play(GameModel.ANIM_DEATH);
    				gameModel.getModelAnimation()[GameModel.ANIM_DEATH].normalizedTime = 1.0f;
				}
			}
		}
		
		if (gameplayDeath)
		{
			// XP needs player damage and the enemy layer, checked before the layer is switched to
			// LAYER_DEAD below. The kill achievement and quest notification fire on any gameplay
			// death.
			if (playerDamageTotal > 0 &&
			    gameObject.layer == MyGameMgr.LAYER_ENEMY)
			{
				float xp = MyGameMgr.calcXpNpcKill(GameActorPlayer.instance.level, level, MyGameMgr.getBaseKillXpValue(GameActorPlayer.instance.level));
				// The base XP is scaled by the player's XP_BONUS attribute used as a percentage
				// factor.
				GameActorPlayer.instance.addXP(xp*GameActorPlayer.instance.attMgr.getAttributeValueAsPercentFactor(Attribute.AttributeId.XP_BONUS));
				LogMgr.log(MyGameMgr.LOG_COMBAT, gameObject.name + " died, hits to kill: " + listTimeHit.Count);
				stateMgr.callForHelp();
				
				GameActorPlayer.instance.achievementMgr.onNpcKilled(npcId);
			}

			GameActorPlayer.instance.achievementMgr.incrementAchievement(AchievementMgr.getAchievementUniqueId(AchievementMgr.AchType.KILL, npcId));
			GameActorPlayer.instance.questMgr.onNpcKilled(npcId);

			createDeathEffect();
		}
		
		GameUtil.disableAllParticleEffects(getGameModel().gameObject);
		
		// Remove me from the physics calculations.
		gameObject.layer = MyGameMgr.LAYER_DEAD;
		
		ActorStateMgr actorStateMgr = GetComponent<ActorStateMgr>();
        if (actorStateMgr != null)
        {
        	// must be called after everything else, because the ActorStateNpcDead class needs everything else to be accurate
			actorStateMgr.readyState(ActorState.StateId.DEAD);
        }
		
		// if I was our enemy target, clear it
		if (GameActorPlayer.instance.actorTarget == this)
		{
			GameActorPlayer.instance.clearTarget();
		}
	}
	
	void OnDestroy()
	{
		listAllNpc.Remove(this);
		GameMgr.unregisterGameBehaviour(this);
	}
	
	public override void onSceneChange()
	{
		// if we're unique, mark as persistent before we clear data
		if (getNpcDef().isUnique)
		{
			getDataTable().persistent = true;
		}
		else
		{
			getDataTable().persistent = false;
		}

		inventory.clear();
		gameModel.removeModelCustomizations();
	}
	
	// called by quest actions to remove Npc's from the scene
	public void onRemove()
	{
		// Marking the table non-persistent means the removed NPC's data is not kept; shadow
		// casters are refreshed after the object is destroyed.
		getDataTable().persistent = false;
		inventory.clear();
		gameModel.removeModelCustomizations();
		
		listAllNpc.Remove(this);
		GameMgr.unregisterGameBehaviour(this);
		Destroy(gameObject);
		
		if (ShadowMgr.instance != null)
		{
			ShadowMgr.instance.updateShadowCasters();			
		}
	}
	
	public NpcDef getNpcDef()
	{
		return def;
	}
	
	public bool isMerchant()
	{
		if (Util.isValid(merchantLootDefId))
		{
			return true;
		}
		
		return false;
	}
	
	public bool isTrainer()
	{
		if (getNpcDef().listTrainingConfig.Count > 0)
		{
			return true;
		}
		
		return false;
	}
	
	public override void onAttack()
	{
		if (hasDied)
		{
			// this avoids some weird bugs
			print("onAttack called, but we are dead");
			// Pushing the attack timer far into the future keeps a dead actor from trying to
			// attack again.
			timerAttack.resetWithInterval(100000);
			return;
		}
		
		if (!timerAttack.isReady())
		{
			return;
		}
		
		// Dispatch follows the equipped weapon type; a weapon that is neither melee nor ranged
		// does nothing.
		if (currentWeapon != null)
		{
			if (hasMeleeWeaponEquipped())
			{
				doMeleeAttack();
			}
			else if (hasRangedWeaponEquipped())
			{
				doRangedAttack();
			}
		}
		else
		{
			print("current weapon is null, can't attack");
		}
	}
	
	protected void doMeleeAttack()
	{
		lastAttackAnimState = gameModel.queueChain(out lastAttackAnimConfig);
		// The next attack waits for the chain's finish time plus a randomized attackInterval, and
		// movement stays blocked until one second after the finish.
		timerAttack.resetWithInterval(lastAttackAnimConfig.finishTime + GameUtil.getRandomVariance(attackInterval, 1));
		
		startMeleeAttack(lastAttackAnimConfig.releaseTime);
		timerMove.resetWithInterval(lastAttackAnimConfig.finishTime + 1);
		recordAttackTime();
	}
	
	protected void doRangedAttack()
	{
		if (hasBowEquipped())
		{
			StartCoroutine(doRangedAttack(GameModel.ANIM_BOW_AIM, ItemDefWeapon.ANIM_GROUP_BOW));
		}
		else if (hasCrossbowEquipped())
		{
			StartCoroutine(doRangedAttack(GameModel.ANIM_CROSSBOW_AIM, ItemDefWeapon.ANIM_GROUP_CROSSBOW));
		}
		else if (hasNaturalWeaponEquipped())
		{
			// Natural ranged weapons pass no aim animation, so the coroutine skips straight to the
			// shoot phase.
			StartCoroutine(doRangedAttack(null, ItemDefWeapon.ANIM_GROUP_RANGE_SPECIAL));
		}
		
		recordAttackTime();
	}
	
	protected IEnumerator doRangedAttack(string aimAnimName, string shootAnimGroupName)
	{
		// this code relies on the premise that we're playing the bow release immediately after aiming - is that true?
		
		currentWeapon.onReady();
		
		// play aim and wait if there's an aim animation
		if (aimAnimName != null)
		{
			// fake out the other weapon system properties
			gameModel.animation.Rewind(aimAnimName);
			gameModel.queueAnimation(aimAnimName, 0.05f);
			
			// The wait is the aim clip length minus 0.3 seconds, clamped at zero; a 1.0-second
			// clip gives 0.7. Both timers get wait + 2 so the NPC neither moves nor re-attacks
			// mid-aim.
			float timeWait = gameModel.getAnimationLength(aimAnimName) - 0.3f;
			if (timeWait < 0)
				timeWait = 0;
			
			timerAttack.resetWithInterval(timeWait + 2);
			timerMove.resetWithInterval(timeWait + 2);
			yield return new WaitForSeconds(timeWait);
		}

		recordAttackTime();

		lastAttackAnimConfig = gameModel.getModelDef().getGroup(shootAnimGroupName).getNextAnim();
		
		lastAttackAnimConfig.configure(gameModel.getModelAnimation(), GameModel.DEFAULT_ATTACK_LAYER, WrapMode.Once);
		
		// play shoot animation
		lastAttackAnimState = gameModel.queueAnimation(lastAttackAnimConfig.name);
		
		// Both timers are pushed to two seconds past the shoot animation's finish, and the
		// projectile launch is delayed until its release time.
		timerAttack.resetWithInterval(lastAttackAnimConfig.finishTime + 2);
		timerMove.resetWithInterval(lastAttackAnimConfig.finishTime + 2);
		
		Invoke("startRangedAttack", lastAttackAnimConfig.releaseTime);
	}
	
	public override void notifyStartDeadRemove()
	{
		if (GameActorPlayer.instance.actorTarget == this)
		{
			GameActorPlayer.instance.clearTarget();
		}
		
		inventory.clear();
		gameModel.removeModelCustomizations();
		
		DataTable dt = getDataTable();
		if (dt == null)
		{
			LogMgr.log(MyGameMgr.LOG_DATA, "data table is null for game object: " + gameObject.name);
			return;
		}
		
		// Wiping the table and setting PROP_DEAD_REMOVED makes storeData skip this NPC and
		// restoreData destroy it on a later load. Unique NPCs stay persistent so the flag
		// survives.
		dt.clear();
		dt.setBool(PROP_DEAD_REMOVED, true);
		
		// keep unique persistent so it won't come back
		
		dt.persistent = getNpcDef().isUnique;
	}
	
	public override void notifyFinishDeadRemove()
	{
		if (GameActorPlayer.instance.actorTarget == this)
		{
			GameActorPlayer.instance.clearTarget();
		}
		
		listAllNpc.Remove(this);
		// Destruction is delayed by one second.
		Object.Destroy(gameObject, 1);
	}
	
	public override void onMoveStateChange(MoveState moveStateOld, MoveState moveStateNew)
	{
		// Strafing either way or backing up moves at 40% of base speed; a base of 5 gives 2.
		if (moveStateNew == MoveState.STRAFE_LEFT)
		{
			speed = calcBaseSpeed() * 0.4f;
		}
		else if (moveStateNew == MoveState.STRAFE_RIGHT)
		{
			speed = calcBaseSpeed() * 0.4f;
		}
		else if (moveStateNew == MoveState.MOVE_BACK)
		{
			speed = calcBaseSpeed() * 0.4f;
		}
		else
		{
			speed = calcBaseSpeed();
		}
	}
	
	public void restoreData()
	{
		if (!hasDataTable())
		{
			return;
		}
		
		print("Npc restore data: " + ID);
		DataTable dt = getDataTable();
		// The dead-removed check comes before any field is read, because that table holds only the
		// flag.
		if (dt.getBool(PROP_DEAD_REMOVED))
		{
			inventory.clear();
			listAllNpc.Remove(this);
			Destroy(gameObject);
			return;
		}
		else
		{
			// get all the saved data
			level = dt.getInt(PROP_LEVEL);
			
			myTransform.position = dt.getVector3(PROP_POSITION);
			// Only yaw is saved, so pitch and roll are rebuilt as zero.
			myTransform.rotation = Quaternion.Euler(0, dt.getFloat(PROP_FACING), 0);
			
			inventory.loadData(dt);
			attMgr.loadData(dt);
			setCurrentHealth(dt.getInt(PROP_CURRENT_HEALTH));
			setCurrentMana(dt.getInt(PROP_CURRENT_MANA));
		}
	}
	
	public override void onGameSave()
	{
		storeData();
	}
	
	public void storeData()
	{
		DataTable dt = getDataTable();
		if (dt == null)
		{
			// our instance was reaped
			return;
		}
		
		if (dt.getBool(PROP_DEAD_REMOVED))
		{
			return;
		}
		
		// save all of our data to the appropriate datatable
		
		print("Npc saving data: " + ID);
		// The table is cleared before writing so no stale keys survive; dead-removed tables return
		// early above and keep their flag.
		dt.clear();
		
		dt.setInt(PROP_LEVEL, level);
		dt.setInt(PROP_CURRENT_HEALTH, currentHealth);
		dt.setInt(PROP_CURRENT_MANA, currentMana);
		
		dt.setVector3(PROP_POSITION, myTransform.position);
		dt.setFloat(PROP_FACING, myTransform.eulerAngles.y);
		
		// now the complex classes 	
		inventory.saveData(dt);
		attributeMgr.saveData(dt);
		
		// special props
		if (isDead())
		{
			getDataTable().setBool(PROP_DEAD, true);
		}
	}
	
	void OnDrawGizmos()
	{
		// draw forward
		Gizmos.color = Color.red;
		// Editor-only helpers: a red ray one unit above the origin along the facing direction, and
		// a unit cube at the origin.
		Gizmos.DrawRay(transform.position + Vector3.up, transform.forward);
		
		// draw center dot
		Gizmos.DrawCube(transform.position, Vector3.one);
	}
}
