/*
 * Pages through a section by sliding pageCamera sideways by cameraPageDistance per page, while an
 * overlay camera plays a flip animation. A flip request that arrives during a flip is ignored.
 * Otherwise the request moves the camera one page, changes pageIndex, posts the header-toggle and
 * flip notifications, and starts the playhead. The playhead's completion callback notifies the
 * layout's links, announces the last page, turns the overlay camera off and clears isFlipping. The
 * portrait marker and the two landscape markers are always updated together with the same
 * one-based page number and count.
 */
using UnityEngine;

public class BBPageFlipper : MonoBehaviour
{
	/// <summary>
	/// Horizontal gap between neighbouring pages; page n sits at pageZeroPosition.x plus n times
	/// this distance.
	/// </summary>
	public float cameraPageDistance;
	public BBPageFlipPlayhead overlayPlayhead;
	public GameObject overlayObject;
	public Camera overlayCamera;
	public Camera pageCamera;
	public BBMasterLayout masterLayout;
	public BBPageMarkerController markerController;
	public BBPageMarkerController markerControllerLS_Left;
	public BBPageMarkerController markerControllerLS_Right;
	public int pageIndex = 0;
	
	/// <summary>
	/// Camera position of page zero, captured in Start. Every page position is measured from it.
	/// </summary>
	private Vector3 pageZeroPosition;
	/// <summary>
	/// Set when a flip begins and cleared only by the animation callback, so any flip request
	/// arriving mid-animation is dropped.
	/// </summary>
	public bool isFlipping = false;
	
	void Start ()
	{
		BBNotificationServer.instance.addObserver(gameObject, "BBFlipForward");
		BBNotificationServer.instance.addObserver(gameObject, "BBFlipBackward");
		// Must be read before any flip or parking moves the camera.
		pageZeroPosition = pageCamera.transform.localPosition;
		
		overlayCamera.enabled = false;
		updatePageMarker();
	}

	public void BBFlipForward()
	{
		if(isFlipping) {
			return;
		}
		// Example: with 3 pages, forward flips are allowed only from indices 0 and 1.
		if (pageIndex < masterLayout.pageCount-1) {
			isFlipping = true;
			doPageFlip(true);
			pageIndex++;
			BBNotificationServer.instance.postNotification("BBToggleHeader");
		}
		// Runs even when no flip happened, which also clamps pageIndex if the page count has
		// shrunk.
		updatePageMarker();
	}
	
	public void BBFlipBackward()
	{
		if(isFlipping) {
			return;
		}
		if (pageIndex > 0) {
			isFlipping = true;
			doPageFlip(false);
			pageIndex--;
			BBNotificationServer.instance.postNotification("BBToggleHeader");
		}
		updatePageMarker();
	}
	
	public void updatePageMarker()
	{
		// Without a portrait marker there is no clamping and no marker update at all.
		if (markerController == null) { //TEST MODE
			return;
		}
		
		// Example: index 5 with 3 pages becomes 2, and the camera jumps there. A page count of 0
		// leaves the index as it is.
		if (pageIndex >= masterLayout.pageCount && masterLayout.pageCount > 0) {
			pageIndex = masterLayout.pageCount-1;
			resetCameraToIndex();
		} 
		
		// Markers count from 1, so index 0 shows as page 1.
		markerController.markerIndex = pageIndex+1;
		markerController.pageCount = masterLayout.pageCount;
		markerController.updateMarker();
		
		// Replicated for landscape controllers
		markerControllerLS_Left.markerIndex = pageIndex+1;
		markerControllerLS_Right.markerIndex = pageIndex+1;
		
		markerControllerLS_Left.pageCount = masterLayout.pageCount;
		markerControllerLS_Right.pageCount = masterLayout.pageCount;
		
		markerControllerLS_Left.updateMarker();
		markerControllerLS_Right.updateMarker();
	}
	
