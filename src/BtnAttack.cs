/*
 * Forwards the attack button's state to the player actor on each event, and in LateUpdate hides
 * the button whenever the player reports it should not be shown.
 */
using UnityEngine;

public class BtnAttack : SimpleEventHandler
{
	public GameActorPlayer actorPlayer;
	
	protected SimpleButton myButton;
		
	public BtnAttack()
	{

	}
	
	private void  Awake()
	{
		// With no actor assigned, the player is found by the object name "Player".
		if (actorPlayer == null)
		{
			GameObject playerObj = GameObject.Find("Player");
			actorPlayer = playerObj.GetComponent<GameActorPlayer>();
		}
		
		
		myButton = GetComponent<SimpleButton>();
		
	}
	
	
	public override void onEvent(SimpleGUIElement elem)
	{
		actorPlayer.onActionAttack(myButton.btnState);
	}
	
	private void LateUpdate()
	{
		if (myButton.isEnabled && !GameActorPlayer.instance.shouldShowAttackButton())
		{
			print("should not show attack button");
			myButton.hide(false);
		}
	}
}
