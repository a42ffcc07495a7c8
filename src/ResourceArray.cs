/*
 * The construction materials delivered to a buildable, in delivery order; the build uses them up
 * from the last one.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ResourceArray
	{
		private List<Resource> mResources = new List<Resource>();

		public void add(Resource resource)
		{
			mResources.Add(resource);
		}

		public int getCount()
		{
			return mResources.Count;
		}

		public Resource getItem(int index)
		{
			return mResources[index];
		}

		/// <summary>
		/// An empty array throws here, because the index is -1. The unit leaves the list before it
		/// is destroyed.
		/// </summary>
		public void destroyLast()
		{
			Resource resource = mResources[mResources.Count - 1];
			mResources.RemoveAt(mResources.Count - 1);
			resource.destroy();
		}

		/// <summary>
		/// The list is cleared once, after every unit has been destroyed.
		/// </summary>
		public void destroyAll()
		{
			foreach (Resource resource in mResources)
			{
				resource.destroy();
			}
			mResources.Clear();
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (Resource resource in mResources)
			{
				resource.serialize(node, "resource");
			}
		}

		/// <summary>
		/// Each child becomes a new Resource through Resource.create, which also registers it in
		/// the static registry. The new units are appended after any existing ones.
		/// </summary>
		public void deserialize(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				mResources.Add(Resource.create(child));
			}
		}

		/// <summary>
		/// Names are joined by ", ", for example "Metal, Metal". An empty array gives an empty
		/// string.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			foreach (Resource resource in mResources)
			{
				text += (text.Length > 0 ? ", " : string.Empty) + resource.getName();
			}
			return text;
		}
	}
}
