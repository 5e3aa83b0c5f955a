/*
 * Forwards SelectWheel events to a GameActor. The wheel's current element supplies the two data
 * values, the int and the float passed to onAction.
 */
using UnityEngine;

public class WheelListener : SimpleEventHandler {
	public GameActor actor;
	
	protected SelectWheel	myWheel;
	
	void Awake() {
		// With no actor assigned, it takes the GameActorPlayer on the object named Player, which
		// must exist when Awake runs.
		if( actor == null ) {
			GameObject obj = GameObject.Find( "Player" );
			actor = obj.GetComponent<GameActorPlayer>();
		}
		
		myWheel = GetComponent<SelectWheel>();
	}
				
	public override void onEvent(SimpleGUIElement elem) {
        // Toggle and non-toggle wheels make the same call.
        if ( myWheel.isToggle()) {
            SimpleGUIElement activeElement = myWheel.getCurrentElement();
            actor.onAction( activeElement.elemData1, activeElement.elemData2, activeElement.elemInt, activeElement.elemFloat );
        }
        else {
            SimpleGUIElement activeElement = myWheel.getCurrentElement();
            actor.onAction( activeElement.elemData1, activeElement.elemData2, activeElement.elemInt, activeElement.elemFloat );
        }
	}
}
