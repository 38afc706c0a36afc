/*
 * Returns the current screen width and height in pixels as floats.
 */
using UnityEngine;

public static class BBGameScreen {
	public static float Width() {
		return Screen.width;
	}

	public static float Height() {
		return Screen.height;
	}
}
