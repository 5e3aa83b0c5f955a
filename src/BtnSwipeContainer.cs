/*
 * Slides a GUI container between a hidden and a shown position, in answer to vertical swipes that
 * start inside a screen rectangle or to controller input. init converts the rectangle to pixels,
 * registers for swipe events and picks the shown position for the screen aspect. When
 * pauseWhenShown is set, showing makes this element, the container and its children the modal set,
 * and hiding clears it. LateUpdate clears a modal left behind by a disabled container. Subclasses
 * hook in through onMoveToShown and onMoveToHidden.
 */
using UnityEngine;

public class BtnSwipeContainer : SimpleGUIElement
{

    /// <summary>
    /// If none is set, init uses a container on this same object.
    /// </summary>
    public SimpleGUIContainer       targetContainer;
    /// <summary>
    /// Swipe-area bounds as fractions of screen width and height, converted to pixels in init.
    /// </summary>
    public float                    minRelX = 0.3f;
    public float                    maxRelX = 0.7f;
    public float                    minRelY;
    public float                    maxRelY = 0.85f;

    /// <summary>
    /// In init, the 4:3 and 16:9 variants replace posShown only when their custom flag is set.
    /// </summary>
    public Vector2                  posHidden;
    public Vector2                  posShown;
    public bool                     customShown43;
    public Vector2                  posShown43;
    public bool                     customShown169;
    public Vector2                  posShown169;


    public bool                     pauseWhenShown;

    public SimpleGUIContainer       containerHideWhenShown;

    /// <summary>
    /// controlAxisShow and controlBtnShow open the container, controlAxis (with controlAxis2 as
    /// fallback) navigates it, and controlBtnPress presses the selection and closes it.
    /// </summary>
    public InputHandler.ControllerInput     controlAxisShow;
    public InputHandler.ControllerInput     controlBtnShow;
    public InputHandler.ControllerInput     controlAxis;
    public InputHandler.ControllerInput     controlAxis2;
    public bool                             invertControlAxis2;
    public bool                 controlAutoBtnPress;
    public InputHandler.ControllerInput     controlBtnPress;


    // protected members
    protected float                 screenXMin;
    protected float                 screenXMax;
    protected float                 screenYMin;
    protected float                 screenYMax;

    protected float                 minSwipeDistance;

    private bool                    consumeEvent;



    public BtnSwipeContainer()
    {

    }




    public override void init()
    {
        // Example: on a 1920x1080 screen, the defaults give x from 576 to 1344 and y from 0 to 918
        // pixels.
        screenXMin   =   minRelX * Screen.width;
        screenXMax   =   maxRelX * Screen.width;
        screenYMin   =   minRelY * Screen.height;
        screenYMax   =   maxRelY * Screen.height;

        // This is 4% of screen height, about 43 pixels at 1080.
        minSwipeDistance = 0.04f * Screen.height;

        if (targetContainer == null)
        {
            targetContainer = GetComponent<SimpleGUIContainer>();
        }

        SimpleGUI.instance.addSwipeEventElement(this);

        if (SimpleGUI.aspect == SimpleGUI.ScreenAspect.Aspect4x3)
        {
            if (customShown43)
            {
                posShown = posShown43;
            }
        }
        else if (SimpleGUI.aspect == SimpleGUI.ScreenAspect.Aspect16x9)
        {
            if (customShown169)
            {
                posShown = posShown169;
            }
        }
    }




    /// <summary>
    /// Returns true only when the swipe is used: it must start inside the rectangle and be at least
    /// minSwipeDistance long.
    /// </summary>
    public override bool processSwipe(Vector2 posStart, Vector2 posEnd)
    {
        Vector2     pos = posStart;

        if (!isInMyRect(pos))
        {
            return false;
        }

        if (Vector2.Distance(posStart, posEnd) < minSwipeDistance)
        {
            // short swipes not allowed
            return false;
        }


        // A swipe with no vertical component falls to the else branch and hides the container.
        if ((posEnd - posStart).y > 0.0f)
        {
            // Swipe up recognized
            moveToShownPos();
        }
        else
        {
            // Swipe down recognized
            moveToHiddenPos();
        }

        return true;
    }




    /// <summary>
    /// Shown means enabled and exactly at posShown, so a container still animating toward that
    /// position does not count.
    /// </summary>
    protected bool isShown()
    {
        if (targetContainer.isEnabled && targetContainer.relPos == posShown)
        {
            return true;
        }
        return false;
    }

    protected virtual void onMoveToShown()
    {

    }


