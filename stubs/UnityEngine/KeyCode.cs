/* Stand-in for the game engine: key codes (KeyCode), with the engine's numbering. */
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27, Space = 32, F = 102, R = 114, RightShift = 303, LeftShift = 304, LeftAlt = 308
	}
}
