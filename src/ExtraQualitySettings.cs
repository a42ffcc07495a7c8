/*
 * Settings the game adds to each of the engine's quality levels (Fastest to Fantastic): how far
 * detail and dome tops are drawn, whether dome lights cast shadows, and the terrain's pixel error.
 */
using UnityEngine;

namespace Planetbase
{
	public static class ExtraQualitySettings
	{
		public class Settings
		{
			public float LayerDistanceFactor;
			public bool PointLightShadows;
			public float TerrainPixelError;

			public Settings(float layerDistanceFactor, bool pointLightShadows, float terrainPixelError)
			{
				LayerDistanceFactor = layerDistanceFactor;
				PointLightShadows = pointLightShadows;
				TerrainPixelError = terrainPixelError;
			}
		}

		private static Settings[] mLevels = new Settings[]
		{
			new Settings(0.25f, false, 20.0f),
			new Settings(0.5f, false, 15.0f),
			new Settings(0.75f, false, 10.0f),
			new Settings(1.0f, false, 8.0f),
			new Settings(1.0f, true, 5.0f),
			new Settings(1.25f, true, 3.0f)
		};

		public static Settings getQualityLevelSettings()
		{
			return mLevels[QualitySettings.GetQualityLevel()];
		}
	}
}
