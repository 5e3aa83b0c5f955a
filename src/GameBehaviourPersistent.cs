/*
 * Gives a scene object a string ID, built on first use from its name, position and rotation. That
 * ID is the key for its entry in the game data manager.
 */
using UnityEngine;


public class GameBehaviourPersistent : GameBehaviour
{

	protected string m_Id;
	
	public string ID {
		get {
			// Generated only once, so moving the object later keeps the same ID unless the setter
			// replaces it.
			if (m_Id == null) {
				m_Id = generateID();
			}
			return m_Id;
		}
		set {
			m_Id = value;
		}
	}
	
	public virtual string generateID() {
		string id = gameObject.name + "_" +
					transform.position.ToString("F1") + "_" +
					transform.rotation.ToString("F1");
		MonoBehaviour.print("id: " + id);
		return id;
	}

    public bool hasDataTable() {
        return GameDataMgr.dataMgr.hasDataTable(this.ID);
    }

	override public bool isPersistent() {
		return true;
	}
	
	public DataTable getDataTable() {
		return GameDataMgr.dataMgr.getDataTable(this.ID, true);
	}
	
	public void removeDataTable() {
		GameDataMgr.dataMgr.removeDataTable(ID);
	}

}
