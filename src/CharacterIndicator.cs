/*
 * A character's needs and statuses, one Indicator each. The first 8 values are the statuses the
 * components and resources restore (the code loops over indices 0..7); Count also means "none".
 */
namespace Planetbase
{
	public enum CharacterIndicator
	{
		Health,
		Nutrition,
		Hydration,
		Oxygen,
		Sleep,
		Morale,
		Comfort,
		Condition,
		Count
	}
}
