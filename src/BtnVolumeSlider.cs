/*
 * Binds a slider to music volume: showing it loads the saved volume into the slider, and each
 * change sets the music audio volume at once and saves it.
 */
using UnityEngine;

public class BtnVolumeSlider : SimpleEventHandler
{
    // protected members
    private SwipeLook swipeLook;

    public BtnVolumeSlider()
    {
    }
    
    void Start ()
    {
    }
    
    #region SimpleEventHandler interface

    public override void onEvent(SimpleGUIElement elem)
    {
        updateVolume(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        // 0.4 is used until a volume has been saved.
        float volume = PlayerPrefs.GetFloat(MyGameMgr.OPTION_MUSIC_VOLUME, 0.4f);
        SimpleSlider slider = (SimpleSlider) elem;
        slider.updateSlider(volume);
    }

    public void updateVolume(float fSlider) 
    {
        MusicMgr.instance.audio.volume = fSlider;
        PlayerPrefs.SetFloat(MyGameMgr.OPTION_MUSIC_VOLUME, fSlider);
    }
    
    #endregion
}
