/*
 * Restores every status the component type recovers, each at timeStep over its recovery time. The
 * interaction finishes once the component's primary status reports recovered or the base update
 * ends it. Descriptions come from the component type.
 */
namespace Planetbase
{
	public class InteractionComponentRestore : InteractionComponent
	{
		public InteractionComponentRestore()
		{
		}

		public override bool update( float timeStep )
		{
			if( base.update( timeStep ) )
			{
				return true;
			}

			// Stays false if the primary status has no positive recovery time, so only the base
			// update can then end the interaction.
			bool primaryStatusRecovery = false;

			ComponentType componentType = getComponent().getComponentType();
			// Recover all statuses that the component recovers.
			for( int statusIndex = 0; statusIndex < (int)CharacterIndicator.Count; ++statusIndex )
			{
				CharacterIndicator indicator = (CharacterIndicator)statusIndex;
				// A time that is not positive means the component does not recover that status.
				float statusRecoveryTime = componentType.getStatusRecoveryTime( indicator );
				if( statusRecoveryTime > 0.0f )
				{
					// Return true if the primary status recovered, so that the character gets off the bed/toilet as soon as they've recovered sleep/discomfort but
					// still get the other benefits (hydration, etc.)
					if( indicator == componentType.getPrimaryStatusRecovery() )
					{
						primaryStatusRecovery = mCharacter.restoreStatus( indicator, timeStep / statusRecoveryTime );
					}
					else
					{
						mCharacter.restoreStatus( indicator, timeStep / statusRecoveryTime );
					}
				}
			}

			return primaryStatusRecovery;
		}

		public override bool isRestoreStatusInteraction()
		{
			return true;
		}

		public override string getDescription()
		{
			return getComponent().getComponentType().getUsageDescription();
		}

		public override string getPassiveDescription()
		{
			return getComponent().getComponentType().getPassiveUsageDescription( mCharacter.getName() );
		}
	}
}
