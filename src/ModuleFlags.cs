/*
 * Named module flags, bits of a ModuleType's flag set tested through hasFlag. They share one set
 * of values with Construction.Flag and Module.FlagX.
 */
namespace Planetbase
{
	public static class ModuleFlags
	{
		public const int AutoRotate = 32; // turns toward its interior connection
		public const int LeftDoor = 512; // door set off centre, the corridor end moves with it
		public const int SingleExit = 1024; // dead end: one interior link only
		public const int ModuleCable = 16384; // two such modules are joined by a cable
		public const int ExteriorOnly = 32768; // joined to interior modules by a walkway, not a cable
		public const int ConnectionLink = 1048576; // the one flag a connection has
	}
}
