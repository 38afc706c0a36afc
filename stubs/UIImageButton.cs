// Stand-in for NGUI's UIImageButton: a sprite button, enabled through its collider.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled
	{
		get { Collider col = collider; return col != null && col.enabled; }
		set
		{
			Collider col = collider;
			if (col == null || col.enabled == value) return;
			col.enabled = value;
			if (target != null) {
				target.spriteName = value ? normalSprite : disabledSprite;
				target.MakePixelPerfect();
			}
		}
	}
}
