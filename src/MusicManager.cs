/*
 * The music: the track of the game in progress, starting with the planet's own, and the tense music
 * that keeps playing for a while after each call of onTension (storms, flares). It lives across
 * games.
 */
using UnityEngine;

namespace Planetbase
{
	public class MusicManager : Singleton<MusicManager>
	{
		private const float TensionTime = 10.0f;
		private const int NoTrack = -1;

		private int mTrack = NoTrack;
		private float mTensionTime;

		public void onGameNewGame(int track)
		{
			mTrack = track;
		}

		public void onGameLoadGame()
		{
			mTrack = PlanetManager.getCurrentPlanet().getInitialMusicTrack();
		}

		public void onGameEnd()
		{
			mTrack = NoTrack;
			mTensionTime = 0.0f;
		}

		public void onTension()
		{
			mTensionTime = TensionTime;
		}

		public void update(float unscaledTimeStep)
		{
			mTensionTime = Mathf.Max(mTensionTime - unscaledTimeStep, 0.0f);
		}
	}
}
