using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public delegate void onGuiInitialized();

/// <summary>
/// The GUI root. Owns the InputHandler and the orthographic GUI camera, initializes every SimpleGUIElement of
/// the scene, shows and hides them by their game object tag, and routes touches (or the mouse) to the
/// elements under them: the highest guiLayer first, until one consumes the event.
/// </summary>
[AddComponentMenu("SimpleGUI/SimpleGUI")]
public class SimpleGUI : MonoBehaviour
{
	public enum ScreenAspect
	{
		Aspect4x3,
		Aspect16x9
	}

	public enum TextStyle
	{
		TextStyle1
	}

	public static SimpleGUI instance;
	public static ScreenAspect aspect;
	protected static onGuiInitialized guiInitCallback;

	/** Unscaled frame time, so menus animate while the game is paused. */
	public float timeDeltaReal;

	protected bool guiInitialized;
	protected float timeLastFrame;
	protected Camera cam;
	protected InputHandler inputHandler;

	/** Every element known to the GUI; the tag functions act on these. */
	protected List<SimpleGUIElement> listElements = new List<SimpleGUIElement>();
	/** Elements that take touch, mouse and controller input. */
	protected List<SimpleGUIElement> listInputElements = new List<SimpleGUIElement>();
	protected List<SimpleGUIElement> listSwipeElements = new List<SimpleGUIElement>();
	protected List<SimpleGUIElement> listModal = new List<SimpleGUIElement>();
	protected List<SimpleGUIListener> listListeners = new List<SimpleGUIListener>();

	/** Elements activated by each finger, and where the finger went down. */
	protected List<SimpleGUIElement>[] activeElements = new List<SimpleGUIElement>[InputHandler.MAX_TOUCHES];
	protected Vector2[] posTouchStart = new Vector2[InputHandler.MAX_TOUCHES];

	protected bool mouseDown;
	protected Vector2 posMouseLast;
	protected Vector2 posMouseDown;
	protected float timeMouseDown;

	void Awake()
	{
		instance = this;
		aspect = (float)Screen.width / Screen.height < 1.5f ? ScreenAspect.Aspect4x3 : ScreenAspect.Aspect16x9;

		cam = GetComponent<Camera>();
		if (cam == null)
		{
			cam = gameObject.AddComponent<Camera>();
			cam.orthographic = true;
		}

		for (int i = 0; i < InputHandler.MAX_TOUCHES; i++)
			activeElements[i] = new List<SimpleGUIElement>();

		InputHandler.init();
		inputHandler = new InputHandler();
		inputHandler.listTouchHandlers.Add(processTouch);
		inputHandler.processMouseAndKeyHandler = processMouseAndKey;
		inputHandler.processControllerHandler = processController;
		timeLastFrame = Time.realtimeSinceStartup;
	}

	void Start()
	{
		ensureInitialized();
	}

	/// <summary>
	/// The first call (Start, or a tag call from another script's Start before it) initializes the
	/// elements of the scene and tells the init callback.
	/// </summary>
	protected void ensureInitialized()
	{
		if (guiInitialized)
			return;
		guiInitialized = true;
		initElements();
		if (guiInitCallback != null)
			guiInitCallback();
	}

	void OnLevelWasLoaded(int level)
	{
		initElements();
	}

	void Update()
	{
		timeDeltaReal = Time.realtimeSinceStartup - timeLastFrame;
		timeLastFrame = Time.realtimeSinceStartup;
		inputHandler.onUpdate();
	}

	/// <summary>
	/// Drops destroyed elements and initializes the ones not seen yet.
	/// </summary>
	protected void initElements()
	{
		listElements.RemoveAll(e => e == null);
		listInputElements.RemoveAll(e => e == null);
		listSwipeElements.RemoveAll(e => e == null);
		foreach (SimpleGUIElement elem in FindObjectsOfType(typeof(SimpleGUIElement)))
			registerElement(elem);
	}

	protected void registerElement(SimpleGUIElement elem)
	{
		if (listElements.Contains(elem))
			return;
		listElements.Add(elem);
		elem.init();
	}

	public static void setGuiInitCallback(onGuiInitialized callback)
	{
		guiInitCallback = callback;
		if (instance != null && instance.guiInitialized)
			callback();
	}

