using UnityEngine;
using Pathfinding.Util;

/** Helper component to help with creating references between assets in Unity. */
[ExecuteInEditMode]
public class UnityReferenceHelper : MonoBehaviour {
	[SerializeField]
	private string guid;

	public string GetGUID () {
		return guid;
	}

	/// <summary>
	/// Awake runs the same check, and ExecuteInEditMode makes it run in the editor as well.
	/// </summary>
	public void Awake () {
		Reset ();
	}

	public void Reset () {
		if (guid == null || guid == string.Empty) {
			guid = Pathfinding.Util.Guid.NewGuid ().ToString ();
			Debug.Log ("Created new GUID - " + guid);
		} else {
			/* Duplicate detection: a component recovered or duplicated may carry an existing ID,
			 * hence the duplication check is worth keeping here. */
			foreach(UnityReferenceHelper i in FindObjectsOfType(typeof(UnityReferenceHelper)) as UnityReferenceHelper[]) {
				// On a duplicate, only this component takes a new ID; the other one keeps its ID.
				if (i != this && guid == i.guid) {
					guid = Pathfinding.Util.Guid.NewGuid ().ToString ();
					Debug.Log ("Created new GUID - " + guid);
					break;
				}
			}
		}
	}
}
