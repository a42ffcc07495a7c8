/*
 * Detects the milestones reached in the current game, records them in the Profile, and reports
 * each one through the milestone callback.
 */
using System.Collections.Generic;
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class MilestoneManager : Singleton<MilestoneManager>
	{
		private Callback mOnMilestone;

		// The milestones reached in this game.
		private List<Milestone> mReachedMilestones = new List<Milestone>();

		public void init(Callback onMilestone)
		{
			mOnMilestone = onMilestone;
		}

		public void update(float timeStep)
		{
			foreach (Milestone milestone in TypeList<Milestone, MilestoneList>.get())
			{
				if (!mReachedMilestones.Contains(milestone) && milestone.isAchieved())
				{
					mReachedMilestones.Add(milestone);
					Singleton<Profile>.getInstance().setMilestoneCompleted(Singleton<PlanetManager>.getInstance().getCurrentPlanetIndex(), milestone);
					mOnMilestone(milestone);
				}
			}
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (Milestone milestone in mReachedMilestones)
			{
				Serialization.serializeString(node, "milestone", milestone.GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				mReachedMilestones.Add(TypeList<Milestone, MilestoneList>.find(Serialization.deserializeString(child)));
			}
		}
	}
}
