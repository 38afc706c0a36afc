/*
 * Extension methods on Transform that replace one axis of the local position, move a whole
 * hierarchy to a layer, and start a local position tween. localPositionTo keeps a single
 * BBLocalPositionTween per GameObject, adding it on first use.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void  setLocalPositionX(this Transform self, float newValue)
    {
        // localPosition returns a Vector3 copy, so the whole vector is rebuilt and assigned rather
        // than setting one component.
        self.localPosition = new Vector3(newValue, self.localPosition.y, self.localPosition.z);
    }

    public static void  setLocalPositionY(this Transform self, float newValue)
    {
        self.localPosition = new Vector3(self.localPosition.x, newValue, self.localPosition.z);
    }

    public static void  setLocalPositionZ(this Transform self, float newValue)
    {
        self.localPosition = new Vector3(self.localPosition.x, self.localPosition.y, newValue);
    }

    public static void moveToLayerRecursively(this Transform self, int layer)
    {
        self.gameObject.layer = layer;
        // Iterating a Transform yields its direct children; the recursion reaches every
        // descendant.
        foreach (Transform child in self)
        {
            child.moveToLayerRecursively(layer);
        }
    }

    /// <summary>
    /// Moves the local position to "to" over duration seconds; a new call replaces a running move.
    /// </summary>
    public static void localPositionTo(this Transform self, float duration, Vector3 to)
    {
        BBLocalPositionTween tween = self.gameObject.GetComponent<BBLocalPositionTween>();
        if (tween == null)
        {
            tween = self.gameObject.AddComponent<BBLocalPositionTween>();
        }
        tween.moveTo(duration, to);
    }
}
