/*
 * Binds a slider to the difficulty setting in PlayerPrefs: showing the slider moves it to the
 * stored value, and each slider event writes the new value back.
 */
using UnityEngine;

public class BtnDifficultySlider : SimpleEventHandler
{

    public BtnDifficultySlider()
    {
    }

    
    void Start ()
    {
    }
    


    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {
        updateDifficulty(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // 0.34 is used until a difficulty has been saved.
        float difficulty = PlayerPrefs.GetFloat(MyGameMgr.OPTION_DIFFICULTY, 0.34f);
        SimpleSlider slider = (SimpleSlider) elem;
        slider.updateSlider(difficulty);
    }

    public void updateDifficulty(float fSlider) 
    {
        PlayerPrefs.SetFloat(MyGameMgr.OPTION_DIFFICULTY, fSlider);
    }
    
    #endregion

    #region protected members


    #endregion




}
