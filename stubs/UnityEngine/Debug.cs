/* Stand-in for the game engine: the log (Debug); lines go to the player through EngineHost.logHandler. */
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { EngineHost.log("Log", message); }
		public static void LogWarning(object message) { EngineHost.log("Warning", message); }
		public static void LogError(object message) { EngineHost.log("Error", message); }
		public static void LogException(Exception exception) { EngineHost.log("Exception", exception); }
	}
}
