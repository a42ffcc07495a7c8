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
			throw new System.NotImplementedException("colonists");
		}

		protected bool goTarget(Character character, Selectable selectable, Selectable indirectTarget = null, Location location = Location.Unknown)
		{
			return goTarget(character, new Target(selectable), indirectTarget, location);
		}

		// Goes for the nearest free resource of that type, for the indirect target
		protected bool goGetResource(Character character, ResourceType resourceType, Selectable indirectTarget = null)
		{
			throw new System.NotImplementedException("colonists");
		}

		protected bool goToNearestAirlock(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		// Goes out through the airlock that best leads to the destination, which is the next target
		protected bool goToBestAirlock(Character character, Module destination)
		{
			throw new System.NotImplementedException("colonists");
		}

		// May take normal work
		protected bool canWork(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		// May take critical work: construction materials, transformer fuel, emergency food
		protected bool canBuild(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		protected bool hasCarryPriority(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		protected bool hasBuildPriority(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		protected bool hasMinePriority(Character character)
		{
			throw new System.NotImplementedException("colonists");
		}

		// The nearest damaged buildable this character repairs, can reach and survive at
		protected Buildable findBuildableToRepair(Character character)
		{
			throw new System.NotImplementedException("maintenance");
		}
	}
}
