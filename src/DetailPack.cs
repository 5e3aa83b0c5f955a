/*
 * Shows streamed quadtree detail meshes near the player using a pool of reusable mesh objects.
 * Awake picks a detail level from the device generation and registers for updates only when that
 * level is above zero. At init level THREE, a zero level destroys the component; otherwise the
 * QuadTreeStream is loaded, queried once and, with fadeIn, faders start every 0.3 seconds. Each
 * query passes this object as handler, so nodes coming into range take a pooled object through
 * onBecameActive and leaving nodes release it through onBecameInactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetailPackInfo {
	public GameObject obj;
	public MeshRenderer meshRenderer;
	public Mesh mesh;
	public QuadNode node;
	public int state; // 0 == inactive, 1 == active, 2 == active/faded in,
	
	public DetailPackInfo(GameObject obj, MeshRenderer mr, Mesh m) {
		this.obj = obj;
		this.meshRenderer = mr;
		this.mesh = m;
	}
	
	public void setNode(QuadNode node) {
		this.node = node;
		this.obj.active = true;
		this.state = 1;
	}
	
	public void clear() {
		this.node = null;
		obj.active = false;
		this.state = 0;
	}
}

public class DetailPack : GameBehaviour, QuadTreeStreamHandler {
		
	public string packName;
	public int objectLayer;
	public int meshesPerNode;
	public int totalMeshes;
	public int totalFileSize;
	public Material[] mat;
	public float detailLevel = 1f;
	public float activeRadius = 20f;
	public bool fadeIn = true;
	
	Vector3 posLastQuery;
	QuadTreeStream qst;
	List<DetailPackInfo> objPool;
	
	void Awake() 
	{
		// Older devices get lower levels; below the second generation the level is zero, which
		// makes onGameInit destroy this pack.
		if(GameMgr.DEVICE_GEN < GameMgr.DEVICE_GEN2)
		{
			detailLevel = 0f;
		}
		else if(GameMgr.DEVICE_GEN < GameMgr.DEVICE_GEN3)
		{
			detailLevel = 0.1f;
		}
		else if(GameMgr.DEVICE_GEN < GameMgr.DEVICE_GEN4)
		{
			detailLevel = 0.2f;
		}
		else
		{
			detailLevel = 0.5f;
		}
		
		if(detailLevel > 0f)
		{
			GameMgr.registerGameBehaviour(this, 2f);
		}
	}
	
	public override void onGameInit(GameBehaviour.InitLevel level) 
	{
		if(level == GameBehaviour.InitLevel.THREE)
		{
			if(detailLevel <= 0f)
			{
				Destroy(gameObject);
				return;
			}
			
			initQuadTree();
			onUpdate();
			
			if(fadeIn)
			{
				InvokeRepeating("onUpdateFaders", 0.3f, 0.3f);
			}
		}
	}
	
	public void initQuadTree()
	{
		objPool = new List<DetailPackInfo>();
		qst = new QuadTreeStream();
		// A far-off start point lets the first onUpdate pass the throttle unless the player is
		// within half activeRadius of it.
		posLastQuery = new Vector3(-10000,-10000,-10000);
		
		qst.loadFromResourceFile(packName, detailLevel, fadeIn, this);
		qst.calcStats();
		print(qst.stats.ToString());
	}
	
	public void traverseAll(QuadTreeStreamHandler handler) {
		qst.traverse(handler, Vector3.zero, 999999f);
	}

	public List<DetailPackInfo> getObjectPool() {
		return objPool;
	}
	
	public override void onUpdate() 
	{
		if(GameActorPlayer.instance == null) 
		{
			return;
		}
		
		// throttle
		if(Vector3.Distance(posLastQuery, GameActorPlayer.instance.myTransform.position) < (activeRadius*.50f)) {
			return;	
		}
		posLastQuery = GameActorPlayer.instance.myTransform.position;
		
		// traverse the quadtree stream, finding those nodes that are relevant
		// each relevant node will get a call to "onItemSelected" method below.
		// NOTE - could also use a special icomparer class to sort the relevant nodes by distance
		qst.traverse(this, GameActorPlayer.instance.myTransform.position, activeRadius);
		
		int alive = 0;
		foreach(DetailPackInfo dpi in objPool) {
			if(dpi.obj.active) {
				alive++;	
			}
		}
	}
	
	public void onUpdateFaders() {
		foreach(DetailPackInfo dpInfo in objPool) {
			if(dpInfo.obj.active) {
				// Only state 1 entries fade, judged by the first color's alpha: each tick adds
				// 0.05 to all colors, so from 0 it takes about 20 ticks, roughly 6 seconds, before
				// state becomes 2.
				if(dpInfo.state == 1) {
					if(dpInfo.node.colors[0].a < 1f) {
						dpInfo.node.addAlphaAll(0.05f);
						dpInfo.mesh.colors = dpInfo.node.colors;
					}
					else {
						dpInfo.state = 2;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reuses the first inactive pooled entry; the pool grows only when every entry is active.
	/// </summary>
	public DetailPackInfo getNextDetailPackInfo() {
		foreach(DetailPackInfo dpi in objPool) {
			if(!dpi.obj.active) {
				return dpi;	
			}
		}
		return createDetailPackInfo();
	}
	
	public DetailPackInfo createDetailPackInfo() {
		GameObject obj = new GameObject("detailPackNode");
		obj.layer = objectLayer;
		MeshFilter mf = (MeshFilter)obj.AddComponent(typeof(MeshFilter));
		Mesh m = mf.mesh;
		MeshRenderer mr = (MeshRenderer)obj.AddComponent(typeof(MeshRenderer));
		DetailPackInfo dpi = new DetailPackInfo(obj, mr, m);
		// Added to the pool, then cleared, so a new entry starts inactive with state 0 until
		// setNode activates it.
		objPool.Add(dpi);
		dpi.clear();
		return dpi;
	}
		
	public void onBecameActive(QuadNode node) 
	{
		DetailPackInfo dpInfo = getNextDetailPackInfo();
		dpInfo.setNode(node);
		if(fadeIn) {
			// Zeroing alpha first lets onUpdateFaders fade the mesh in from fully transparent.
			dpInfo.node.setAlphaAll(0f);
		}
		node.fillMesh(fadeIn, mat, dpInfo.meshRenderer, dpInfo.mesh);
	}
	
	public void onBecameInactive(QuadNode node) 
	{
		// Clears every entry bound to this node, so getNextDetailPackInfo can hand it out again.
		foreach(DetailPackInfo dpi in objPool) {
			if(dpi.node == node) {
				dpi.clear();
			}
		}
	}
	
	// QuadTreeStreamHandler
	public void onMeshInstancesLoaded(MeshInstance[] meshInstances) {}
}
