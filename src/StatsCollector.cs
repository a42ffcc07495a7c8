/*
 * Collects the colony's statistics over the game: every period of game time it samples the
 * colonists, bots, structures and prestige.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	/// <summary>
	/// Adds up the game time passed to update, and each time that reaches a full sample period it
	/// appends one value to each of four parallel lists: colonists, bots, modules and total
	/// prestige. serialize writes the timer and each list under its own node, and deserialize reads
	/// them back by the same names, so the two must stay in step. The leftover timer is saved too,
	/// so sampling keeps to its period after loading.
	/// </summary>
	public class StatsCollector : Singleton<StatsCollector>
	{
		public const float SamplePeriod = 60.0f;

		private float mTimer;
		private List<int> mColonists = new List<int>();
		private List<int> mBots = new List<int>();
		private List<int> mStructures = new List<int>();
		private List<int> mPrestige = new List<int>();

		public void update(float timeStep)
		{
			mTimer += timeStep;
			if (mTimer >= SamplePeriod)
			{
				// Subtracting instead of zeroing keeps the overshoot: 58 stored plus a step of 5
				// leaves 3. A single step of 130 records only one sample and leaves 70, which
				// yields another sample on the next call.
				mTimer -= SamplePeriod;
				mColonists.Add(Singleton<Colony>.getInstance().getColonistCount());
				mBots.Add(Character.getCountOfType<Bot>());
				mStructures.Add(Module.getModuleCount());
				mPrestige.Add(Module.calculateTotalPrestige());
			}
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeFloat(node, "timer", mTimer);
			serializeSamples(node, "colonists", mColonists);
			serializeSamples(node, "bots", mBots);
			serializeSamples(node, "structures", mStructures);
			serializeSamples(node, "prestige", mPrestige);
		}

		private static void serializeSamples(XmlNode parent, string name, List<int> samples)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (int sample in samples)
			{
				Serialization.serializeInt(node, "sample", sample);
			}
		}

		public void deserialize(XmlNode node)
		{
			mTimer = Serialization.deserializeFloat(node["timer"]);
			// Each list is replaced rather than added to, so any samples taken before loading are
			// dropped.
			mColonists = Serialization.deserializeIntList(node["colonists"], "sample");
			mBots = Serialization.deserializeIntList(node["bots"], "sample");
			mStructures = Serialization.deserializeIntList(node["structures"], "sample");
			mPrestige = Serialization.deserializeIntList(node["prestige"], "sample");
		}
	}
}
