/*
 * Spatial quadtree over the XZ plane that groups mesh instances so they can be streamed in and out
 * by distance. During building, prepareStructure sorts instances into per-node lists in a
 * Hashtable keyed by node name, splitting a leaf into four once it holds meshesPerNode items, and
 * pack then moves those lists into each leaf's meshes array. saveToStream and loadFromStream write
 * and read the tree depth-first in child order 0 to 3. Loading ends each node by merging its
 * instances into shared vertex, uv, color and per-material triangle arrays, which fillMesh copies
 * into a Unity Mesh. traverse reports leaves entering or leaving the query circle to the handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuadNode {
	
	/// <summary>
	/// Reset to zero by QuadTreeStream.traverse, so after a query it holds the number of distance
	/// tests made during that pass.
	/// </summary>
	public static int queryDistanceCalcs = 0;		// counter that counts the number of node distance calculations
	
	public string name;
	public int depth;
	public Bounds bbox;					// spatial bounds of this node
	public Vector2 pos;
	/// <summary>
	/// Distance from the center to a corner of the square XZ footprint, which is half the width
	/// times about the square root of two; extents.x 10 gives 14.14, so a circle around pos covers
	/// the whole node.
	/// </summary>
	public float radius;
	
	public QuadNode[] child;			// all four child nodes (or null if this is a leaf node)
	public MeshInstance[] meshes = null;
	public bool isActive = false;

	// Packed mesh variables
	private List<int> listMatIndex = null;	// material indexes used
	private List<int> listMatTris = null;	// number of triangles for each unique material
	/// <summary>
	/// Index in verts where each mesh's vertices start; it is added to that mesh's triangle
	/// indices.
	/// </summary>
	private List<int> listMeshOffset = null;
	private Vector3[] verts = null;
	private Vector2[] uv = null;
	/// <summary>
	/// Allocated only when calcNodeMeshStats runs with useVertexColors; setAlphaAll and addAlphaAll
	/// need it.
	/// </summary>
	public Color[] colors = null;
	private List<int[]> triangles = null;	// array of tris for all materials
	int numMaterials = 0;
	int totalVerts = 0;
	int totalUv = 0;
	/// <summary>
	/// Set only by loadFromStream; traverse, findActiveLeafs and fillMesh treat a node with zero as
	/// empty.
	/// </summary>
	int numMeshes = 0;
	
	public QuadNode (string name, int depth, Bounds bbox) {
		this.depth = depth;
		this.bbox = bbox;
		this.radius = bbox.extents.x*1.414f;
		this.pos = new Vector2 (bbox.center.x, bbox.center.z);
		// The name comes from getNodeId rather than the argument, so it is unique across all nodes
		// created and can key the build Hashtable.
		this.name = getNodeId();
	}

	public static int nodeId = 0;
	
	public bool isLeaf () {
		if (child == null) {
			return true;
		}
		return false;
	}
	
	public void traverse (QuadTreeStream qst, QuadTreeStreamHandler packNotify) {
		if (isLeaf()) {
			if (numMeshes > 0) {
				queryDistanceCalcs ++;
				// Tests whether the node's bounding circle overlaps the search circle: with pos
				// (0,0), radius 14.14, activePos (30,0) and activeRadius 20, 30 - 14.14 = 15.86 <=
				// 20, so the node counts as active.
				if (Vector2.Distance (pos, qst.activePos)-radius <= qst.activeRadius) {
					if (!isActive) {
						isActive = true;
						packNotify.onBecameActive (this);
					}
				} else {
					if (isActive) {
						isActive = false;
						packNotify.onBecameInactive (this);
					}
				}
			}
		} else {
			queryDistanceCalcs ++;
			// Inner nodes are marked active whenever they overlap, so a later pass that finds them
			// out of range still descends once to deactivate their leaves.
			if (Vector2.Distance (pos, qst.activePos)-radius <= qst.activeRadius) {
				isActive = true;
				for (int i=0; i<4; i++) {
					child[i].traverse (qst, packNotify);
				}
			} else {
				// An inner node that was not active is skipped whole; this relies on its leaves
				// having been deactivated in the pass where it last went out of range.
				if (isActive) {
					for (int i=0; i<4; i++) {
						child[i].traverse (qst, packNotify);
					}
					isActive = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the same overlap test as traverse, but changes no isActive flag, sends no
	/// notifications, counts no distance calculations, and appends each in-range leaf with meshes
	/// to leafList.
	/// </summary>
	public void findActiveLeafs (QuadTreeStream qst, List<QuadNode> leafList) {
		if (isLeaf()) {
			if (numMeshes > 0) {
				if (Vector2.Distance (pos, qst.activePos)-radius <= qst.activeRadius) {
					leafList.Add (this);
				}
			}
		} else {
			if (Vector2.Distance (pos, qst.activePos)-radius <= qst.activeRadius) {
				for (int i=0; i<4; i++) {
					child[i].findActiveLeafs (qst, leafList);
				}
			}
		}
	}
	
	/// <summary>
	/// Collects the distinct material indexes in first-seen order, with a zero triangle count for
	/// each in the parallel listMatTris; matIndex values 2, 5, 2 give [2, 5] and [0, 0].
	/// </summary>
	private int calcNumMaterials () {
		// Returns 0 if this node doesn't contain any meshes
		if (numMeshes < 1) {
			return 0;
		}
		
		// Init lists
		listMatIndex.Clear();
		listMatTris.Clear();
		
		// Add unique material indexes
		for (int i=0; i<meshes.Length; i++) {
			if (!listMatIndex.Contains(meshes[i].matIndex)) {
				listMatIndex.Add (meshes[i].matIndex);
				listMatTris.Add(0);
			}
		}
		return listMatIndex.Count;
	}
		
	/// <summary>
	/// Merges the node's instances into one vertex buffer with one triangle array per material,
	/// then drops the per-instance data, so afterwards meshes is null and only the packed arrays
	/// remain.
	/// </summary>
	public void calcNodeMeshStats (bool useVertexColors) {
		totalVerts = 0;
		totalUv = 0;
		listMatIndex = new List<int>();
		listMatTris = new List<int>();
		listMeshOffset = new List<int>();
		numMaterials = calcNumMaterials();
		
		if (numMaterials < 1) {
			return;
		}
		
		// Calc offset for each mesh
		for (int i=0; i<meshes.Length; i++) {
			// Each offset is the vertex count of all earlier meshes: meshes with 4 and 6 vertices
			// get offsets 0 and 4, and totalVerts becomes 10.
			listMeshOffset.Add (totalVerts);
			totalVerts += meshes[i].vertices.Length;
			totalUv += meshes[i].uv.Length;
		}
		
		// Calc number of triangles for each material
		for (int mi=0; mi<listMatIndex.Count; mi++) {
			int matIndex = listMatIndex[mi];
			for (int mesh=0; mesh<meshes.Length; mesh++) {
				if (meshes[mesh].matIndex == matIndex) {
					// Counts triangle indices rather than triangles, since the array holds three
					// indices per triangle.
					listMatTris[mi] += meshes[mesh].triangles.Length;
				}
			}
		}
		
		// Init arrays
		verts = new Vector3 [totalVerts];
		uv = new Vector2 [totalUv];
		if (useVertexColors) {
			colors = new Color [totalVerts];
		}
		triangles = new List<int[]>();
		
		// Copy vertices
		int vi = 0;
		for (int mesh=0; mesh<meshes.Length; mesh++) {
			for (int i=0; i<meshes[mesh].vertices.Length; i++) {
				verts[vi] = meshes[mesh].vertices[i];
				// uv is written at the vertex index, so each mesh must have one uv per vertex.
				uv[vi] = meshes[mesh].uv[i];
				if (useVertexColors) {
					colors[vi] = Color.white;
				}
				vi++;
			}
		}
		
		// Copy triangles for each material
		for (int mi=0; mi<numMaterials; mi++) {
			int matIndex = listMatIndex[mi];
			int numTris = listMatTris[mi];
			triangles.Add(new int[numTris]);
			int t = 0;
			for (int mesh=0; mesh<meshes.Length; mesh++) {
				if (meshes[mesh].matIndex == matIndex) {
					for (int i=0; i<meshes[mesh].triangles.Length; i++) {
						// Adding the mesh's offset makes local indices point into the merged
						// verts; local index 2 in the second mesh above becomes 6.
						triangles[mi][t] = meshes[mesh].triangles[i] + listMeshOffset[mesh];
						t++;
					}
				}
			}
		}
		
		// Clean up meshinstances
		for (int mesh=0; mesh<meshes.Length; mesh++) {
			meshes[mesh].vertices = null;
			meshes[mesh].uv = null;
			meshes[mesh].triangles = null;
		}
		meshes = null;
	}

	public void fillMesh (bool fadeIn, Material[] mat, MeshRenderer meshRenderer, Mesh mesh) {
		if (numMeshes < 1) {
			mesh.Clear();
			return;
		}
		
		mesh.Clear();
		// Submesh mi uses triangles[mi] and, further down, material mat[listMatIndex[mi]], so the
		// order of listMatIndex ties geometry to materials.
		mesh.subMeshCount = numMaterials;
		mesh.vertices = verts;
		mesh.uv = uv;
		if (fadeIn) {
			mesh.colors = colors;
		}
		for (int mi=0; mi<numMaterials; mi++) {
			mesh.SetTriangles(triangles[mi], mi);
		}
		mesh.RecalculateBounds();
		// Only positions, uvs and triangles are copied from the instances, so normals are rebuilt
		// from the merged geometry.
		mesh.RecalculateNormals();
		
		// Material array
		ArrayList al = new ArrayList();
		meshRenderer.enabled = false;
		for (int mi=0; mi<numMaterials; mi++) {
			int matIndex = listMatIndex[mi];
			al.Add (mat[matIndex]);
		}
		meshRenderer.sharedMaterials = (Material[])al.ToArray (typeof(Material));
		meshRenderer.enabled = true;
		
	}
	
	public void setAlphaAll (float alpha) {
		Color col = new Color (1f, 1f, 1f, alpha);
		for (int i=0; i<colors.Length; i++) {
			colors[i] = col;
		}
	}
	
	public void addAlphaAll (float alpha) {
		// Adds to alpha without clamping, so 0.9 plus 0.2 gives 1.1.
		for (int i=0; i<colors.Length; i++) {
			colors[i].a += alpha;
		}
	}
	
	//*****************************************************
	// Serialization
	//*****************************************************
	
	public void split (int meshesPerNode, Hashtable htTemp) {
		// Turns this leaf into an inner node: once the children exist, prepareStructure on this
		// node routes each listed mesh into a child, and the leaf's own list is then emptied.
		log ("split node, depth: "+depth);
		createChildren();
		ArrayList arr = (ArrayList)htTemp[name];
		foreach (MeshInstance mesh in arr) {
			prepareStructure (meshesPerNode, htTemp, mesh);
		}
		arr.Clear(); 
	}
	
	private void createChildren () {
		
		child = new QuadNode[4];

		// Create four new child nodes (quadtree!)
				
		Vector3 boxSize = bbox.extents;
		// x and z keep the parent's half-size, which makes each child half as wide, while y keeps
		// the full height so the children span the parent vertically.
		boxSize.y = bbox.size.y;
		
		// Child centers sit a quarter of the parent width away from its center; a parent 100 wide
		// at the origin gives children 50 wide centered at (±25, ±25) in XZ.
		float childSize = boxSize.x * 0.5f;
		Vector3 boxPos;
		
		// node 0
		boxPos = this.bbox.center;
		boxPos.x -= childSize;
		boxPos.z -= childSize;
		child[0] = new QuadNode ("quad_"+(depth+1)+"_0", depth+1, new Bounds(boxPos, boxSize));
		
		// node 1
		boxPos = this.bbox.center;
		boxPos.x -= childSize;
		boxPos.z += childSize;
		child[1] = new QuadNode ("quad_"+(depth+1)+"_1", depth+1, new Bounds(boxPos, boxSize));
		
		// node 2
		boxPos = this.bbox.center;
		boxPos.x += childSize;
		boxPos.z += childSize;
		child[2] = new QuadNode ("quad_"+(depth+1)+"_2", depth+1, new Bounds(boxPos, boxSize));
		
		// node 3
		boxPos = this.bbox.center;
		boxPos.x += childSize;
		boxPos.z -= childSize;
		child[3] = new QuadNode ("quad_"+(depth+1)+"_3", depth+1, new Bounds(boxPos, boxSize));
	}
	
	public string getNodeId () {
		string id = "quad_"+depth+"_"+nodeId;
		nodeId ++;
		return id;
	}
	
	public bool contains (Vector3 pos) {
		return bbox.Contains (pos);
	}
	
	/// <summary>
	/// Pre-order record: name, depth, bounds center and size, then 4 followed by the children for
	/// an inner node, or 0 followed by the mesh count and the meshes for a leaf.
	/// </summary>
	public void saveToStream (FileWriteStream st) {
		st.writeString (name);
		st.writeInt (depth);
		st.writeVector3 (bbox.center);
		st.writeVector3 (bbox.size);
		if (!isLeaf()) {
			st.writeInt (4);
			for (int i=0; i<4; i++) {
				child[i].saveToStream (st);
			}
		} else {
			st.writeInt (0);
			if (meshes != null) {
				st.writeInt (meshes.Length);
				for (int i=0; i<meshes.Length; i++) {
					meshes[i].saveToStream (st);
				}
			} else {
				st.writeInt (0);
			}
		}
	}

	public void loadFromStream (FileReadStream st, float detailLevel, bool useVertexColors, QuadTreeStreamHandler handler) {
		name = st.readString();
		depth = st.readInt();
		Vector3 bc = st.readVector3();
		Vector3 bs = st.readVector3();
		bbox = new Bounds (bc, bs);
		radius = bbox.extents.x*1.414f;
		pos = new Vector2 (bbox.center.x, bbox.center.z);
		
		int numChildNodes = st.readInt ();
		// Any positive count means four children, since saveToStream writes only 4 or 0.
		if (numChildNodes > 0) {
			createChildren ();
			for (int i=0; i<4; i++) {
				child[i].loadFromStream (st, detailLevel, useVertexColors, handler);
			}
		} else {
			numMeshes = st.readInt ();
			if (numMeshes > 0) {
				
				// Keeps the first fraction of the instances: 10 meshes at detailLevel 0.5 give 5,
				// while at 0.05 the cast gives 0 and the leaf loads empty.
				int amount = (int)(numMeshes*detailLevel);
				if (amount > 0) {
					meshes = new MeshInstance[amount];
				}
				// All numMeshes instances are still read, so the stream stays aligned for the
				// nodes that follow.
				for (int i=0; i<numMeshes; i++) {
					MeshInstance mi = new MeshInstance (Vector3.zero, 0);
					mi.loadFromStream (st);
					if (i < amount) {
						meshes[i] = mi;
					}
				}
				numMeshes = amount;
			}
		}
		
		// Notify handler
		handler.onMeshInstancesLoaded(meshes);
		calcNodeMeshStats (useVertexColors);
	}

	/// <summary>
	/// Places one instance in the leaf that contains its position; positions outside this node's
	/// box are logged and dropped, and the first child in index order whose box contains the
	/// position takes it.
	/// </summary>
	public void prepareStructure (int meshesPerNode, Hashtable htTemp, MeshInstance m) {
		if (!contains (m.pos)) {
			log ("prepareStructure node does not contain position");
			return;
		}
				
		if (!isLeaf()) {
			// try adding mesh to child
			for (int i=0; i<4; i++) {
				if (child[i].contains (m.pos)) {
					child[i].prepareStructure (meshesPerNode, htTemp, m);
					return;
				}
			}
			log ("No child contained the mesh position");
		} else {
			if (htTemp[name] == null) {
				ArrayList arr = new ArrayList();
				htTemp[name] = arr;
				log ("Created quadnode list: "+name);
			}
			ArrayList arr2 = (ArrayList)htTemp[name];
			// A full leaf splits, and the call repeats on this node, now an inner node, so the new
			// instance lands in a child.
			if (arr2.Count >= meshesPerNode) {
				// split node
				split (meshesPerNode, htTemp);
				prepareStructure (meshesPerNode, htTemp, m);
			} else {
				arr2.Add (m);
			}
		}
	}

	/// <summary>
	/// Moves each leaf's build list into its meshes array and empties the list; leaves that never
	/// received a list keep meshes null.
	/// </summary>
	public void pack (Hashtable htTemp) {
		if (isLeaf()) {
			ArrayList arr = (ArrayList)htTemp[name];
			if (arr != null) {
				if (arr.Count > 0) {
					log ("packing: "+arr.Count);
					meshes = new MeshInstance[arr.Count];
					int i=0;
					foreach (MeshInstance mi in arr) {
						meshes[i] = mi;
						i ++;
					}
					arr.Clear();
				}
			}
		} else {
			for (int i=0; i<4; i++) {
				child[i].pack (htTemp);
			}
		}
	}
		
	/// <summary>
	/// Counts only leaves that have a meshes array, so empty leaves are left out of leafNodeCount.
	/// </summary>
	public void getStats (QuadNodeStats stats) {
		if (isLeaf()) {
			if (meshes != null) {
				stats.totalMeshCount += meshes.Length;
				stats.leafNodeCount ++;
			}
		} else {
			for (int i=0; i<4; i++) {
				child[i].getStats (stats);
			}
		}	
	}
	
	private void log (string s) {
		Debug.Log (s);
	}

}
