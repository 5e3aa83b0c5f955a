/// <summary>
/// Material an item puts on the actor's body mesh at the given material slot.
/// </summary>
public class MaterialDef {
	public string matName;
	public int index;

	public MaterialDef(string matName, int index) {
		this.matName = matName;
		this.index = index;
	}
}
