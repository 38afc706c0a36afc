// Stand-in for NGUI's UIWidget: colour, alpha and depth of a drawn UI element.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;

	public float alpha { get { return color.a; } set { color.a = value; } }
	public Transform cachedTransform { get { return transform; } }

	// Puts the widget on whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		cachedTransform.localPosition = pos;
	}

	public virtual void MarkAsChanged() { }
}
