using System.Collections.Generic;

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

	/// <summary>
	/// Keys are the base followed by "enhCount", "enh0.id", "enh0.charges" and so on.
	/// </summary>
	public static void saveList(DataTable dt, string keyBase, List<ItemEnhancement> list) {
		dt.setInt(keyBase + "enhCount", list.Count);
		for(int e = 0; e < list.Count; e++) {
			dt.setString(keyBase + "enh" + e + ".id", list[e].defSrc.id);
			dt.setInt(keyBase + "enh" + e + ".charges", list[e].currentCharges);
		}
	}

	/// <summary>
	/// Adds the saved enhancements to the list; ids without a def are skipped.
	/// </summary>
	public static void loadList(DataTable dt, string keyBase, List<ItemEnhancement> list) {
		int enhCount = dt.getInt(keyBase + "enhCount", 0);
		for(int e = 0; e < enhCount; e++) {
			ItemDef defSrc = ItemDefMgr.getItemDef(dt.getString(keyBase + "enh" + e + ".id"));
			if(defSrc != null) {
				list.Add(new ItemEnhancement(defSrc, dt.getInt(keyBase + "enh" + e + ".charges", defSrc.charges)));
			}
		}
	}
}
