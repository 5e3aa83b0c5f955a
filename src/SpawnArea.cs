using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps up to maxActiveSpawns NPCs alive near the player, spawning again spawnIntervalSeconds
/// after the area was last full, and saves which NPCs it spawned.
/// </summary>
public class SpawnArea : GameBehaviourPersistent
{
	public Transform[] tSpawnPositions; //	if this is set, it stops all the unity 3D space random calculations and forcibly places a character
										//	at one of these positions.  Ive used this currently in the opening scene to position a few of the soldiers
	
	public GameObject[] spawns;
	public int maxActiveSpawns = 1;
	public float spawnIntervalSeconds = 60;
	public ConditionDef[] spawnConditions;
	public float activeRange = 50;
	public BasicStateData[] basicStateData;
	
	
	public ActorState.StateId startingStateId = ActorState.StateId.GUARD;
	public ActorState.StateId defaultStateId = ActorState.StateId.GUARD;

	protected System.Collections.Generic.List<SpawnInfo> listSpawnInfo = new System.Collections.Generic.List<SpawnInfo>();
	protected System.Collections.Generic.List<SpawnInfo> listRemove = new System.Collections.Generic.List<SpawnInfo>();
	
	protected ConditionalDataDef condDataDef;
	
	protected float timeLastFullSpawn;
	protected static string PROP_SPAWN_COUNT  = "SpawnCount";
	
	private void Awake()
	{
		
		GameMgr.registerGameBehaviour(this);
		
		condDataDef = new ConditionalDataDef();
		for (int i=0; i<spawnConditions.Length; i++) {
			if(spawnConditions[i] != null)
			{
				condDataDef.addCondition(spawnConditions[i]);
				
			}
		}
		
		// Saved spawns are rebuilt only in PLAY state, reusing their saved IDs and prefab indices.
		if(MyGameMgr.globalState == MyGameMgr.GlobalState.PLAY)
		{
			DataTable data = getDataTable();
			int spawnCount = data.getInt(PROP_SPAWN_COUNT, 0);
			for(int i=0;i<spawnCount; i++)
			{
				// Keys follow getBaseDataId, for example "Spawn.0.id".
				string sId = data.getString(getBaseDataId(i, "id"));
				int sIndex = data.getInt(getBaseDataId(i, "index"), 0);
				createSpawn(sId, sIndex);
			}
		}
		
		// With the default 60 s interval the first check spawns at once.
		timeLastFullSpawn = -9999;//	large time negative so you can spawn immediately like the first time you hit an area
	}
	
	public override void onGameInit(GameBehaviour.InitLevel initLevel)
	{
		
	}
	
	public override void onGameSave()
	{
		DataTable data = getDataTable();
		
		// Only NPCs still found by ID are written, so saved keys always run 0..count-1 with no
		// gaps.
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
		
		// The count is written last, and load reads exactly this many entries.
		data.setInt(PROP_SPAWN_COUNT, index);
	}
	
	protected void checkSpawn()
	{
		
		// Random positions come from the collider bounds, so an area without a collider never
		// spawns.
		if(collider == null)
		{
			return;
		}
		
		if(!condDataDef.isConditionsMet())
		{
			return;
		}
		
		if(getActiveSpawnCount() >= maxActiveSpawns)
		{
			//	we know we are still maxed out on active spawns, so lets reset the timer to only spawn when the timer is out
			//	from the moment this entire spawn area is full
			timeLastFullSpawn = Time.time;
			return;
		}
		
		if((Time.time - timeLastFullSpawn) < spawnIntervalSeconds)
		{
			return;
		}
		
		// Spawns one at a time; passing a null id makes createSpawn make a new one.
		createSpawn(null, Random.Range(0, spawns.Length));
	}
	
	protected int getActiveSpawnCount()
	{
		int numSpawnsInArea = 0;
		foreach(SpawnInfo si in listSpawnInfo)
		{
			if(GameMgr.findPersistentById(si.id) != null)
			{
				numSpawnsInArea++;
			}
		}
		
		return numSpawnsInArea;
	}
	
