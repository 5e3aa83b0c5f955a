/*
 * Holds the selected head and beard indices for a customizable model.
 */
using UnityEngine;

public class CustomizeModel : MonoBehaviour {
    public int indexCustomHead;
    public int indexCustomBeard;

    public CustomizeModel() {
    }

	// Use this for initialization
	void Start () {
    	
	}
}
