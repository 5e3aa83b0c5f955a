using UnityEngine;

/// <summary>
/// Attaches the player's custom-head mesh modifiers to the face sliders each time the panel is
/// about to show. Modifiers are looked up by id in the head's MeshModMgr. The jaw-width slider gets
/// two of them, JawWidth and Cheekbone, so that one slider carries both.
/// </summary>
public class PanelCustomizeFace : MonoBehaviour, ContainerListener
{
	public BtnMeshModSlider sliderBrow;
	public BtnMeshModSlider sliderNose;
	public BtnMeshModSlider sliderMouth;
	public BtnMeshModSlider sliderJawWidth;
	public BtnMeshModSlider sliderJawLength;
	
	protected SimpleGUIContainer myContainer;
	
	void Start ()
	{
		myContainer = (SimpleGUIContainer)GetComponent (typeof(SimpleGUIContainer));
		if (myContainer != null) {
			myContainer.setContainerListener (this);
		}
	}
	
	#region ContainerListener
	public void preShowContents (SimpleGUIContainer container)
	{
		MeshModMgr mgr = GameActorPlayer.instance.getGameModelThird ().getCustomHeadMeshModMgr ();
		sliderBrow.addMeshModifier (mgr.getById ("Brow"));
		sliderNose.addMeshModifier (mgr.getById ("Nose"));
		sliderMouth.addMeshModifier (mgr.getById ("Mouth"));
		sliderJawWidth.addMeshModifier (mgr.getById ("JawWidth"));
		sliderJawWidth.addMeshModifier (mgr.getById ("Cheekbone"));
		sliderJawLength.addMeshModifier (mgr.getById ("JawLength"));
	}

	public void preHideContents (SimpleGUIContainer container)
	{
	
	}

	public void selectionChanged (SimpleGUIContainer container)
	{
	
	}

	public void postShowContents (SimpleGUIContainer container)
	{
	
	}
	#endregion
}
