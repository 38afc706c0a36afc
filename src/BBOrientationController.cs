/*
 * Holds one scene instance that is looked up on first use, along with static screen sizes read
 * live from Screen; Awake records orientation and resolution once.
 */
using UnityEngine;

/// <summary>
/// Screen metrics and orientation: landscape (wider than high) shows double pages and double
/// columns.
/// </summary>
public class BBOrientationController : MonoBehaviour
{
	private static BBOrientationController sharedInstance = null;

	public static BBOrientationController instance
	{
		get
		{
			// The found instance is cached; if none exists, it logs, returns null and searches
			// again next time.
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(BBOrientationController)) as BBOrientationController;
				if (sharedInstance == null)
				{
					Debug.Log("Could not locate a BBOrientationController object. You have to have exactly one BBOrientationController in the scene.");
				}
			}
			return sharedInstance;
		}
	}

	public static float screenWidth
	{
		get { return Screen.width; }
	}

	public static float screenHeight
	{
		get { return Screen.height; }
	}

	public float aspectScale = 1f;
	public bool isLandscape;
	public bool doubleColumn;
	public float maxInlineImageWidth = 400f;
	public float maxInlineImageHeight = 300f;
	public BBResolutionMode resolutionMode = BBResolutionMode.LOW;
	public bool HDAtlases;
	public BBHashTable currentRezSet = new BBHashTable();

	void Awake()
	{
		// A square screen, for example 768 by 768, counts as portrait, and double columns follow
		// landscape.
		isLandscape = Screen.width > Screen.height;
		doubleColumn = isLandscape;
		currentRezSet["x"] = Screen.width;
		currentRezSet["y"] = Screen.height;
	}
}
