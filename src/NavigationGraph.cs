/*
 * The two walk graphs: the interior one, made of the modules' and corridors' nodes, and the exterior
 * grid over the terrain, whose nodes are blocked under rocks, buildings and landed ships. Flag 1 of
 * the searches also accepts inactive nodes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class NavigationGraph
	{
		private static NavigationGraph mInterior = new NavigationGraph();
		private static NavigationGraph mExterior = new NavigationGraph();

		private List<NavigationNode> mNodes = new List<NavigationNode>();

		public static NavigationGraph getInterior()
		{
			return mInterior;
		}

		public static NavigationGraph getExterior()
		{
			return mExterior;
		}

		public static NavigationGraph getInstance(Location location)
		{
			return location == Location.Interior ? mInterior : mExterior;
		}

		// Runs the pending path searches
		public static void update()
		{
			throw new System.NotImplementedException("colonists");
		}

		public NavigationNode addNode(Vector3 position)
		{
			NavigationNode node = new NavigationNode(position);
			mNodes.Add(node);
			return node;
		}

		public void removeNode(NavigationNode node)
		{
			NavigationNode[] links = node.getLinks();
			if (links != null)
			{
				foreach (NavigationNode link in links)
				{
					link.removeLink(node);
				}
			}
			mNodes.Remove(node);
		}

		public void clear()
		{
			mNodes.Clear();
		}

		// The grid of exterior nodes around the colony's start, on the terrain
		public void createGrid(Vector3 center)
		{
			throw new System.NotImplementedException("new-game");
		}

		// Puts the nodes within radius back on the terrain after it was flattened
		public void snapNodesToFloor(Vector3 center, float radius)
		{
			throw new System.NotImplementedException("new-game");
		}

		public NavigationNode findNearestNode(Vector3 position, int flags = 0, NavigationNode exclude = null)
		{
			NavigationNode nearestNode = null;
			float nearestSqrDistance = float.MaxValue;
			foreach (NavigationNode node in mNodes)
			{
				if (node != exclude && (node.isActive() || (flags & 1) != 0))
				{
					float sqrDistance = (node.getPosition() - position).sqrMagnitude;
					if (sqrDistance < nearestSqrDistance)
					{
						nearestSqrDistance = sqrDistance;
						nearestNode = node;
					}
				}
			}
			return nearestNode;
		}

		// Flat distance, so that snapping the nodes to the floor keeps the same nodes blocked
		private static bool isInside(NavigationNode node, Vector3 center, float radius)
		{
			Vector3 offset = node.getPosition() - center;
			offset.y = 0.0f;
			return offset.sqrMagnitude < radius * radius;
		}

		public void addBlocker(Vector3 center, float radius)
		{
			foreach (NavigationNode node in mNodes)
			{
				if (isInside(node, center, radius))
				{
					node.addBlocker();
				}
			}
		}

		public void removeBlocker(Vector3 center, float radius)
		{
			foreach (NavigationNode node in mNodes)
			{
				if (isInside(node, center, radius))
				{
					node.removeBlocker();
				}
			}
		}
	}
}
