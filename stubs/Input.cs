// Stand-in for UnityEngine.Input, Touch and TouchPhase: reads what the host feeds through EngineHost each frame.
namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keysDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return EngineHost.keysHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return EngineHost.keysUp.Contains(key); }
		public static string inputString { get { return EngineHost.typed ?? ""; } }
		public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
		/// <summary>
		/// Only button 0 is ever reported in this stub, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && EngineHost.mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && EngineHost.mouseUp; }
		public static int touchCount { get { return EngineHost.touches.Count; } }
		public static Touch[] touches { get { return EngineHost.touches.ToArray(); } }
		public static Touch GetTouch(int index) { return EngineHost.touches[index]; }
		// Unity's default axes, unsmoothed: Horizontal from the arrow keys and A/D, Jump from space.
		public static float GetAxis(string axisName)
		{
			if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (axisName == "Jump") return GetKey(KeyCode.Space) ? 1f : 0f;
			// Other axes, Vertical included, give 0 here, while Unity reads Vertical from its keys
			// and throws for an axis it has not set up.
			return 0f;
		}
	}
}
