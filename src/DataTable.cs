using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One object's save data: typed values by key. Only persistent tables are written to a save
/// game (GameDataMgr.saveData); a getter returns its default when the key is missing or holds
/// another type.
/// </summary>
public class DataTable {

	// type tags in the save file
	protected const byte TYPE_INT = 0;
	protected const byte TYPE_FLOAT = 1;
	protected const byte TYPE_STRING = 2;
	protected const byte TYPE_BOOL = 3;
	protected const byte TYPE_VECTOR3 = 4;

	public bool persistent = true;

	protected Dictionary<string, object> dictData = new Dictionary<string, object>();

	public bool hasKey(string key) {
		return dictData.ContainsKey(key);
	}

	public void clear() {
		dictData.Clear();
	}

	public void setInt(string key, int n) { dictData[key] = n; }
	public void setFloat(string key, float f) { dictData[key] = f; }
	public void setString(string key, string s) { dictData[key] = s; }
	public void setBool(string key, bool b) { dictData[key] = b; }
	public void setVector3(string key, Vector3 v) { dictData[key] = v; }

	public int getInt(string key) { return getInt(key, 0); }
	public float getFloat(string key) { return getFloat(key, 0f); }
	public string getString(string key) { return getString(key, string.Empty); }
	public bool getBool(string key) { return getBool(key, false); }
	public Vector3 getVector3(string key) { return get<Vector3>(key, Vector3.zero); }

	public int getInt(string key, int def) { return get<int>(key, def); }
	public float getFloat(string key, float def) { return get<float>(key, def); }
	public string getString(string key, string def) { return get<string>(key, def); }
	public bool getBool(string key, bool def) { return get<bool>(key, def); }

	protected T get<T>(string key, T def) {
		object val;
		if (dictData.TryGetValue(key, out val) && val is T) {
			return (T)val;
		}
		return def;
	}

	/// <summary>
	/// Entry count, then per entry key, type tag and value. A null string is not written, so it
	/// reads back as missing.
	/// </summary>
	public void saveData(FileWriteStream st) {
		int count = 0;
		foreach (object val in dictData.Values) {
			if (val != null) {
				count++;
			}
		}
		st.writeInt(count);
		foreach (KeyValuePair<string, object> pair in dictData) {
			object val = pair.Value;
			if (val == null) {
				continue;
			}
			st.writeString(pair.Key);
			if (val is int) {
				st.writeByte(TYPE_INT);
				st.writeInt((int)val);
			}
			else if (val is float) {
				st.writeByte(TYPE_FLOAT);
				st.writeFloat((float)val);
			}
			else if (val is string) {
				st.writeByte(TYPE_STRING);
				st.writeString((string)val);
			}
			else if (val is bool) {
				st.writeByte(TYPE_BOOL);
				st.writeBool((bool)val);
			}
			else {
				st.writeByte(TYPE_VECTOR3);
				st.writeVector3((Vector3)val);
			}
		}
	}

	public void loadData(FileReadStream st) {
		int count = st.readInt();
		for (int i = 0; i < count; i++) {
			string key = st.readString();
			byte type = st.readByte();
			if (type == TYPE_INT) {
				dictData[key] = st.readInt();
			}
			else if (type == TYPE_FLOAT) {
				dictData[key] = st.readFloat();
			}
			else if (type == TYPE_STRING) {
				dictData[key] = st.readString();
			}
			else if (type == TYPE_BOOL) {
				dictData[key] = st.readBool();
			}
			else {
				dictData[key] = st.readVector3();
			}
		}
	}
}
