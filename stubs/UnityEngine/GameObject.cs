// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable on activation), lookup, tags, messages.
// Partial: the shortcut properties (rigidbody, collider, renderer, audio, animation, camera, guiTexture, particleEmitter) live in PhysicsShortcuts.cs and RenderShortcuts.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab, keepOnLoad;
		internal bool selfActive = true;
		Transform myTransform;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isPrefab = EngineRunner.buildingPrefab;
			if (!isPrefab) EngineRunner.objects.Add(this);
			myTransform = new Transform();
			attach(myTransform, false);
		}

		public Transform transform { get { return myTransform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get {
				for (Transform t = myTransform; t != null; t = t.parent) if (!t.gameObject.selfActive) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			changeActive(() => selfActive = value);
		}

		public void SetActiveRecursively(bool state)
		{
			changeActive(() => { foreach (GameObject go in hierarchy()) go.selfActive = state; });
		}

		// Applies the change, then starts newly active objects (Awake/OnEnable) and stops coroutines of newly inactive ones.
		internal void changeActive(Action change)
		{
			List<GameObject> all = hierarchy();
			bool[] before = new bool[all.Count];
			for (int i = 0; i < all.Count; i++) before[i] = all[i].activeInHierarchy;
			change();
			if (isPrefab) return;
			for (int i = 0; i < all.Count; i++) {
				bool now = all[i].activeInHierarchy;
				if (now == before[i]) continue;
				// An object going inactive only has its scripts' coroutines stopped in this stub;
				// Unity also calls OnDisable on each enabled script of that object.
				foreach (Component c in all[i].components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) mb.activate();
					else EngineRunner.stopCoroutines(mb, null);
				}
			}
		}

		/// This object and all its descendants, parents before children.
		internal List<GameObject> hierarchy()
		{
			List<GameObject> list = new List<GameObject>();
			collect(myTransform, list);
			return list;
		}
		static void collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children) collect(c, list);
		}

		internal void attach(Component c, bool awake)
		{
			c.owner = this;
			components.Add(c);
			if (isPrefab) return;
			EngineRunner.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			mb.bindMagic();
			EngineRunner.behaviours.Add(mb);
			if (awake && activeInHierarchy) mb.activate();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			attach(c, true);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
			return (Component[])toTypedArray(list, type);
		}
		public T[] GetComponents<T>() { return (T[])(object)GetComponents(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject go in hierarchy()) {
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in hierarchy()) {
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) list.Add(c);
			}
			return (Component[])toTypedArray(list, type);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return (T[])(object)GetComponentsInChildren(typeof(T), includeInactive); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			for (Transform t = myTransform; t != null; t = t.parent) got |= t.gameObject.deliver(methodName, value);
			if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the method on every MonoBehaviour of this (active) object that has it; true if any had it.
		internal bool deliver(string methodName, object value)
		{
			if (destroyed || !activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed && Magic.call(mb, methodName, value)) got = true;
			}
			return got;
		}

		/// <summary>
		/// The argument is compared as a whole name and never read as a path, unlike Unity's Find,
		/// which treats '/' as a step down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineRunner.objects)
				if (!go.destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// Any tag string is accepted and an unknown one gives an empty array, unlike Unity, which
		/// throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineRunner.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
