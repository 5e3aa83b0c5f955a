/*
 * Callback signature that receives a single game object as its argument.
 */
using UnityEngine;

public delegate void CallbackGameObject(GameObject obj);
