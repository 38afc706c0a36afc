using UnityEngine;

/// <summary>
/// A pooled line object. Its BBLayoutLine fits and aligns the words, buttons and images placed under
/// it, in line-local space with the origin at the line's top left.
/// </summary>
public class BBMultiPassLayoutLine : MonoBehaviour
{
	public float width;
	public BBLayoutLine line;
	
	// A soft pagebreak lets the page end before this line; a forced one always starts a page here.
	public bool softPagebreak;
	public bool forcePagebreak;
	
	public void clearLine()
	{
		line = new BBLayoutLine();
		line.width = width;
		line.clearToPoint(Vector3.zero);
		softPagebreak = false;
		forcePagebreak = false;
	}
}