	public void createSpawn(string id, int index)
	{
		
		// Guards indices from saved data that no longer fit the spawns array.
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
		
		go.transform.position = generateSpawnPosition();
		go.name= spawns[index].name;
		
		
		//	set id
		GameActorNpc actorNpc = go.GetComponent<GameActorNpc>();
		
		// A saved id keeps the restored NPC matched to its stored persistent state.
		if(id != null)
		{
			actorNpc.ID = id;
		}
		else
		{
			// Unique NPCs take their fixed ID; others get a random one.
			if(NpcDefMgr.getNpcDef(actorNpc.npcId).isUnique)
			{
				actorNpc.ID = actorNpc.getUniqueNpcId();
			}
			else
			{
				actorNpc.ID = actorNpc.createRandomID();
			}
		}
		
		
		//	set initial state
		ActorStateMgr stateMgr = go.GetComponent<ActorStateMgr>();
		stateMgr.defaultStateId = defaultStateId;
		stateMgr.setCurrentStateId(startingStateId);
		stateMgr.basicStateData = basicStateData;
		
		// New spawns turn to face the player.
		actorNpc.transform.rotation = actorNpc.getLookRotation(GameActorPlayer.instance);
		
		SpawnInfo sInfo = new SpawnInfo();
		sInfo.id = actorNpc.ID;
		sInfo.spawnIndex = index;
		listSpawnInfo.Add(sInfo);		
	}
	
	protected Vector3 generateSpawnPosition()
	{
		// Fixed positions are preferred; one counts as free when no NPC lies within 1 unit of it.
		if(tSpawnPositions != null)
		{
			if(tSpawnPositions.Length > 0)
			{
				List<int> listEmptyPos = new List<int>();
				
				for ( int i=0; i<tSpawnPositions.Length; i++) 
				{
					Collider[] colliders = Physics.OverlapSphere(tSpawnPositions[i].position,1, MyGameMgr.layerMaskNpc);
					
					if(colliders.Length == 0) //	check if someone is already there
					{
						listEmptyPos.Add(i);
					}
				}
				
				if(listEmptyPos.Count > 0)
				{
					int rndPos = UnityEngine.Random.Range(0, listEmptyPos.Count);
					
					return tSpawnPositions[listEmptyPos[rndPos]].position;
				}
			}
		}
		
		float groundY = 0;
		Vector3 result = Vector3.zero;
		bool foundPos = false;

		// Up to 8 random tries in the bounds must land on the world layer, falling back to the
		// area's own position.
		int attempts = 8;
		for(int i=0; i<attempts; ++i)
		{ 
			int layer;
				
			result = GameUtil.getRandomPosInBounds(collider.bounds); 
			if(MyGameMgr.getInstance().getWorldHeight(collider.bounds.size.y, result, 200, MyGameMgr.layerMaskWorldWithDefault, out groundY, out layer))
			{
				if(layer == MyGameMgr.LAYER_WORLD)
				{
					// Lifted 0.05 above the ground hit.
					result.y = groundY + 0.05f;
					foundPos = true;
					break;
				}
			}
			else
			{
				print ("cant find world height");
				Debug.DrawRay(result, -Vector3.up, Color.yellow, 5);
			}
		}
		
		if(foundPos)
		{
			return result;
		}
		else
		{
			return transform.position;
		}
	}
	
	public override void onGameTick()
	{
		// Areas beyond activeRange from the player do neither cleanup nor spawning.
		if(Vector3.Distance(transform.position, GameActorPlayer.instance.myTransform.position) > activeRange)
		{
			return;
		}
		
		listRemove.Clear();
		
		//	check who is removed
		foreach(SpawnInfo info in listSpawnInfo)
		{
			if(GameMgr.findPersistentById(info.id) == null)
			{
				listRemove.Add(info);
			}
		}
		
		foreach(SpawnInfo info in listRemove)
		{
			listSpawnInfo.Remove(info);
		}
		listRemove.Clear();

		//	attempt to spawn a new one
		checkSpawn();
	}
	
	protected string getBaseDataId(int index, string suffix)
	{
		// For index 2 and suffix "index" this gives "Spawn.2.index".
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
		Gizmos.DrawWireSphere(transform.position, activeRange);
	}
}
