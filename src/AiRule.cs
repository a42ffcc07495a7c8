/*
 * Base of the "go" rules, tried in order while a character is idle: update returns true when the
 * rule set the character walking to a target. The helpers here do the targeting (target, targeters,
 * airlocks, finding resources) so that the rules hold only the decisions.
 */
namespace Planetbase
{
	public abstract class AiRule
	{
		// Which work places a rule considers: all, only high priority ones, or only unused mines
		public enum Priority
		{
			Normal,
			HighPriorityOnly,
			EmptyOnly
		}

		protected AiRule()
		{
		}

		public abstract bool update(Character character);

		// Sets the target and walks there, through an airlock when it is on the other side. The
		// character also targets the indirect target, and a location other than Unknown overrides
		// the target's. Returns false when no walk could be started.
		protected bool goTarget(Character character, Target target, Selectable indirectTarget = null, Location location = Location.Unknown)
		{
			if (location != Location.Unknown)
			{
				target.setLocation(location);
			}
			if (!character.startWalking(target))
			{
				return false;
			}
			character.setIndirectTarget(indirectTarget);
			return true;
		}

		protected bool goTarget(Character character, Selectable selectable, Selectable indirectTarget = null, Location location = Location.Unknown)
		{
			return goTarget(character, new Target(selectable), indirectTarget, location);
		}

		// Goes for the nearest free resource of that type, for the indirect target
		protected bool goGetResource(Character character, ResourceType resourceType, Selectable indirectTarget = null)
		{
			Resource resource = Resource.findFree(character, resourceType);
			return resource != null && goTarget(character, resource, indirectTarget);
		}

		protected bool goToNearestAirlock(Character character)
		{
			Module airlock = Module.findClosestAirlock(character, character.getPosition());
			return airlock != null && goTarget(character, airlock);
		}

		// Goes out through the airlock that best leads to the destination, which is the next target:
		// the walk crosses the airlock nearest to it
		protected bool goToBestAirlock(Character character, Module destination)
		{
			return goTarget(character, destination);
		}

		// May take normal work: fit, empty-handed and not on alert duty
		protected bool canWork(Character character)
		{
			return character.isFitForWork() && !character.isLoaded() && !Singleton<SecurityManager>.getInstance().isSpecializationOnAlert(character.getSpecialization());
		}

		// May take critical work: construction materials, transformer fuel, emergency food
		protected bool canBuild(Character character)
		{
			return character.isFitForCriticalWork() && !character.isLoaded();
		}

		// Workers and bots carry; those who restore, fight or keep the food going stay at their trade
		protected bool hasCarryPriority(Character character)
		{
			return !character.hasFlag(4 | 32 | 512);
		}

		// Builders and those who weld (repairers)
		protected bool hasBuildPriority(Character character)
		{
			return character.hasFlag(Character.Flag.Build | Character.Flag.UsesSparks);
		}

		// Miners
		protected bool hasMinePriority(Character character)
		{
			return character.hasFlag(1);
		}

		// The nearest damaged buildable this character repairs, can reach and survive at (an extremely
		// damaged interior construction first)
		protected Buildable findBuildableToRepair(Character character)
		{
			Specialization specialization = character.getSpecialization();
			Construction urgent = Construction.findExtremelyDamagedInterior(character);
			if (canRepair(character, urgent))
			{
				return urgent;
			}
			Buildable nearest = null;
			foreach (Buildable buildable in new Buildable[] { Construction.findDamaged(character, specialization), ConstructionComponent.findDamaged(character, specialization) })
			{
				if (canRepair(character, buildable) && (nearest == null || (buildable.getPosition() - character.getPosition()).sqrMagnitude < (nearest.getPosition() - character.getPosition()).sqrMagnitude))
				{
					nearest = buildable;
				}
			}
			return nearest;
		}

		// Damaged for the character's specialization, on its side or behind a working airlock and,
		// when worked on from outside, survivable there (as InteractionRepairBuildable requires)
		private static bool canRepair(Character character, Buildable buildable)
		{
			return buildable != null && buildable.isDamaged(character.getSpecialization()) &&
				(buildable.getLocation() == character.getLocation() || Module.findClosestAirlock(character, buildable.getPosition()) != null) &&
				(buildable.getBuildLocation() != Location.Exterior || buildable.isSurvivable(character));
		}
	}
}
