/*
 * A line item drawn as a button whose target sprite's localScale serves as its pixel size.
 * adjustSprite sets the button's sprites and scales the sprite by imageScale, and from then on
 * pixelWidth, pixelHeight and both word-width overrides report that scale. Start marks it as not a
 * word.
 */
using UnityEngine;

public class BBLayoutImage : BBLayoutItem
{

	private UISprite mySprite;
	private UIImageButton theButton;
	
	public float imageScale = 0.5f;
	
	public void Start()
	{
		isWord = false;
	}
	
	/// <summary>
	/// Hover and normal share one key and pressed uses the other; after MakePixelPerfect the sprite
	/// is scaled by imageScale, e.g. 80x40 at 0.5 gives 40x20, and the collider takes that size
	/// with centre (20, -10).
	/// </summary>
	public void adjustSprite(string normalSpriteKey, string downSpriteKey)
	{
		UIImageButton btn = GetComponent<UIImageButton>();
		btn.hoverSprite = normalSpriteKey;
		btn.normalSprite = normalSpriteKey;
		btn.pressedSprite = downSpriteKey;
		btn.target.spriteName = btn.normalSprite;
		btn.target.MakePixelPerfect();
		btn.target.gameObject.transform.localScale = btn.target.gameObject.transform.localScale * imageScale;
		Vector3 newScale = btn.target.gameObject.transform.localScale;
		btn.GetComponent<BoxCollider>().size = newScale;
		newScale *= 0.5f;
		newScale.y = newScale.y * -1;
		btn.GetComponent<BoxCollider>().center = newScale;
	}
	
	/// <summary>
	/// Shifts the image up by half the difference between its height and the line height, e.g. 40
	/// against 24 gives +8; a shorter image moves down.
	/// </summary>
	public override void adjustVerticalPlacement()
	{
		if (BBConfigManager.instance.boolForKey("page layout buttons auto adjust vertical placement")) {
			float lineHeight = BBLinePool.instance.lineHeight;
			float imgHeight = pixelHeight();
			float imgOffset = (imgHeight - lineHeight) / 2.0f;
			Vector3 origin = transform.localPosition;
			origin.y += imgOffset;
			transform.localPosition = origin;
		}
	}
	
	/// <summary>
	/// Caches the button and its sprite on first use; both pixel getters read the scale
	/// adjustSprite left.
	/// </summary>
	public float pixelWidth()
	{
		if(theButton == null) {
			theButton = GetComponent<UIImageButton>();
		}
		if (mySprite == null) {
			mySprite = theButton.target;
		}
		return mySprite.gameObject.transform.localScale.x;
	}
	
	public float pixelHeight()
	{
		if(theButton == null) {
			theButton = GetComponent<UIImageButton>();
		}
		if (mySprite == null) {
			mySprite = theButton.target;
		}
		return mySprite.gameObject.transform.localScale.y;
	}
	
	/// <summary>
	/// Uses the sprite's scale rather than renderer bounds as the base class does.
	/// </summary>
	public override float wordWidth()
	{
		return pixelWidth();
	}
	
	public override float relativeWordWidth() {
		return pixelWidth();
	}
	
}