	public InputHandler getInputHandler()
	{
		return inputHandler;
	}

	public Camera getCamera()
	{
		return cam;
	}

	/// <summary>
	/// Registers an element; with receiveInput it also gets touches, mouse and controller input.
	/// </summary>
	public void addElement(SimpleGUIElement elem, bool receiveInput)
	{
		if (!listElements.Contains(elem))
			listElements.Add(elem);
		if (receiveInput && !listInputElements.Contains(elem))
			listInputElements.Add(elem);
	}

	public void addSwipeEventElement(SimpleGUIElement elem)
	{
		if (!listSwipeElements.Contains(elem))
			listSwipeElements.Add(elem);
	}

	/// <summary>
	/// Initializes and registers the elements of an object made at runtime.
	/// </summary>
	public void notifyGuiObject(GameObject obj)
	{
		foreach (SimpleGUIElement elem in obj.GetComponentsInChildren<SimpleGUIElement>())
			registerElement(elem);
	}

	public void addListener(SimpleGUIListener listener)
	{
		if (!listListeners.Contains(listener))
			listListeners.Add(listener);
	}

	public void removeListener(SimpleGUIListener listener)
	{
		listListeners.Remove(listener);
	}

	/** Keeps the GUI layers out of a world camera. */
	public void cullGuiLayers(Camera camera)
	{
		for (int i = 0; i < 4; i++)
			camera.cullingMask &= ~(1 << (MyGameMgr.LAYER_GUI0 + i));
	}

	// tags

	public void showOnlyElementsWithTag(string guiTag)
	{
		showOnlyElementsWithTags(new List<string> { guiTag });
	}

	public void showOnlyElementsWithTags(params string[] guiTags)
	{
		showOnlyElementsWithTags(new List<string>(guiTags));
	}

	/// <summary>
	/// Hides every shown element without one of the tags, then shows the tagged ones (a container shows its
	/// children with it).
	/// </summary>
	public void showOnlyElementsWithTags(List<string> guiTags)
	{
		ensureInitialized();
		foreach (SimpleGUIElement elem in listElements.ToArray())
		{
			if (elem != null && elem.isEnabled && !guiTags.Contains(elem.gameObject.tag))
				elem.hide(true);
		}
		foreach (string guiTag in guiTags)
			showElementsWithTag(guiTag);
	}

	public void showElementsWithTag(string guiTag)
	{
		ensureInitialized();
		foreach (SimpleGUIElement elem in listElements.ToArray())
		{
			if (elem != null && elem.gameObject.tag == guiTag)
				elem.show(false);
		}
		foreach (SimpleGUIListener listener in listListeners.ToArray())
			listener.onShowTag(guiTag);
	}

	public void hideElementsWithTag(string guiTag)
	{
		ensureInitialized();
		foreach (SimpleGUIElement elem in listElements.ToArray())
		{
			if (elem != null && elem.isEnabled && elem.gameObject.tag == guiTag)
				elem.hide(true);
		}
	}

	public void hideAllElements()
	{
		hideAllElements(true);
	}

	public void hideAllElements(bool immediate)
	{
		ensureInitialized();
		foreach (SimpleGUIElement elem in listElements.ToArray())
		{
			if (elem != null && elem.isEnabled)
				elem.hide(immediate);
		}
	}

	public void showElements(SimpleGUIElement[] elems)
	{
		foreach (SimpleGUIElement elem in elems)
			elem.show(false);
	}

	// modal: while set, only these elements take input

	public void setModalElements(List<SimpleGUIElement> elems)
	{
		listModal = new List<SimpleGUIElement>(elems);
	}

	public bool isModalElement(SimpleGUIElement elem)
	{
		return listModal.Contains(elem);
	}

	public void clearModal()
	{
		listModal.Clear();
	}

	// input

	/** Shown input elements allowed by the modal state, highest layer first; in a layer children before their parents. */
	protected List<SimpleGUIElement> getActiveInputElements()
	{
		return listInputElements.Where(e => e != null && e.isEnabled && allowedByModal(e))
			.OrderByDescending(e => e.guiLayer).ThenByDescending(e => getDepth(e.transform)).ToList();
	}

