/// <summary>
/// An enhancement (gem) applied to an item instance; charges of -1 never run out.
/// </summary>
public class ItemEnhancement {
	public ItemDef defSrc;
	public int currentCharges;

	public ItemEnhancement(ItemDef defSrc, int charges) {
		this.defSrc = defSrc;
		this.currentCharges = charges;
	}
}
