/* Stand-in for the game engine: the screen size (Screen), set by the player (1280x720). */
namespace UnityEngine
{
	public static class Screen
	{
		internal static int sWidth = 1280;
		internal static int sHeight = 720;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
	}
}
