/*
 * Binds a slider to the look sensitivity setting in PlayerPrefs: showing the slider moves it to
 * the stored value, and each slider event writes the new value back.
 */
using UnityEngine;

public class BtnSensitivitySlider : SimpleEventHandler
{

    public BtnSensitivitySlider()
    {
    }


    void Start ()
    {
    }
    


    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {
        updateSensitivity(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // 0.3 is used until a sensitivity has been saved.
        float sensitivity = PlayerPrefs.GetFloat(MyGameMgr.OPTION_SENSITIVITY, 0.3f);
        SimpleSlider slider = (SimpleSlider) elem;
        slider.updateSlider(sensitivity);
    }

    public void updateSensitivity(float fSlider) 
    {
        PlayerPrefs.SetFloat(MyGameMgr.OPTION_SENSITIVITY, fSlider);
    }
    
    #endregion

    #region protected members


    #endregion



}
