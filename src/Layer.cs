/*
 * Layer masks for the game's physics queries.
 */
namespace Planetbase
{
	public static class Layer
	{
		// Interior (12) and exterior (22) floors: what blocks a link between two modules
		public const int RaycastMask = (1 << 12) | (1 << 22);
	}
}
