// Stand-in for UnityEngine.MonoBehaviour: magic methods found by name (cached per type), coroutines, Invoke, print.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal Action updateFn, lateUpdateFn, fixedUpdateFn;

		public static void print(object message) { Debug.Log(message); }

		internal void bindMagic()
		{
			updateFn = Magic.action(this, "Update");
			lateUpdateFn = Magic.action(this, "LateUpdate");
			fixedUpdateFn = Magic.action(this, "FixedUpdate");
		}

		// The object became active (or the component was added to an active object): Awake once, then OnEnable.
		internal void activate()
		{
			if (!awoken) {
				awoken = true;
				Magic.call(this, "Awake", null);
			}
			if (enabled && !destroyed && owner.activeInHierarchy) Magic.call(this, "OnEnable", null);
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return startCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Magic.find(GetType(), methodName, value == null ? 0 : 1) ?? Magic.find(GetType(), methodName, value == null ? 1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return startCoroutine(routine, methodName);
		}

		Coroutine startCoroutine(IEnumerator routine, string methodName)
		{
			if (owner == null || !owner.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, methodName, routine);
			EngineRunner.coroutines.Add(co);
			co.advance();
			return co;
		}

		public void StopCoroutine(string methodName) { EngineRunner.stopCoroutines(this, methodName); }
		public void StopAllCoroutines() { EngineRunner.stopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineRunner.invokes.Add(new EngineRunner.Invocation { owner = this, method = methodName, time = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { CancelInvoke(null); }
		public void CancelInvoke(string methodName)
		{
			foreach (EngineRunner.Invocation inv in EngineRunner.invokes)
				if (inv.owner == this && (methodName == null || inv.method == methodName)) inv.cancelled = true;
		}
	}

	/// Finds magic methods and messages by name on the runtime type (public or private, base classes included), cached per type.
	internal static class Magic
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo find(Type type, string name, int argc)
		{
			MethodInfo found;
			if (cache.TryGetValue((type, name, argc), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
			cache[(type, name, argc)] = found;
			return found;
		}

		internal static Action action(Object target, string name)
		{
			MethodInfo m = find(target.GetType(), name, 0);
			return m == null || m.ReturnType != typeof(void) ? null : (Action)m.CreateDelegate(typeof(Action), target);
		}

		/// Calls `name` on target (with one argument if it takes one); a returned IEnumerator runs as a coroutine.
		/// Exceptions are logged and recorded, as Unity does. Returns whether the method exists.
		internal static bool call(Object target, string name, object arg)
		{
			Type t = target.GetType();
			MethodInfo m = arg != null ? find(t, name, 1) ?? find(t, name, 0) : find(t, name, 0) ?? find(t, name, 1);
			if (m == null) return false;
			try {
				object r = m.Invoke(target, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				IEnumerator routine = r as IEnumerator;
				MonoBehaviour mb = target as MonoBehaviour;
				if (routine != null && mb != null) mb.StartCoroutine(routine);
			} catch (Exception e) {
				EngineRunner.report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
			}
			return true;
		}
	}
}
