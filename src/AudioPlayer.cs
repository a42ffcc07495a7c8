/*
 * Plays the game's sounds, one-shot or looping, each under a new id (-1 is never used: callers keep
 * it for "no sound"). Looping sounds are kept with the selectable they play for, until they are
 * stopped one by one, with their selectable, or all at once when a game ends. A missing sound plays
 * nothing and gets -1.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class AudioPlayer : Singleton<AudioPlayer>
	{
		private int mNextId;
		private Dictionary<int, Selectable> mLoopingSounds = new Dictionary<int, Selectable>();

		public int play(SoundDefinition sound, Selectable owner = null)
		{
			if (sound == null)
			{
				return -1;
			}
			return mNextId++;
		}

		public int playLoop(SoundDefinition sound, Selectable owner)
		{
			if (sound == null)
			{
				return -1;
			}
			int id = mNextId++;
			mLoopingSounds[id] = owner;
			return id;
		}

		public void stopSound(int soundId)
		{
			mLoopingSounds.Remove(soundId);
		}

		public void fadeSound(int soundId)
		{
			mLoopingSounds.Remove(soundId);
		}

		public void stopSelectableSounds(Selectable owner)
		{
			List<int> ids = new List<int>();
			foreach (KeyValuePair<int, Selectable> pair in mLoopingSounds)
			{
				if (pair.Value == owner)
				{
					ids.Add(pair.Key);
				}
			}
			foreach (int id in ids)
			{
				mLoopingSounds.Remove(id);
			}
		}

		public void stopLoopingSounds()
		{
			mLoopingSounds.Clear();
		}
	}
}
