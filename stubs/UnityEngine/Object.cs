// Stand-in for UnityEngine.Object: names, Unity's "fake null" for destroyed objects, Destroy, Instantiate, FindObjectsOfType.
// `liveObjects<T>()` (used by Physics.cs, CharacterController.cs and Camera.cs) lists the components of type T on live scene
// objects that are active in the hierarchy (Behaviours only when enabled; Collider/Renderer check their own `enabled`);
// prefabs and destroyed objects are never listed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		internal Object cloneShallow() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0f) EngineRunner.delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else EngineRunner.pendingDestroys.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			return Cloner.instantiate(original, null, null);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The thing you want to instantiate is null.");
			return Cloner.instantiate(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// Active scene objects of the type; the array's element type is `type`, so `as Light[]` works.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineRunner.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				else foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return toTypedArray(found, type);
		}

		internal static Object[] toTypedArray(List<Object> list, Type type)
		{
			Object[] arr = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(arr);
			return arr;
		}

		internal static List<T> liveObjects<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in EngineRunner.components) {
				T t = c as T;
				if (t == null || c.destroyed || !c.gameObject.activeInHierarchy) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled) continue;
				list.Add(t);
			}
			return list;
		}
	}
}
