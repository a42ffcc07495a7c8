/*
 * Timed gameplay hints for beginners: each hint is a message whose click opens its help topic
 * through the help callback (called with the help id).
 */
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class GameHintManager : Singleton<GameHintManager>
	{
		// Game seconds between two hints, the first one included.
		public const float HintPeriod = 120.0f;

		// The help topics hinted at, in order.
		private static readonly string[] HintIds = new string[] { "building", "resources", "colonists" };

		private Callback mOnHelp;
		private float mTimer;
		private int mNextHint;

		public void init(Callback onHelp)
		{
			mOnHelp = onHelp;
		}

		public void update(float timeStep)
		{
			if (mNextHint >= HintIds.Length)
			{
				return;
			}

			mTimer += timeStep;
			if (mTimer >= HintPeriod)
			{
				mTimer = 0.0f;
				string helpId = HintIds[mNextHint++];
				Singleton<MessageLog>.getInstance().addMessage(new Message(StringList.get("hint_" + helpId), ResourceList.StaticIcons.Help, mOnHelp, helpId, Message.FlagHint));
			}
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeFloat(node, "timer", mTimer);
			Serialization.serializeInt(node, "next-hint", mNextHint);
		}

		public void deserialize(XmlNode node)
		{
			mTimer = Serialization.deserializeFloat(node["timer"]);
			mNextHint = Serialization.deserializeInt(node["next-hint"]);
		}
	}
}
