/*
 * The result of a path search, filled in over several frames: its status and the nodes from start
 * to end.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class NavigationPath
	{
		public enum Status
		{
			Processing,
			Ready,
			Blocked,
			Failed
		}

		private Status mStatus;
		private List<NavigationNode> mNodes = new List<NavigationNode>();

		public Status getStatus()
		{
			return mStatus;
		}

		public void setStatus(Status status)
		{
			mStatus = status;
		}

		public List<NavigationNode> getNodes()
		{
			return mNodes;
		}

		// The search walks back from the end, so each node goes in front
		public void addNodeFront(NavigationNode node)
		{
			mNodes.Insert(0, node);
		}
	}
}
