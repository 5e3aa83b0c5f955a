/*
 * Binds a slider to the view-distance setting in PlayerPrefs: showing the slider moves it to the
 * stored value, and each slider event writes the new value back.
 */
using UnityEngine;

public class BtnViewDistanceSlider : SimpleEventHandler
{

    public BtnViewDistanceSlider()
    {
    }


    void Start ()
    {
    }


    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {
        updateViewDistance(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // Until a value is saved, the default comes from MyGameMgr.getViewDistanceDefault rather
        // than a fixed number.
        float viewDistance = PlayerPrefs.GetFloat(MyGameMgr.OPTION_VIEW_DISTANCE, MyGameMgr.getViewDistanceDefault());
        SimpleSlider slider = (SimpleSlider) elem;
        slider.updateSlider(viewDistance);
    }

    public void updateViewDistance(float fSlider) 
    {
        PlayerPrefs.SetFloat(MyGameMgr.OPTION_VIEW_DISTANCE, fSlider);
    }

    #endregion

    #region protected members



    #endregion

}
