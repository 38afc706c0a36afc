// Stand-in for NGUI's UIButton: enabled through its collider, greyed when disabled.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	Color disabledColor = Color.grey;
	Color defaultColor;
	bool haveDefault;

	public bool isEnabled
	{
		get { Collider col = collider; return col != null && col.enabled; }
		set
		{
			Collider col = collider;
			if (col == null || col.enabled == value) return;
			col.enabled = value;
			UpdateColor(value, false);
		}
	}

	/// <summary>
	/// Ignores immediate and sets the colour at once; NGUI tweens it.
	/// </summary>
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget == null) return;
		if (!haveDefault) { defaultColor = widget.color; haveDefault = true; }
		widget.color = shouldBeEnabled ? defaultColor : disabledColor;
	}
}
