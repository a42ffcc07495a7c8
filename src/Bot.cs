/*
 * A robot of the colony (carrier, constructor): it needs no air, and engineers repair it with spares.
 */
using UnityEngine;

namespace Planetbase
{
	public class Bot : Character
	{
		// Its integrity (condition) wears down over two hours
		public Bot(Specialization specialization, Vector3 position, Location location) : base(specialization, position, location)
		{
			setName(specialization.getName() + " " + mId);
			addIndicator(CharacterIndicator.Condition, "condition", ResourceList.StaticIcons.Condition, 7200.0f);
			mRuleSet = AiRuleSet.BotRules;
		}

		public override bool requiresOxygen()
		{
			return false;
		}

		public override Specialization getRestorerSpecialization()
		{
			return TypeList<Specialization, SpecializationList>.find<Engineer>();
		}

		public override ResourceType getRestoringResource()
		{
			return TypeList<ResourceType, ResourceTypeList>.find<Spares>();
		}
	}
}
