/*
 * Gathers touches each frame, or fakes them from the mouse, tags each with the touchable object
 * under it, and hands them out by message to that object and to registered BBTouchable handlers.
 * LateUpdate drives the order: drop touches that ended last frame, load this frame's, check keys,
 * then distribute unless input is disabled, as it is for the first half second after Start.
 * Keyboard text goes to registered key handlers, and removal is deferred while a report loop runs.
 * The popup and frame camera lists decide which camera is raycast and block arrow-key page flips.
 */
using UnityEngine;

public class BBTouchController : MonoBehaviour
{
	/// <summary>
	/// Finger id for the fake mouse touch; it is bumped when a mouse press ends, so the next press
	/// makes a new event.
	/// </summary>
	private int touchID;
	private bool fakeIsDown = false;
	private BBTouchEvent fakeEvent;
	public Camera[] cameras;
	public LayerMask cullingMask;
	
	private static BBTouchController sharedInstance = null;
	public BBLayoutLinkManager linkManager = null;
	
	public int touchIndex = 0;
	public bool hasPopup = false;
	public bool hasFrame = false;
	public bool reportingKeyEvents = false;
	
	/// <summary>
	/// Finds the scene's controller on first use and caches it; if none exists it stays null and is
	/// searched for again on the next call.
	/// </summary>
	public static BBTouchController instance {
		get {
			if (sharedInstance == null) {
				sharedInstance = Object.FindObjectOfType (typeof(BBTouchController)) as BBTouchController;
				if (sharedInstance == null) {
					Debug.Log ("Could not locate a BBTouchController object. You have to have exactly one BBTouchController in the scene.");
				}
			}
			return sharedInstance;
		}
	}
	
	public BBTouchController ()
	{
	}
	
	void Start ()
	{
		// Input is ignored for 0.5 seconds; enableInput also clears any touches gathered in the
		// meantime.
		acceptInput = false;
		Invoke ("enableInput", 0.5f);
	}
	
	/// <summary>
	/// Live touch events; an ended or cancelled one stays for the frame it ends in and is dropped
	/// by cullTouches on the next.
	/// </summary>
	private BBArrayList touchPoints = new BBArrayList ();
	/// <summary>
	/// Scratch list that cullTouches fills, so touchPoints is not changed while it is being
	/// enumerated.
	/// </summary>
	private BBArrayList swapSpace = new BBArrayList ();
	private bool checkForKeyboardInput = true;
	private RaycastHit hit = new RaycastHit ();
	private bool acceptInput = true;
	private BBArrayList allTouchHandlers = new BBArrayList ();
	private BBArrayList allKeyHandlers = new BBArrayList ();
	/// <summary>
	/// Key handlers that asked to deregister while a report loop was iterating allKeyHandlers; they
	/// are removed once that loop ends.
	/// </summary>
	private BBArrayList handlersToDeregister = new BBArrayList ();
	private string currentInputString = string.Empty;
	public BBArrayList popupCameras = new BBArrayList ();
	public BBArrayList frameCameras = new BBArrayList ();
		
	void LateUpdate ()
	{
		//last In do the touches
		loadTouches ();
	
		if (checkForKeyboardInput) {
			checkKeyboardInput ();
		}
	
		if (!acceptInput) {
			return;
		}
	
		//Distribute touches
		if (touchPoints.Count > 0) {
			distributeTouches ();
		}
	}
	
	TouchScreenKeyboard touchKeyboard;
	void openKeyboard ()
	{
		touchKeyboard = TouchScreenKeyboard.Open (string.Empty);
	}
	
