/*
 * Owns a QuadNode tree of mesh instances together with the material list that their indexes refer
 * to, and drives building, saving, loading and distance queries. build computes a square root box,
 * turns each GameObject into a MeshInstance placed through root.prepareStructure with the shared
 * htBuild table, then packs the leaf lists and gathers stats. traverse stores the query circle in
 * activePos and activeRadius, which the nodes read while they walk the tree.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class QuadTreeStream {
	
	public QuadNode root;
	public QuadNodeStats stats;
	public List<Material> listMaterials;
	public List<Mesh> listMeshes;
	
	private Hashtable htBuild; 	// temp hash table used when building quadtree
	public int meshCount;
	public int nodeCount;
	
	public Vector2 activePos;
	public float activeRadius;
	
	public QuadTreeStream () {
		listMaterials = new List<Material>();
		listMeshes = new List<Mesh>();
	}
	
	//*****************************************************
	// Public interface
	//*****************************************************
	
	public void traverse (QuadTreeStreamHandler handler, Vector3 pos, float searchRadius) {
		activePos.x = pos.x;
		// World z becomes the second component, matching node pos, which is stored as (center.x,
		// center.z).
		activePos.y = pos.z;
		activeRadius = searchRadius;

		QuadNode.queryDistanceCalcs = 0;
		root.traverse (this, handler);
	}
	
	public void build (int meshesPerNode, List<GameObject> objList) {
		htBuild = new Hashtable();
		buildRoot (objList);
				
		foreach (GameObject obj in objList) {
			processMesh (obj, meshesPerNode);
		}
		finishBuild ();
	}
	
	private void buildRoot (List<GameObject> objList) {
		log ("building root");
		// Starting from a zero-size box at the origin means the root always contains the origin:
		// objects spanning x 10 to 50 give a root spanning x 0 to 50.
		Bounds bboxTotal = new Bounds(Vector3.zero, Vector3.zero);
		foreach (GameObject obj in objList) {
			MeshRenderer objRenderer = (MeshRenderer)obj.GetComponent(typeof(MeshRenderer));
			bboxTotal.Encapsulate(objRenderer.bounds);
		}
		Vector3 minBox = bboxTotal.min;
		Vector3 maxBox = bboxTotal.max;
		// Stretches the XZ extent into a square using the smaller minimum and the larger maximum;
		// min (0, -20) and max (50, 30) become -20 to 50 on both axes, so every level splits into
		// squares.
		if (minBox.x < minBox.z) {
			minBox.z = minBox.x;
		} else {
			minBox.x = minBox.z;
		}
		if (maxBox.x < maxBox.z) {
			maxBox.x = maxBox.z;
		} else {
			maxBox.z = maxBox.x;
		}
		Vector3 bc = bboxTotal.center;
		// Height is fixed at 100 units around the center, and prepareStructure drops instances
		// whose position lies outside that band.
		minBox.y = bc.y-50;
		maxBox.y = bc.y+50;
		bboxTotal.SetMinMax(minBox, maxBox);
		root = new QuadNode ("root", 0, bboxTotal);
		log ("buildRoot done: "+bboxTotal);
	}
	
	public void processMesh (GameObject obj, int meshesPerNode) {
		MeshFilter mf = (MeshFilter)obj.GetComponent(typeof(MeshFilter));
		Mesh mesh = mf.sharedMesh;
		int matIndex = getMaterialIndex(obj.renderer.sharedMaterial);
		// The instance is placed by its transform position, not by its mesh bounds.
		MeshInstance meshInstance = new MeshInstance (obj.transform.position, matIndex);
		meshInstance.compileMesh (obj.transform.localToWorldMatrix, mesh);
		
		root.prepareStructure (meshesPerNode, htBuild, meshInstance);
	}
	
	private void finishBuild () {
		root.pack (htBuild);
		calcStats();
	}
	
	public void calcStats () {
		stats = new QuadNodeStats();
		root.getStats (stats);
	}
	
	/// <summary>
	/// Returns the material's position in listMaterials and adds it on first use, so each material
	/// keeps one stable index.
	/// </summary>
	public int getMaterialIndex (Material mat) {
		if (!listMaterials.Contains(mat)) {
			listMaterials.Add (mat);
		}
		return listMaterials.IndexOf(mat);
	}
	
	public int getMeshIndex (Mesh mesh) {
		if (!listMeshes.Contains(mesh)) {
			listMeshes.Add (mesh);
		}
		return listMeshes.IndexOf(mesh);
	}
	
	public void saveToResourceFile (string filename) {
		string fullpath = Application.dataPath+"/Resources/DetailPacks/"+filename;
		log ("QuadTreeStream save to file: "+fullpath);
		
		// FileMode.Create replaces an existing file; the DetailPacks folder must already exist.
		FileStream f = new FileStream (fullpath, FileMode.Create);
		BinaryWriter writer = new BinaryWriter (f);
		FileWriteStream fst = new FileWriteStream(writer);
		root.saveToStream (fst);
		fst.close ();
	}
	
	public void loadFromResourceFile (string assetFilename, float detailLevel, bool useVertexColors, QuadTreeStreamHandler handler) {
		string filename = "DetailPacks/"+assetFilename;
		// Resources.Load takes the path without an extension, and the file must be imported as a
		// TextAsset; if no asset is found, t is null and t.bytes throws.
		TextAsset t = Resources.Load(filename) as TextAsset;
		MemoryStream memStreem = new MemoryStream(t.bytes);
		BinaryReader reader = new BinaryReader(memStreem);
		
		loadFromStream (reader, detailLevel, useVertexColors, handler);
		t = null;
	}
	
	protected void loadFromStream (BinaryReader br, float detailLevel, bool useVertexColors, QuadTreeStreamHandler handler) {
		FileReadStream fst = new FileReadStream(br);
		
		// root.loadFromStream replaces the name, depth and bounds given here with the values read
		// from the stream.
		root = new QuadNode("root", 0, new Bounds());
		root.loadFromStream (fst, detailLevel, useVertexColors, handler);
		fst.close ();
	}

	private void log (string s) {
		Debug.Log (s);
	}

}
