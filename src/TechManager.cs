/*
 * The technologies the colony owns. Acquiring one tells the game through the callback given at
 * init; the owned techs are saved by class name.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class TechManager : Singleton<TechManager>
	{
		private List<Tech> mAcquiredTechs = new List<Tech>();
		private GuiDefinitions.Callback mOnTech;

		public void init(GuiDefinitions.Callback onTech)
		{
			mOnTech = onTech;
		}

		public void acquire(Tech tech)
		{
			mAcquiredTechs.Add(tech);
			mOnTech(tech);
		}

		public bool isAcquired(Tech tech)
		{
			return mAcquiredTechs.Contains(tech);
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (Tech tech in mAcquiredTechs)
			{
				Serialization.serializeString(node, "tech", tech.GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				mAcquiredTechs.Add(TypeList<Tech, TechList>.find(Serialization.deserializeString(child)));
			}
		}
	}
}
