/*
 * The player's own settings and progress, kept across games: the sound-effect volume and the
 * milestones completed on each planet, which a file under the data folder keeps. The milestone
 * total unlocks the harder planets.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Planetbase
{
	public class Profile : Singleton<Profile>
	{
		// Under the data folder, one "planetIndex MilestoneClassName" a line.
		private const string FileName = "profile.txt";

		private float mSfxVolume = 1.0f;

		// Per planet index, the class names of its completed milestones.
		private Dictionary<int, HashSet<string>> mCompletedMilestones = new Dictionary<int, HashSet<string>>();

		public Profile()
		{
			if (File.Exists(getPath()))
			{
				foreach (string line in File.ReadAllLines(getPath()))
				{
					string[] fields = line.Split(' ');
					addMilestone(int.Parse(fields[0]), fields[1]);
				}
			}
		}

		private static string getPath()
		{
			return Path.Combine(Application.persistentDataPath, FileName);
		}

		private void addMilestone(int planetIndex, string milestoneName)
		{
			if (!mCompletedMilestones.ContainsKey(planetIndex))
			{
				mCompletedMilestones[planetIndex] = new HashSet<string>();
			}
			mCompletedMilestones[planetIndex].Add(milestoneName);
		}

		public float getSfxVolumeNormalized()
		{
			return mSfxVolume;
		}

		public bool isMilestoneCompleted(int planetIndex, Milestone milestone)
		{
			HashSet<string> milestones;
			return mCompletedMilestones.TryGetValue(planetIndex, out milestones) && milestones.Contains(milestone.GetType().Name);
		}

		public void setMilestoneCompleted(int planetIndex, Milestone milestone)
		{
			addMilestone(planetIndex, milestone.GetType().Name);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<int, HashSet<string>> planet in mCompletedMilestones)
			{
				foreach (string milestoneName in planet.Value)
				{
					lines.Add(planet.Key + " " + milestoneName);
				}
			}
			File.WriteAllLines(getPath(), lines);
		}

		public int getMilestoneCount(int planetIndex)
		{
			HashSet<string> milestones;
			return mCompletedMilestones.TryGetValue(planetIndex, out milestones) ? milestones.Count : 0;
		}

		public int getTotalMilestoneCount()
		{
			int count = 0;
			foreach (HashSet<string> milestones in mCompletedMilestones.Values)
			{
				count += milestones.Count;
			}
			return count;
		}
	}
}
