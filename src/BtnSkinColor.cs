/*
 * Turns a 0 to 1 slider into a skin color by blending neighbouring entries of the inspector color
 * list, applying it to the player on each slider event and when the slider is shown.
 */
using UnityEngine;

public class BtnSkinColor : SimpleEventHandler
{
    public Color[]  skinColorOptions;

    public BtnSkinColor()
    {
    }
    
    public override void onEvent(SimpleGUIElement elem)
    {
        updateSkinColor(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        print ("******************OnShow skin color slider:");
        updateSkinColor(elem.elemFloat);
    }

    public void updateSkinColor(float fSlider)
    {
        int numColors = skinColorOptions.Length-1; // subtract 1 so loop works below

        // Example with four colors: numColors is 3 and eachVal is about 0.333, so a slider value
        // of 0.5 gives lowerIndex 1, upperIndex 2 and diffValue about 0.5, halfway from the second
        // color to the third.
        float   eachVal = 1.0f / numColors;

        int lowerIndex = (int)(fSlider / eachVal);
        int upperIndex = lowerIndex + 1;
        // At a slider value of 1.0, lowerIndex is already the last index, so upperIndex is clamped
        // to it and the next branch uses the full last color.
        if (upperIndex > numColors)
        {
            upperIndex = numColors;
        }

        float   lowerVal = lowerIndex * eachVal;
        float   upperVal = upperIndex * eachVal;

        float   diffValue;
        if (lowerIndex == upperIndex)
        {
            diffValue = 1.0f;
        }
        else
        {
            diffValue = (fSlider - lowerVal) / (upperVal - lowerVal);
        }
        
        Color   skinColor = Color.Lerp (skinColorOptions[lowerIndex],
                                        skinColorOptions[upperIndex],
                                        diffValue);
        GameActorPlayer.instance.setSkinColor(skinColor);
    }	
}
