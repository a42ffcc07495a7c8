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

		// One search runs at a time, spread over frames; the characters wait their turn
		private static AStar mAStar = new AStar();
		private static List<Character> mPathRequests = new List<Character>();

		// The exterior grid: nodes this far apart, this many each way from the centre
		private const float GridSpacing = 2.0f;
		private const int GridHalfCount = 80;
		private const int TerrainMask = 1 << 8;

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

		// The character gets its path through setPath once its search starts
		public static void requestPath(Character character)
		{
			mPathRequests.Add(character);
		}

		// Runs the pending path searches: goes on with the one under way, then starts the next
		// ones until one needs more frames
		public static void update()
		{
			if (mAStar.isBusy())
			{
				mAStar.update();
			}
			while (!mAStar.isBusy() && mPathRequests.Count > 0)
			{
				Character character = mPathRequests[0];
				mPathRequests.RemoveAt(0);
				Target target = character.getTarget();
				character.setPath(mAStar.calculatePath(getInstance(character.getLocation()), character, character.getPosition(), character.getWalkDestination(), target != null ? target.getFlags() : 0));
			}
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

		// The grid of exterior nodes around the colony's start, on the terrain, each linked to its
		// eight neighbours
		public void createGrid(Vector3 center)
		{
			clear();
			int size = 2 * GridHalfCount + 1;
			NavigationNode[,] grid = new NavigationNode[size, size];
			for (int x = 0; x < size; ++x)
			{
				for (int z = 0; z < size; ++z)
				{
					Vector3 floor;
					PhysicsUtil.findFloor(center + new Vector3(x - GridHalfCount, 0.0f, z - GridHalfCount) * GridSpacing, out floor, TerrainMask);
					grid[x, z] = addNode(floor);
					for (int i = -1; i <= 1; ++i)
					{
						if (x > 0 && z + i >= 0 && z + i < size)
						{
							NavigationNode.link(grid[x, z], grid[x - 1, z + i]);
						}
					}
					if (z > 0)
					{
						NavigationNode.link(grid[x, z], grid[x, z - 1]);
					}
				}
			}
		}

		// Puts the nodes within radius back on the terrain after it was flattened
		public void snapNodesToFloor(Vector3 center, float radius)
		{
			foreach (NavigationNode node in mNodes)
			{
				Vector3 floor;
				if (isInside(node, center, radius) && PhysicsUtil.findFloor(node.getPosition(), out floor, TerrainMask))
				{
					node.setPosition(floor);
				}
			}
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
