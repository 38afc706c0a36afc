/*
 * Pans and pinch-zooms this object, a map carrying a BBZoomSimple, from mouse drags or touches,
 * keeps its scale within set bounds, and after a release tweens it so the zoom tile covers the
 * screen edges. Update picks one input path per frame; touchDown marks that the next frame only
 * records anchor positions, and the touch paths update those anchors each frame. Notifications
 * turn the behaviour off and on, and the configured map resolution sets how much of the tile must
 * stay on screen.
 */
using UnityEngine;
using System.Collections;
 
public class BBZoomToucher : MonoBehaviour {
	public bool singleTouch, multiTouch, zoomDone;
	public float touchScaleFactor = .01f;
	public float scaleMoveFactor = .1f;
	public float minViewScale = 1.5f;
	public float minScale = 2;
	public float maxScale = 102;
	Vector2	touchDown1,touchDown2;
	public bool touchDown = true;
	Vector3 mouseDown;
	
	bool doZoom = true;
	
	//How much of the screen does the map need to be constrained to?
	Vector2 offsetFactor = new Vector2 (427/512f, 0.867f);
	
	// Use this for initialization
	void Start ()
	{
		BBNotificationServer.instance.addObserver (gameObject,"BBDisableZoomer");
		BBNotificationServer.instance.addObserver (gameObject,"BBEnableZoomer");
		
		
		if(BBConfigManager.instance != null){
			Vector2 res = (Vector2)BBConfigManager.instance.vector2ForKey("BBMAP_RESOLUTION");
			
			//For height, assume the map is a square.
			int texHeight = 256;
			// Doubles up from 256 until both sides fit: resolution 1000 by 700 gives 1024 and
			// factors of about 0.977 and 0.684.
			while(texHeight <= res.x || texHeight <= res.y){
				texHeight *= 2;
			}
			offsetFactor = new Vector2(res.x/texHeight,res.y/texHeight);
		}
	}
	
	public void BBDisableZoomer(){
		doZoom = false;
	}
	
	public void BBEnableZoomer(){
		doZoom = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if(!doZoom){
			return;
		}
		// Any release of the mouse or the first finger starts the recenter tween before this
		// frame's input is handled.
		if(Input.GetMouseButtonUp(0) || 
			(Input.touchCount >= 1 && Input.touches [0].phase == TouchPhase.Ended)){
			needToRecenter();
		}
		if (Input.touchCount > 1) {
			handleMultiTouch ();
		} else if(Input.touchCount > 0 ){
			handleSingleTouch ();
		}else if (Input.touchCount == 0 && zoomDone) {
			needToRezoom ();
		} else if(Input.GetMouseButton(0)){
			handleSingleMouse();
		}else{
			
			// With no input, the next press records fresh anchors and single-finger panning is
			// allowed again after a pinch.
			touchDown = true;
			singleTouch = false;
			multiTouch = false;
		}
	}
	
	public void needToRezoom ()
	{
		zoomDone = false;
	}
	
	
	IEnumerator tweenZoom (float endScale, float duration)
	{
		float fStartTime = Time.time;  // Time when the movement started.
		float fLerpLength = duration;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		float startScale = transform.localScale.x;
		
		// The last pass can overshoot 1; Mathf.Lerp clamps it, so the final scale lands on
		// endScale.
		while (fCurrLerp <=1){
			
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
			Vector3 localScale = new Vector3(Mathf.Lerp(startScale, endScale, fCurrLerp),Mathf.Lerp(startScale, endScale, fCurrLerp));
			transform.localScale = localScale;
			yield return null;
		} 
		
		needToRecenter();
	}
	
	IEnumerator tweenClickZoom (float endScale, float duration)
	{
		float fStartTime = Time.time;  // Time when the movement started.
		float fLerpLength = duration;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		float startScale = transform.localScale.x;
		
		
		while (fCurrLerp <=1){
		
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		
			Vector3 localScale = new Vector3(Mathf.Lerp(startScale, endScale, fCurrLerp),Mathf.Lerp(startScale, endScale, fCurrLerp));
			transform.localScale = localScale;
			yield return null;
		} 
		// A click zoom that ends below minViewScale gets a second quarter-second tween up to it,
		// which then recenters.
		if(transform.localScale.x < minViewScale){
			StartCoroutine (tweenZoom (minViewScale, 0.25f));
		}else{
			needToRecenter();
		}
	}
	
