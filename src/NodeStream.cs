using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MeshRef {
	public GameObject obj;
	public Mesh mesh;
	public Color[] colors;
	
	public MeshRef(GameObject obj, Mesh mesh) {
		this.obj = obj;
		this.mesh = mesh;
		// Caches the vertex colour array; fades edit this copy and write it back to the mesh.
		this.colors = mesh.colors;
	}
}

public class NodeStreamSorter : IComparer<Transform>
{
	protected Vector3 pos;
	
	public NodeStreamSorter(Vector3 sortPos) {
		pos = sortPos;
	}
	
	/// <summary>
	/// Objects without a renderer sort after those with one; the rest go nearest first by squared
	/// distance to the bounds.
	/// </summary>
	public int Compare(Transform t1, Transform t2) 
	{
		// if either doesn't contain a renderer, return draw first
		if(t1.gameObject.renderer == null)
		{
			if(t2.gameObject.renderer == null)
			{
				return 0;
			}
			return 1;
		}
		else if(t2.gameObject.renderer == null)
		{
			return -1;
		}
		
		// distance from bounding around the closest point on the BoxCollider
		// to the passed in point
		//
		float dist1 = t1.gameObject.renderer.bounds.SqrDistance(pos);
		float dist2 = t2.gameObject.renderer.bounds.SqrDistance(pos);
		if(dist1 > dist2) {
			return 1;
		}
		else if(dist1 < dist2) {
			return -1;
		}
		else {
			return 0;
		}
	}
}

public class NodeStream : MonoBehaviour
{
	public enum NodeState 
	{
		UNKNOWN, // initial state
		ERROR, // some kind of error occured, should not attempt any other state changes
		UNLOADED, // unloaded, initial state (may be fully loaded, but disabled if static batched)
		LOADING, // currently loading
		LOADED, // loaded, and inactive
		ACTIVATING, // currently making the node active
		ACTIVE, // node is loaded, and active
		INACTIVE, // node is loaded, not active (is static batched)
		UNLOADING // currently unloading
	}
	
	public static bool neverStreamScenes = false;
	/// <summary>
	/// Load bounds are 1.2 times the activate distance, so a node loads before it must show.
	/// </summary>
	public static float loadDistanceFactor = 1.2f; // factor multiplied by activateDistance to get load distance
	/// <summary>
	/// Shared by all nodes, so at most one scene load starts per second overall.
	/// </summary>
	public static float timeNextStreamLoad = 0f;

	/* Public and protected properties */
	
	public Transform tNodeWake;
	public float distActivate = 100.0f;
	public LayerMask layersToAssign = -1;
	public string nodeStreamPrefix = "NodeStream";
		
	protected float distLoad;
	public NodeState nodeState;
	protected bool fadeIn;
	protected bool isStreamed;
	protected GameObject objStreamRoot;
	protected List<Transform> listNodeTransforms = new List<Transform>();
	protected Transform myTransform;
	protected float myInterval;
	protected Bounds boundsLoad;
	protected Bounds boundsActivate;
	protected Shader fadeShader;
		
	// decides whether we are streaming using a .scene file on disk, or 
	// if we are just statically batching children (and hiding them)
	void Awake() {
		// hack - game still in menus
		if(GameMgr.instance == null) {
			return;	
		}
		
		// make it load really really slow so we can disable background loading operations when needed
		// in the configuration files
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		
		nodeState = NodeState.UNKNOWN;
		myTransform = transform;
		// Random extra second staggers checks so nodes do not poll on the same frame.
		myInterval = 2f+Random.Range(0f,1f);
		fadeShader = Shader.Find("UnlitVertexAlpha");
		fadeIn = false;
	}
	
	void Start() {
		if(GameMgr.instance == null) {
			return;	
		}
		
		if(!tNodeWake) {
			tNodeWake = GameActorPlayer.instance.myTransform;
		}
		
		initNode();
		
		StartCoroutine(updateState());
	}
	
	protected void initNode() {
		updateNodeBounds();
		
		objStreamRoot = getNodeStreamRoot();
		// No root already in the scene means the content must be streamed from a scene, unless
		// streaming is disabled.
		if(objStreamRoot == null) {
			nodeState = NodeState.UNLOADED;
			
			// don't allow scene streaming on this node, because a 
			// scene is not specified/found
			if(neverStreamScenes) {
				nodeState = NodeState.ERROR;
				print("NodeStream Error on node: " + gameObject.name);
			}
			// allow scene streaming
			else {
				isStreamed = true;
			}
		}
		else {
			isStreamed = false;
			
			if(fadeIn) {
				
			}
			
			// Content already present is shown at once without fading.
			activateNode(true);
		}
	}
	
