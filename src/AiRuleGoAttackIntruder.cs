/*
 * An unloaded character whose specialization is combating goes after the nearest detected
 * intruder; specialization flag 32 and status flag 1 each widen both search limits.
 */
namespace Planetbase
{
	public class AiRuleGoAttackIntruder : AiRule
	{
		public override bool update(Character character)
		{
			if (!character.isLoaded() && Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()))
			{
				// Each bonus adds 2 to the count and 200 to the distance; with both, 9 and 600.
				int otherAttackersLimit = 5;
				float maxDistance = 200.0f;
				if (character.getSpecialization().hasFlag(32))
				{
					otherAttackersLimit += 2;
					maxDistance += 200.0f;
				}
				if (character.hasStatusFlag(1))
				{
					otherAttackersLimit += 2;
					maxDistance += 200.0f;
				}

				// Go find an intruder
				Human intruder = Human.findNearestDetectedIntruder(character, otherAttackersLimit, maxDistance);
				if (intruder != null)
				{
					Target target = new Target(intruder);
					if (character.hasStatusFlag(1))
					{
						// The radius is 7 to 8.5 with status flag 1 and 0.75 to 1.25 otherwise,
						// rerolled on each call.
						target.setRadius(10.0f - UnityEngine.Random.Range(1.5f, 3.0f));
					}
					else
					{
						target.setRadius(1.5f - UnityEngine.Random.Range(0.25f, 0.75f));
					}

					return goTarget(character, target);
				}
			}
			return false;
		}
	}
}
