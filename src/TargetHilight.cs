/*
 * Per-frame marker for the player's current target. It shows a mesh scaled to the target's
 * CharacterController radius and centred on it, along with the target health bar and its
 * background. During cut scenes or pause, or when there is no target, it hides all three.
 */
using UnityEngine;

public class TargetHilight : MonoBehaviour {
    public float sizeFactor = 40;
    protected MeshRenderer myRenderer;
    public SimpleGUIElement targetHealthBar;
    protected StatusBar statusBarTargetHealth;
    public SimpleGUIElement targetHealthBarBg;
	
	// Use this for initialization
	void Start () {
        myRenderer = GetComponent<MeshRenderer>();
        // targetHealthBar must carry a StatusBar component.
        statusBarTargetHealth = targetHealthBar.GetComponent<StatusBar>();
	}
	
	// Update is called once per frame
	void Update () {
        if( CutScene.cutSceneIsRunning || GameMgr.instance.isGamePaused() ) {
            myRenderer.enabled = false;
            // Show and hide are called only when the state differs, so each runs once per change.
            if( targetHealthBar.isEnabled ) {
                targetHealthBar.hide( true );
            }
            if( targetHealthBarBg.isEnabled ) {
                targetHealthBarBg.hide( true );
            }
        }
        else if( GameActorPlayer.instance.actorTarget != null ) {
            myRenderer.enabled = true;
            if( !targetHealthBar.isEnabled ) {
                targetHealthBar.show( true );
                // Snaps the bar to the new target's health instead of easing from the previous
                // value.
                statusBarTargetHealth.updateStatusImmediate();
            }
            if( !targetHealthBarBg.isEnabled ) {
                targetHealthBarBg.show( true );
            }
            // A radius of 0.5 with sizeFactor 40 gives a scale of 20 on X and Y; Z stays 1.
            transform.localScale = new Vector3( GameActorPlayer.instance.actorTarget.getCharacterController().radius * sizeFactor, GameActorPlayer.instance.actorTarget.getCharacterController().radius * sizeFactor, 1 );
            transform.position = GameActorPlayer.instance.actorTarget.myTransform.position + GameActorPlayer.instance.actorTarget.getCharacterController().center;
        }
        else {
            myRenderer.enabled = false;
            if( targetHealthBar.isEnabled ) {
                targetHealthBar.hide( true );
            }
            if( targetHealthBarBg.isEnabled ) {
                targetHealthBarBg.hide( true );
            }
        }
	}
}
