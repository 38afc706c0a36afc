/*
 * Turns only the direct children of a GameObject on or off, not deeper descendants.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void setChildrenActive(this GameObject self, bool active)
	{
		foreach (Transform child in self.transform)
		{
			child.gameObject.SetActive(active);
		}
	}
}
