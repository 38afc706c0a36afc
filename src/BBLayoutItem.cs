/*
 * Base for line items: width comes from renderer bounds, subclasses override it, and positions
 * round to whole units.
 */
using UnityEngine;

public class BBLayoutItem : MonoBehaviour
{

	public bool isWord = true;
	
	public virtual float wordWidth()
	{
		return renderer.bounds.size.x;
	}
	
	public virtual void adjustVerticalPlacement()
	{
		  
	}
	
	public virtual float relativeWordWidth() {
		// Undoes world scale, e.g. bounds 40 at scale 2 gives 20.
		return ((renderer.bounds.size.x) / transform.lossyScale.x);
	}
	
	public void roundToPosition(Vector3 pos) {
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
	
}
