/*
 * Plays a floor eating animation while the character consumes the resource it carries. postInit
 * puts the resource in the character's hand, update restores the resource type's recovery
 * indicator each frame while lowering morale, and the interaction ends by destroying the resource.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Consume a resource right there, on the floor.
	public class InteractionConsumeResourceFloor : Interaction
	{
		protected override void postInit()
		{
			base.postInit();
			// Requires a loaded resource, which is dereferenced whenever the character has an
			// anchor point.
			Resource resource = mCharacter.getLoadedResource();

			// Snap into hand
			Transform anchorPoint = mCharacter.getAnchorPoint();
			if (anchorPoint != null)
			{
				resource.unpack(anchorPoint.position, anchorPoint.rotation);
				// Parenting to the anchor makes the resource follow the hand as the animation
				// moves.
				resource.getGameObject().transform.parent = anchorPoint;
			}
		}

		public override bool update(float timeStep)
		{
			if (base.update(timeStep))
				return true;

			// Keep consuming
			Resource resource = mCharacter.getLoadedResource();
			if (resource != null)
			{
				if (resource.isDestroyed())
					return true;

				ResourceType resourceType = resource.getResourceType();
				// A type with no positive recovery amount never finishes here; it lasts until the
				// resource or a participant goes away.
				if (resourceType.getStatusRecoveryAmount() > 0.0f)
				{
					// Spreads the full recovery over the consumption time: amount 1 and time 10 at
					// a 0.1 step give 0.01 per step, and morale decays by a quarter of that,
					// 0.0025.
					float restoreRate = timeStep * resourceType.getStatusRecoveryAmount() / resourceType.getConsumptionTime();
					mCharacter.decayIndicator(CharacterIndicator.Morale, restoreRate * MORALE_DECR_RATE);
					// Ends when restoreStatus reports true or the elapsed time passes the
					// consumption time, whichever comes first.
					if (mCharacter.restoreStatus(resourceType.getStatusRecovery(), restoreRate) || mTime > resourceType.getConsumptionTime())
					{
						// The subtype is read before destroyResource, since it comes from the
						// carried resource.
						ResourceSubtype subtype = mCharacter.getLoadedResource().getSubtype();
						if (ResourceType.isMealSubtype(subtype))
						{
							mCharacter.onMealEaten(subtype);
						}
						
						mCharacter.destroyResource();
						return true;
					}
				}
			}
			else
			{
				// With nothing carried there is nothing left to eat, so the interaction ends.
				return true;
			}

			return false;
		}

		public override string getDescription()
		{
			string description = base.getDescription();
			{
				Resource resource = mCharacter.getLoadedResource();
				if (resource != null)
				{
					description += StringList.get("consuming",
						resource.getName()
					);
				}
			}
			return description;
		}

		public override List<CharacterAnimation> getCharacterAnimations(Character character)
		{
			List<CharacterAnimation> animations = new List<CharacterAnimation>();
			Resource resource = character.getLoadedResource();

			// Only MealInstance uses the fork prop; everything else uses the plain eat animation
			// with a 1.0 argument.
			if (resource != null && resource.getResourceType() == ResourceTypeList.MealInstance)
			{
				// Meals are eaten with a fork
				animations.Add(new CharacterAnimation(CharacterAnimationType.EatFloor, CharacterProp.Fork, CharacterProp.Count));
			}
			else
			{
				animations.Add(new CharacterAnimation(CharacterAnimationType.EatFloor, 1.0f));
			}
			
			return animations;
		}

		const float MORALE_DECR_RATE = 0.25f;
	}
}
