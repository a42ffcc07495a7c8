/*
 * The stages of a buildable's life. Saved as an int, so the order must never change.
 */
namespace Planetbase
{
	public enum BuildableState
	{
		Unknown,
		New,
		Placing,
		Placed,
		Building,
		Built
	}
}
