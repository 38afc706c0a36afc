// Stand-in for NGUI's UIImageButton: a sprite button's sprite names.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}
