/*
 * Searches over a list of buildables for the AI: the nearest one in a given state, waiting for a
 * material or waiting for a builder. High-priority buildables come before all others.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public static class SearchUtil
	{
		// Distance from the position, with high-priority buildables ranked ahead of the rest
		private static float getScore(Buildable buildable, Vector3 position)
		{
			float distance = (buildable.getPosition() - position).magnitude;
			return buildable.isHighPriority() ? distance - 100000.0f : distance;
		}

		// The nearest buildable still waiting for this material, counting what others bring
		public static T findAwaitingMaterials<T>(List<T> list, Character character, ResourceType resourceType) where T : Buildable
		{
			T best = null;
			float bestScore = float.MaxValue;
			foreach (T buildable in list)
			{
				if (buildable.isAwaitingMaterials() && buildable.getPredictedPendingConstructionCosts(character).containsResourceType(resourceType))
				{
					float score = getScore(buildable, character.getPosition());
					if (score < bestScore)
					{
						bestScore = score;
						best = buildable;
					}
				}
			}
			return best;
		}

		// Adds every buildable waiting for materials, keyed by its distance
		public static void findAwaitingMaterials<T>(List<T> list, Character character, SortedList<float, Buildable> sortedList) where T : Buildable
		{
			foreach (T buildable in list)
			{
				if (buildable.isAwaitingMaterials())
				{
					sortedList.Add(getScore(buildable, character.getPosition()), buildable);
				}
			}
		}

		// The nearest buildable in the state with at most that many targeters
		public static T find<T>(List<T> list, Vector3 position, BuildableState state, int maxTargets) where T : Buildable
		{
			T best = null;
			float bestDistance = float.MaxValue;
			foreach (T buildable in list)
			{
				float distance = (buildable.getPosition() - position).magnitude;
				if (buildable.getState() == state && buildable.getTargeterCount() <= maxTargets && distance < bestDistance)
				{
					bestDistance = distance;
					best = buildable;
				}
			}
			return best;
		}

		// The nearest buildable with all its materials, waiting to be built
		public static T findAwaitingBuilder<T>(List<T> list, Character character) where T : Buildable
		{
			T best = null;
			float bestScore = float.MaxValue;
			foreach (T buildable in list)
			{
				if (buildable.isAwaitingBuilder())
				{
					float score = getScore(buildable, character.getPosition());
					if (score < bestScore)
					{
						bestScore = score;
						best = buildable;
					}
				}
			}
			return best;
		}
	}
}
