using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers for the scene and prefab builders. Roots are made inactive so that inspector fields can be
/// set before Awake; activate() then wakes them in the order they were made, as a loaded scene would.
/// </summary>
public static class Build
{
	static readonly List<GameObject> pendingRoots = new List<GameObject>();

	public static GameObject root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		pendingRoots.Add(go);
		return go;
	}

	public static void activate()
	{
		GameObject[] roots = pendingRoots.ToArray();
		pendingRoots.Clear();
		foreach (GameObject go in roots) go.SetActive(true);
	}

	public static GameObject obj(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T add<T>(GameObject parent, string name) where T : Component
	{
		return obj(name, parent).AddComponent<T>();
	}

	/// A GUI element at a GUI relative position ((0,0) upper left), shown with the tag's group.
	public static T elem<T>(GameObject parent, string name, string tag, float x, float y) where T : SimpleGUIElement
	{
		GameObject go = obj(name, parent);
		go.tag = tag;
		go.layer = MyGameMgr.LAYER_GUI0;
		T e = go.AddComponent<T>();
		e.relPos = new Vector2(x, y);
		e.anchorPoint = SimpleGUIElement.AnchorPoint.CENTER;
		SimpleGUIMesh mesh = e as SimpleGUIMesh;
		if (mesh != null) mesh.size = new Vector2(0.6f, 0.6f);
		return e;
	}

	/// A push button whose handler is on its own object (or on objHandler).
	public static SimplePushButton button(GameObject parent, string name, string tag, float x, float y, string data1, GameObject objHandler = null)
	{
		SimplePushButton b = elem<SimplePushButton>(parent, name, tag, x, y);
		b.elemData1 = data1;
		b.objHandler = objHandler;
		return b;
	}

	public static SimpleText text(GameObject parent, string name, string tag, float x, float y)
	{
		return elem<SimpleText>(parent, name, tag, x, y);
	}

	public static Camera camera(GameObject parent, string name)
	{
		return obj(name, parent).AddComponent<Camera>();
	}

	public static Material material(string name, int texSize)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		m.mainTexture = new Texture2D(texSize, texSize);
		return m;
	}
}
