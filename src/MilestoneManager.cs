/*
 * Detects the milestones reached in the current game, records them in the Profile, and reports
 * each one through the milestone callback.
 */
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class MilestoneManager : Singleton<MilestoneManager>
	{
		private Callback mOnMilestone;

		public void init(Callback onMilestone)
		{
			mOnMilestone = onMilestone;
		}

		public void update(float timeStep)
		{
			throw new System.NotImplementedException("messages");
		}

		public void serialize(XmlNode parent, string name)
		{
			throw new System.NotImplementedException("save-load");
		}

		public void deserialize(XmlNode node)
		{
			throw new System.NotImplementedException("save-load");
		}
	}
}
