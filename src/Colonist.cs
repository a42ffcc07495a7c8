/*
 * A member of the colony: a human with a specialization (worker, biologist, engineer, medic, guard).
 */
using UnityEngine;

namespace Planetbase
{
	public class Colonist : Human
	{
		public Colonist(Specialization specialization, Vector3 position, Location location) : base(specialization, position, location)
		{
			mRuleSet = AiRuleSet.ColonistRules;
		}

		// The nearest living colonist still on their feet, or null
		public static Colonist findNearestStanding(Character from)
		{
			Colonist nearest = null;
			float nearestDistance = float.MaxValue;
			foreach (Character character in mCharacters)
			{
				float distance = (character.getPosition() - from.getPosition()).magnitude;
				if (character is Colonist && !character.isDead() && distance < nearestDistance)
				{
					nearest = (Colonist)character;
					nearestDistance = distance;
				}
			}
			return nearest;
		}
	}
}
