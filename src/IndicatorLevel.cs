/*
 * The band an Indicator's ratio falls in, ordered from worst to best: callers compare the values.
 */
namespace Planetbase
{
	public enum IndicatorLevel
	{
		ExtremelyLow,
		VeryLow,
		Low,
		Warning,
		Optimal
	}
}
