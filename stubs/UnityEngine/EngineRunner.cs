// The stand-in engine's own driver (no Unity counterpart): the frame loop, scene and prefab registry, end-of-frame destroys and loads.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineRunner
	{
		/// Unscaled length of one frame in seconds; Time.deltaTime = frameTime * Time.timeScale.
		public static float frameTime = 1f / 30f;
		/// Every exception thrown by game code the engine called (Awake, Start, Update, coroutines, messages...). Also logged.
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// Folder that holds the Resources content (Resources.Load("Data/x") reads <resourcesPath>/Data/x.xml).
		public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// What Application.persistentDataPath answers (the host or a test sets it).
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<SceneLoad> pendingLoads = new List<SceneLoad>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static bool inFrame, inEndOfFrame, buildingPrefab;
		static bool needCompact;
		static float fixedTimeLeft;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
			public bool cancelled;
		}

		class SceneLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		public static void registerScene(string name, Action builder)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = builder;
		}

		/// The builder runs once, on the first Resources.Load of the path; what it creates is a prefab (no Awake/Update, not found by Find).
		public static void registerPrefab(string resourcePath, Func<GameObject> builder)
		{
			prefabBuilders[resourcePath] = builder;
			prefabs.Remove(resourcePath);
		}

		/// Only a test's own call turns the editor on, to test an editor-only branch.
		public static void setEditorForTest(bool isEditor) { Application.editor = isEditor; }

		public static void step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) frame();
		}

		/// Sends OnApplicationPause(paused) to the live scripts.
		public static void pause(bool paused) { broadcast("OnApplicationPause", paused); }

		/// Sends OnApplicationQuit to the live scripts and saves PlayerPrefs, as a quitting player does.
		public static void quit()
		{
			broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// Destroys every object (OnDestroy runs, so scripts leave the game's static lists), clears time, loaded level,
		/// PlayerPrefs memory, input, screen and the recorded exceptions. Registered scenes and prefabs stay (prefabs are rebuilt on their next load).
		public static void reset()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awoken && !mb.destroyed) Magic.call(mb, "OnDestroy", null);
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); components.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
			pendingDestroys.Clear(); delayedDestroys.Clear(); pendingLoads.Clear(); prefabs.Clear(); exceptions.Clear();
			inFrame = inEndOfFrame = buildingPrefab = needCompact = false;
			fixedTimeLeft = 0f;
			Time.reset();
			Application.reset();
			Resources.reset();
			PlayerPrefs.reset();
			Input.reset();
			Screen.reset();
		}

		static void frame()
		{
			Time.beginFrame(frameTime);
			inFrame = true;
			try {
				MonoBehaviour[] live = behaviours.ToArray();
				foreach (MonoBehaviour mb in live)
					if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled) {
						mb.started = true;
						Magic.call(mb, "Start", null);
					}
				fixedTimeLeft += Time.deltaTime;
				while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime) {
					fixedTimeLeft -= Time.fixedDeltaTime;
					Time.inFixedUpdate = true;
					foreach (MonoBehaviour mb in live) if (mb.fixedUpdateFn != null && runs(mb)) run(mb.fixedUpdateFn);
					Time.inFixedUpdate = false;
				}
				foreach (MonoBehaviour mb in live) if (mb.updateFn != null && runs(mb)) run(mb.updateFn);
				runCoroutines(false);
				runInvokes();
				// Trigger messages are processed once per frame here, after Update, coroutines and
				// invokes, whereas Unity sends them from each physics step right after
				// FixedUpdate.
				Physics.processTriggers();
				foreach (MonoBehaviour mb in live) if (mb.lateUpdateFn != null && runs(mb)) run(mb.lateUpdateFn);
				inEndOfFrame = true;
				runCoroutines(true);
				inEndOfFrame = false;
				for (int i = delayedDestroys.Count - 1; i >= 0; i--)
					if (Time.time >= delayedDestroys[i].Value) {
						pendingDestroys.Add(delayedDestroys[i].Key);
						delayedDestroys.RemoveAt(i);
					}
				processDestroys();
				while (pendingLoads.Count > 0) {
					SceneLoad load = pendingLoads[0];
					pendingLoads.RemoveAt(0);
					loadScene(load);
					processDestroys();
				}
			} finally {
				inFrame = inEndOfFrame = Time.inFixedUpdate = false;
				Input.endFrame();
			}
		}

		static bool runs(MonoBehaviour mb) { return mb.started && !mb.destroyed && mb.isActiveAndEnabled; }

		static void run(Action a)
		{
			try { a(); } catch (Exception e) { report(e); }
		}

		internal static void report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}

		static void runCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner.destroyed) co.done = true;
				else if (co.ready(endOfFrame)) co.advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void stopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
		}

		static void runInvokes()
		{
			foreach (Invocation inv in invokes.ToArray()) {
				if (inv.cancelled || inv.owner.destroyed) { inv.cancelled = true; continue; }
				if (Time.time < inv.time) continue;
				if (inv.rate > 0f) inv.time += inv.rate;
				else inv.cancelled = true;
				if (!Magic.call(inv.owner, inv.method, null))
					Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		static void broadcast(string method, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.gameObject.activeInHierarchy) Magic.call(mb, method, arg);
		}

		internal static void processDestroys()
		{
			while (pendingDestroys.Count > 0) {
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in batch) destroyNow(o);
			}
			if (!needCompact) return;
			needCompact = false;
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// Calls OnDestroy on scripts that were awake, then marks the object (a GameObject: with its children) destroyed.
		static void destroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null) {
				List<GameObject> all = go.hierarchy();
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray()) {
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && !mb.destroyed) Magic.call(mb, "OnDestroy", null);
					}
				foreach (GameObject g in all) {
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
				needCompact = true;
			} else if (comp != null) {
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken) Magic.call(mb, "OnDestroy", null);
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				needCompact = true;
			} else {
				if (o is ScriptableObject) Magic.call(o, "OnDestroy", null);
				o.destroyed = true;
			}
		}

		internal static AsyncOperation requestLoad(string name, bool additive)
		{
			SceneLoad load = new SceneLoad { name = name, additive = additive, op = new AsyncOperation() };
			pendingLoads.Add(load);
			return load.op;
		}

		// Unloads what is not kept (unless additive), runs the scene's builder, then sends OnLevelWasLoaded.
		static void loadScene(SceneLoad load)
		{
			Action builder;
			if (!scenes.TryGetValue(load.name, out builder)) {
				Debug.LogError("Level '" + load.name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			} else {
				if (!load.additive) {
					foreach (GameObject go in objects.ToArray())
						if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) destroyNow(go);
					processDestroys();
				}
				run(builder);
				if (!load.additive) {
					Application.loadedLevelName = load.name;
					Application.loadedLevel = sceneOrder.IndexOf(load.name);
					broadcast("OnLevelWasLoaded", Application.loadedLevel);
				}
			}
			load.op.progress = 1f;
			load.op.isDone = true;
		}

		internal static GameObject loadPrefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go)) return go;
			Func<GameObject> builder;
			if (!prefabBuilders.TryGetValue(path, out builder)) return null;
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { go = builder(); } finally { buildingPrefab = was; }
			prefabs[path] = go;
			return go;
		}

		internal static IEnumerable<GameObject> prefabObjects()
		{
			foreach (GameObject go in prefabs.Values) foreach (GameObject g in go.hierarchy()) yield return g;
		}
	}
}
