using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shadow caster for nearby characters. Its child camera (with CharacterShadowHelper) renders the
/// shadow: before culling, the caster aims at the main target and the near targets' models are
/// moved onto the shadow layer that camera sees; after rendering their layers are put back. Far
/// targets only get simple blob shadows.
/// </summary>
public class CharacterShadow : MonoBehaviour {
	public List<GameActor> listTargets = new List<GameActor>();
	public List<GameActor> listTargetsFar = new List<GameActor>();
	public List<GameObject> listTargetsWorld = new List<GameObject>();

	protected GameActor target;
	protected List<GameObject> listCasting = new List<GameObject>();
	protected List<int> listLayers = new List<int>();

	public void setTarget(GameActor actor) {
		target = actor;
	}

	public void addTarget(GameActor actor) {
		listTargets.Add(actor);
	}

	public void addTargetFar(GameActor actor) {
		listTargetsFar.Add(actor);
	}

	public void OnPreCull() {
		if (target == null) {
			return;
		}
		transform.rotation = Quaternion.LookRotation(target.myTransform.position - transform.position);
		addCaster(target.getGameModel().gameObject);
		foreach (GameActor actor in listTargets) {
			addCaster(actor.getGameModel().gameObject);
		}
		foreach (GameObject obj in listTargetsWorld) {
			addCaster(obj);
		}
	}

	public void OnPostRender() {
		for (int i = 0; i < listCasting.Count; i++) {
			if (listCasting[i] != null) {
				GameUtil.setLayerRecursively(listCasting[i], listLayers[i]);
			}
		}
		listCasting.Clear();
		listLayers.Clear();
	}

	protected void addCaster(GameObject obj) {
		listCasting.Add(obj);
		listLayers.Add(obj.layer);
		GameUtil.setLayerRecursively(obj, MyGameMgr.LAYER_SIMPLE_SHADOW);
	}
}
