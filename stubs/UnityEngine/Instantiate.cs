// Stand-in for Unity's Object.Instantiate: copies a GameObject hierarchy with its components and their serialized field values.
// Game scripts: public and [SerializeField] fields of serializable types (as Unity serializes them; arrays, List<T> and
// [Serializable] classes are copied, other fields keep their initial values). Engine components: all fields.
// References to objects inside the copied hierarchy point to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>> fieldCache = new Dictionary<Type, List<KeyValuePair<FieldInfo, bool>>>();
		const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			Cloner c = new Cloner();
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null) {
				Object copy = (Object)createFresh(original.GetType());
				c.map[original] = copy;
				c.copyFields(original, copy);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			List<GameObject> created = new List<GameObject>();
			GameObject root = c.cloneTree(src, pairs, created);
			foreach (KeyValuePair<Component, Component> p in pairs) c.copyFields(p.Key, p.Value);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			if (!root.isPrefab)
				foreach (GameObject go in created) {
					if (!go.activeInHierarchy) continue;
					foreach (Component comp in go.components.ToArray()) {
						MonoBehaviour mb = comp as MonoBehaviour;
						if (mb != null && !mb.destroyed && !mb.awoken) mb.activate();
					}
				}
			return original is GameObject ? root : (Object)c.map[original];
		}

		GameObject cloneTree(GameObject src, List<KeyValuePair<Component, Component>> pairs, List<GameObject> created)
		{
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.selfActive = src.activeSelf;
			created.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component comp in src.components) {
				if (comp is Transform) continue;
				Component copy = (Component)createFresh(comp.GetType());
				go.attach(copy, false);
				map[comp] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(comp, copy));
			}
			foreach (Transform child in src.transform.children)
				cloneTree(child.gameObject, pairs, created).transform.setParentRaw(go.transform);
			return go;
		}

		internal static object createFresh(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		void copyFields(object src, object dst)
		{
			foreach (KeyValuePair<FieldInfo, bool> f in fieldsOf(src.GetType()))
				f.Key.SetValue(dst, copyValue(f.Key.GetValue(src), f.Value));
		}

		object copyValue(object v, bool engineField)
		{
			// A null field of a [Serializable] class stays null in the copy, while Unity's
			// serializer cannot hold null there and gives the copy a fresh instance.
			if (v == null) return null;
			Object o = v as Object;
			object done;
			if (o != null) return map.TryGetValue(o, out done) ? done : o;
			Type t = v.GetType();
			// Structs are copied whole, so an Object reference inside a script's struct field
			// still points to the original, while Unity serializes such a struct field by field
			// and points those references to the copies.
			if (t.IsValueType || v is string || v is Delegate) return v;
			if (map.TryGetValue(v, out done)) return done;
			Array a = v as Array;
			if (a != null) {
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(copyValue(a.GetValue(i), engineField), i);
				return n;
			}
			if (v is IList && t.IsGenericType) {
				IList n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object e in (IList)v) n.Add(copyValue(e, engineField));
				return n;
			}
			if (engineField && v is IDictionary) {
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				map[v] = n;
				foreach (DictionaryEntry e in (IDictionary)v) n[copyValue(e.Key, true)] = copyValue(e.Value, true);
				return n;
			}
			if (engineField ? t.Assembly == engine : serializableType(t)) {
				object n = createFresh(t);
				// Because the copy is registered in map, one [Serializable] object shared by two
				// fields stays shared in the copy, while Unity serializes each field's object
				// separately, so its clone gets two independent objects.
				map[v] = n;
				copyFields(v, n);
				return n;
			}
			return v;
		}

		// (field, declared in the engine) pairs to copy for a type.
		static List<KeyValuePair<FieldInfo, bool>> fieldsOf(Type type)
		{
			List<KeyValuePair<FieldInfo, bool>> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<KeyValuePair<FieldInfo, bool>>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
					&& t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				bool eng = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(flags)) if (eng || serialized(f)) list.Add(new KeyValuePair<FieldInfo, bool>(f, eng));
			}
			if (typeof(Behaviour).IsAssignableFrom(type))
				list.Add(new KeyValuePair<FieldInfo, bool>(typeof(Behaviour).GetField("isEnabled", flags), true));
			fieldCache[type] = list;
			return list;
		}

		static bool serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
			return serializableType(f.FieldType);
		}

		static bool serializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && serializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && serializableType(t.GetGenericArguments()[0]);
			if (t.Assembly == engine) return t.IsValueType;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
		}
	}
}
