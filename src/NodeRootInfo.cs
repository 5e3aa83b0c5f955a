/*
 * Re-adds a MeshCollider to each listed object, one every half second, so n objects take about n
 * times 0.5 seconds once restoreColliders is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NodeRootInfo : MonoBehaviour {
	
	public GameObject[] objRestoreMeshCollider;
	
	void Start() {
		
	}
	
	public void restoreColliders() {
		StartCoroutine(doRestoreColliders());
	}
	
	IEnumerator doRestoreColliders() 
	{
		for(int i=0; i<objRestoreMeshCollider.Length; i++) {
			yield return new WaitForSeconds(0.5f);
			objRestoreMeshCollider[i].AddComponent<MeshCollider>();
		}
		yield return null;
	}
}
