/*
 * Redraws a row of dots whenever the GWWeaponSelected notification arrives. Each dot up to the
 * player's weapon count is shown filled for the current weapon and open otherwise. Dots past that
 * count are dimmed but keep their last sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWWeaponDot : MonoBehaviour
{
	public 	GWCombatant thePlayer;
	
	public	List<UISprite> 	spriteList;
		
	public	string			selectedSprite			= "closeddot";
	public	string			unselectedSprite		= "opendot";
	public 	float 			spriteScale 			= 0.5f;
	
	// Use this for initialization
	void Start () 
	{
		// The handler below has the same name as the notification it observes.
		BBNotificationServer.instance.addObserver(gameObject, "GWWeaponSelected");
	}
		
	public void GWWeaponSelected()
	{	
		//Find Current Weapon
		for (int j = 0; j < thePlayer.GetTotalWeaponNumber(); j++)
		{
			if (j >= spriteList.Count) {
				break;
			}
			
			spriteList[j].alpha = 1.0f;
			if (j == thePlayer.GetCurrWeaponIndex())
			{
				spriteList[j].spriteName = selectedSprite;
				
			} else
			{
				//Set img to unselected
				spriteList[j].spriteName = unselectedSprite;
			}
			
			spriteList[j].MakePixelPerfect();
			// The scale is applied after MakePixelPerfect sizes the sprite.
			spriteList[j].transform.localScale = spriteList[j].transform.localScale * spriteScale;
		}
		
		//Fade out unselected hinders
		for (int j = thePlayer.GetTotalWeaponNumber(); j < spriteList.Count; j++)
		{
			spriteList[j].alpha = 0.25f;
		}	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
