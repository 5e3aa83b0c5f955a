using System;

/// <summary>
/// Base of the definitions loaded from the data files; each subclass declares its own id.
/// </summary>
[Serializable]
public class DataDef {

	public DataDef() {}
}
