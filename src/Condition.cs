/*
 * Tracks one condition's elapsed time, an optional random duration and a separate contagion timer.
 * create either rolls the duration from the type's range or restores all three timers from XML.
 * update advances both timers and reports when a timed condition is over; resetContagionTime winds
 * the contagion timer back by a fixed step.
 */
using System.Xml;

namespace Planetbase
{
	public class Condition
	{
		static public Condition create(ConditionType conditionType)
		{
			Condition condition = new Condition();
			condition.mConditionType = conditionType;
			// When both bounds are zero the duration stays 0 and update never reports the
			// condition as over; a range of 20 to 40 rolls a float such as 31.5, and the first
			// update taking mTime past 31.5 returns true.
			if (conditionType.getMinTime() > 0.0f || conditionType.getMaxTime() > 0.0f)
			{
				condition.mConditionTime = UnityEngine.Random.Range(conditionType.getMinTime(), conditionType.getMaxTime());
			}
			return condition;
		}
		
		static public Condition create(XmlNode xmlNode)
		{
			Condition condition = new Condition();
			condition.deserialize(xmlNode);
			return condition;
		}
		
		public ConditionType getConditionType()
		{
			return mConditionType;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, mConditionType.GetType().Name);
			Serialization.serializeFloat(node, "time", mTime);
			Serialization.serializeFloat(node, "condition-time", mConditionTime);
			Serialization.serializeFloat(node, "contagion-time", mContagionTime);
		}

		private void deserialize(XmlNode node)
		{
			mConditionType = TypeList<ConditionType, ConditionTypeList>.find(Serialization.deserializeType(node));
			mTime = Serialization.deserializeFloat(node["time"]);
			mConditionTime = Serialization.deserializeFloat(node["condition-time"]);
			mContagionTime = Serialization.deserializeFloat(node["contagion-time"]);
		}
		
		public string getDescription()
		{
			return "Condition: " + mTime.ToString("n2") + "s, Contagion: " + mContagionTime.ToString("n2") + "s";
		}

		// Returns true when the condition is over
		public bool update(float timeStep)
		{
			mTime += timeStep;
			mContagionTime += timeStep;
			return mConditionTime > 0.0f && mTime > mConditionTime;
		}

		public float getContagionTime()
		{
			return mContagionTime;
		}

		public void resetContagionTime()
		{
			// Subtracts 30 seconds instead of zeroing, so time beyond 30 carries over: 34 becomes
			// 4.
			mContagionTime -= 30.0f;
		}

		public bool hasFlag(int flag)
		{
			return mConditionType.hasFlag(flag);
		}

		/// <summary>
		/// Private, so instances come only from the two create methods.
		/// </summary>
		Condition()
		{
		}
		
		ConditionType	mConditionType;
		float			mTime;
		float			mConditionTime;
		float			mContagionTime;
	}
}
