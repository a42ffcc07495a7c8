/* Stand-in for the game engine: key codes (KeyCode), with the engine's numbering. */
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Space = 32, A = 97, D = 100, E = 101, F = 102, Q = 113, R = 114, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, RightShift = 303, LeftShift = 304, LeftAlt = 308
	}
}
