/*
 * Props a character holds while an animation plays; Count stands for "no prop".
 */
namespace Planetbase
{
	public enum CharacterProp
	{
		Fork,
		Welder,
		Count
	}
}
