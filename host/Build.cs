using System;
using System.Collections.Generic;
using System.Reflection;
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
		// A builder that failed half way leaves roots that a reset has destroyed since.
		List<GameObject> roots = pendingRoots.FindAll(go => go != null);
		pendingRoots.Clear();
		foreach (GameObject go in roots) serialized(go);
		foreach (GameObject go in roots) go.SetActive(true);
	}

	/// As an object saved by the editor: the scripts' unset public strings, arrays, lists and serializable
	/// classes are empty or new, not null.
	public static GameObject serialized(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.IsInitOnly || f.GetValue(mb) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(mb, "");
				else if (t.IsArray) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(t));
				else if (t.Assembly == typeof(GameMgr).Assembly && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false)
						&& t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(mb, Activator.CreateInstance(t));
			}
		return go;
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

	/// A GUI element at a GUI relative position ((0,0) upper left), shown with the tag's group. A container's
	/// entries hang from their upper left corner, as its layout stacks them.
	public static T elem<T>(GameObject parent, string name, string tag, float x, float y) where T : SimpleGUIElement
	{
		GameObject go = obj(name, parent);
		go.tag = tag;
		go.layer = MyGameMgr.LAYER_GUI0;
		T e = go.AddComponent<T>();
		e.isEnabled = false;
		e.relPos = new Vector2(x, y);
		bool entry = parent != null && parent.GetComponent<SimpleGUIContainer>() != null;
		e.anchorPoint = entry ? SimpleGUIElement.AnchorPoint.UPPER_LEFT : SimpleGUIElement.AnchorPoint.CENTER;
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

	/// A panel script on a tagged container; its unset GUI element, GameObject, material and texture fields get
	/// parts under a sibling holder (so they are not the container's list entries), buttons reporting to the panel.
	public static T panel<T>(GameObject parent, string name, string tag, Type poolEntry = null) where T : Component
	{
		SimpleGUIContainer container = elem<SimpleGUIContainer>(parent, name, tag, 0.5f, 0.5f);
		if (poolEntry != null) list(container, 0.88f, 0.15f, 0.1f, 0.7f).prefabPoolGuiElement = Prefabs.guiEntry(poolEntry, tag);
		GameObject go = container.gameObject;
		T p = go.AddComponent<T>();
		GameObject parts = obj(name + "Parts", parent);
		int n = 0;
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			if (f.GetValue(p) != null) continue;
			if (typeof(SimpleGUIElement).IsAssignableFrom(t)) {
				// A plain element field gets a quad with a text label, which serves every use of one; a plain
				// button field (btnBuy, elemBtnOK ...) gets a push button with a label.
				bool btn = t == typeof(SimpleGUIElement) && f.Name.ToLower().Contains("btn");
				SimpleGUIElement e = (SimpleGUIElement)obj(f.Name, parts).AddComponent(btn ? typeof(SimplePushButton) : t == typeof(SimpleGUIElement) ? typeof(SimpleQuad) : t);
				if (t == typeof(SimpleGUIElement)) e.textLabel = text(e.gameObject, f.Name + "Label", tag, 0f, 0f);
				e.isEnabled = false;
				e.relPos = new Vector2(0.2f + 0.15f * (n % 5), 0.2f + 0.15f * (n++ / 5));
				e.gameObject.tag = tag;
				e.gameObject.layer = MyGameMgr.LAYER_GUI0;
				if (e is SimplePushButton) ((SimplePushButton)e).objHandler = go;
				f.SetValue(p, e);
			}
			else if (t == typeof(GameObject)) f.SetValue(p, obj(f.Name, parts));
			else if (t == typeof(Material)) f.SetValue(p, material(f.Name, 64));
			else if (t == typeof(Texture)) f.SetValue(p, new Texture2D(64, 64));
		}
		return p;
	}

	/// A list whose entries are tapped: the area (GUI relative, from its upper left) that its layout fills
	/// and that takes the taps; a drag scrolls the entries that do not fit.
	public static SimpleGUIContainer list(SimpleGUIContainer c, float x, float y, float w, float h)
	{
		c.enableSelection = c.scrollable = true;
		c.relPos = new Vector2(x, y);
		c.relSize = new Vector2(w, h);
		return c;
	}

	/// Shown only by its panel's code, not with a screen's tag.
	public static void untagged(SimpleGUIElement e)
	{
		e.gameObject.tag = "Untagged";
		if (e.textLabel != null) e.textLabel.gameObject.tag = "Untagged";
	}

	/// The first component of type T under root (with that object name, if given), inactive ones too.
	public static T get<T>(GameObject root, string name = null) where T : Component
	{
		foreach (T c in root.GetComponentsInChildren<T>(true))
			if (name == null || c.name == name) return c;
		return null;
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
