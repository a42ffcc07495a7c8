/*
 * Sends an unloaded indoor character, whose specialization the security manager marks as fleeing,
 * away from the nearest detected intruder once that intruder is closer than 20.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleFleeIntruder : AiRule
	{
		public AiRuleFleeIntruder()
		{
		}

		public override bool update( Character character )
		{
			if( ! character.isLoaded() && character.getLocation() == Location.Interior && Singleton< SecurityManager >.getInstance().isSpecializationFleeing( character.getSpecialization() ) )
			{
				Human intruder = Human.findNearestDetectedIntruder( character );
				if( intruder != null )
				{
					Vector3 offset = character.getPosition() - intruder.getPosition();
					if( offset.magnitude < 20.0f )
					{
						Vector3 direction = offset.normalized;
						// The flee point lies 40 along the direction away from the intruder,
						// snapped to the nearest interior node; e.g. an intruder 10 due east gives
						// a point 40 west of the character.
						NavigationNode fleeNode = NavigationGraph.getInterior().findNearestNode( character.getPosition() + direction * 40.0f );
						if( fleeNode != null )
						{
							if( goTarget( character, new Target( fleeNode.getPosition(), Location.Interior ) ) )
							{
								character.playFleeSound();
								return true;
							}
							else
							{
								// A walk that could not be started counts as not acting, and no
								// flee sound plays.
								return false;
							}
						}
					}
				}
			}

			return false;
		}
	}
}
