/* Stand-in for the game engine: the running application (Application): where to save, and quitting. */
namespace UnityEngine
{
	public static class Application
	{
		internal static string sPersistentDataPath = "";

		public static string persistentDataPath { get { return sPersistentDataPath; } }
		public static bool isEditor { get { return false; } }

		public static void Quit()
		{
			EngineHost.sQuit = true;
		}
	}
}
