/*
 * Runs eating or drinking at a component. On start the carried resource is unpacked at the
 * character's anchor or the component's resource point. Each update restores the component's
 * statuses plus the resource's own status, and the resource is destroyed when that status fills or
 * the consumption time runs out. destroy also discards any resource still carried, so an
 * interrupted meal is lost.
 */
using UnityEngine;

namespace Planetbase
{
	public class InteractionConsumeResource : InteractionComponent
	{
		public InteractionConsumeResource()
		{
		}

		public override void destroy()
		{
			if( mCharacter.isLoaded() )
			{
				mCharacter.destroyResource();
			}

			base.destroy();
		}

		protected override void init( Character character, Selectable selectable )
		{
			base.init( character, selectable );
		}

		protected override void postInit()
		{
			base.postInit();

			// Unpack resource.
			Resource resource = mCharacter.getLoadedResource();
			if( resource != null )
			{
				Transform resourcePoint = null;
				// AnchorPoint resources are held in hand and reparented to the anchor so they
				// follow the character; others sit at this interaction point's resource spot on
				// the component.
				if( resource.hasFlag( Resource.Flag.AnchorPoint ) )
				{
					resourcePoint = mCharacter.getAnchorPoint();
				}
				else
				{
					resourcePoint = getComponent().getResourcePoint( mInteractionPoint );
				}

				if( resourcePoint != null )
				{
					resource.unpack( resourcePoint.position, resourcePoint.rotation );
					if( resource.hasFlag( Resource.Flag.AnchorPoint ) )
					{
						resource.getGameObject().transform.parent = resourcePoint;
					}
				}
			}
		}

		public override bool update( float timeStep )
		{
			if( base.update( timeStep ) )
			{
				return true;
			}

			Resource resource = mCharacter.getLoadedResource();
			if( resource == null || resource.isDestroyed() )
			{
				return true;
			}
			ResourceType resourceType = resource.getResourceType();

			// Recover all statuses that the component recovers.
			for( int statusIndex = 0; statusIndex < (int)CharacterIndicator.Count; ++statusIndex )
			{
				// Indicator values 0 to 7 are each checked; each step adds timeStep over the
				// recovery time, e.g. a step of 0.5 with a time of 100 adds 0.005.
				CharacterIndicator indicator = (CharacterIndicator)statusIndex;
				float statusRecoveryTime = getComponent().getComponentType().getStatusRecoveryTime( indicator );
				if( statusRecoveryTime > 0.0f )
				{
					mCharacter.restoreStatus( indicator, timeStep / statusRecoveryTime );
				}
			}

			// Recover the status that the resource recovers.
			float consumptionTime = resourceType.getConsumptionTime();
			ResourceSubtype subtype = resource.getSubtype();
			if( subtype == ResourceSubtype.Salad || subtype == ResourceSubtype.Pasta || subtype == ResourceSubtype.Burger )
			{
				// Don't go insane from a long day of eating the same food over and over again. Variety is the spice of life!
				float moraleAmount = timeStep * 0.025f / consumptionTime;
				// Spread over the consumption time this totals 0.025 morale per meal, e.g. a time
				// of 10 and a step of 1 add 0.0025 per update.
				mCharacter.restoreStatus( CharacterIndicator.Morale, moraleAmount );
			}
			float statusRecoveryAmount = resourceType.getStatusRecoveryAmount();
			if( statusRecoveryAmount > 0.0f )
			{
				float amount = timeStep * statusRecoveryAmount / consumptionTime;
				// The mTime check caps the meal at the consumption time even if the status never
				// reports full; resources with no recovery amount never end here.
				if( mCharacter.restoreStatus( resourceType.getStatusRecovery(), amount ) || mTime > consumptionTime )
				{
					// Resource is consumed.
					mCharacter.destroyResource();

					if( ResourceType.isMealSubtype( subtype ) )
					{
						mCharacter.onMealEaten( subtype );
					}

					return true;
				}
			}

			return false;
		}

		public override string getDescription()
		{
			string description = base.getDescription();
			Resource resource = mCharacter.getLoadedResource();
			if( resource != null )
			{
				description += StringList.get( "consuming", resource.getName() );
			}
			return description;
		}

		public override bool isRestoreStatusInteraction()
		{
			return true;
		}
	}
}
