// Stand-in for UnityEngine.ScriptableObject: plain data objects made with CreateInstance (Awake and OnEnable are sent, as in Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		static readonly Dictionary<string, Type> byName = new Dictionary<string, Type>();

		public static ScriptableObject CreateInstance(string className)
		{
			Type type;
			if (!byName.TryGetValue(className, out type)) {
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if ((type = a.GetType(className)) != null) break;
				byName[className] = type;
			}
			if (type == null) {
				Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
				return null;
			}
			return CreateInstance(type);
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Magic.call(so, "Awake", null);
			Magic.call(so, "OnEnable", null);
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
