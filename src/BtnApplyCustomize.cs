/*
 * Confirms head customization by copying the mesh modifier data edited on the third-person model
 * into the equipped model's head, then sets the customize wait flag to done.
 */
using UnityEngine;

public class BtnApplyCustomize : SimpleEventHandler
{
	public BtnApplyCustomize ()
	{
	}

    public override void onEvent(SimpleGUIElement elem)
    {
			MeshModMgr customizingMeshMods = GameActorPlayer.instance.getGameModelThird ().getCustomHeadMeshModMgr ();
			MeshModMgr finalizeMeshMods =  GameActorPlayer.instance.getGameModelEquip().getCustomHeadMeshModMgr();
				
			finalizeMeshMods.copyMeshModifierDataFrom(customizingMeshMods);
			
			EvtWaitForGuiCustomize.isCustomizeDone = true;
    }
}


//end of file
