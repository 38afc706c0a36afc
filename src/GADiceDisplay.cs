using UnityEngine;

/// <summary>
/// One die of a combat result: the sprite spritePrefix+value, drawn smallSize or bigSize.
/// </summary>
public class GADiceDisplay : MonoBehaviour
{
	public UISprite sprite;
	public string spritePrefix = "die";
	public float smallSize = 40.0f;
	public float bigSize = 60.0f;
	public bool isSmall = true;
	int value = 1;
	
	public void setValue(int newValue)
	{
		value = newValue;
		redraw();
	}
	
	public void redraw()
	{
		sprite.spriteName = spritePrefix + value;
		float size = bigSize;
		if (isSmall) {
			size = smallSize;
		}
		sprite.transform.localScale = new Vector3(size, size, 1);
	}
}