	/** While a modal set is in force, only its elements take input. */
	protected bool allowedByModal(SimpleGUIElement elem)
	{
		return listModal.Count == 0 || listModal.Contains(elem);
	}

	protected static int getDepth(Transform t)
	{
		int depth = 0;
		for (; t.parent != null; t = t.parent)
			depth++;
		return depth;
	}

	/// <summary>
	/// Began activates the elements under the finger, top layer first, until one consumes it. Moves go to the
	/// activated elements while the finger stays in their bounds, else they are deactivated. Ended releases
	/// them (with a single or double tap for a tapCount of 1 or 2) and offers the swipe to the swipe elements.
	/// </summary>
	public void processTouch(Vector2 pos, TouchPhase phase, int fingerId, int tapCount, Vector2 posDelta)
	{
		if (fingerId < 0 || fingerId >= InputHandler.MAX_TOUCHES)
			return;
		List<SimpleGUIElement> active = activeElements[fingerId];

		if (phase == TouchPhase.Began)
		{
			posTouchStart[fingerId] = pos;
			active.Clear();
			foreach (SimpleGUIElement elem in getActiveInputElements())
			{
				if (!elem.isInBounds(pos, fingerId))
					continue;
				active.Add(elem);
				if (elem.processActivated(pos, fingerId))
					break;
			}
		}
		else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
		{
			foreach (SimpleGUIElement elem in active.ToArray())
			{
				if (elem != null && elem.isEnabled && elem.isInBounds(pos, fingerId))
					elem.processActiveContinued(pos, posDelta, fingerId);
				else
				{
					active.Remove(elem);
					if (elem != null)
						elem.processDeactivated(pos, fingerId);
				}
			}
		}
		else
		{
			foreach (SimpleGUIElement elem in active.ToArray())
			{
				if (elem == null)
					continue;
				if (phase == TouchPhase.Ended && elem.isInBounds(pos, fingerId))
				{
					elem.processReleased(pos, fingerId);
					if (tapCount == 1)
						elem.processSingleTap(pos, fingerId);
					else if (tapCount > 1)
						elem.processDoubleTap(pos, fingerId);
				}
				else
					elem.processDeactivated(pos, fingerId);
			}
			active.Clear();

			if (phase == TouchPhase.Ended)
			{
				foreach (SimpleGUIElement elem in listSwipeElements.ToArray())
				{
					if (elem != null && elem.isEnabled && elem.processSwipe(posTouchStart[fingerId], pos))
						break;
				}
			}
		}
	}

	/// <summary>
	/// Desktop input: the left mouse button acts as finger 0 (a release within 0.3 s and 5% of the screen
	/// height of the press is a tap); then every input element reads mouse and keys itself.
	/// </summary>
	protected void processMouseAndKey()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			posMouseDown = pos;
			posMouseLast = pos;
			timeMouseDown = Time.realtimeSinceStartup;
			processTouch(pos, TouchPhase.Began, 0, 0, Vector2.zero);
		}
		else if (mouseDown && Input.GetMouseButtonUp(0))
		{
			mouseDown = false;
			int tapCount = 0;
			if (Time.realtimeSinceStartup - timeMouseDown < 0.3f && Vector2.Distance(posMouseDown, pos) < Screen.height * 0.05f)
				tapCount = 1;
			processTouch(pos, TouchPhase.Ended, 0, tapCount, pos - posMouseLast);
		}
		else if (mouseDown)
		{
			processTouch(pos, TouchPhase.Moved, 0, 0, pos - posMouseLast);
			posMouseLast = pos;
		}

		foreach (SimpleGUIElement elem in getActiveInputElements())
			elem.processMouseAndKey();
	}

	/// <summary>
	/// The pad goes to the shown input elements and to the swipe panels, which read it while their target
	/// container is shown (BtnSwipeContainer.processController), as the modal state allows.
	/// </summary>
	protected void processController()
	{
		List<SimpleGUIElement> elems = getActiveInputElements();
		elems.AddRange(listSwipeElements.Where(e => e != null && !elems.Contains(e) && allowedByModal(e)));
		foreach (SimpleGUIElement elem in elems)
			elem.processController();
	}
}
