using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item instance shown on an actor's model: attach mounts the def's prefabs (itemsEquip/) on the
/// model's mount points and puts its materials on the body mesh; detach undoes both.
/// </summary>
public class ItemInstanceMesh : ItemInstance {
	protected GameModel attachedModel;
	protected List<GameObject> listObjects = new List<GameObject>();
	protected Dictionary<int, Material> dictOldMaterials = new Dictionary<int, Material>();

	public ItemInstanceMesh(ItemDef def) : base(def) {
	}

	public override GameObject getPrefab() {
		if(listObjects.Count > 0) {
			return listObjects[0];
		}
		return null;
	}

	/// <summary>
	/// Attaching again to the same model does nothing; another model first takes the item off the
	/// old one, and its objects are mounted again on the new one (the actor keeps its weapon).
	/// </summary>
	public override void attach(GameModel gameModel) {
		if(gameModel == null || gameModel == attachedModel) {
			return;
		}
		// A destroyed model's objects went with it: detach drops them.
		List<GameObject> listKept = new List<GameObject>();
		if(attachedModel != null) {
			listKept = listObjects;
			listObjects = new List<GameObject>();
		}
		detach();
		attachedModel = gameModel;
		GameActor actor = gameModel.getGameActor();

		if(def.prefabDefs != null) {
			foreach(PrefabDef pd in def.prefabDefs) {
				GameObject prefab = Resources.Load(ItemDefMgr.RESOURCE_BASE_EQUIP + pd.prefabName) as GameObject;
				if(prefab == null) {
					MonoBehaviour.print("item prefab not found: " + pd.prefabName);
					continue;
				}
				GameObject obj = listObjects.Count < listKept.Count ? listKept[listObjects.Count] : (GameObject)Object.Instantiate(prefab);
				string mount = pd.mountName;
				if(string.IsNullOrEmpty(mount) || !gameModel.hasMountPoint(mount)) {
					mount = getDefaultMount();
				}
				gameModel.mountObject(mount, obj, getTag());
				GameUtil.setLayerRecursively(obj, gameModel.gameObject.layer);
				listObjects.Add(obj);
				if(actor != null) {
					actor.onPrefabAttached(pd);
				}
			}
		}

		if(def.matDefs != null) {
			SkinnedMeshRenderer smr = gameModel.getSkinnedMeshRenderer();
			if(smr != null) {
				Material[] materials = smr.materials;
				foreach(MaterialDef md in def.matDefs) {
					Material mat = Resources.Load(ItemDefMgr.RESOURCE_BASE_EQUIP + md.matName, typeof(Material)) as Material;
					if(mat != null && md.index < materials.Length) {
						dictOldMaterials[md.index] = materials[md.index];
						materials[md.index] = mat;
					}
				}
				smr.materials = materials;
				if(actor != null) {
					gameModel.onNewMaterialsAttached();
				}
			}
		}
	}

	public override void detach() {
		// A destroyed model compares equal to null but still has objects and materials to drop.
		if((object)attachedModel == null) {
			return;
		}
		GameActor actor = attachedModel != null ? attachedModel.getGameActor() : null;
		foreach(GameObject obj in listObjects) {
			if(obj != null) {
				obj.transform.parent = null;
				Object.Destroy(obj);
			}
		}
		listObjects.Clear();
		if(actor != null && def.prefabDefs != null) {
			foreach(PrefabDef pd in def.prefabDefs) {
				actor.onPrefabDetached(pd);
			}
		}

		if(dictOldMaterials.Count > 0 && attachedModel != null) {
			SkinnedMeshRenderer smr = attachedModel.getSkinnedMeshRenderer();
			if(smr != null) {
				Material[] materials = smr.materials;
				foreach(KeyValuePair<int, Material> pair in dictOldMaterials) {
					materials[pair.Key] = pair.Value;
				}
				smr.materials = materials;
			}
		}
		dictOldMaterials.Clear();
		attachedModel = null;
	}

	protected string getDefaultMount() {
		if(def.type == ItemDef.ItemType.SHIELD) {
			return GameModel.MOUNT_SHIELD;
		}
		else if(def.type == ItemDef.ItemType.ARMOR_HEAD) {
			return GameModel.MOUNT_HEAD;
		}
		else if(def.type == ItemDef.ItemType.RUNE || def.type == ItemDef.ItemType.SPELL) {
			return GameModel.MOUNT_RIGHT_SPELL;
		}
		else if(def.attId == Attribute.AttributeId.BOW) {
			return GameModel.MOUNT_LEFT_WEAPON;
		}
		return GameModel.MOUNT_RIGHT_WEAPON;
	}

	protected string getTag() {
		if(def.type == ItemDef.ItemType.WEAPON_MELEE) {
			return GameModel.TAG_MELEE_WEAPON;
		}
		else if(def.type == ItemDef.ItemType.WEAPON_RANGE) {
			return GameModel.TAG_RANGE_WEAPON;
		}
		else if(def.type == ItemDef.ItemType.WEAPON_MAGIC) {
			return GameModel.TAG_MAGIC_SPELL;
		}
		return "Untagged";
	}
}
