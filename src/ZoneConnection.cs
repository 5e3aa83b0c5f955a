/*
 * Sends the player to another scene, either on entering its trigger or on tap when tapToActivate
 * is set. onActivate fires at most once, after a two-second start delay and only when the
 * conditions and KeyLock allow it. It keeps the GUI object across the load, plays the optional
 * animation and sound, and starts a fade-out with this object. onFadeOutComplete saves the game,
 * records the target scene and link object, and loads the GameLoader scene; if the player is dead,
 * it fades back in instead.
 */
using UnityEngine;

public class ZoneConnection : MonoBehaviour 
{
	public string targetSceneName;
	public string targetObjectName;
	public bool tapToActivate;
	public GameObject objToAnimate;
	public Transform tSaveWorldPos;
	public ConditionDef[] unlockConditions;
	public string msgConditions;
	public bool showOnLocalMap = true;
	
	protected bool hasFired;
	/// <summary>
	/// Activation is refused until two seconds after Start, so touching the trigger right after the
	/// scene starts does nothing.
	/// </summary>
	protected float minTimeActivate;
	protected ConditionalDataDef condDataDef;

	void Start() 
	{
		// init conditional data
		condDataDef = new ConditionalDataDef();
		if (unlockConditions != null) {
			for (int i=0;i<unlockConditions.Length;i++) {
				if (unlockConditions[i]!=null) {
					condDataDef.addCondition(unlockConditions[i]);
				}
			}
		}
		
		minTimeActivate = Time.time + 2;
		hasFired = false;
		
		if (tapToActivate) {
			// Tap mode puts the object on the activatable layer; OnTriggerEnter then ignores
			// entries.
			gameObject.layer = MyGameMgr.LAYER_ACTIVATABLE;
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (tapToActivate) {
			return;
		}
		if (other.gameObject.layer!=MyGameMgr.LAYER_PLAYER) {
			return;
		}
		onActivate();
	}
	
	public void onActivate() 
	{	
		if (hasFired) {
			return;
		}
		if (Time.time < minTimeActivate) {
			return;
		}

		if (!condDataDef.isConditionsMet()) {
			if (Util.isValid(msgConditions)) {
				MyGameMgr.getInstance().showMessage(msgConditions);
			}
			return;
		}

		if (!KeyLock.tryActivate(gameObject)) {
			return;
		}
		
		// Set before the fade starts, so triggers during the fade are ignored.
		hasFired = true;
		
		DontDestroyOnLoad(SimpleGUI.instance.gameObject);
		if (objToAnimate!=null) {
			if (objToAnimate.animation!=null) {
				objToAnimate.animation.Play();
			}
			if (objToAnimate.audio!=null) {
				objToAnimate.audio.Play();
			}
		}
		
		GuiFadeMgr.instance.fadeOut(0, 1, gameObject);
	}
	
	public void onFadeOutStart() 
	{
	}
	
	public void onFadeOutComplete() 
	{

		//check if PlayerDead
		if(GameActorPlayer.instance.isDead()){
			// A dead player gets a fade back in; hasFired stays true, so this connection will not
			// fire again in the scene.
			GuiFadeMgr.instance.fadeIn(0, 1, gameObject);
			return;
		}


		if (tSaveWorldPos!=null) {
			// The player is moved before saving, so the save records this position.
			GameActorPlayer.instance.myTransform.position = tSaveWorldPos.position;
		}
		
		GameState.saveGame(GameConfig.activeSlotIndex);

		
		GameActorPlayer.instance.currentScene = targetSceneName;
		GameConfig.setLinkTarget(targetObjectName);
		
		// The loading state is set before the scene change is announced and GameLoader is loaded.
		MyGameMgr.globalState = MyGameMgr.GlobalState.LOADING;
		GameMgr.instance.notifyChangeScene();
		Application.LoadLevel("GameLoader");
	}
	
	void OnDrawGizmos() 
	{
		Gizmos.color = Color.cyan;
		if (collider!=null) {
	    	Gizmos.DrawSphere(collider.bounds.center, 1);
		}
	}
	
	void OnDrawGizmosSelected() 
	{
	}

}