	public void needToRecenter ()
	{	
		// Needs a BBZoomSimple on this object; the renderer bounds of its first zoom tile give the
		// map edges.
		BBZoomSimple zs = GetComponent<BBZoomSimple> ();
		if (zs == null) {
			return;
		}
		GameObject zoomTile = zs.getZoomTile(0);
		
		Vector3 newPos = transform.position;
		// Each check shifts the target by how far one map edge sits inside the viewport: the left
		// edge must reach 0, the point offsetFactor.x of the map size to its right must reach 1,
		// the top edge must reach 1, and the point offsetFactor.y of the size below the top must
		// reach 0. The shifts add up in newPos.
		Vector3 viewPortMin = Camera.main.WorldToViewportPoint (zoomTile.renderer.bounds.min);
		if (viewPortMin.x > 0.0f) {
			viewPortMin.x = 0.0f;
			newPos += Camera.main.ViewportToWorldPoint (viewPortMin) - zoomTile.renderer.bounds.min;
		}
		viewPortMin = Camera.main.WorldToViewportPoint (zoomTile.renderer.bounds.min + zs.collider.bounds.size * offsetFactor.x);
		if(viewPortMin.x <1.0f){
			viewPortMin.x = 1.0f;
			newPos += Camera.main.ViewportToWorldPoint (viewPortMin) - (zoomTile.renderer.bounds.min + zs.collider.bounds.size*offsetFactor.x);
		}
		
		//Move this to the top of the screen
		Vector3 viewPortMax = Camera.main.WorldToViewportPoint (zoomTile.renderer.bounds.max);
		if (viewPortMax.y < 1.0f) {
			viewPortMax.y = 1.0f;
			newPos += Camera.main.ViewportToWorldPoint (viewPortMax) - zoomTile.renderer.bounds.max;
		}
		
		viewPortMax = Camera.main.WorldToViewportPoint (zoomTile.renderer.bounds.max  -zs.collider.bounds.size*offsetFactor.y);
		if (viewPortMax.y > 0.0f) {
			viewPortMax.y = 0.0f;
			newPos += Camera.main.ViewportToWorldPoint (viewPortMax) - (zoomTile.renderer.bounds.max -zs.collider.bounds.size*offsetFactor.y);
		}
		
		StartCoroutine (tween (newPos, transform.eulerAngles, 0.25f));
	}
	
	IEnumerator tween (Vector3 endPos, Vector3 endRot, float duration)
	{
		float fStartTime = Time.time;  // Time when the movement started.
		float fLerpLength = duration;
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;
		Vector3 startPos = transform.localPosition;
		Vector3 startRot = transform.eulerAngles;
		while (fCurrLerp <=1){
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;
			transform.localPosition = Vector3.Lerp(startPos, endPos, fCurrLerp);
			transform.eulerAngles = Vector3.Lerp(startRot, endRot, fCurrLerp);
			yield return null;
		} 
	}

	public void handleSingleMouse ()
	{
		if (touchDown) {
			mouseDown = Input.mousePosition;
			touchDown = false;
		} else {
			// Each later frame translates by the world distance the mouse moved since the previous
			// frame, then moves the anchor.
			Vector3 mouseUp = Input.mousePosition;
			
			Vector3 beginPos = Camera.main.ScreenToWorldPoint (mouseDown);
			Vector3 endPos = Camera.main.ScreenToWorldPoint (mouseUp);
			Vector3 newVect = endPos - beginPos;
			transform.Translate (newVect.x, newVect.y, 0);
			
			mouseDown = mouseUp;
		}
	}

