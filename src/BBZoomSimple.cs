using UnityEngine;

/// <summary>
/// The tiles of a zoomable picture; BBZoomToucher keeps tile 0 covering the screen.
/// </summary>
public class BBZoomSimple : MonoBehaviour
{
	public GameObject[] zoomTiles;
	
	public GameObject getZoomTile(int index)
	{
		return zoomTiles[index];
	}
}
