using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SimpleGUIContainer provides generic GUI container functionality.
/// Capable of layouting GUI elements in a horizontal or vertical fashion.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleGUIContainer")]
public class SimpleGUIContainer : SimpleGUIElement
{
	/** Holds the mesh that is currently pulsing. */
	protected SimpleGUIMesh m_meshPulse;

	/** Container layout types. */
	public enum LayoutMode
	{
		VERTICAL,
		HORIZONTAL,
		GRID,
		FIXED
	}

	/** Holds the relative size of this gui element. */
	public Vector2 relSize;

	/** Holds the absolute size of this gui element. */
	protected Vector2 size;

	/** Selection control axis, right analog stick is the default. */
	public InputHandler.ControllerInput controlAxis;

	/** Double input axis in case a selection needs to be controlled by two analog sticks. */
	public InputHandler.ControllerInput controlAxis2;

	/** Just invert the double input axis. */
	public bool invertControlAxis2;

	/** Automatically initiate a selection press in case of an axis change input. */
	public bool controlAutoBtnPress;

	/** Use a controller button for selection, automatically triggers current selection using controller input. */
	public InputHandler.ControllerInput controlBtnPress;

	/** Provide a reference to the container before this one for userspace navigation. */
	public SimpleGUIContainer containerPrev;

	/** Provide a reference to the container after this one for userspace navigation. */
	public SimpleGUIContainer containerNext;

	/** Determines whether a background panel is shown for this container. */
	public bool showBackground;

	/** Background panel material. */
	public Material matBackground;

	/** Container clipping determines if children are clipped by the container boundaries. */
	public bool clipContents;

	/** Container layout mode. */
	public LayoutMode layoutMode;

	/** A grid layout will create a new row after filling a row with this number of elements. */
	public int gridSize = 2;

	/** Align elements along the vertical axis if necessary. */
	public bool layoutAlignCenter;
	
	/** Holds the relative border of the container. */
	public Vector2 vRelBorder;
	
	/** Holds relative padding between items in container. */
	public Vector2 vRelPadding;
	
	/** Enables automatic resizing of the container. */
	public bool autoResize;
	
	/** Enables scrolling of container contents. */
	public bool scrollable;
	
	/** Enables selection of items in the container. */
	public bool enableSelection;
	
	/** Whether to allow to deselect when user taps the same item twice. */
	public bool deselectOnSameSelection;
	
	/** Instance of an object implementing the container listener callbacks. */
	public ContainerListener containerListener;
	
	/** If true the selected gui element becomes the active child. */
	public bool setActiveChildAutoSelect;
	
	/** Audioclip to play on item selection. */
	public AudioClip clipSelect;

	/** Highlight quad material to be used to draw the selection indicator. */
	public Material matHilight;

	/** Prefab to be used for the container gui pool. */
	public GameObject prefabPoolGuiElement = null;


	/** Holds the currently selected gui element. */
	protected SimpleGUIElement selection;

	/** Holds timestamp of last selection sound. */
	protected float timeLastSelectSound;

	/** Holds the element clip rectangle. */
	protected Vector4 myClipRect;

	/** Holds the background quad if provided. */
	protected SimpleQuad quadBg;

	/** Holds the hilight quad if provided. */
	protected SimpleQuad quadHilight;
	
	/** Position when mouse button pressed - used for container mouse wheel scrolling logic. */
	protected Vector2 posActivated;

	/** Position when mouse button released - used for container mouse wheel scrolling logic. */
	protected Vector2 posReleased;
	
	/** Holds the layout size along the x axis. */
	public float layoutSizeX;

	/** Holds the layout size along the y axis. */
	public float layoutSizeY;

	/** Holds the layout start position  along the x axis. */
	public float layoutStartX;

	/** Holds the layout start position  along the y axis. */
	public float layoutStartY;

	/** Holds the layout end position  along the y axis. */
	public float layoutEndY;

	/** Holds the layout end optional layout spacer that doesn't count into the element order, but ensures
	 * elements are not too clattered. */
	public float layoutSpacer;

	/** Provides animated pulsing for the selected element if enabled. */
	protected SimpleGUIMesh meshPulse
	{
		get
		{
			return m_meshPulse;
		}
		set
		{
			// stop any currently pulsing mesh
			if(m_meshPulse != null)
				m_meshPulse.setColor(Color.white);

			m_meshPulse = value;

			// The coroutine is started and stopped by its string name. StopCoroutine with a string
			// only stops coroutines that were started the same way.
			if(m_meshPulse == null)
				StopCoroutine("doPulse");
			else
			{
				// The new mesh starts at white so the first pulse lerp begins from a known color.
				m_meshPulse.setColor(Color.white);
				StopCoroutine("doPulse");
				StartCoroutine("doPulse");
			}
		}
	}

	protected bool axisInput = false;
	protected Vector3 destPos = new Vector3();
	protected Vector3 targetScrollPos = new Vector3();

	// scroll container
	protected float timer = 0.0f;
	protected float translation = 0.0f;
	protected float position = 0.0f;
	protected float target = 0.0f;
	protected float falloff = 0.0f;
	protected float input = 0.0f;
	protected bool scrollDone = false;
	protected bool grabbed = false;
	protected float scrollX = 0.0f;
	protected float scrollY = 0.0f;
	protected Vector3 grabPosOffset;
	public float minY;
	public float maxY;
	public float minX;
	public float maxX;

	public bool resetSelectionOnScroll = true;
	public int autoSelectIndex = -1;
	public float speed = 0.4f;
	public float maxAcceleration = 0.1f;
	public float followSpeed = 0.2f;
	protected Vector3 translationVector = new Vector3(0.0f, 1.0f, 0.0f);
	public bool scrollWheelAcceleration = true;

