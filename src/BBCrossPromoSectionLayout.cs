/*
 * Places the header at the local origin and the icons in a two-column grid below it, alternating
 * left and right of centre and stepping down one iconHeight per full row.
 */
using UnityEngine;

public class BBCrossPromoSectionLayout : MonoBehaviour 
{
	public GameObject sectionHeader;
	public GameObject[] icons;
	public float maxY;
	
	public float width = 500;
	
	public float headerHeight = 60;
	public float xOffset = 110;
	public float iconHeight = 200;
	
	
	// Use this for initialization
	void Start () 
	{
		layoutSubviews();
	}
	
	
	private void layoutSubviews()
	{
		sectionHeader.transform.localPosition = Vector3.zero;
		
		Vector3 position = Vector3.zero;
		
		position.y -= headerHeight/2 + iconHeight/2;
		
		position.x -= xOffset;
		
		
		foreach(GameObject icon in icons)
		{
			icon.transform.localPosition = position;
			
			// After the loop this holds the last icon's world y minus half an icon and half a
			// header.
			maxY = icon.transform.position.y - (iconHeight/2) - headerHeight/2;
			
		    if(position.x < 0)
			{
				position.x = xOffset;
			}
			else
			{
		       position.x = -xOffset;
		       position.y -= iconHeight;
			}
		}
	}
	
}
