/*
 * Component holding one GameObject reference, objEyes, and no behaviour.
 */
using UnityEngine;

public class ModelEyes : MonoBehaviour {

    public GameObject objEyes;

    public ModelEyes() {
    }
}
