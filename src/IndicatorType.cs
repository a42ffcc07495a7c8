/*
 * What an Indicator measures, for the panels that show it.
 */
namespace Planetbase
{
	public enum IndicatorType
	{
		Progress,
		Condition,
		Oxygen,
		PowerGrid,
		WaterGrid,
		Storage,
		Normal,
		InterceptionChance
	}
}
