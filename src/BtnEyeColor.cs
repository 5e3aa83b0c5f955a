/*
 * Turns a 0 to 1 slider into an eye color by blending neighbouring entries of the inspector color
 * list, applying it to the player on each slider event and when the slider is shown.
 */
using UnityEngine;

public class BtnEyeColor : SimpleEventHandler
{
    public Color[]  eyeColorOptions;

    public BtnEyeColor()
    {
    }
    
    public override void onEvent(SimpleGUIElement elem)
    {
        updateEyeColor(elem.elemFloat);
    }

    public override void onShowElement(SimpleGUIElement elem)
    {
        print ("******************OnShow eye color slider:");
        updateEyeColor(elem.elemFloat);
    }

    public void updateEyeColor(float fSlider)
    {
        int numColors = eyeColorOptions.Length-1; // subtract 1 so loop works below

        // Example with three colors: numColors is 2 and eachVal is 0.5, so a slider value of 0.6
        // gives lowerIndex 1, upperIndex 2 and diffValue (0.6 - 0.5) / 0.5 = 0.2, which is 20% of
        // the way from the second color to the third.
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
        
        Color   eyeColor = Color.Lerp (eyeColorOptions[lowerIndex],
                                       eyeColorOptions[upperIndex],
                                       diffValue);
        GameActorPlayer.instance.setEyeColor(eyeColor);
    }	
}
