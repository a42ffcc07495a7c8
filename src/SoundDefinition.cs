/*
 * A sound: its clip, how loud it plays and how far from the camera it can be heard.
 */
using UnityEngine;

namespace Planetbase
{
	public class SoundDefinition
	{
		private const float DefaultMaxDistance = 100.0f;

		public AudioClip Clip;
		public float Volume = 1.0f;
		public float MaxDistance = DefaultMaxDistance;

		public SoundDefinition(string path)
		{
			Clip = Resources.Load<AudioClip>(path);
		}
	}
}
