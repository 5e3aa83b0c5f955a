/// <summary>
/// Model an item mounts on an actor: the prefab under itemsEquip/ and the mount point name.
/// </summary>
public class PrefabDef {
	public string prefabName;
	public string mountName;

	public PrefabDef(string prefabName, string mountName) {
		this.prefabName = prefabName;
		this.mountName = mountName;
	}
}
