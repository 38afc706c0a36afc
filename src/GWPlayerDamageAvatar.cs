/*
 * Swaps the avatar sprite to the damage state that matches the player's remaining wounds each time
 * "GWPlayerHealthChange" is posted.
 */
using UnityEngine;
using System.Collections.Generic;

public class GWPlayerDamageAvatar : MonoBehaviour {
	public List<GWDamageState> stateList;
	public GWCombatant thePlayer;
	public UISprite theAvatar;
	public float spriteScale = 0.5f;
	
	// Use this for initialization
	void Start () {
		BBNotificationServer.instance.addObserver(gameObject, "GWPlayerHealthChange");
	}

	public void GWPlayerHealthChange() {
		// Remaining health as a fraction; for example, 3 of 10 wounds gives 0.3. If woundsTotal is
		// 0, float division gives infinity or NaN, and NaN matches no entry.
		float playerPercent = (float)thePlayer.wounds / (float)thePlayer.woundsTotal;
		float closestPercent = 1.0f;
		Debug.Log("PLAYER PERCENT:" + playerPercent);
		// The first entry whose threshold is strictly below the fraction wins, so entries are
		// expected highest first. With thresholds 0.75, 0.5, 0.25, 0 and a fraction of 0.3, the
		// 0.25 sprite is used. A fraction of 0 matches none of them and leaves the sprite
		// unchanged.
		for (int i = 0; i < stateList.Count; i++) {
			if (playerPercent > stateList[i].healthMinPercent) {
				// update sprite to stateList[i]; 
				closestPercent = stateList[i].healthMinPercent;
				theAvatar.spriteName = stateList[i].avatarSprite;
				theAvatar.MakePixelPerfect();
				theAvatar.transform.localScale = theAvatar.transform.localScale * spriteScale;
				break;
			}
		}


	}

	// Update is called once per frame
	void Update () {
		
	}
}
