using UnityEngine;

public class BBCrossPromoScrollController : MonoBehaviour 
{
	public Camera cameraToScroll;
	
	private Vector3 mouseDown = new Vector3();
	private Vector3 totalScroll = new Vector3();
	
	private RaycastHit hit;
	
	// Use this for initialization
	void Start () 
	{
		cameraToScroll = Camera.main;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetMouseButtonDown(0))
		{
			mouseDown = Input.mousePosition;
			totalScroll = Vector3.zero;
			return;
		}
		else if(Input.GetMouseButton(0))
		{
			
			Vector3 delta = Input.mousePosition - mouseDown;
			totalScroll += delta;
			cameraToScroll.transform.Translate(new Vector3(0, -delta.y, 0));
			mouseDown = Input.mousePosition;
			return;
		}
		else if(Input.GetMouseButtonUp(0))
		{
			if(totalScroll.magnitude < 5)
			{
				handleSingleTapUp(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
			}
			return;
		}
		
		#if UNITY_IPHONE || UNITY_ANDROID
		if(Input.touchCount == 0)
		{
			return;
		}
		
		Touch t = Input.GetTouch(0);
		
		if(t.phase == TouchPhase.Moved)
		{
			cameraToScroll.transform.Translate(new Vector3(0, -t.deltaPosition.y, 0));	
		}
		
		if(t.phase == TouchPhase.Ended)
		{
			handleSingleTapUp(t.position);
		}
		#endif
	}
	
	public void handleSingleTapUp( Vector2 tapPosition )
	{

		GameObject tapped = hitObjectFromScreenPosition(tapPosition);
		if(tapped != null)
		{
			Debug.Log("HIT! " + tapped.name);
		}
		
	}
    
	
	private GameObject hitObjectFromScreenPosition( Vector2 screenPosition)
	{
		if(Physics.Raycast(cameraToScroll.ScreenPointToRay(screenPosition), out hit, Mathf.Infinity))
		{
			return hit.transform.gameObject;

		}
		return null;
	}
}
