/*
 * A human character: a colonist, or a visitor or intruder come with a ship. Humans breathe, are
 * healed by medics with medical supplies, can catch a condition and own components (a bed...).
 */
using System.Collections.Generic;
using UnityEngine;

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

		// A human's needs and the seconds each takes to run out from full (oxygen away from
		// breathable air); health only falls by accidents and injuries
		protected Human(Specialization specialization, Vector3 position, Location location) : base(specialization, position, location)
		{
			mGender = Random.Range(0, 2) == 0 ? Gender.Male : Gender.Female;
			setName(specialization.getName(mGender) + " " + mId);
			IconContainer icons = ResourceList.StaticIcons;
			addIndicator(CharacterIndicator.Health, "health", icons.Health, 0.0f);
			addIndicator(CharacterIndicator.Nutrition, "nutrition", icons.Food, 2400.0f);
			addIndicator(CharacterIndicator.Hydration, "hydration", icons.Water, 1800.0f);
			addIndicator(CharacterIndicator.Oxygen, "oxygen", icons.Oxygen, 1200.0f);
			addIndicator(CharacterIndicator.Sleep, "sleep", icons.Sleep, 3600.0f);
			addIndicator(CharacterIndicator.Morale, "morale", icons.Morale, 7200.0f);
			addIndicator(CharacterIndicator.Comfort, "comfort", icons.Welfare, 3600.0f);
		}

		// The nearest intruder security has detected (all of them, from their landing) within
		// maxDistance, skipping those already attacked by otherAttackersLimit or more others; or null
		public static Human findNearestDetectedIntruder(Character from, int otherAttackersLimit = int.MaxValue, float maxDistance = float.MaxValue)
		{
			Human nearest = null;
			float nearestDistance = maxDistance;
			foreach (Character character in mCharacters)
			{
				float distance = (character.getPosition() - from.getPosition()).magnitude;
				int otherAttackers = character.getTargeterCount() - (character.isTargeter(from) ? 1 : 0);
				if (character is Intruder && !character.isDead() && distance < nearestDistance && otherAttackers < otherAttackersLimit)
				{
					nearest = (Human)character;
					nearestDistance = distance;
				}
			}
			return nearest;
		}

		// A living colonist without a component of this kind, who could own it, or null
		public static Human findOwnerForComponent(ConstructionComponent component)
		{
			foreach (Character character in mCharacters)
			{
				Colonist colonist = character as Colonist;
				if (colonist != null && !colonist.isDead() && !colonist.mOwnedComponents.Exists(owned => owned.getComponentType() == component.getComponentType()))
				{
					return colonist;
				}
			}
			return null;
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

		// People are not recycled
		public override bool isDeleteable(out bool buttonEnabled)
		{
			buttonEnabled = false;
			return false;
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

		// Called by the component while it drops its owners
		public void removeOwned(ConstructionComponent component)
		{
			mOwnedComponents.Remove(component);
		}

		// The ship that brought this visitor or intruder
		public Ship getOwnedShip()
		{
			return mOwnedShip;
		}

		// Whether that ship is landed and can be boarded
		public bool isOwnedShipAvailable()
		{
			LandingShip ship = mOwnedShip as LandingShip;
			return ship != null && ship.isLanded();
		}
	}
}