	public SimpleGUIContainer() {}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// nothing to do so far
	}

	/// <summary>
	/// Inits the container. Called by SimpleGUI after instance has been added to the SimpleGUI instance.
	/// </summary>
	public override void init()
	{
		if(initialized)
			return;

		base.init();

		// Cached world size, used to size the background quad.
		size = screenSizeToWorldSize(relToScreen(relSize));

		// add container background if enabled
		if(showBackground)
			createBackground();

		// add the selection highlight effect
		if(enableSelection)
			createHilight();

		// give container general listener access if scrolling or selection or scrolling is enabled
		if(enableSelection || scrollable)
			SimpleGUI.instance.addElement(this, true);
		else // no need to give the container general input access
			SimpleGUI.instance.addElement(this, false);

		// initalize the container gui elements pool
		initGuiPool();

		// attach audiosource if necessary
		if(clipSelect != null)
		{
			// The AudioSource is added on demand and is only needed when a selection clip is set.
			// playOnAwake is turned off so the clip does not play on creation.
			if(audio == null)
				gameObject.AddComponent<AudioSource>();

			audio.playOnAwake = false;
		}
	}

	/// <summary>
	/// Creates the background quad.
	/// </summary>
	protected void createBackground()
	{
		GameObject objBg = new GameObject("ContainerBackground");
		quadBg = (SimpleQuad)objBg.AddComponent(typeof(SimpleQuad));
		quadBg.mat = matBackground;
		quadBg.size = size;
		quadBg.anchorPoint = anchorPoint;
		quadBg.guiLayer = guiLayer;
		quadBg.relPos = Vector2.zero;
		quadBg.useAutoLayout = false;
		objBg.transform.parent = myTransform;
		quadBg.init();
	}

	/// <summary>
	/// Creates the hilight quad.
	/// </summary>
	protected void createHilight()
	{
		if(matHilight == null)
		{
			return;
		}

		GameObject objHl = new GameObject("ContainerHilight");
		quadHilight = (SimpleQuad)objHl.AddComponent(typeof(SimpleQuad));
		quadHilight.mat = matHilight;
		quadHilight.anchorPoint = anchorPoint;
		quadHilight.guiLayer = guiLayer + 1;
		quadHilight.relPos = Vector2.zero;
		quadHilight.useAutoLayout = false;
		objHl.transform.parent = myTransform;
		quadHilight.init();
	}

	/// <summary>
	/// Gets the name of the object pool.
	/// </summary>
	/// <returns>The gui pool name.</returns>
	protected string getGuiPoolName()
	{
		// The pool key combines this object's name and the prefab name, so two containers with the
		// same name share a pool.
		return gameObject.name + "_" + prefabPoolGuiElement.name;
	}

	/// <summary>
	/// Initializes the gui pool.
	/// </summary>
	protected void initGuiPool()
	{
		if(prefabPoolGuiElement != null)
		{
			// create object pool and retrieve first gui element 
			ObjectPool pool = ObjectPoolMgr.instance.createObjectPool(getGuiPoolName(), prefabPoolGuiElement, 1);
			
			// make sure pool is expandable
			pool.autoExpand = true;
			// The pool is reset right after creation, so it starts with every entry returned.
			pool.reset();
		}
	}

	/// <summary>
	/// Gets a new gui pool element.
	/// </summary>
	/// <returns>The gui pool element.</returns>
	public SimpleGUIElement getGuiPoolElement()
	{
		GameObject go = ObjectPoolMgr.instance.retrieveObject(getGuiPoolName());
		SimpleGUIElement elem = go.GetComponent<SimpleGUIElement>();

		// initialize element
		elem.init();

		// manage gui objects that need to be notified if the gui is initialized at runtime
		SimpleGUI.instance.notifyGuiObject(go);

		// The retrieved element is initialised and registered before it becomes a child, so the
		// next layout includes it.
		addChildElement(elem);

		return elem;
	}

	/// <summary>
	/// Resets pool objects created by this container for pooling.
	/// </summary>
	public void resetGuiPool()
	{
		resetGuiPool(true);
	}

	/// <summary>
	/// Resets the gui pool.
	/// </summary>
	/// <param name="doLayout">If set to <c>true</c> do layout.</param>
	public void resetGuiPool(bool doLayout)
	{
		// create object pool and retrieve first gui element 
		ObjectPool pool = ObjectPoolMgr.instance.getObjectPool(getGuiPoolName());

		// return all pool objects owned by this container instance
		foreach(ObjectPoolEntry curEntry in pool.list)
		{
			SimpleGUIElement guiElem = curEntry.obj.GetComponent<SimpleGUIElement>();

			// return object to pool
			ObjectPoolMgr.instance.returnObject(curEntry.obj);

			// remove gui element from list of child elements
			listChildren.Remove(guiElem);
		}

		// re-layout gui
		if(doLayout)
			layout();
	}

	/// <summary>
	/// Returns a list of object pool entries.
	/// </summary>
	/// <returns>The gui object pool.</returns>
	public List<ObjectPoolEntry> getGuiObjectPool()
	{
		ObjectPool pool = ObjectPoolMgr.instance.getObjectPool(getGuiPoolName());
		return pool.list;
	}

	/// <summary>
	/// Show this element.
	/// </summary>
	public override void show(bool immediate)
	{
		isEnabled = true;

		// container show stuff
		if(containerListener != null)
			containerListener.preShowContents(this);

		// Children are shown before layout runs, and the layout then positions them.
		foreach(SimpleGUIElement elem in listChildren)
			elem.show(immediate);

		if(textLabel != null)
			textLabel.show(immediate);

		onShow();

		// layout all gui elements upon showing up
		layout();
		calcScreenRect();

		if(effectShow != null)
			effectShow.execute(this);

		// container show stuff
		if(containerListener != null)
			containerListener.postShowContents(this);
	}

	/// <summary>
	/// Raises the show event.
	/// </summary>
	public override void onShow()
	{
		if(clipContents)
			foreach(SimpleGUIElement elem in listChildren)
				elem.setClipRect(myClipRect);
	}

	/// <summary>
	/// Hide this element.
	/// </summary>
	public override void hide(bool immediate)
	{
		isEnabled = false;

		// container hide stuff
		if(containerListener != null)
			containerListener.preHideContents(this);

		// use hide effect if there is one and hide command is not immediate
		if(effectHide != null && !immediate)
		{
			effectHide.execute(this);
			// With an animated hide, children are not hidden and onHide is not called here.
			return;
		}

		foreach(SimpleGUIElement elem in listChildren)
			elem.hide(immediate);

		if(textLabel != null)
			textLabel.hide(immediate);

		onHide();
	}

	/// <summary>
	/// Raises hide event.
	/// </summary>
	public override void onHide()
	{

	}

	/// <summary>
	/// Animates container contents from attached elements to the specified relative destination position.
	/// </summary>
	/// <param name="relPos">Target relative destination position.</param>
	/// <param name="delayTime">Delay time in seconds.</param>
	/// <param name="animTime">Animation time in seconds.</param>
	public void animateToPositionGuiRelative2(Vector2 relPos, float delayTime, float animTime)
	{
		StartCoroutine(AnimatePositionContainerGui(relPos, delayTime, animTime));
	}

	/// <summary>
	/// Animates the container contents position.
	/// </summary>
	/// <returns>The container gui position.</returns>
	/// <param name="targetRelPos">Target rel position.</param>
	/// <param name="delayTime">Delay time.</param>
	/// <param name="animTime">Anim time.</param>
	public IEnumerator AnimatePositionContainerGui(Vector2 targetRelPos, float delayTime, float animTime)
	{
		// initialize values
		bool done = false;
		float currentTime = delayTime;
		// handle initial delay
		while(!done)
		{
			if(currentTime <= 0)
				done = true;
			else
			{
				// Delta time is subtracted even on the frame that ends the delay, which is
				// harmless because currentTime is reset just below.
				yield return 0;
			}
			currentTime -= SimpleGUI.instance.timeDeltaReal;
		}
		
		done = false;
		currentTime = 0;
		float t = 0;
		while(!done)
		{ // modify the position
			// If animTime is 0, the division gives infinity or NaN on the first frame. Infinity is
			// clamped to 1 and finishes at once.
			t = currentTime / animTime;
			
			if(t >= 1)
			{
				t = 1;
				done = true;
			}
			
			// The lerp goes from the current relPos, not from a fixed start, so movement eases out
			// and still ends exactly on the target when t reaches 1.
			relPos = Vector2.Lerp(relPos, targetRelPos, t);
			
			// update timer
			currentTime += SimpleGUI.instance.timeDeltaReal;
			
			layout();
			
			yield return 0;
		}
		
		layout();
	}

	/// <summary>
	/// Sorts elements in container by their ascending order property.
	/// </summary>
	public void sortElements()
	{
		// need to use custom insertion sort, because c# standard provides unstable sort
		Util.InsertionSort<SimpleGUIElement>(listChildren, SimpleGUIElement.Compare);
	}

	/// <summary>
	/// Gets the child elements.
	/// </summary>
	/// <returns>The children.</returns>
	public List<SimpleGUIElement> getChildren()
	{
		return listChildren;
	}

	/// <summary>
	/// Layout all child elements contained by this instance.
	/// </summary>
	public override void layout()
	{
		updatePosition();
		sortElements();

		// layout all child components first
		foreach(SimpleGUIElement elem in listChildren)
			elem.layout();

		// update screen rect
		calcScreenRect();

		// no layout no fun: replacing this with callback layout function pointer would raise efficiency
		if(layoutMode == LayoutMode.VERTICAL)
			layoutVertical();
		else if(layoutMode == LayoutMode.HORIZONTAL)
			layoutHorizontal();
		else if(layoutMode == LayoutMode.GRID)
			layoutGrid();
		else if(layoutMode == LayoutMode.FIXED)
		{
			// do nothing
		}

		// contains scale element itself if applicable
		if(showBackground)
		{
			// The rect is recomputed after the layout pass because the children have moved. The
			// background size depends on their new bounds.
			calcScreenRect();

			// resize background quad if applicable
			if(autoResize)
			{
				Vector2 quadSize = screenSizeToWorldSize(r.getSize());
				quadBg.setSize(quadSize);
			}

			// reset position here since it might have been reset within layouting
			quadBg.updatePosition();
		}

		// automatically select first selectable element in the container
		if(enableSelection ||  autoSelectIndex > -1)
		{
			// Stamping the sound time here means the setSelection below falls inside the 0.2
			// second window and plays no selection sound during layout.
			timeLastSelectSound = Time.realtimeSinceStartup;

			// A non-negative autoSelectIndex that names an existing selectable child wins. With
			// -1, the current selection is only re-activated. Any other out-of-range index clears
			// the selection.
			if(hasSelectionIndex(autoSelectIndex))
			{
				setSelection(autoSelectIndex);

				if(setActiveChildAutoSelect)
					setActiveChild(getSelection(), false);
			}
			else if(autoSelectIndex == -1)
			{
				if(setActiveChildAutoSelect)
					setActiveChild(getSelection(), false);
			}
			else
				setSelection(-1);
		}

		// update destination scroll position to fit the layouting
		destPos = myTransform.position;
	}

	/// <summary>
	/// Calculates the screen rect for the container.
	/// </summary>
	public override void calcScreenRect()
	{
		if(listChildren.Count < 1)
		{
			r.Set(0, 0, 0, 0);
			return;
		}

		// calc rect with combined children
		if(autoResize)
		{
			int cnt = 0;
			foreach(SimpleGUIElement elem in listChildren)
			{
				RectLL elemRectScreen = elem.r; // elem returns LL rect

				// adapt vertical extends according to children
				if(cnt == 0)
					r.Set(elemRectScreen.left, elemRectScreen.bottom, elemRectScreen.getWidth(), elemRectScreen.getHeight());
				else
					r.merge(elemRectScreen);

				cnt++;
			}

			// consider container borders
			Vector2 borderOffset = getBorderScreenOffset();
			// The x border is added on both sides. The y value from getBorderScreenOffset is
			// already negated, so it is multiplied by -2 to grow the lower-left rect by a positive
			// amount.
			r.expand(borderOffset.x * 2, borderOffset.y * -2); // y is multiplied by 2 because r is LL rect
		}
		else
		{ // default container behaviour
			Vector2 posScreen = guiToScreen(relPos); // already gui relative
			Vector2 sizeScreen = relToScreen(relSize);
			// The GUI position is the upper-left corner, so the bottom is found by subtracting the
			// height. For example, a screen y of 500 and a height of 100 give a rect starting at y
			// 400.
			r.Set(posScreen.x, posScreen.y - sizeScreen.y, sizeScreen.x, sizeScreen.y); // r is UL rect
		}
	}

	/// <summary>
	/// Gets the border screen offset.
	/// </summary>
	/// <returns>The border screen offset.</returns>
	public Vector2 getBorderScreenOffset()
	{
		return relToScreen(new Vector2(vRelBorder.x, -vRelBorder.y));
	
	}

	/// <summary>
	/// Gets the border relative offset.
	/// </summary>
	/// <returns>The border rel offset.</returns>
	public Vector2 getBorderRelOffset()
	{
		return new Vector2(vRelBorder.x, -vRelBorder.y);
	}

	/// <summary>
	/// Gets the max element dims within the container.
	/// </summary>
	/// <returns>The max screen dims.</returns>
	protected virtual Vector2 getMaxDims()
	{
		Vector2 screenDimsInContents = Vector2.zero;

		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			if(elem.r.getWidth() > screenDimsInContents.x)
				screenDimsInContents.x = elem.r.getWidth();

			if(elem.r.getHeight() > screenDimsInContents.y)
				screenDimsInContents.y = elem.r.getHeight();
		}

		return screenDimsInContents;
	}

	/// <summary>
	/// Performs a vertical layout on this container.
	/// Does not recurse through children.
	/// </summary>
	protected virtual void layoutVertical()
	{
		Vector2 posScreen = guiToScreen(getInheritedPos());
		posScreen += getBorderScreenOffset();
		layoutStartY = myTransform.position.y;
		layoutEndY = layoutStartY;

		// calc line spacing screen offset from relative gui value
		Vector2 lineSpacingScreenOffset = relToScreen(new Vector2(0, -vRelPadding.y));

		// get maximum size of contents
		// may or may not be used depending on whether contents are centered
		Vector2 maxDims = getMaxDims();

		SimpleGUIElement elemFirst = null;
		SimpleGUIElement elemLast = null;

		// arrange dynamic elements
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout) // make sure we re-position fixed elements inside the container
			{
				// Fixed children keep their own position relative to the container instead of the
				// flowing layout.
				elem.updatePosition();
				continue;
			}

			Vector2 temp = new Vector2(posScreen.x, posScreen.y);
			if(layoutAlignCenter)
				temp.x += maxDims.x * 0.5f - elem.r.getWidth() * 0.5f;

			elem.setPositionScreenAbsolute(temp);
			elem.positionLabel();

			// Each next item starts at the bottom edge of the previous item plus the padding,
			// which is negative y in screen space.
			posScreen.y = elem.r.getLowerLeft().y;
			posScreen += lineSpacingScreenOffset;

			if(elemFirst == null)
				elemFirst = elem;

			// remember last element
			elemLast = elem;

			// layout end is always the lowest y point of lowest element in container
			float curEndY = elemLast.getTransform().position.y - elemLast.getWorldSize().y;
			if(curEndY < layoutEndY)
				layoutEndY = curEndY;
		}

		layoutStartY = myTransform.position.y;
		// re-adjust start/end position so that layout start is at highest y of candidate for ll corner
		if(elemFirst != null)
			layoutStartY = elemFirst.getTransform().position.y;

		if(elemLast == null)
			layoutEndY = layoutStartY;

		layoutEndY += layoutSpacer;
		// For example, a start of 5 and an end of 2 give a height of 3, and the vertical scroll
		// range becomes 5 to 8.
		layoutSizeY = layoutStartY - layoutEndY;

		// update some values for potential scrolling
		target = 0;
		position = 0.0f;
		minY = layoutStartY;
		// The scroll state is reset because the layout changes where the contents rest.
		maxY = layoutStartY + layoutSizeY;
	}

	/// <summary>
	/// Performs a horizontal layout on this container.
	/// Does not recurse through children.
	/// </summary>
	protected virtual void layoutHorizontal()
	{
		// get container position in screen coords - horizontal layout only uses position once
		// for the lower left corner of the potential bounding box
		Vector2 posScreen = guiToScreen(getInheritedPos());
		posScreen += getBorderScreenOffset();
		layoutStartX = myTransform.position.x;

		float maxX = layoutStartX;
		// calc line spacing screen offset from relative gui value
		Vector2 xSpacingScreenOffset = relToScreen(new Vector2(vRelPadding.x, 0));

		// get maximum size of contents in screen dims
		// may or may not be used depending on whether contents are centered
		Vector2 maxDims = getMaxDims();

		SimpleGUIElement elemFirst = null;
		SimpleGUIElement elemLast = null;

		// arrange elements
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout) // make sure we re-position fixed elements inside the container
			{
				elem.updatePosition();
				continue;
			}

			Vector2 temp = new Vector2(posScreen.x, posScreen.y);

			if(layoutAlignCenter)
			{
				temp.y -= maxDims.y * 0.5f - elem.r.getHeight() * 0.5f;
			}

			elem.setPositionScreenAbsolute(temp);
			elem.positionLabel();

			posScreen.x = elem.r.getLowerRight().x;
			posScreen += xSpacingScreenOffset;

			if(elemFirst == null)
				elemFirst = elem;

			// remember last element
			elemLast = elem;

			// Tracks the right-most world x among the laid-out elements.
			float layoutEndX = elemLast.getWorldBounds().max.x;
			if(layoutEndX > maxX)
				maxX = layoutEndX;
		}

		// start x position might have changed if first element has already been repositioned
		layoutStartX = myTransform.position.x;
		if(elemFirst != null)
			layoutStartX = elemFirst.getTransform().position.x;

		if(elemLast == null)
			maxX = layoutStartX;

		// consider additional horizontal padding if defined
		maxX += layoutSpacer;

		layoutSizeX = maxX - layoutStartX;
		// The width is clamped to zero so that an empty or overlapping layout still gives a valid
		// scroll range.
		if(layoutSizeX < 0)
			layoutSizeX = 0;

		// update some values for potential scrolling
		target = 0;
		position = 0.0f;
		minX = -layoutSizeX;
		// This gives the field a value of 0, because minX is the negative width. this. is needed
		// because the local maxX hides the field.
		this.maxX = minX + layoutSizeX;
	}

	/// <summary>
	/// Performs a grid layout on this container.
	/// Does not recurse through children.
	/// </summary>
	protected virtual void layoutGrid()
	{
		// get container position in screen coords - horizontal layout only uses position once
		// for the lower left corner of the potential bounding box
		Vector2 posScreen = guiToScreen(getInheritedPos());
		posScreen += getBorderScreenOffset();

		float posStartX = posScreen.x;

		// calc line spacing screen offset from relative gui value
		Vector2 xSpacingScreenOffset = relToScreen(new Vector2(vRelPadding.x, 0));
		Vector2 ySpacingScreenOffset = relToScreen(new Vector2(0, -vRelPadding.y));

		float maxYInRow = 0; // keeps track of the maximum y extends of every row
		int colCount = 0;
		int rowCount = 0;

		// arrange elements
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
			{
				elem.updatePosition();
				continue;
			}

			elem.setPositionScreenAbsolute(posScreen);

			posScreen.x += elem.r.getWidth();
			maxYInRow = Mathf.Max(elem.r.getHeight(), maxYInRow);
			posScreen += xSpacingScreenOffset;

			colCount++;

			// After gridSize elements, the row moves down by the tallest element in that row plus
			// the padding, and x returns to the row start. A gridSize of 0 or less never wraps.
			if(colCount == gridSize)
			{ // create new row
				colCount = 0;
				posScreen.y -= maxYInRow;
				posScreen += ySpacingScreenOffset;
				posScreen.x = posStartX;

				rowCount++;
			}
		}
	}

	/// <summary>
	/// Determines whether element is in bounds within container.
	/// </summary>
	/// <returns><c>true</c> if element is in bounds within container; otherwise, <c>false</c>.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="fingerId">Finger identifier.</param>
	public override bool isInBounds(Vector2 pos, int fingerId)
	{
		if(r.Contains(pos))
			return true;

		return false;
	}

	/// <summary>
	/// Determines whether is container.
	/// </summary>
	/// <returns><c>true</c> if is container; otherwise, <c>false</c>.</returns>
	public override bool isContainer()
	{
		return true;
	}

	/// <summary>
	/// Clears all contained gui elements from the container, including destroying them.
	/// </summary>
	public void destroyContents()
	{
		// destroy all child game objects
		foreach(SimpleGUIElement elem in listChildren)
			Destroy(elem.gameObject);

		listChildren.Clear();

		// Selection is cleared after the list is emptied, so listeners see a container with no
		// selection.
		setSelection(-1);
	}

	/// <summary>
	/// Clears all contained gui elements from the container.
	/// </summary>
	public void clearChildren(bool hideChildren, Transform tNewParent)
	{
		// reset selection before clearing elements
		selection = null;

		// clear bindings to this container
		foreach(SimpleGUIElement elem in listChildren)
		{
			elem.clearParent(tNewParent); // this will remove the game object reference to this container

			if(hideChildren)
				elem.hide(true);
		}

		// clear children references
		listChildren.Clear();

		setSelection(-1);
	}

	/// <summary>
	/// Clears the selection.
	/// </summary>
	public void clearSelection()
	{
		if(enableSelection)
			setSelection(-1);
	}

	/// <summary>
	/// Plays the selection audioclip.
	/// </summary>
	protected void playSelectionAudioClip()
	{
		// Sounds are throttled so that at most one selection sound plays per 0.2 seconds of real
		// time, even when selections change every frame.
		if(clipSelect != null && Time.realtimeSinceStartup - timeLastSelectSound > 0.2f)
		{
			timeLastSelectSound = Time.realtimeSinceStartup;

			if(audio.isPlaying)
				audio.Stop();

			audio.clip = clipSelect;
			audio.Play();
		}
	}

	/// <summary>
	/// Sets the selected element within this container.
	/// </summary>
	/// <param name="index">Selection index.</param>
	public virtual void setSelection(int index)
	{
		if(quadHilight != null)
		{
			if(index < 0)
				quadHilight.hide(true);
			else
				quadHilight.show(true);
		}

		int cnt = 0;
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			// Indices count only auto-layout children. Fixed children are skipped everywhere
			// (hasSelectionIndex, getSelectionIndex, getSelectionCount, runSelectionEffects), so
			// all of them must use the same counting rule.
			if(cnt == index)
			{
				selection = elem;

				// update element rect for hilight positioning
				elem.calcScreenRect();

				if(quadHilight != null)
				{
					Vector2 temp = guiToScreen(getInheritedPos());
					temp += getBorderScreenOffset();

					// The highlight spans the widest auto-layout child but only the selected
					// child's height, and it starts at the container's left border rather than at
					// the child's own x.
					quadHilight.setSize(screenSizeToWorldSize(new Vector2(getMaxDims().x, elem.r.getSize().y)));
					quadHilight.setPositionScreenAbsolute(new Vector2(temp.x, elem.r.getUpperLeft().y));
				}

				if(containerListener != null)
				{
					onSelectionChangedInternal();
					containerListener.selectionChanged(this);
				}

				runSelectionEffects();
				playSelectionAudioClip();

				return;
			}

			cnt++;
		}

		// did not find selection - clear selection
		selection = null;

		// listeners are still notified about non selection
		if(containerListener != null)
		{
			onSelectionChangedInternal();
			containerListener.selectionChanged(this);

			// suits nicer to not have effects processed if non selection
			runSelectionEffects();
		}

		if(quadHilight != null)
			quadHilight.hide(true);
	}

	/// <summary>
	/// Runs the selection effect for every element. If element is selected use
	/// activation effect, otherwise a potentially available deactivation is run.
	/// </summary>
	protected void runSelectionEffects()
	{
		if(effectActivated == null && effectDeactivated == null)
			return;

		SimpleGUIElement curSelection = getSelection();
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			if(elem == curSelection)
			{
				if(effectActivated != null)
					effectActivated.execute(elem);
			}
			else
			{
				if(effectDeactivated != null)
					effectDeactivated.execute(elem);
			}
		}
	}

	/// <summary>
	/// Sets the active child in the container. All other children are deactivated.
	/// The selective active child can optionally be activated.
	/// </summary>
	/// <param name="elemActive">Element that should set active (if applicable).</param>
	/// <param name="triggerSelection">Whether active element should also trigger selection.</param>
	public void setActiveChild(SimpleGUIElement elemActive, bool triggerSelection)
	{
		int cnt = 0;
		int selectionIndex = -1;

		// do auto activation
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			if(elem is SimpleGUIMesh)
			{
				SimpleGUIMesh mesh = (SimpleGUIMesh)elem;

				if(elem == elemActive)
				{
					// Assigning meshPulse resets the color of the previously pulsing mesh and
					// restarts the doPulse coroutine on this mesh.
					meshPulse = mesh;
					selectionIndex = cnt;
					mesh.setColor(Color.white);

					if(mesh.getTextElement() != null)
						mesh.getTextElement().setTextColor(Color.white);
				}
				else
				{
					mesh.setColor(Color.grey);

					if(mesh.getTextElement() != null)
						mesh.getTextElement().setTextColor(Color.grey);
				}

				mesh.updateMesh();
			}

			// increase selection counter only if non-null gui elements encountered - layout might not be complete
			cnt++;
		}

		if(triggerSelection && selectionIndex > -1)
			setSelection(selectionIndex);
	}

	/// <summary>
	/// Does the pulse.
	/// </summary>
	/// <returns>The pulse.</returns>
	protected IEnumerator doPulse()
	{
		float duration = 1f;
		float t = 0f;
		float currentTime = 0f;
		int lerpCount = 0;
		Color targetColor = Color.white, startColor = Color.white, c1 = Color.white, c2 = new Color(0.5f, 0.5f, 0.5f, 1);

		// The first half-cycle fades from the mesh's current color to white. After that, the color
		// alternates between white and 50% grey, one second per direction.
		if(m_meshPulse != null)
			startColor = m_meshPulse.color; // init to first color

		while(m_meshPulse != null) // pulse as long as we have a valid mesh reference
		{
			// While the mesh is disabled, the loop keeps waiting each frame without advancing
			// time, so the pulse resumes where it stopped.
			if(m_meshPulse.isEnabled) // pulse only if active
			{
				t = currentTime / duration;

				if(t >= 1)
					t = 1;

				m_meshPulse.setColor(Color.Lerp(startColor, targetColor, t));
				m_meshPulse.updateMesh();

				// set color of optional text element to match the alpha of its parent
				if(m_meshPulse.hasText())
					m_meshPulse.getTextElement().setTextAlpha(m_meshPulse.color.a);

				// update timer
				currentTime += SimpleGUI.instance.timeDeltaReal;

				// Exactly 1 is reached because t was clamped above. Odd counts fade from white to
				// grey and even counts from grey to white.
				if(t == 1)
				{
					lerpCount++;
					currentTime = 0;

					if(lerpCount % 2 == 0)
					{
						targetColor = c1;
						startColor = c2;
					}
					else
					{
						targetColor = c2;
						startColor = c1;
					}
				}
			}

			yield return 0;
		}


	}

	/// <summary>
	/// Determines whether the container has an element at the specified index.
	/// Inactive elements are skipped.
	/// </summary>
	/// <returns><c>true</c> if this instance has selection index the specified index; otherwise, <c>false</c>.</returns>
	/// <param name="index">Index.</param>
	public bool hasSelectionIndex(int index)
	{
		if(index < 0)
			return false;

		int cnt = 0;
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			if(cnt == index)
				return true;

			cnt++;
		}

		return false;
	}
		
	/// <summary>
	/// Invoked on the selection change. Containers, who themselves have a listener which
	/// is informed on selection change may implement this method to perform
	/// additional tasks without the overhead of another listener implementation.
	/// </summary>
	protected virtual void onSelectionChangedInternal()
	{

	}

	/// <summary>
	/// Gets the selection child count.
	/// </summary>
	/// <returns>The selection count.</returns>
	public int getSelectionCount()
	{
		int curCount = 0;
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			curCount++;
		}

		return curCount;
	}

	/// <summary>
	/// Gets the selection index.
	/// </summary>
	/// <returns>The selection index.</returns>
	public int getSelectionIndex()
	{
		int curIndex = 0;

		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			if(elem == selection)
				return curIndex;

			curIndex++;
		}

		return -1;
	}

	/// <summary>
	/// Gets the selection.
	/// </summary>
	/// <returns>The selection.</returns>
	public SimpleGUIElement getSelection()
	{
		return selection;
	}

	/// <summary>
	/// Sets the container listener.
	/// </summary>
	/// <param name="listener">Listener.</param>
	public void setContainerListener(ContainerListener listener)
	{
		containerListener = listener;
	}

	/// <summary>
	/// Clamps the scroll position vector.
	/// </summary>
	/// <returns>The scroll position.</returns>
	/// <param name="v">The scroll position.</param>
	protected Vector3 clampScrollPos(Vector3 v)
	{
		if(layoutMode == LayoutMode.HORIZONTAL)
		{
			Vector3 temp = v;
			// The horizontal scroll range runs from one layout width left of the start back to the
			// start, so contents can only move left to reveal items past the right edge.
			temp.x = Mathf.Clamp(v.x, layoutStartX - layoutSizeX, layoutStartX);
			return temp;
		}
		else if(layoutMode == LayoutMode.VERTICAL)
		{
			Vector3 temp = v;
			// The vertical range runs from the layout start up to the start plus the layout
			// height, so contents can only move up to reveal items below the visible area.
			temp.y = Mathf.Clamp(v.y, layoutStartY, maxY);
			return temp;
		}

		return v;
	}

	/// <summary>
	/// Gets the world point anchor based on the input's screen position and the current position
	/// of the container. The z and y or x component of the returned world space vector will be adapted
	/// to reflect the current position of the container.
	/// </summary>
	/// <returns>The world point anchor.</returns>
	/// <param name="posScreen">Position screen.</param>
	protected Vector3 getWorldPointAnchor(Vector2 posScreen)
	{
		// The screen point is projected at the near plane, then z is set to the container's depth.
		// Only the component along the scroll axis comes from the input.
		Vector3 v = myCam.ScreenToWorldPoint(new Vector3(posScreen.x, posScreen.y, myCam.near));
		v.z = myTransform.position.z;

		// depending on the layout we need to reset the vertical or horizontal component
		if(layoutMode == LayoutMode.VERTICAL)
		{
			// The off-axis component is taken from the container, so dragging moves the contents
			// along one axis only.
			v.x = myTransform.position.x;
		}
		else
		{
			v.y = myTransform.position.y;
		}

		return v;
	}

	/// <summary>
	/// Processes the input of the configured controller axes and selection button.
	/// Axis discrete interval is standard 0.5 seconds.
	/// </summary>
	public override void processController()
	{
		if(controlAxis != InputHandler.ControllerInput.None) // only process if axis is specified
		{
			// The second axis is read only when the first axis produced no step, so both sticks
			// never move the selection in the same frame.
			axisInput = processControllerAxis(controlAxis, false);

			// check if we're processing a second axis and only if no input was on the first axis
			if(! axisInput && controlAxis2 != InputHandler.ControllerInput.None)
				processControllerAxis(controlAxis2, invertControlAxis2);
		}

		// process button press only if we're doing selection
		if(controlBtnPress != InputHandler.ControllerInput.None && enableSelection
			&& InputHandler.instance.mapControllerInput[controlBtnPress].getButtonDown())
		{
			simulatePressSelection();
		}

	}

	/// <summary>
	/// Processes the controller axis input.
	/// </summary>
	/// <returns>Whether axis was eligible for processing.</returns>
	/// <param name="axis">Axis.</param>
	/// <param name="invertAxis">Whether the axis input is inverted.</param>
	public virtual bool processControllerAxis(InputHandler.ControllerInput axis, bool invertAxis)
	{
		axisInput = false;

		// selection axis
		if(enableSelection)
		{
			// the discrete axis interval altering selection
			int inputState = InputHandler.instance.mapControllerInput[axis].getAxisDiscreteWithInterval();

			if(invertAxis)
				inputState = -1 * inputState;

			// Vertical and grid layouts treat +1 as moving to the previous item. Horizontal and
			// fixed layouts treat +1 as moving to the next item.
			if(inputState == 1) // discrete analog axis input moved up or left
			{
				axisInput = true;

				if(layoutMode == LayoutMode.VERTICAL)
				{
					prevSelection();
				}
				else if(layoutMode == LayoutMode.GRID)
				{
					prevSelection();
				}
				else
				{
					nextSelection();
				}
			}
			else if(inputState == -1) // discrete analog axis input moved down or right
			{
				axisInput = true;

				if(layoutMode == LayoutMode.VERTICAL)
				{
					nextSelection();
				}
				else if(layoutMode == LayoutMode.GRID)
				{
					nextSelection();
				}
				else
				{
					prevSelection();
				}
			}
			else
			{
				axisInput = false;
			}
		}
		else if(scrollable) // scrolling axis
		{
			// the discrete axis interval proposing the new destination position
			int inputState = InputHandler.instance.mapControllerInput[axis].getAxisDiscrete();

			if(invertAxis)
				inputState = -1 * inputState;

			if(inputState != 0)
			{
				axisInput = true;

				// The first frame with input only sets grabbed. Movement starts from the second
				// frame on.
				if(!grabbed) // first time axis moves
				{
					grabbed = true; // smooth out changes
				}
				else
				{
					// get anchor point in screen space center
					Vector2 screenAnchor = r.getCenter();
					grabPosOffset = getWorldPointAnchor(screenAnchor) - myTransform.position; // between 0 and * container height

					// determine destination screen position
					Vector2 screenDest = screenAnchor + ((float)inputState * Vector2.one * 0.5f) * GameActorPlayer.instance.getSwipeLook().sensitivity;

					// convert to world space / gui dest position
					destPos = getWorldPointAnchor(screenDest) - grabPosOffset;
					destPos = clampScrollPos(destPos);

					// interpolate destination
					myTransform.position = Vector3.Lerp(myTransform.position, destPos, SimpleGUI.instance.timeDeltaReal * 7.0f);
				}
			}
			else
			{
				// A new coroutine starts on every idle frame. Each one stops once within 0.01 of
				// destPos or when grabbed is set.
				grabbed = false;
				// process auto scrolling
				StartCoroutine(scrollContainer());
			}
		}

		return axisInput;
	}

	/// <summary>
	/// Simulates a press selection using the current selection if this is a button or
	/// container button. Otherwise nothing happens.
	/// </summary>
	public void simulatePressSelection()
	{
		SimpleGUIElement elem = getSelection();

		if(elem != null && elem is SimpleButton)
		{
			SimpleButton btn = (SimpleButton)elem;
			btn.simulatePress();
		}
	}

	/// <summary>
	/// Updates the selection to next element.
	/// </summary>
	protected void nextSelection()
	{
		int selectionIndex = getSelectionIndex();
		int cnt = getSelectionCount();

		print("nextSelection: index: " + selectionIndex + " count: " + cnt);

		// A selection index of -1 also passes this check and selects index 0. At the last item,
		// control moves on to containerNext if one is set.
		if(selectionIndex < cnt - 1) // select next
		{
			setSelection(selectionIndex + 1);
			setActiveChild(getSelection(), false);
		}
		else if(containerNext != null)// select first element in next container and deselect this
		{
			// The next container receives selection at index 0 but no setActiveChild call, so its
			// pulse is not moved.
			clearSelection();
			containerNext.setSelection(0);
		}

		// auto press if enabled
		if(controlAutoBtnPress)
			simulatePressSelection();

	}

	/// <summary>
	/// Updates the selection to previous element.
	/// </summary>
	protected void prevSelection()
	{
		int selectionIndex = getSelectionIndex();

		if(selectionIndex > 0) // select previous
		{
			setSelection(selectionIndex - 1);
			setActiveChild(getSelection(), false);
		}
		else if(containerPrev != null) // select first element in previous container and deselect this
		{
			clearSelection();
			containerPrev.setSelection(0);
		}

		// auto press if enabled
		if(controlAutoBtnPress)
			simulatePressSelection();

	}

	/// <summary>
	/// Ensures the current selection is visible. Only needed for scrolling containers.
	/// </summary>
	protected void ensureSelectionVisible()
	{
	}

	/// <summary>
	/// Processes the activated gui element.
	/// </summary>
	/// <returns><c>true</c>, if activated was processed, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	public override bool processActivated(Vector2 pos, int fingerId)
	{
		// container consumes input internally and never notifies listener
		posActivated = pos;

		// container directly applies scroll behaviour itself
		if(scrollable)
		{
			grabbed = true;
			// The offset keeps the contents fixed under the finger instead of snapping their
			// anchor to the touch point.
			grabPosOffset = getWorldPointAnchor(pos) - myTransform.position;
			destPos = getWorldPointAnchor(pos) - grabPosOffset;

			// persist start scroll pos for later comparison
			targetScrollPos = myTransform.localPosition;
		}

		return true;
	}

	/// <summary>
	/// Processes the active continued. Called for each frame during which the gui element stays activated.
	/// </summary>
	/// <returns><c>true</c>, if deactivated after movement went out of container bounds, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="posDelta">Position delta.</param>
	/// <param name="fingerId">Finger identifier.</param>
	public override bool processActiveContinued(Vector2 pos, Vector2 posDelta, int fingerId)
	{
		// container directly applies scroll behaviour itself
		if(scrollable)
		{
			destPos = getWorldPointAnchor(pos) - grabPosOffset;
			destPos = clampScrollPos(destPos);

			// interpolate destination
			myTransform.position = Vector3.Lerp(myTransform.position, destPos, SimpleGUI.instance.timeDeltaReal * 7.0f);
		}

		return true;
	}

	/// <summary>
	/// Processes the deactivated event.
	/// </summary>
	/// <returns><c>true</c>, if deactivated was processed, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="fingerId">Finger identifier.</param>
	public override bool processDeactivated(Vector2 pos, int fingerId)
	{
		// container directly applies scroll behaviour itself
		if(scrollable)
		{
			// start auto scrolling
			grabbed = false;
			StartCoroutine(scrollContainer());
		}

		return true;
	}

	/// <summary>
	/// Processes the released event.
	/// </summary>
	/// <returns><c>true</c>, if released was processed, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="fingerId">Finger identifier.</param>
	public override bool processReleased(Vector2 pos, int fingerId)
	{
		// container consumes input internally and never notifies listener
		posReleased = pos;

		// check swipe range: if very fast it always acts like swiping (container is not a good option to
		// use as a swipe spot for the user). if the range has been reached we deselect the selection
		if(Vector2.Distance(posActivated, posReleased) > Screen.height * 0.05f && resetSelectionOnScroll)
		{
			setSelection(-1);
		}

		// container directly applies scroll behaviour itself
		if(scrollable)
		{
			// start auto scrolling
			grabbed = false;
			StartCoroutine(scrollContainer());
		}

		return true;
	}

	/// <summary>
	/// Processes a single tap.
	/// </summary>
	/// <returns><c>true</c>, if single tap was processed, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="fingerId">Finger identifier.</param>
	public override bool processSingleTap(Vector2 pos, int fingerId)
	{
		if(enableSelection)
			processSelect(pos);

		return true;
	}

	/// <summary>
	/// Processes the selection event.
	/// </summary>
	/// <param name="pos">Pos.</param>
	protected virtual void processSelect(Vector2 pos)
	{
		print("processSelect: " + gameObject.name + " pos: " + pos);

		// check which child was touched
		int cnt = 0;
		foreach(SimpleGUIElement elem in listChildren)
		{
			if(! elem.useAutoLayout)
				continue;

			// make sure selection info on element is up to date
			elem.calcScreenRect();

			// Screen rects are recomputed first because scrolling moves the children without
			// running a new layout.
			if(elem.r.Contains(pos))
			{
				// Tapping the selected item again clears the selection only when
				// deselectOnSameSelection is set. Otherwise the same index is selected again.
				if(getSelection() == elem && deselectOnSameSelection)
					setSelection(-1);
				else
					setSelection(cnt);

				return;
			}

			cnt++;
		}

		print("no selection found: " + gameObject.name);
		// A tap that hits no selectable child clears the selection.
		setSelection(-1);
	}

	/// <summary>
	/// Handles automatic container scrolling: smooth origin/destination interpolation.
	/// </summary>
	protected virtual IEnumerator scrollContainer()
	{
		bool done = false;

		while(!done)
		{
			// abort if input has been reactivated
			if(grabbed)
			{
				// A new grab stops this coroutine on its next frame, so only the drag code moves
				// the contents.
				done = true;
			}
			else if(Vector3.Distance(myTransform.position, destPos) < 0.01f)
			{
				done = true;
			}
			else
			{
				// The easing is slower than dragging, about 3% of the remaining distance per frame
				// at 100 fps.
				myTransform.position = Vector3.Lerp(myTransform.position, destPos, SimpleGUI.instance.timeDeltaReal * 3.0f);
			}

			yield return 0;
		}
	}

	/// <summary>
	/// Handles container scrolling driven by accumulated scroll input.
	/// </summary>
	protected virtual IEnumerator scrollContainerOld()
	{
		scrollDone = false;
		scrollY = 0.0f;
		timer = 0.0f;
		scrollX = 0.0f;

		while(!scrollDone)
		{ // modify the position

			timer += SimpleGUI.instance.timeDeltaReal;

			// read input
			if(layoutMode == LayoutMode.VERTICAL)
			{
				input = scrollY;
				scrollY = 0.0f;
				translationVector = Vector3.up;
			}
			else if(layoutMode == LayoutMode.HORIZONTAL)
			{
				input = scrollX;
				scrollX = 0.0f;
				translationVector = Vector3.right;
			}

			// translate input to prepared value
			if(scrollWheelAcceleration)
			{
				if(input != 0.0f)
				{
					// The acceleration scales inversely with the time since the last input. Each
					// step is clamped to plus or minus maxAcceleration.
					target += Mathf.Clamp(input / (timer * 300.0f) * speed, maxAcceleration * (-1.0f), maxAcceleration);
					timer = 0.0f;
				}
			}
			else
			{
				target += Mathf.Clamp(input * speed, maxAcceleration * (-1.0f), maxAcceleration);
			}

			// clamp position
			if(layoutMode == LayoutMode.VERTICAL)
			{
				if(target > maxY)
				{
					target = maxY;
				}
				else if(target < 0.0f)
				{
					target = 0.0f;
				}
			}
			else if(layoutMode == LayoutMode.HORIZONTAL)
			{
				if(target > maxX)
				{
					target = maxX;
				}
				else if(target < -layoutSizeX)
				{
					target = -layoutSizeX;
				}
			}

			falloff = Mathf.Abs(position - target);
			// The step is proportional to the remaining distance, giving an exponential ease. The
			// 0.001 dead band below ends the motion.
			translation = SimpleGUI.instance.timeDeltaReal * falloff * followSpeed;

			if(position + 0.001f < target)
			{
				myTransform.Translate(translationVector * translation);
				position = position + translation;
			}
			else if(position - 0.001f > target)
			{
				myTransform.Translate(translationVector * translation * -1.0f);
				position = position - translation;
			}
			else
			{ // abort case
				// Scrolling stops once settled and released, or when the container is disabled.
				if(!grabbed)
				{
					scrollDone = true;
				}
				else if(!isEnabled)
				{
					scrollDone = true;
				}
			}

			yield return 0;
		}
	}
}
