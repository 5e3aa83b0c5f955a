/*
 * Spawns NPCs from a prefab list at this object's position and keeps them across saves. In play
 * state, Awake recreates saved NPCs by id and prefab index, then tries one spawn if the scene
 * count is under the cap. createSpawn assigns the ID, runs any SpawnInitializer on this object,
 * sets the starting state and records a SpawnInfo. onGameSave writes only NPCs still found, and
 * onSceneChange clears the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnNpc : GameBehaviourPersistent
{
	public GameObject[] spawns;
	public bool isScriptTriggeredOnly;
	public ConditionDef[] spawnConditions;
	public BasicStateData[] basicStateData;
	
	/// <summary>
	/// Capped two ways: Awake compares it with sceneSpawns, checkSpawn with the number of recorded
	/// SpawnInfo entries.
	/// </summary>
	public int maxSpawnsUntilSceneChange = 1;
	
	public ActorState.StateId startingStateId = ActorState.StateId.GUARD;
	public ActorState.StateId defaultStateId = ActorState.StateId.GUARD;

	
	protected System.Collections.Generic.List<SpawnInfo> listSpawnInfo = new System.Collections.Generic.List<SpawnInfo>();
	
	protected ConditionalDataDef condDataDef;
	
	protected static string PROP_SPAWN_COUNT  = "SpawnCount";
	
	protected static string PROP_SCENE_SPAWNS  = "SceneSpawns";
	
	/// <summary>
	/// Set by every createSpawn, including restores from save, and never reset in this class, so
	/// after one spawn checkSpawn does nothing.
	/// </summary>
	protected bool isSpawned;
	
	protected int sceneSpawns;
	
	private void Awake()
	{
		if(GameMgr.instance == null)
		{
			return;
		}
		
		GameMgr.registerGameBehaviour(this);
		
		condDataDef = new ConditionalDataDef();
		for (int i=0; i<spawnConditions.Length; i++) {
			if(spawnConditions[i] != null)
			{
				condDataDef.addCondition(spawnConditions[i]);
				
			}
		}
		
		if(MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY)
		{
			DataTable data = getDataTable();
			int spawnCount = data.getInt(PROP_SPAWN_COUNT, 0);
			for(int i=0;i<spawnCount; i++)
			{
				string sId = data.getString(getBaseDataId(i, "id"));
				int sIndex = data.getInt(getBaseDataId(i, "index"), 0);
				createSpawn(sId, sIndex);
			}
			
			// Read after the restore loop, so this saved count replaces the increments createSpawn
			// made while recreating saved NPCs.
			sceneSpawns = data.getInt(PROP_SCENE_SPAWNS, 0);
			
			if(sceneSpawns < maxSpawnsUntilSceneChange)
			{
				checkSpawn(false);
			}
		}
		
	}
	
	public GameObject getSpawnByIndex(int index)
	{
		// Returns null when the index is past the list or no live NPC carries the recorded ID.
		if(index >= listSpawnInfo.Count)
		{
			return null;
		}
		
		SpawnInfo info = listSpawnInfo[index];
		
		foreach(GameActorNpc actorNpc in GameActorNpc.listAllNpc)
		{
			if(actorNpc.ID == info.id)
				return actorNpc.gameObject;
		}
		
		return null;
	}
	
	public override void onGameInit(GameBehaviour.InitLevel initLevel)
	{
		
	}
	
	public override void onGameSave()
	{
		DataTable data = getDataTable();
		
		// Example: entries A, B, C with B gone write A to Spawn.0, C to Spawn.1 and SpawnCount 2.
		int index = 0; //	index based on actual id that exists, do not assume 0 ... n size of this collection since we filter ids that are not existing,
						//	as opposed to remove them from the collection... because that copies weirdly with the iteration in garbage collected Csharp
		
		foreach(SpawnInfo si in listSpawnInfo)
		{
			if(GameMgr.findPersistentById(si.id) != null)
			{
				data.setString(getBaseDataId(index, "id"), si.id);
				data.setInt(getBaseDataId(index, "index"), si.spawnIndex);
				
				index++;
		
			}
		}
		
		data.setInt(PROP_SPAWN_COUNT, index);
		data.setInt(PROP_SCENE_SPAWNS, sceneSpawns);
	}
	
	
	public void checkSpawn(bool isScriptTrigger)
	{
		if(isSpawned)
		{
			return;
		}
		
		if(isScriptTriggeredOnly)
		{
			if(!isScriptTrigger)
			{
				return;
			}
		}
		
		// A script trigger skips the conditions, but not the isSpawned or count checks.
		if(!condDataDef.isConditionsMet() && !isScriptTrigger)
		{
			return;
		}
		
		if(listSpawnInfo.Count >= maxSpawnsUntilSceneChange)
		{
			return;
		}
		
		
		// The int Range excludes its upper bound, so the index is valid; with an empty spawns
		// array it returns 0 and createSpawn logs a failure.
		createSpawn(null, Random.Range(0, spawns.Length));
		
	}
	
	public void createSpawn(string id, int index)
	{
		if(index >= spawns.Length)
		{
			print("create spawn failed, index does not exist: " + index);
			return;
		}
		
		if(spawns[index] == null)
		{
			print("create spawn failed, prefab does not exist: " + index);
			return;
		}
		
		GameObject go = Instantiate(spawns[index], transform.position, transform.rotation) as GameObject;
		go.name= spawns[index].name;
		
		//	set id
		GameActorNpc actorNpc = go.GetComponent<GameActorNpc>();
		
		if(id != null)
		{
			actorNpc.ID = id;
		}
		else
		{
			if(NpcDefMgr.getNpcDef(actorNpc.npcId).isUnique)
			{
				actorNpc.ID = actorNpc.getUniqueNpcId();
			}
			else
			{
				actorNpc.ID = actorNpc.createRandomID();
			}
		}
		
		//	set initializer data
		SpawnInitializer initer = GetComponent<SpawnInitializer>();
		if(initer != null)
		{
			initer.onSpawn(actorNpc);
		}
		
		//	set initial state
		ActorStateMgr stateMgr = go.GetComponent<ActorStateMgr>();
		stateMgr.defaultStateId = defaultStateId;
		stateMgr.basicStateData = basicStateData;
		stateMgr.setCurrentStateId(startingStateId);
		
		SpawnInfo sInfo = new SpawnInfo();
		sInfo.id = actorNpc.ID;
		sInfo.spawnIndex = index;
		listSpawnInfo.Add(sInfo);		
		
		isSpawned = true;
		
		sceneSpawns++;
	}
	
	protected string getBaseDataId(int index, string suffix)
	{
		return "Spawn." + index + "." + suffix;
	}
	
	public override void onSceneChange()
	{
		DataTable data = getDataTable();
		data.persistent = false;
		data.clear();
	}
	
	void OnDrawGizmos() 
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere (transform.position, 0.5f);
		Gizmos.DrawRay(transform.position, transform.forward);
	}
}
