/*
 * Drives a set of mesh modifiers from a slider: modifiers register once through addMeshModifier,
 * and every event or show passes the slider value to each one and makes it recalculate its mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class BtnMeshModSlider : SimpleEventHandler
{
    protected List<MeshModifier>     listMeshModifier = new List<MeshModifier>();
        
    public BtnMeshModSlider()
    {
    }

    
    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {
        updateMeshModifier(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        updateMeshModifier(elem.elemFloat);
    }

    #endregion



    public void addMeshModifier(MeshModifier mm)
    {
        // A modifier that is already in the list is not added a second time.
        if (!listMeshModifier.Contains(mm))
        {
            listMeshModifier.Add(mm);
        }
    }

    public void updateMeshModifier(float fSlider)
    {
        // Maps 0..1 to -1..1: 0 gives -1, 0.5 gives 0, and 1 gives 1.
        float mod = fSlider * 2 - 1;
        foreach (MeshModifier mm in listMeshModifier)
        {
            mm.currentMod = mod;
            mm.recalcMesh();
        }
    }
}
