/*
 * Holds leaf-node and mesh counts, formatted as one log line by ToString.
 */
using UnityEngine;

public class QuadNodeStats 
{
	public int leafNodeCount = 0;
	public int totalMeshCount = 0;
	
	public override string ToString() {
		return "QuadNodeStats - LeafNodes: " + leafNodeCount + ", TotalMeshes: " + totalMeshCount;
	}
}
