/* Stand-in for the game engine: the running application (Application): where to save. */
namespace UnityEngine
{
	public static class Application
	{
		internal static string sPersistentDataPath = "";

		public static string persistentDataPath { get { return sPersistentDataPath; } }
	}
}
