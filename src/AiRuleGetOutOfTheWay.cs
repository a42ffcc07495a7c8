/*
 * Steers a character who is outside and not waiting at an airlock away from crowding. It first
 * moves the character away from the nearest building when closer than 1.5 times that building's
 * radius. Failing that, it moves the character away from the nearest other character when within 2
 * units. update returns true only when it has started such a walk.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleGetOutOfTheWay : AiRule
	{
		public AiRuleGetOutOfTheWay()
		{
		}

		public override bool update(Character character)
		{
			if(character.getLocation() == Location.Exterior && !character.isWaitingForAirlock())
			{
				// Check whether there are any buildings nearby.
				Construction construction = Construction.findNearestConstruction(character.getPosition());
				if(construction != null)
				{
					const float scale = 1.5f;
					// Example: a building of radius 4 gives a clearance of 6, compared against the
					// squared distance so no square root is needed.
					float minDistance = construction.getRadius() * scale;
					float sqrDistance = (construction.getPosition() - character.getPosition()).sqrMagnitude;
					if(sqrDistance < minDistance * minDistance)
					{
						Vector3 direction = (character.getPosition() - construction.getPosition()).normalized;
						// Aims at twice the clearance from the building's centre, along the line
						// from the centre through the character (radius 4 gives 12 units out),
						// snapped to the nearest exterior navigation node.
						Vector3 targetPosition = NavigationGraph.getExterior().findNearestNode(construction.getPosition() + direction * minDistance * 2.0f).getPosition();
						targetPosition += MathUtil.randFlatVector(0.5f);
						character.startWalking(new Target(targetPosition, Location.Exterior));

						return true;
					}
				}

				// Check whether there are any people nearby.
				Character nearestCharacter = Character.findNearestCharacter(character);
				if(nearestCharacter != null)
				{
					const float minDistance = 2.0f;
					float sqrDistance = (nearestCharacter.getPosition() - character.getPosition()).sqrMagnitude;
					if(sqrDistance < minDistance * minDistance)
					{
						// The random direction lies on the ground plane; a near-zero vector can't
						// be normalized into a direction, so it is replaced with a fixed one.
						Vector3 direction = new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));
						if(direction.sqrMagnitude < 0.01f)
						{
							direction = Vector3.one;
						}
						direction.Normalize();
						// Three units from the other character, beyond the 2-unit threshold that
						// triggered the move.
						Vector3 targetPosition = NavigationGraph.getExterior().findNearestNode(nearestCharacter.getPosition() + direction * 3.0f).getPosition();
						character.startWalking(new Target(targetPosition, Location.Exterior));

						return true;
					}
				}
			}
			return false;
		}
	}
}
