/*
 * The variant of a resource unit: Generic for plain units, or the kind of meal a recipe made.
 */
namespace Planetbase
{
	public enum ResourceSubtype
	{
		Generic,
		Salad,
		Pasta,
		Burger
	}
}
