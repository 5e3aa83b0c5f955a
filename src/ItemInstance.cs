using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One item (or stack of items) held in an Inventory, made by ItemDef.createItemInstance. Holds the
/// quantity, stolen flag and enhancements; ItemInstanceMesh adds the models shown on an actor.
/// </summary>
public class ItemInstance {
	public ItemDef def;
	public int currentQuantity = 1;
	public bool isStolen;
	public List<ItemEnhancement> listEnhancements = new List<ItemEnhancement>();

	// Enhancement components are shared by prefab name; their pools are global.
	protected static Dictionary<string, ActorWeaponEnhancement> dictEnhancements = new Dictionary<string, ActorWeaponEnhancement>();

	public ItemInstance(ItemDef def) {
		this.def = def;
	}

	public bool canAddEnhancements() {
		return def.isEnhanceable() && listEnhancements.Count < def.enhancementSlots;
	}

	public bool addEnhancement(ItemEnhancement enhance, out string msgFail) {
		msgFail = null;
		if(!def.isEnhanceable()) {
			msgFail = def.name + " cannot be enhanced.";
			return false;
		}
		if(listEnhancements.Count >= def.enhancementSlots) {
			msgFail = "No free enhancement slots.";
			return false;
		}
		listEnhancements.Add(enhance);
		return true;
	}

	public void removeEnhancement(ItemEnhancement enhance) {
		listEnhancements.Remove(enhance);
	}

	/// <summary>
	/// The first enhancement whose source item has a prefab with an ActorWeaponEnhancement decides
	/// the weapon's hit effects; null when there is none.
	/// </summary>
	public ActorWeaponEnhancement getActorWeaponEnhancement() {
		foreach(ItemEnhancement enhance in listEnhancements) {
			if(enhance.defSrc.prefabDefs == null) {
				continue;
			}
			foreach(PrefabDef pd in enhance.defSrc.prefabDefs) {
				ActorWeaponEnhancement awe = null;
				dictEnhancements.TryGetValue(pd.prefabName, out awe);
				if(awe == null) {
					GameObject prefab = Resources.Load(ItemDefMgr.RESOURCE_BASE_EQUIP + pd.prefabName) as GameObject;
					if(prefab == null || prefab.GetComponent<ActorWeaponEnhancement>() == null) {
						continue;
					}
					GameObject obj = (GameObject)Object.Instantiate(prefab);
					Object.DontDestroyOnLoad(obj);
					awe = obj.GetComponent<ActorWeaponEnhancement>();
					dictEnhancements[pd.prefabName] = awe;
				}
				return awe;
			}
		}
		return null;
	}

	public virtual GameObject getPrefab() {
		return null;
	}

	public virtual void attach(GameModel gameModel) {
	}

	public virtual void detach() {
	}

	public bool hasGuiPrefab() {
		return !string.IsNullOrEmpty(def.guiPrefabName);
	}

	/// <summary>
	/// Takes the GUI model from the object pool; the caller returns it to the pool.
	/// </summary>
	public GameObject getGuiPrefab() {
		return ObjectPoolMgr.instance.retrieveAutoObject(ItemDefMgr.RESOURCE_GUI_BASE + def.guiPrefabName);
	}

	/// <summary>
	/// Value of the whole stack at the given price factor, e.g. 3 items worth 40 at 0.1 give 12.
	/// </summary>
	public int getGoldValue(float goldFactor) {
		return (int)(def.getGoldValue() * goldFactor * currentQuantity);
	}

	public string getBasicItemInfo(float goldFactor) {
		string s = def.name;
		if(currentQuantity > 1) {
			s += " (" + currentQuantity + ")";
		}
		if(isStolen) {
			s += "\nStolen";
		}
		if(def.isWeapon()) {
			s += "\nDamage: " + def.power;
		}
		else if(def.isArmor()) {
			s += "\nArmor: " + def.power;
		}
		s += "\nWeight: " + def.weight;
		s += "\nValue: " + getGoldValue(goldFactor);
		return s;
	}

	public string getOtherItemInfo() {
		return getOtherItemInfo("\n", ", ");
	}

	/// <summary>
	/// Attribute effects, use effects, charges and enhancements; each group starts with prefix and
	/// its entries are joined with separator.
	/// </summary>
	public string getOtherItemInfo(string prefix, string separator) {
		string s = string.Empty;
		List<string> entries = new List<string>();
		foreach(AttEffect attEff in def.attEffects.Values) {
			entries.Add(attEff.ToString());
		}
		if(entries.Count > 0) {
			s += prefix + string.Join(separator, entries.ToArray());
		}
		entries.Clear();
		if(def.useEffects != null) {
			foreach(UseEffect ue in def.useEffects) {
				entries.Add(ue.getDesc());
			}
		}
		if(entries.Count > 0) {
			s += prefix + string.Join(separator, entries.ToArray());
		}
		if(def.charges > 0) {
			s += prefix + "Charges: " + def.charges;
		}
		entries.Clear();
		foreach(ItemEnhancement enhance in listEnhancements) {
			entries.Add(enhance.defSrc.name + (enhance.currentCharges >= 0 ? " (" + enhance.currentCharges + ")" : string.Empty));
		}
		if(def.isEnhanceable()) {
			s += prefix + "Enhancements " + listEnhancements.Count + "/" + def.enhancementSlots;
			if(entries.Count > 0) {
				s += ": " + string.Join(separator, entries.ToArray());
			}
		}
		return s;
	}
}
