/*
 * A navigation node as the A* search sees it: its costs from the start (g) and through it to the
 * end (f), and the node it was reached from.
 */
using UnityEngine;

namespace Planetbase
{
	public class AStarNode
	{
		private NavigationNode mNavigationNode;
		private float mGScore;
		private float mFScore;
		private AStarNode mPreviousNode;

		// The node may be null when no navigation node was found
		public AStarNode(NavigationNode navigationNode)
		{
			mNavigationNode = navigationNode;
		}

		public NavigationNode getNavigationNode()
		{
			return mNavigationNode;
		}

		public Vector3 getPosition()
		{
			return mNavigationNode != null ? mNavigationNode.getPosition() : Vector3.zero;
		}

		public float getGScore()
		{
			return mGScore;
		}

		public void setGScore(float gScore)
		{
			mGScore = gScore;
		}

		public float getFScore()
		{
			return mFScore;
		}

		public void setFScore(float fScore)
		{
			mFScore = fScore;
		}

		public AStarNode getPreviousNode()
		{
			return mPreviousNode;
		}

		public void setPreviousNode(AStarNode previousNode)
		{
			mPreviousNode = previousNode;
		}
	}
}
