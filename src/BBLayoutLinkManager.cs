/*
 * Maps each story link to a button image and reuses buttons between pages. buttonForStorylink
 * updates the link for the current character, returns its existing button or takes a parked or new
 * one, wires its BBStoryLinkAction, sets its name and collider by blocked state and skins and
 * scales it. refreshLinks reapplies that state to every mapped button, and clearLinks parks all of
 * them in unusedButtons for later reuse. Start reads the sprite keys from config, so it must run
 * before any button is skinned.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBLayoutLinkManager : MonoBehaviour
{
	
	public BBGameController gameController;
	public GameObject arrowButtonPrefab;
	
	public float linkScaleFactor = 1.0f;
	
	public BBMasterLayout linkDelegate;
	
	/// <summary>
	/// Story link to its BBLayoutImage; a link already present gets the same button back.
	/// </summary>
	Dictionary<object, object> links = new Dictionary<object, object>();
	/// <summary>
	/// Parked buttons waiting for reuse, taken oldest first.
	/// </summary>
	private BBArrayList unusedButtons = new BBArrayList();
	/// <summary>
	/// Links in the order their buttons were first handed out; cleared with links.
	/// </summary>
	BBArrayList linksInOrder = new BBArrayList();
	
	public void Start()
	{
		gameController = BBGameController.instance;
		arrowOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ARROW");
		arrowOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ARROW_OFF");
		blockOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_BLOCK");
		blockOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_BLOCK_OFF");
		skillOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_SKILL");
		skillOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_SKILL_OFF");
		combatOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_FIGHT");
		combatOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_FIGHT_OFF");
		tradeOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_TRADE");
		tradeOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_TRADE_OFF");
		rollOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ROLL");
		rollOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ROLL_OFF");
	}
	
	/// <summary>
	/// Asks each mapped button to preload its section; buttons without a handler are skipped
	/// silently.
	/// </summary>
	public void preloadLinkSections()
	{
		foreach(System.Object o in links.Keys) {
			BBLayoutImage mapped = links[o] as BBLayoutImage;
			mapped.gameObject.SendMessage("preloadSection", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void notifyLinks()
	{
	}
	
	public void refreshLinks()
	{
		foreach(System.Object o in links.Keys) {
			BBLayoutImage mapped = links[o] as BBLayoutImage;
			refreshLink(mapped);
		}
	}
	
	/// <summary>
	/// Parked buttons are moved to y -10000 and renamed rather than destroyed, so
	/// nextAvailableButton can reuse them.
	/// </summary>
	public void clearLinks()
	{
		foreach(System.Object o in links.Keys) {
			BBLayoutImage mapped = links[o] as BBLayoutImage;
			mapped.gameObject.transform.position = Vector3.down * 10000;
			mapped.gameObject.name = "parkedLink";
			mapped.gameObject.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
			unusedButtons.Add(mapped);
		}
		links.Clear();
		linksInOrder.Clear();
	}
	
	/// <summary>
	/// Only instantiates the prefab when no parked button is left.
	/// </summary>
	private BBLayoutImage nextAvailableButton()
	{
		if(unusedButtons.Count > 0) {
			BBLayoutImage butt = unusedButtons[0] as BBLayoutImage;
			unusedButtons.RemoveAt(0);
			return butt;
		}
		
		GameObject instance = (GameObject) Instantiate(arrowButtonPrefab);
		return instance.GetComponent<BBLayoutImage>();
	}
	
	/// <summary>
	/// Interpolates the button scale from the font size, e.g. font 12 in 8..16 gives t 0.5, so
	/// scales 0.8..1.2 give 1.0, times linkScaleFactor. Mathf.Lerp clamps t to 0..1, so sizes
	/// outside the range take the end scale; an unset BBFontSize counts as 10.
	/// </summary>
	public float scaleForButton()
	{
		// Config is read on the first call only, unless minFontSize comes back as 0, when it is
		// read again each time.
		if(minFontSize == 0) {
			minFontSize = BBConfigManager.instance.floatForKey("minFontSize");
			maxFontSize = BBConfigManager.instance.floatForKey("maxFontSize");
			minButtonScale = BBConfigManager.instance.floatForKey("minButtonScale");
			maxButtonScale = BBConfigManager.instance.floatForKey("maxButtonScale");
		}
		float myFont = PlayerPrefs.GetFloat("BBFontSize", 10);
		float fD = (maxFontSize - minFontSize);
		float nfD = myFont - minFontSize;
		return Mathf.Lerp(minButtonScale, maxButtonScale, (nfD / fD)) * linkScaleFactor;
	}
	
	public BBLayoutImage buttonForStorylink(BBStoryLink link)
	{
		// State is updated before the lookup, but a cached button is returned without renaming or
		// reskinning; refreshLink does that.
		link.updateStateForCharacter(gameController.character);
		
		if(links.ContainsKey(link)) {
			return links[link] as BBLayoutImage;
		}
		
		BBLayoutImage butt = nextAvailableButton();
		links[link] = butt;
		linksInOrder.Add(link);
		
		var linkAction = butt.gameObject.GetComponent<BBStoryLinkAction>();
		linkAction.linkDelegate = linkDelegate;
		linkAction.storyLink = link;
		
		// Blocked links lose their collider so they cannot be pressed.
		if(link.isBlock()) {
			linkAction.gameObject.name = "Autoplay_blockedLink";
			butt.gameObject.collider.enabled = false;
		} else {
			linkAction.gameObject.name = "Autoplay_activeLink";
			butt.gameObject.collider.enabled = true;
		}
		
		butt.imageScale = scaleForButton();
		// The off key is the resting sprite and the on key the pressed one.
		butt.adjustSprite(offKeyForLink(link), onKeyForLink(link));
				
		return butt;
	}
	
	/// <summary>
	/// Repeats the state, naming, scale and skin steps of buttonForStorylink for a button already
	/// in use, then sets its children's alpha to 1.
	/// </summary>
	public void refreshLink(BBLayoutImage linkImage)
	{
		var linkAction = linkImage.gameObject.GetComponent<BBStoryLinkAction>();
		linkAction.storyLink.updateStateForCharacter(gameController.character);
		if(linkAction.storyLink.isBlock()) {
			linkAction.gameObject.name = "Autoplay_blockedLink";
			linkImage.gameObject.collider.enabled = false;
		} else {
			linkAction.gameObject.name = "Autoplay_activeLink";
			linkImage.gameObject.collider.enabled = true;
		}
		
		linkImage.imageScale = scaleForButton();
		linkImage.adjustSprite(offKeyForLink(linkAction.storyLink), onKeyForLink(linkAction.storyLink));
		linkImage.gameObject.SendMessage ("setChildrenAlpha", 1.0f, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Zero until scaleForButton first reads them from config.
	/// </summary>
	private float minFontSize;
	private float maxFontSize;
	private float minButtonScale;
	private float maxButtonScale;
	
	string arrowOnKey;
	string arrowOffKey;
	
	string blockOnKey;
	string blockOffKey;
	
	string skillOnKey;
	string skillOffKey;
	
	string combatOnKey;
	string combatOffKey;
	
	string tradeOnKey;
	string tradeOffKey;
	
	string rollOnKey;
	string rollOffKey;
	
	/// <summary>
	/// Keeps the text before the first '.', e.g. "arrow.png" gives "arrow"; a value without a dot
	/// is returned whole.
	/// </summary>
	private string keyWithConfig(string config) {
		string keys = BBConfigManager.instance.stringForKey(config);
		string[] parts = keys.Split("."[0]);
		return parts[0];
	}
	
	/// <summary>
	/// BLOCK type wins, then a record "linkImage" plus "_on", e.g. "door" gives "door_on", then the
	/// per-type key.
	/// </summary>
	public string onKeyForLink(BBStoryLink link)
	{
		if(link.type == BBLinkType.BLOCK) {
			return blockOnKey;
		}
		
		//look for link image first then fall back to content.
		if(link.record.ContainsKey("linkImage")) {
			string linkImage = link.record["linkImage"] as string;
			return linkImage + "_on";
		}
		return onKeyForType(link.type);
	}
	
	public string offKeyForLink(BBStoryLink link)
	{
		if(link.type == BBLinkType.BLOCK) {
			return blockOffKey;
		}
		
		//look for link image first then fall back to content.
		if(link.record.ContainsKey("linkImage")) {
			string linkImage = link.record["linkImage"] as string;
			return linkImage + "_off";
		}
		return offKeyForType(link.type);
		
	}
	
	/// <summary>
	/// STAT and RIDDLE share the roll sprite and ITEM the trade sprite; SKILL can take a config
	/// override, and any other type falls back to the block sprite.
	/// </summary>
	public string onKeyForType(BBLinkType linkType)
	{
		if(linkType == BBLinkType.NORMAL) {
			return arrowOnKey;
		}
		if(linkType == BBLinkType.BLOCK) {
			return blockOnKey;
		}
		if(linkType  == BBLinkType.COMBAT) {
			return combatOnKey;
		}
		if(linkType == BBLinkType.ROLL) {
			return rollOnKey;
		}
		if(linkType == BBLinkType.SKILL) {
			
			bool overrideLink = BBConfigManager.instance.boolForKey("override skill link image");
				
			if (overrideLink) { 
				return BBConfigManager.instance.stringForKey("skill link image on");
			}
			return skillOnKey;
		}
		if(linkType == BBLinkType.TRADE) {
			return tradeOnKey;
		}
		if(linkType == BBLinkType.STAT) {
			return rollOnKey;
		}
		if(linkType == BBLinkType.ITEM) {
			return tradeOnKey;
		}
		if(linkType == BBLinkType.RIDDLE) {
			return rollOnKey;
		}
		return blockOnKey;
	}
	
	/// <summary>
	/// Same mapping as onKeyForType, returning the off keys.
	/// </summary>
	public string offKeyForType(BBLinkType linkType)
	{
		if(linkType == BBLinkType.NORMAL) {
			return arrowOffKey;
		}
		if(linkType == BBLinkType.BLOCK) {
			return blockOffKey;
		}
		if(linkType  == BBLinkType.COMBAT) {
			return combatOffKey;
		}
		if(linkType == BBLinkType.ROLL) {
			return rollOffKey;
		}
		if(linkType == BBLinkType.SKILL) {
			
			bool overrideLink = BBConfigManager.instance.boolForKey("override skill link image");
				
			if (overrideLink) { 
				return BBConfigManager.instance.stringForKey("skill link image off");
			}
			return skillOffKey;
		}
		if(linkType == BBLinkType.TRADE) {
			return tradeOffKey;
		}
		if(linkType == BBLinkType.STAT) {
			return rollOffKey;
		}
		if(linkType == BBLinkType.ITEM) {
			return tradeOffKey;
		}
		if(linkType == BBLinkType.RIDDLE) {
			return rollOffKey;
		}
		return blockOffKey;
	}
}
