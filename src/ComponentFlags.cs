/*
 * Bits of a component type's flags, tested through ComponentType.hasFlag. The files also test some
 * bits by number: 4 bot self-repair, 256 wall-mounted, 65536 flush with the
 * wall, 524288 turned to the grid walls, 2097152 turned when off centre, 16777216 orientation from
 * the position.
 */
namespace Planetbase
{
	public static class ComponentFlags
	{
		public const int Operator = 1;
		public const int Owner = 2;
		public const int CanBeDisabled = 8;
		public const int Recreation = 16;
		public const int MultipleConsumption = 32;
		public const int Heal = 64;
		public const int Sparks = 128;
		public const int DualProduction = 512;
		public const int DropProduction = 1024;
		public const int GenerateAnchor = 2048;
		public const int HalfDay = 4096;
		public const int AllowDisabled = 8192;
		public const int FastProduction = 16384;
		public const int SlowProduction = 32768;
	}
}
