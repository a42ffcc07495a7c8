/* Stand-in for the game engine: the GUI event of the current frame (Event, EventType). OnGUI runs once a frame, so the
   frame has one event: a mouse press or release, else a key press, else a drag, else Repaint. */
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, Repaint = 7, Used = 12
	}

	public sealed class Event
	{
		private static Event sCurrent = new Event();

		public EventType type = EventType.Repaint;
		public int button;
		public KeyCode keyCode;

		public static Event current { get { return sCurrent; } set { sCurrent = value; } }

		public void Use()
		{
			type = EventType.Used;
		}

		// The event of this frame, from the input state.
		internal static void beginFrame()
		{
			Event e = new Event();
			if (Input.sMouseDown.Count > 0 || Input.sMouseUp.Count > 0)
			{
				e.type = Input.sMouseDown.Count > 0 ? EventType.MouseDown : EventType.MouseUp;
				e.button = Input.sMouseDown.Count > 0 ? first(Input.sMouseDown) : first(Input.sMouseUp);
			}
			else if (Input.sKeysDown.Count > 0)
			{
				e.type = EventType.KeyDown;
				foreach (KeyCode k in Input.sKeysDown)
				{
					e.keyCode = k;
					break;
				}
			}
			else if (Input.sMouseHeld.Count > 0 && Input.sMouseDelta != Vector3.zero)
			{
				e.type = EventType.MouseDrag;
				e.button = first(Input.sMouseHeld);
			}
			sCurrent = e;
		}

		private static int first(System.Collections.Generic.HashSet<int> buttons)
		{
			int min = int.MaxValue;
			foreach (int b in buttons)
			{
				min = System.Math.Min(min, b);
			}
			return min;
		}
	}
}
