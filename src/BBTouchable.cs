/*
 * Base for objects that BBTouchController feeds global touches to; the default handlers only
 * print, and Awake makes movementObject default to this GameObject.
 */
using UnityEngine;

public class BBTouchable : MonoBehaviour
{
	public GameObject movementObject;
	
	// Use this for initialization
	void Awake ()
	{
		if (movementObject == null) {
			movementObject = this.gameObject;
		}
	}
	
	public virtual void singleTouch (BBTouchEvent touch)
	{
		print ("single touch " + this.name + touch.touchID);
	}
	
	public virtual void multiTouch (BBArrayList touches)
	{
		print ("multi touch" + this.name);
	}
	
	public virtual void finishedCycle ()
	{
		print ("finishedCycle" + this.name);
	}
}
