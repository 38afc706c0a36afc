// Stand-in for NGUI's UIButtonMessage: on click, sends functionName (with this object) to the target.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		if (includeChildren) sendAll(target.transform);
		else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void sendAll(Transform t)
	{
		t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		for (int i = 0; i < t.childCount; i++) sendAll(t.GetChild(i));
	}
}
