/*
 * A robot of the colony (carrier, constructor): it needs no air, and engineers repair it with spares.
 */
namespace Planetbase
{
	public class Bot : Character
	{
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
