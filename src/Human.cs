/*
 * A human character: a colonist, or a visitor or intruder come with a ship. Humans breathe, are
 * healed by medics with medical supplies, can catch a condition and own components (a bed...).
 */
using System.Collections.Generic;

namespace Planetbase
{
	public abstract class Human : Character
	{
		public enum Gender
		{
			Male,
			Female,
			Unknown
		}

		protected Gender mGender;
		protected Ship mOwnedShip;
		protected List<ConstructionComponent> mOwnedComponents = new List<ConstructionComponent>();

		// The nearest intruder security has detected within maxDistance, skipping those already
		// attacked by otherAttackersLimit or more others; or null
		public static Human findNearestDetectedIntruder(Character from, int otherAttackersLimit = int.MaxValue, float maxDistance = float.MaxValue)
		{
			throw new System.NotImplementedException("disasters");
		}

		// A human without a component of this kind who could own it, or null
		public static Human findOwnerForComponent(ConstructionComponent component)
		{
			throw new System.NotImplementedException("production");
		}

		public override bool requiresOxygen()
		{
			return true;
		}

		public override Specialization getRestorerSpecialization()
		{
			return TypeList<Specialization, SpecializationList>.find<Medic>();
		}

		public override ResourceType getRestoringResource()
		{
			return TypeList<ResourceType, ResourceTypeList>.find<MedicalSupplies>();
		}

		public void setCondition(ConditionType conditionType)
		{
			mCondition = Condition.create(conditionType);
		}

		public void addOwned(ConstructionComponent component)
		{
			mOwnedComponents.Add(component);
			component.addOwner(this);
		}

		public void removeOwned(ConstructionComponent component)
		{
			mOwnedComponents.Remove(component);
			component.removeOwner(this);
		}

		// The ship that brought this visitor or intruder
		public Ship getOwnedShip()
		{
			return mOwnedShip;
		}

		// Whether that ship is landed and can be boarded
		public bool isOwnedShipAvailable()
		{
			throw new System.NotImplementedException("ships");
		}
	}
}
