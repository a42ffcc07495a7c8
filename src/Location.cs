/*
 * The navigation space something is in: inside the base or outside on the terrain. Unknown means
 * "not given": take it from the target.
 */
namespace Planetbase
{
	public enum Location
	{
		Interior,
		Exterior,
		Unknown
	}
}
