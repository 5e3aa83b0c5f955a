/*
 * Holds a transform and a list of GameObjects, with no behaviour.
 */
using UnityEngine;

using System.Collections.Generic;

public class ModelMountPoint {
	public Transform t;
	public List<GameObject> model;
}