	public void updateNodeBounds() {
		distLoad = loadDistanceFactor * distActivate;
		
		Vector3 sizeLoad = new Vector3(
			getSizeForDim(collider.bounds.size.x, distLoad),
			getSizeForDim(collider.bounds.size.y, distLoad),
			getSizeForDim(collider.bounds.size.z, distLoad)
		);
		boundsLoad = new Bounds(collider.bounds.center, sizeLoad);
		
		Vector3 sizeActivate = new Vector3(
			getSizeForDim(collider.bounds.size.x, distActivate),
			getSizeForDim(collider.bounds.size.y, distActivate),
			getSizeForDim(collider.bounds.size.z, distActivate)
		);
		boundsActivate = new Bounds(collider.bounds.center, sizeActivate);
	}
	
	/// <summary>
	/// Grows a box edge by distance on both sides, e.g. size 10 and distance 100 gives 210.
	/// </summary>
	public static float getSizeForDim(float size, float distance) {
		float half = 0.5f*size;
		return (2f*(half+distance));
	}
	
	protected IEnumerator updateState() {
		while(true)
		{
			// unloaded, must it be loaded?
			if(nodeState == NodeState.UNLOADED) {
				if(boundsLoad.Contains(tNodeWake.position)) {
					// State set before waiting so the next loop pass does not start a second load.
					nodeState = NodeState.LOADING;
					
					// throttle
					while(Time.time < timeNextStreamLoad) {
						yield return null;
					}
					timeNextStreamLoad = Time.time + 1f;
					
					Debug.Log("Loading nodestream: " + getNodeStreamRootName());
					AsyncOperation op = Application.LoadLevelAdditiveAsync(getNodeStreamRootName());
					yield return op;
					
					objStreamRoot = getNodeStreamRoot();
					
					if(objStreamRoot != null) {
						nodeState = NodeState.LOADED;
						// Loaded root is re-parented and centred under this node.
						objStreamRoot.transform.parent = transform;
						objStreamRoot.transform.localPosition = Vector3.zero;
						
						// Child transforms are cached for ordered activation; the list is cleared
						// again on unload.
						Transform[] tAll = objStreamRoot.GetComponentsInChildren<Transform>();
						
						listNodeTransforms.AddRange(tAll);
						
						// check to see if the NodeRootInfo script exists on this object
						// if so, call restoreColliders to add back in the meshcolliders to the needed
						// objects in the .scene file hierarchy (because we removed them at export time)
						NodeRootInfo rootInfo = objStreamRoot.GetComponent<NodeRootInfo>();
						if(rootInfo != null) {
							rootInfo.restoreColliders();
						}
					}
					else {
						nodeState = NodeState.ERROR;
					}
				}
			}
			// loaded, but not active, should it be active?
			else if(nodeState == NodeState.LOADED) {
				if(boundsActivate.Contains(tNodeWake.position)) {
					activateNode(false);
				}
				else {
					deactivateNode();
				}
			}
			// active, should it be deactivated?
			else if(nodeState == NodeState.ACTIVE) {
				if(!boundsActivate.Contains(tNodeWake.position)) {
					deactivateNode();
				}
			}
			// inactive, should it be active? or unloaded?
			else if(nodeState == NodeState.INACTIVE) {
				if(boundsActivate.Contains(tNodeWake.position)) {
					activateNode(false);
				}
				else if(isStreamed && !boundsLoad.Contains(tNodeWake.position)) {
					nodeState = NodeState.UNLOADING;
					
					StartCoroutine(doUnload());
				}
			}
			
			yield return new WaitForSeconds(myInterval);
		}
	}
	
	protected void activateNode(bool immediate) {
		// if object list is empty, fill it
		if(listNodeTransforms.Count < 1) {
			Transform[] tAll = objStreamRoot.GetComponentsInChildren<Transform>();
			listNodeTransforms.AddRange(tAll);
		}
		
		if(immediate) {
			GameUtil.setLayerRecursively(objStreamRoot, MyGameMgr.LAYER_WORLD);
			nodeState = NodeState.ACTIVE;
		}
		else {
			nodeState = NodeState.ACTIVATING;
			
			if(fadeIn) {
				StartCoroutine(doActivateWithFade());
			}
			else {
				StartCoroutine(doActivateNoFade());
			}
		}
	}
	
	protected void deactivateNode() {
		GameUtil.setLayerRecursively(objStreamRoot, MyGameMgr.LAYER_HIDDEN);
		nodeState = NodeState.INACTIVE;
	}
	
