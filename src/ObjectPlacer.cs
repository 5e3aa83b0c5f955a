using UnityEngine;

[AddComponentMenu("Node/Object Placer")]
public class ObjectPlacer : MonoBehaviour 
{
	public enum ObjectOrient {
		NONE,				// not oriented
		SURFACE,			// on the surface normal
		RANDOM_Y,			// slight rotation around Y axis only
		RANDOM_XYZ			// slight rotation on xyz axis, no surface normal
	}
	public Vector3 lastMouseTerrainPos;
	public ObjectOrient orient;
	public GameObject[] objects;
	public float[] fixedOffsets;
	public float[] randomOffsets;
	public LayerMask placeOnLayers = 0;				// to help with performance, we specify that we only want to place objects on certain layers
	/// <summary>
	/// Placed objects go on layer 16 by default.
	/// </summary>
	public int objectLayer = 16;					// placement layer for objects, to help with performance
	/// <summary>
	/// Objects placed per click inside placeRadius, scaled between minScale and maxScale.
	/// </summary>
	public int objectsPerClick = 1;
	public float placeRadius = 5.0f;
	public float minScale = 1.0f;
	public float maxScale = 1.0f;
	
	void Start() {
		
	}
	
	void OnDrawGizmosSelected()
	{
		if(enabled)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(lastMouseTerrainPos, placeRadius);
		}
	}
	
	public string getObjectPlacerParentName() {
		// Placed objects' parent is named after this object with "Placed" appended.
		return gameObject.name+"Placed";
	}
}
