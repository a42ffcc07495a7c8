/*
 * A point of a navigation graph with its links. A node is walkable while enabled (built) and not
 * under any blocker; blockers are counted because rocks and ships can overlap. The tag is the
 * construction the node belongs to.
 */
using UnityEngine;

namespace Planetbase
{
	public class NavigationNode
	{
		private Vector3 mPosition;
		private NavigationNode[] mLinks;
		private bool mEnabled = true;
		private int mBlockerCount;
		private object mTag;

		public NavigationNode(Vector3 position)
		{
			mPosition = position;
		}

		public static void link(NavigationNode a, NavigationNode b)
		{
			linkOneWay(a, b);
			linkOneWay(b, a);
		}

		public static void linkOneWay(NavigationNode from, NavigationNode to)
		{
			from.addLink(to);
		}

		private void addLink(NavigationNode node)
		{
			int count = getLinkCount();
			System.Array.Resize(ref mLinks, count + 1);
			mLinks[count] = node;
		}

		public void removeLink(NavigationNode node)
		{
			int index = mLinks == null ? -1 : System.Array.IndexOf(mLinks, node);
			if (index >= 0)
			{
				NavigationNode[] links = new NavigationNode[mLinks.Length - 1];
				System.Array.Copy(mLinks, 0, links, 0, index);
				System.Array.Copy(mLinks, index + 1, links, index, links.Length - index);
				mLinks = links.Length > 0 ? links : null;
			}
		}

		// Null while the node has no links
		public NavigationNode[] getLinks()
		{
			return mLinks;
		}

		public int getLinkCount()
		{
			return mLinks == null ? 0 : mLinks.Length;
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		public void setPosition(Vector3 position)
		{
			mPosition = position;
		}

		public void setEnabled(bool enabled)
		{
			mEnabled = enabled;
		}

		public object getTag()
		{
			return mTag;
		}

		public void setTag(object tag)
		{
			mTag = tag;
		}

		public void addBlocker()
		{
			mBlockerCount++;
		}

		public void removeBlocker()
		{
			mBlockerCount--;
		}

		public bool isActive()
		{
			return mEnabled && mBlockerCount == 0;
		}
	}
}
