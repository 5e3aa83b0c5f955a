/*
 * Marks a region with a box collider that is made a trigger on Awake and drawn as a translucent
 * red wire box in the editor.
 */
using UnityEngine;

public class Area : GameBehaviour {

	public BoxCollider myBox;
	public bool isCleared;
	
	public Area() {
	}
	
	void Awake () {
		myBox = (BoxCollider)GetComponent( typeof(BoxCollider) );
		myBox.isTrigger = true;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	void OnDrawGizmos() {
    	Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.3f);
        Gizmos.DrawWireCube(transform.position, collider.bounds.size);
	}
	
}
