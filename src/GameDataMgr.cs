using System.Collections.Generic;

/// <summary>
/// Holds every DataTable of the running game by id (a persistent object's ID or a manager's
/// table name).
/// </summary>
public class GameDataMgr {

	public static GameDataMgr dataMgr = new GameDataMgr();

	protected Dictionary<string, DataTable> dictDataTable = new Dictionary<string, DataTable>();

	public bool hasDataTable(string id) {
		return dictDataTable.ContainsKey(id);
	}

	/// <summary>
	/// With create, a missing table is made (persistent and empty); without, null is returned.
	/// </summary>
	public DataTable getDataTable(string id, bool create) {
		DataTable table;
		if (!dictDataTable.TryGetValue(id, out table) && create) {
			table = new DataTable();
			dictDataTable.Add(id, table);
		}
		return table;
	}

	public void removeDataTable(string id) {
		dictDataTable.Remove(id);
	}

	public void clearAllData() {
		dictDataTable.Clear();
	}

	/// <summary>
	/// Count of persistent tables, then each one's id and data; other tables are left out.
	/// </summary>
	public void saveData(FileWriteStream st) {
		List<string> ids = new List<string>();
		foreach (KeyValuePair<string, DataTable> pair in dictDataTable) {
			if (pair.Value.persistent) {
				ids.Add(pair.Key);
			}
		}
		st.writeInt(ids.Count);
		foreach (string id in ids) {
			st.writeString(id);
			dictDataTable[id].saveData(st);
		}
	}

	/// <summary>
	/// Adds the tables read from a save; callers clear the old data first.
	/// </summary>
	public void loadData(FileReadStream st) {
		int count = st.readInt();
		for (int i = 0; i < count; i++) {
			getDataTable(st.readString(), true).loadData(st);
		}
	}
}