	protected IEnumerator doActivateWithFade() 
	{
		print("activate with fade: " + gameObject.name);
		bool done = false;
		List<MeshRef> listMeshRef = new List<MeshRef>();
		
		// fill mesh ref list
		foreach(Transform t in listNodeTransforms) 
		{
			MeshFilter mf = t.GetComponent<MeshFilter>();
			if(mf != null) {
				// Only meshes on the fade shader are faded; a MeshFilter without a renderer would
				// throw here.
				if(t.gameObject.renderer.sharedMaterial.shader == fadeShader) {
					listMeshRef.Add(new MeshRef(t.gameObject, mf.mesh));
				}
			}
		}
		
		print("meshes to activate with fade: " + listMeshRef.Count);
		
		yield return null;
		
		
		// activate them
		List<MeshRef> listCurrentRef = new List<MeshRef>();
		
		// fade all meshes in, 3 at a time
		float alpha = 0f;
		int baseIndex = 0;
		while(!done) {
			listCurrentRef.Clear();
			// Groups of three each fade in five 0.2 s steps, about one second per group.
			for(int i=0; i<3; i++) {
				if((baseIndex+i) < listMeshRef.Count) {
					print("Activated mesh, currentIndex: " + (baseIndex+i));
					listMeshRef[baseIndex+i].obj.active = true;
					listCurrentRef.Add(listMeshRef[baseIndex+i]);
				}
			}
			baseIndex += 3;
			
			if(baseIndex >= listMeshRef.Count) {
				done = true;	
			}
			
			alpha = 0f;
			bool groupDone = false;
			while(!groupDone) {
				alpha += 0.2f;
				if(alpha >= 1f) {
					alpha = 1f;
					groupDone = true;	
				}
				
				foreach(MeshRef meshRef in listCurrentRef) {
					for(int i=0; i<meshRef.colors.Length; i++) {
						meshRef.colors[i].a = alpha;
					}
					meshRef.mesh.colors = meshRef.colors;
				}
				
				yield return new WaitForSeconds(0.2f);
			}
		}
		
		yield return null;
		
		nodeState = NodeState.ACTIVE;
	}
	
	protected IEnumerator doActivateNoFade() 
	{
		// sort list by distance to player
		listNodeTransforms.Sort(new NodeStreamSorter(tNodeWake.position));
		yield return null;
		
		// activate with layer change, one at a time
		bool done = false;
		int index = 0;
		int total = listNodeTransforms.Count;
		while(!done) {
			// After the last object one more 0.2 s wait runs before the recursive layer set
			// catches remaining children.
			if(index == total) {
				done = true;	
			}
			else {
				listNodeTransforms[index].gameObject.layer = MyGameMgr.LAYER_WORLD;
			}
			index++;
			
			yield return new WaitForSeconds(0.2f);
		}
		
		GameUtil.setLayerRecursively(objStreamRoot, MyGameMgr.LAYER_WORLD);
		
		yield return null;
		
		nodeState = NodeState.ACTIVE;
	}
	
	protected IEnumerator doUnload() 
	{
		if(objStreamRoot != null) {
			Destroy(objStreamRoot);			
			yield return null;
		}
		yield return null;
		// Reset only after Destroy has had a frame to take effect, then reloading can start again.
		objStreamRoot = null;
		nodeState = NodeState.UNLOADED;
		listNodeTransforms.Clear();
	}
	
	public GameObject getNodeStreamRoot() {
		// Finds the root by name in the scene and caches it; the name comes from
		// getNodeStreamRootName.
		if(objStreamRoot == null) {
			objStreamRoot = GameObject.Find(getNodeStreamRootName());
			if(objStreamRoot == null) {
				print("streaming node, could not find node stream root: " + getNodeStreamRootName());
			}
		}
		return objStreamRoot;
	}
	
	public void createNodeStreamRoot() {
		objStreamRoot = new GameObject(getNodeStreamRootName());
		objStreamRoot.transform.parent = transform;
		objStreamRoot.transform.localPosition = Vector3.zero;
		objStreamRoot.transform.localRotation = Quaternion.identity;
	}
	
	public string getNodeStreamRootName() {
		return nodeStreamPrefix+"Root_"+gameObject.name;	
	}
	
	// Debug Drawing
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(collider.bounds.center, 
			new Vector3(
				getSizeForDim(collider.bounds.size.x, distActivate),
				getSizeForDim(collider.bounds.size.y, distActivate),
				getSizeForDim(collider.bounds.size.z, distActivate)
			)
		);
	}
}
