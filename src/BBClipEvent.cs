using UnityEngine;

/// <summary>
/// A timeline event target, fired by BBTimelineTrigger.
/// </summary>
public class BBClipEvent : MonoBehaviour
{
	public virtual void OnClipTrigger()
	{
	}
}
