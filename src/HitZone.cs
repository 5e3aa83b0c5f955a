using UnityEngine;

/// <summary>
/// Placeholder behaviour; Start and Update do nothing.
/// </summary>
public class HitZone : MonoBehaviour {

	 

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
	
	}
}
