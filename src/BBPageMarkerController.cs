using UnityEngine;

/// <summary>
/// Shows "page of pages" on the UILabel of its object.
/// </summary>
public class BBPageMarkerController : MonoBehaviour
{
	public int markerIndex;
	public int pageCount;
	
	public void updateMarker()
	{
		GetComponent<UILabel>().text = markerIndex + " / " + pageCount;
	}
}