	// Sets the camera far into the background so when the game is about to become visible
	// the page isn't shown unless it is in the correct position.
	public void parkCamera()
	{
		// Moves the camera 5000 up with x and z at zero, ignoring pageZeroPosition. Both
		// resetCameraToIndex and doSectionChangeFlip set the position again later.
		Vector3 parkPosition = Vector3.zero;
		parkPosition.y += 5000;
		pageCamera.transform.localPosition = parkPosition;
	}
	
	public void resetCameraToIndex()
	{
		// Clamps the index into 0..pageCount-1. With a page count of 0, the index first becomes -1
		// and then 0, because the lower clamp runs second.
		if (pageIndex >= masterLayout.pageCount) {
			pageIndex = masterLayout.pageCount-1;
		}
		if (pageIndex < 0) {
			pageIndex = 0;
		}
		
		Vector3 v = pageZeroPosition;
		// Example: a distance of 10 at index 2 places the camera 20 to the right of page zero.
		v.x += cameraPageDistance*pageIndex;
		pageCamera.transform.localPosition = v;
		
		// Update all the marker controllers
		markerController.markerIndex = pageIndex+1;
		markerController.pageCount = masterLayout.pageCount;
		markerController.updateMarker();
		
		// Replicated for landscape controllers
		markerControllerLS_Left.markerIndex = pageIndex+1;
		markerControllerLS_Right.markerIndex = pageIndex+1;
		
		markerControllerLS_Left.pageCount = masterLayout.pageCount;
		markerControllerLS_Right.pageCount = masterLayout.pageCount;
		
		markerControllerLS_Left.updateMarker();
		markerControllerLS_Right.updateMarker();
	}
	
	public void doSectionChangeFlip(bool flipForward)
	{
		// Jumps straight to page zero with no overlay animation.
		pageCamera.transform.localPosition = pageZeroPosition;
		pageIndex = 0;
		updatePageMarker();	
		// A single-page section reports its last page immediately, since the marker then shows 1
		// of 1.
		if (markerController.markerIndex == markerController.pageCount) {
			BBNotificationServer.instance.postNotification("BBLastPageInSectionReached");	
		}
	}
	
	private void doPageFlip(bool flipForward)
	{	
		BBNotificationServer.instance.postNotification("BBPageWillFlip");
		BBNotificationServer.instance.postNotification("BBHidePageButtons");

		// The overlay copies the camera position before updatePage moves the camera, so it sits
		// where the old page was viewed.
		activateOverlay(flipForward);
		updatePage(flipForward);
		doAnimation(flipForward);
	}
	
	private void activateOverlay(bool flipForward)
	{
		overlayObject.transform.localPosition = pageCamera.transform.localPosition;
		overlayObject.SetActive(true);
		overlayPlayhead.moveToStart(flipForward);
		overlayCamera.enabled = true;
	}
	
	private void updatePage(bool flipForward)
	{
		Vector3 v = pageCamera.transform.localPosition;
		if (flipForward) {
			v.x += cameraPageDistance;
		} else  {
			v.x -= cameraPageDistance;
		}
		pageCamera.transform.localPosition = v;
	}
	
	private void doAnimation(bool forward)
	{
		// The playhead calls this back when the flip ends. It is the only place isFlipping is
		// cleared.
		overlayPlayhead.completionAction = () => notifyAnimationDidEnd();
		overlayPlayhead.playFlip();
		BBNotificationServer.instance.postNotification("BBPlayPageFlip");
	}
	
	private void notifyAnimationDidEnd()
	{
		masterLayout.linkManager.notifyLinks();
		// pageIndex and the markers were already advanced when the flip began, so this compares
		// against the new page.
		if (markerController.markerIndex == markerController.pageCount) {
			BBNotificationServer.instance.postNotification("BBLastPageInSectionReached");	
		}
		overlayCamera.enabled = false;
		// Cleared last, after the links and the overlay camera are handled.
		isFlipping = false;
	}
}
