/*
 * The two resources that flow through a grid of linked constructions; the values index the grid's
 * per-resource figures.
 */
namespace Planetbase
{
	public enum GridResource
	{
		Power,
		Water
	}
}