	public void checkKeyboardInput ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) {
			BBNotificationServer.instance.postNotification ("BBEscButtonPressed");
		}
		if (Input.GetKeyUp (KeyCode.Menu)) {
			BBNotificationServer.instance.postNotification ("BBMenuButtonPressed");
		}
		if (Input.GetKeyUp (KeyCode.BackQuote)) {
			BBNotificationServer.instance.postNotification ("BBBackquoteButtonPressed");
		}
		
		// While any key handler is registered, the on-screen keyboard is kept open and its text is
		// reported, and the navigation keys below are skipped.
		if (allKeyHandlers.Count > 0) {
			if (touchKeyboard == null) {
				openKeyboard ();
			}
			reportTouchKeyEvents ();
			return;
		}
		
	
		// An open popup or frame blocks page flipping from the arrow keys and jump.
		if (popupCameras.Count > 0) {
			return;
		}
		
		
		if (frameCameras.Count > 0) {
			return;
		}
		
		float horizontal = Input.GetAxis ("Horizontal");
		if (horizontal > 0) {
			BBNotificationServer.instance.postNotification ("BBFlipForward");
		}
		if (horizontal < 0) {
			BBNotificationServer.instance.postNotification ("BBFlipBackward");
		}
		if (Input.GetAxis ("Jump") > 0) {
			BBNotificationServer.instance.postNotification ("BBFlipForward");
		}
	}
	
	public void resetInputString (string newString)
	{
		currentInputString = newString;
	}
	
	public void reportTouchKeyEvents ()
	{
		
		if (touchKeyboard == null) {
			return;
		}
		//we are going to report key events so don't deregister another token until complete
		reportingKeyEvents = true;
		// Each handler gets the whole keyboard text: reportKeyEventFinish once the keyboard is
		// done, reportKeyEvent until then.
		foreach (GameObject eventHandler in allKeyHandlers) {
			if (touchKeyboard.done) {
				eventHandler.SendMessage ("reportKeyEventFinish", touchKeyboard.text, SendMessageOptions.DontRequireReceiver);
			} else {
				eventHandler.SendMessage ("reportKeyEvent", touchKeyboard.text, SendMessageOptions.DontRequireReceiver);
			}
		}
		// Applies deregistrations requested from inside the handlers' messages, now that iteration
		// is over.
		deregisterQueuedKeyListeners ();
		reportingKeyEvents = false;
		// A finished keyboard is dropped, so the next key handler opens a new one.
		if (touchKeyboard.done) {
			touchKeyboard = null;
		}
	}
	
	public bool inPopup ()
	{
		if (popupCameras.Count > 0) {
			return true;
		}
		return false;
	}
	
	public bool inFrame ()
	{
		if (frameCameras.Count > 0) {
			return true;
		}
		return false;
	}
	
	//This is intended to be the normal entry class:)
	public void reportKeyEvents ()
	{
		char c;
		string myInput = Input.inputString;
		for (int i = 0; i<myInput.Length; i++) {
			c = (myInput [i]);
			// Example: buffer x, then typed a, b and backspace, leaves xa.
			if (c == "\b" [0]) {
				if (currentInputString.Length != 0) {
					currentInputString = currentInputString.Substring (0, currentInputString.Length - 1);
				}
			} else if (c == "\n" [0] || c == "\r" [0]) {
				//we are going to report key events so don't deregister another token until complete
				reportingKeyEvents = true;
				foreach (GameObject eventHandler in allKeyHandlers) {
					eventHandler.SendMessage ("reportKeyEventFinish", currentInputString, SendMessageOptions.DontRequireReceiver);
				}
				deregisterQueuedKeyListeners ();
				reportingKeyEvents = false;
				// The rest of this frame's typed characters stay unread; the buffer is not cleared
				// here, and resetInputString replaces it.
				return;
			} else {
				currentInputString += c;
			}
		}
		
		// Without Enter, every handler gets the current buffer, even on frames where nothing was
		// typed.
		foreach (GameObject eventHandler in allKeyHandlers) {
			eventHandler.SendMessage ("reportKeyEvent", currentInputString, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void disableInput ()
	{
		acceptInput = false;
	}
	
	public void enableInput ()
	{
		// Touches loaded while input was off are dropped, so they are not delivered late.
		touchPoints.Clear ();
		acceptInput = true;
	}
	
	//BBTouchable probably has to implement call backs to handle notifications
	public void registerForAllTouches (BBTouchable touchable)
	{
		allTouchHandlers.Add (touchable);
	}
	
	public void registerForKeyEvents (GameObject eventHandler)
	{	
		allKeyHandlers.Add (eventHandler);
	}
	
	public void deregisterForKeyEvents (GameObject eventHandler)
	{	
		// Removing from allKeyHandlers now would change the list under the report loop's foreach,
		// so the handler is queued instead.
		if (reportingKeyEvents) {
			handlersToDeregister.Add (eventHandler);
			return;
		}
		
		allKeyHandlers.Remove (eventHandler);
		deregisterQueuedKeyListeners ();
	}
	
	public void deregisterQueuedKeyListeners ()
	{
		foreach (GameObject eventHandler in handlersToDeregister) {
			allKeyHandlers.Remove (eventHandler);
		}
		handlersToDeregister.Clear ();
	}
	
	public void cullTouches ()
	{
		swapSpace.Clear ();
		foreach (BBTouchEvent aTouch in touchPoints) {
			if (aTouch.phase != TouchPhase.Ended && aTouch.phase != TouchPhase.Canceled) {
				swapSpace.Add (aTouch);
			}
		}
		touchPoints.Clear ();
		touchPoints.AddRange (swapSpace);
	}
	
	public void loadTouches ()
	{
		// Culling comes first, so touches that ended last frame are gone before this frame's
		// touches are matched by id.
		cullTouches ();
		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; ++i) {
				loadEventWithTouch (Input.GetTouch (i));
			}
		} else {
			//fake finger 0, start presses, continue dragging
			BBTouchEvent eveFake = fakeMouse0Touch (touchID, Input.mousePosition);
			if (eveFake == null) {
				return;
			}
			// Holding Command as the mouse goes down adds a second fake touch 160 pixels to the
			// left with the next id; it copies the first touch's phase each frame to mimic a
			// two-finger gesture.
			if (eveFake.phase == TouchPhase.Began) {
				if (Input.GetKey (KeyCode.LeftCommand) || Input.GetKey (KeyCode.RightCommand)) {
					fakeIsDown = true;
					Vector3 pos = Input.mousePosition;
					pos.x -= 160f;
					fakeEvent = fakeMouse0Touch (touchID + 1, pos);
				}
			}
			if (fakeIsDown) {
				fakeEvent.phase = eveFake.phase;
			}
			// The next press gets a fresh id, so it is not matched to this ended event, which is
			// culled next frame.
			if (eveFake.phase == TouchPhase.Ended) {
				touchID++;
				fakeIsDown = false;
			}
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			Debug.DrawRay (ray.origin, ray.direction * 10000, Color.red);	
		}
	}
	
	public void distributeTouches ()
	{
		foreach (BBTouchEvent aTouch in touchPoints) {
			//Send the touch to whatever object it needed to touch
			if (aTouch.touchedObject != null) {
				aTouch.touchedObject.SendMessage ("singleTouch", aTouch, SendMessageOptions.DontRequireReceiver);
			}
		}	//handler multi the the touches 
		
		// Global handlers get the whole list when two or more touches are live, or the single
		// event when exactly one is.
		if (touchPoints.Count > 1) {
			foreach (BBTouchable touchable in allTouchHandlers) {
				touchable.multiTouch (touchPoints);
			}
		}
		
		if (touchPoints.Count == 1) {
			foreach (BBTouchable touchable in allTouchHandlers) {
				touchable.singleTouch (touchPoints [0] as BBTouchEvent);
			}
		}
	}
	
	private void loadEventWithTouch (Touch touch)
	{
		BBTouchEvent eve = touchWithID (touch.fingerId);
		if (eve == null) {
			// touchIndex counts every event created, real or fake, and only grows here.
			BBTouchEvent be = new BBTouchEvent (touch, hitObjectFromScreenPosition (touch.position), touchIndex++);
			touchPoints.Add (be);
		} else {
			eve.updateWithTouch (touch);
		}
	}
	
	private BBTouchEvent touchWithID (int touchID)
	{
		foreach (BBTouchEvent aTouch in touchPoints) {
			if (aTouch.touchID == touchID) {
				return aTouch;
			}
		}
		return null;
	}
	
	BBTouchEvent fakeMouse0Touch (int touchID, Vector2 inputPosition)
	{
		// Returns null when the button is neither held nor released this frame, so no fake event
		// is created.
		if (!Input.GetMouseButton (0) && !Input.GetMouseButtonUp (0)) {
			return null;
		}
		BBTouchEvent eve = touchWithID (touchID);
		
		if (eve == null) {
			eve = new BBTouchEvent (touchID, inputPosition, hitObjectFromScreenPosition (inputPosition), TouchPhase.Began, touchIndex++);
			touchPoints.Add (eve);
		}
		
		if (Input.GetMouseButtonDown (0)) {
			eve.phase = TouchPhase.Began;
			eve.updateWithPosition (inputPosition);
			return eve;
		} else if (Input.GetMouseButtonUp (0)) {
			eve.phase = TouchPhase.Ended;
			eve.updateWithPosition (inputPosition);
			// Releasing over a different touchable object than the one pressed turns the end into
			// Canceled.
			if (eve.touchedObject != hitObjectFromScreenPosition (inputPosition)) {
				eve.phase = TouchPhase.Canceled;
			}
			return eve;
		} else if (Input.GetMouseButton (0) && !Input.GetMouseButtonDown (0)) {
			eve.phase = TouchPhase.Moved;
			eve.updateWithPosition (inputPosition);
			return eve;
		}
		eve.phase = TouchPhase.Stationary;
		return eve;
	}
	
	public void registerSlideInCamera (Camera cam)
	{
		popupCameras.Add (cam);
		hasPopup = true;
	}
	
	public void registerPopupCamera (Camera cam)
	{
		// The newest popup goes first, so it is the one raycast; slide-ins are appended behind any
		// existing popups.
		popupCameras.Insert (0, cam);
		hasPopup = true;
	}
	
	public void deregisterPopupCamera (Camera cam)
	{
		popupCameras.Remove (cam);
		if (popupCameras.Count == 0) {
			hasPopup = false;
		}
	}
	
	
	//This may have to be changed for multiple cameras and depth.
	private GameObject hitObjectFromScreenPosition (Vector2 screenPosition)
	{
		
		// Only the first popup camera is tried, then the first frame camera; the cameras array is
		// searched only when no popup is registered. Only hits tagged touchable count, and the
		// first one found is returned.
		if (popupCameras.Count > 0) {
			Camera popupCamera = popupCameras [0] as Camera;
			if (Physics.Raycast (popupCamera.ScreenPointToRay (screenPosition), out hit, Mathf.Infinity, cullingMask.value)) {
				if (hit.transform.gameObject.tag == "touchable") {
					return hit.transform.gameObject;
				}
			}
			if (frameCameras.Count > 0) {
				Camera frameCamera = frameCameras [0] as Camera;
				if (Physics.Raycast (frameCamera.ScreenPointToRay (screenPosition), out hit, Mathf.Infinity, cullingMask.value)) {
					if (hit.transform.gameObject.tag == "touchable") {
						return hit.transform.gameObject;
					}
				}
			}
		} else {
			foreach (Camera cam in cameras) {
				if (Physics.Raycast (cam.ScreenPointToRay (screenPosition), out hit, Mathf.Infinity, cullingMask.value)) {
					if (hit.transform.gameObject.tag == "touchable") {
						return hit.transform.gameObject;
					}
				}
			}
		}
		
		return null;
	}
	
}
