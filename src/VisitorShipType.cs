/*
 * The kinds of visitor ship. Count, after the kinds, stands for "not a visitor ship".
 */
namespace Planetbase
{
	public enum VisitorShipType
	{
		Count
	}
}