	public void handleSingleTouch ()
	{
		// Once two fingers were down, single-finger panning stays off until Update sees a frame
		// with no input.
		if (multiTouch) {
			return;
		}
		singleTouch = true;
		Touch touch = Input.GetTouch (0);
		
		if (touchDown) {
			touchDown1 = touch.position;
			touchDown = false;
		} else {
			
			Vector2	mouseUp = touch.position;
			Vector2	mouseDown = touchDown1;
			
			Vector3 beginPos = Camera.main.ScreenToWorldPoint(new Vector3 (mouseUp.x, mouseUp.y, 0));
			Vector3 endPos = Camera.main.ScreenToWorldPoint(new Vector3 (mouseDown.x, mouseDown.y, 0));
			Vector3 newVect = beginPos - endPos;
			transform.Translate (newVect.x, newVect.y, 0);
			touchDown1 = touch.position;
		}
	}

	public void handleMultiTouch ()
	{
		multiTouch = true;
		Touch firstTouch = Input.GetTouch (0);
		Touch secondTouch = Input.GetTouch (1);
		
		//check if the touches moved
		if (touchDown) {
			
			//if they didn't we can set new touches and continue the loop
			touchDown1 = firstTouch.position;
			touchDown2 = secondTouch.position;
			touchDown = false;
		} else {
			//if they did we can determine if the touch was a scale or rotate
			//determine whether the distance between the updated touches is more or less than
			//the old ones
			float oldDist = (touchDown1 - touchDown2).magnitude;
			// Example: fingers 100 apart last frame and 150 now give a ratio of 1.5, so scale 10
			// becomes 15.
			float curDist = (firstTouch.position - secondTouch.position).magnitude;
			if (oldDist == 0) {
				return;
			}
			//the ratio of the scale
			float ratDist = curDist / oldDist;
			
			//scale the object up by the ratio of the scale
			Vector3 newVector = transform.localScale;
			// The ratio is cut so the scale ends within minScale and maxScale: scale 80 with ratio
			// 1.5 would give 120, so with the default max the ratio becomes 102/80, which is
			// 1.275.
			if (transform.localScale.x * ratDist < minScale) {
				ratDist = minScale / newVector.x;
			}
			if (transform.localScale.x * ratDist > maxScale) {
				ratDist = maxScale / newVector.x;
			}
			newVector.x *= ratDist;
			newVector.y *= ratDist;
			transform.localScale = newVector;
			
			// An unchanged scale skips the move and leaves the anchors at their earlier positions.
			if (ratDist == 1) {
				return;
			}
			
			//Calculate the midpoint between the two touches
			Vector3 midPointDown = Camera.main.ScreenToWorldPoint (touchDown1);
			// Both points are last frame's finger positions, and their midpoint is the pivot of
			// the zoom.
			Vector3 midPointCur = Camera.main.ScreenToWorldPoint (touchDown2);
			midPointDown.z = transform.position.z;
			midPointCur.z = transform.position.z;
			
			//Get the halfway point between both touches, taking them off the screen.
			Vector3 midpoint = Vector3.Lerp (midPointDown, midPointCur, .5f);
			
			//Get the new midpoint scaled according to scale
			Vector3 directionVector = transform.position - midpoint;
			// Moves the object along its line from the pivot by the ratio, so the pivot stays over
			// the same map point: 4 units away with ratio 1.5 ends 2 units further out.
			float distFromMouseDown = directionVector.magnitude * ratDist;
			transform.Translate (directionVector.normalized * distFromMouseDown - directionVector);
			
			
			zoomDone = true;
			touchDown1 = firstTouch.position;
			touchDown2 = secondTouch.position;
			
		}
		
	}
	
	public void zoomIn ()
	{
		handleClickZoom (transform.localScale.x * 1.5f);
	}
	
	public void zoomOut ()
	{
		handleClickZoom (transform.localScale.x / 1.5f);
	}

	public void handleClickZoom (float scale)
	{
		// Below minScale the target falls to minViewScale, not minScale: with the defaults,
		// zoomOut from 2 asks for about 1.33 and gets 1.5.
		if (scale < minScale) {
			scale = minViewScale;
		}
		if (scale > maxScale) {
			scale = maxScale;
		}
		
		StartCoroutine (tweenClickZoom (scale, 0.25f));
	}
	
	
}
