/*
 * The kinds of warning sign a selectable can show. The values key a selectable's signs and index
 * SignManager's textures, so each must stay below 14.
 */
namespace Planetbase
{
	public enum SignType
	{
		Unknown,
		Power,
		Oxygen,
		Food,
		Water,
		Sleep,
		Condition,
		Morale,
		Health,
		Disabled,
		Locked,
		Unoperated,
		HighPriority
	}
}
