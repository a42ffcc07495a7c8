/*
 * The player's own settings and progress, kept across games: the sound-effect volume and the
 * milestones completed on each planet. The milestone total unlocks the harder planets.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class Profile : Singleton<Profile>
	{
		private float mSfxVolume = 1.0f;

		// Per planet index, the class names of its completed milestones.
		private Dictionary<int, HashSet<string>> mCompletedMilestones = new Dictionary<int, HashSet<string>>();

		public float getSfxVolumeNormalized()
		{
			return mSfxVolume;
		}

		public bool isMilestoneCompleted(int planetIndex, Milestone milestone)
		{
			HashSet<string> milestones;
			return mCompletedMilestones.TryGetValue(planetIndex, out milestones) && milestones.Contains(milestone.GetType().Name);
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
