/*
 * Runs a melee enemy with an extra area attack that drops pooled copies of prefabSpecial above the
 * player. onGameInit builds the pool and adds the special attack to the weighted melee table. When
 * the table picks CUSTOM_ATTACK1, customAttack1 plays an animation and waits for its release time.
 * It then shakes the camera and places six pooled objects above where the player stood when the
 * attack began. prefabSpecial must be set before level THREE init, because the pool is keyed by
 * its name.
 */
using UnityEngine;
using System.Collections;

public class ActorGulchStateMgr : ActorMeleeEnemyStateMgr
{
	//=============================================
	//=============================================
	public 
	GameObject prefabSpecial = null;
	
	//=============================================
	//=============================================
	public override 
	void onGameInit(InitLevel level)
	{
		if (level == InitLevel.THREE)
		{
			
			initStateRoutines();
			dictStateRoutine.Add(StateId.CUSTOM_ATTACK1, new ActorState("customAttack1"));
			
			ObjectPool spawnPool = 
				ObjectPoolMgr.instance.createObjectPool(prefabSpecial.name, prefabSpecial, 4);
			// The pool starts with four objects and autoExpand lets it grow, since a single attack
			// retrieves six.
			spawnPool.autoExpand = true;
			spawnPool.reset();
			
			actorController.seekPos = m_actor.myTransform.position;
			
			StateWeightInfo stateInfo = null;
			meleeStateWeightInfoMgr = new StateWeightInfoMgr();
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.LUNGE, meleeStateInfo.lungeWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.FLURRY, meleeStateInfo.flurryWeight));
			meleeStateWeightInfoMgr.addInfo(new StateWeightInfo(StateId.DEFEND, meleeStateInfo.defendWeight));
			stateInfo = new StateWeightInfo(StateId.CIRCLE_LEFT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			stateInfo = new StateWeightInfo(StateId.CIRCLE_RIGHT, meleeStateInfo.dodgeWeight / 2);
			stateInfo.minStateInterval = meleeStateInfo.dodgeMinInterval;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			// The special attack has a fixed weight of 30. It can be picked again only after at
			// least four seconds since it was last entered.
			stateInfo = new StateWeightInfo(StateId.CUSTOM_ATTACK1, 30);
			stateInfo.minStateInterval = 4f;
			meleeStateWeightInfoMgr.addInfo(stateInfo);
			
			// init AI
			actorController.seekPos = m_actor.myTransform.position;
			homePos = transform.position;
			readyState();
			gameObject.layer = MyGameMgr.LAYER_ENEMY;
			effectLayerList.addLayer(MyGameMgr.LAYER_PLAYER);
			effectLayerList.addLayer(MyGameMgr.LAYER_FRIENDLY);

			m_actor.asNpc().equipMelee();
		}
	}
    
    //=============================================
    //=============================================
    protected 
    IEnumerator customAttack1()
    {
		actorController.seekPos = m_actor.myTransform.position;
		
		AnimGroup grp = m_actor.getGameModel().getModelDef().getGroup(ItemDefWeapon.ANIM_GROUP_RANGE_SPECIAL);
		// WrapMode.Once plays the animation a single time, on a layer two above the default attack
		// layer.
		grp.configure(m_actor.getGameModel(), GameModel.DEFAULT_ATTACK_LAYER + 2, WrapMode.Once);
		AnimConfig animConfig = grp.getNextAnim();
		
		print ("Gulch special attack");
		// The position is captured before the wind-up, so a player who moves during the animation
		// is not followed.
		Vector3 targetPos = GameActorPlayer.instance.myTransform.position;
		
		m_actor.getGameModel().queueAnimation(animConfig.name);
		yield return new WaitForSeconds(animConfig.releaseTime);
		
		CameraMgr.instance.shakeCamera(m_actor.myTransform.position, 70f, 1f);

		// trigger meteors
		GameObject obj = null;
		obj = ObjectPoolMgr.instance.retrieveObject(prefabSpecial.name);
		// The first object sits straight above the captured position, 20 to 24 units up. The five
		// from the loop add a random offset within 8 units in any direction, vertical included.
		obj.transform.position = targetPos + Random.Range(20f, 24f) * Vector3.up;

		for (int i = 0; i < 5; i++)
		{
			obj = ObjectPoolMgr.instance.retrieveObject(prefabSpecial.name);
			obj.transform.position = targetPos + Random.Range(20f, 24f) * Vector3.up + 8 * Random.insideUnitSphere;
		}

		// After a two-second pause, readyState() is called with no argument.
		yield return new WaitForSeconds(2f);
		readyState();
    }
}
