/* Stand-in for the game engine: keyboard and mouse state for the current frame (Input), fed by the player through EngineHost.
   Mouse position is in screen pixels with the origin bottom-left. */
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 sMousePosition;
		internal static Vector3 sLastMousePosition;
		internal static Vector3 sMouseDelta;
		internal static HashSet<int> sMouseHeld = new HashSet<int>();
		internal static HashSet<int> sMouseDown = new HashSet<int>();
		internal static HashSet<int> sMouseUp = new HashSet<int>();
		internal static Dictionary<int, Vector3> sMouseDownPosition = new Dictionary<int, Vector3>();
		internal static HashSet<KeyCode> sKeysHeld = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		internal static float sWheel;

		public static Vector3 mousePosition { get { return sMousePosition; } }

		public static bool GetKey(KeyCode key) { return sKeysHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sKeysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return sMouseHeld.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return sMouseUp.Contains(button); }

		// The one axis the player feeds is the game's "Zoom": the wheel turned this frame, a tenth a notch
		// (positive away from the user); there is no joystick.
		public static float GetAxisRaw(string axisName) { return axisName == "Zoom" ? sWheel * 0.1f : 0f; }

		internal static void beginFrame()
		{
			sMouseDelta = sMousePosition - sLastMousePosition;
			sLastMousePosition = sMousePosition;
		}

		internal static void endFrame()
		{
			sMouseDown.Clear();
			sMouseUp.Clear();
			sKeysDown.Clear();
			sKeysUp.Clear();
			sWheel = 0f;
		}
	}
}