    void LateUpdate()
    {
        // Sometimes the container can be scaled (due to activation animation), then hidden in the same update
        // cycle, and the real scale (1.0f) never gets reached - so just watch here and cleanup modal if need be
        if (!targetContainer.isEnabled)
        {
            if (SimpleGUI.instance.isModalElement(this))
            {
                SimpleGUI.instance.clearModal();
                // Restores normal time scale along with clearing the modal.
                Time.timeScale = 1.0f;
            }
        }
    }

    public void moveToShownPos()
    {
        // The hook and the animation run only when the container is not already at posShown, but
        // the modal setup and the hiding of the other container below run on every call.
        if (targetContainer.relPos != posShown)
        {
            onMoveToShown();
            targetContainer.animateToPositionGuiRelative(posShown, 0.0f, 0.5f);
        }


        if (pauseWhenShown)
        {
            // Setup the modal element chain
            System.Collections.Generic.List<SimpleGUIElement> elemList = new System.Collections.Generic.List<SimpleGUIElement>();

            elemList.Add(this);
            elemList.Add(targetContainer);
            elemList.AddRange(targetContainer.getChildren());

            SimpleGUI.instance.setModalElements(elemList);
        }

        if (containerHideWhenShown != null)
        {
            if (containerHideWhenShown.isEnabled)
            {
                containerHideWhenShown.hide(true);
            }
        }
    }

    protected virtual void onMoveToHidden()
    {

    }

    public void moveToHiddenPos()
    {
        // onMoveToHidden runs on every call, unlike onMoveToShown; the modal is cleared only when
        // the container actually has to move.
        onMoveToHidden();
        if (targetContainer.relPos != posHidden)
        {

            targetContainer.animateToPositionGuiRelative(posHidden, 0.0f, 0.5f);

            if (pauseWhenShown)
            {
                SimpleGUI.instance.clearModal();
            }


        }

    }

    /// <summary>
    /// Bounds are inclusive, so a point exactly on an edge counts as inside.
    /// </summary>
    protected bool      isInMyRect(Vector3 pos)
    {
        if (pos.x < screenXMin)
        {
            return false;
        }
        if (pos.x > screenXMax)
        {
            return false;
        }
        if (pos.y < screenYMin)
        {
            return false;
        }
        if (pos.y > screenYMax)
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// While shown, controlBtnPress on a selectable container presses the selection, hides the
    /// container and returns early, and controlAxisShow at -1 hides it. While hidden but enabled,
    /// controlAxisShow at +1 or controlBtnShow shows it. A disabled container ignores the
    /// controller.
    /// </summary>
    public override void processController()
    {
        if (isShown())
        {

            // Currently shown



            if (controlAxis != InputHandler.ControllerInput.None)
            {
                bool retValMenuUpDown = targetContainer.processControllerAxis(controlAxis, false);
                // A false result from processControllerAxis passes the input on to the second
                // axis, with its optional inversion.
                if (!retValMenuUpDown)
                {
                    if (controlAxis2 != InputHandler.ControllerInput.None)
                    {
                        targetContainer.processControllerAxis(controlAxis2, invertControlAxis2);                        
                    }
                }

            }

            // Process button press selector
            if (controlBtnPress != InputHandler.ControllerInput.None) 
            {
                if (targetContainer.enableSelection)
                {
                    if (InputHandler.instance.mapControllerInput[controlBtnPress].getButtonDown())
                    {
                        targetContainer.simulatePressSelection();

                        // hide after the selection is pressed
                        moveToHiddenPos();
                        return;
                    }
                }
            }

            if (controlAxisShow != InputHandler.ControllerInput.None)
            {
                int discreteAxis = InputHandler.instance.mapControllerInput[controlAxisShow].getAxisDiscreteWithInterval();
                if (discreteAxis == -1)
                {
                    // Close this 
                    moveToHiddenPos();
                }
            }
        }
        else if (targetContainer.isEnabled)
        {
            // Currently hidden, just process axis to shown input
            if (controlAxisShow != InputHandler.ControllerInput.None)
            {
                int discreteAxis = InputHandler.instance.mapControllerInput[controlAxisShow].getAxisDiscreteWithInterval();
                if (discreteAxis == 1)
                {
                    // Show this 
                    moveToShownPos();
                }
            }
            if (controlBtnShow != InputHandler.ControllerInput.None)
            {
                if (InputHandler.instance.mapControllerInput[controlBtnShow].getButtonDown())
                {
                    // Show this 
                    moveToShownPos();
                }
            }
        }
    }
}
