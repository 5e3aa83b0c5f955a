/*
 * Forwards the camera render callbacks this object receives to the CharacterShadow on its parent,
 * which must have one, since it is only reached through this child.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CharacterShadowHelper : MonoBehaviour {
	public CharacterShadowHelper() {
	}

    void OnPreCull() {
        CharacterShadow charShadow = transform.parent.GetComponent(typeof(CharacterShadow)) as CharacterShadow;
        charShadow.OnPreCull();
    }

    void OnPostRender() {
        CharacterShadow charShadow = transform.parent.GetComponent(typeof(CharacterShadow)) as CharacterShadow;
        charShadow.OnPostRender();
    }

}
