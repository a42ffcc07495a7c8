/*
 * The planet's surroundings: the time of day with its sun and light, the wind, the tint and lights
 * of the domes, and the ambient sound, which follows the sandstorms and solar flares.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class EnvironmentManager : Singleton<EnvironmentManager>
	{
		private const float TerrainTileSize = 10.0f;
		// The day is the first part of the cycle, the night the rest.
		private const float DayFraction = 0.5f;
		private const float DomeLightRange = 1.5f;
		private const float DomeLightHeight = 0.8f;
		private const float DomeLightIntensity = 1.0f;

		private float mTimeOfDay;
		private float mLightAmount;
		private Vector3 mSunDirection = Vector3.down;
		private Vector3 mWindDirection = Vector3.forward;
		private Indicator mWindIndicator;
		private Color mDomeTint = Color.white;
		private Color mDomeLightColor = Color.white;
		private int mAmbientSoundId = -1;

		public EnvironmentManager()
		{
			mWindIndicator = new Indicator(StringList.get("wind"), ResourceList.StaticIcons.Wind, IndicatorType.Normal, 0.0f, 1.0f);
		}

		public void update(float timeStep, bool flag)
		{
			throw new NotImplementedException("new-game");
		}

		public float getTerrainTileSize()
		{
			return TerrainTileSize;
		}

		public float getTimeOfDay()
		{
			return mTimeOfDay;
		}

		public void setTimeOfDay(float timeOfDay)
		{
			mTimeOfDay = timeOfDay;
		}

		public bool isDay()
		{
			return mTimeOfDay < DayFraction;
		}

		public float getLightAmount()
		{
			return mLightAmount;
		}

		public Vector3 getSunDirection()
		{
			return mSunDirection;
		}

		public Vector3 getWindDirection()
		{
			return mWindDirection;
		}

		public Indicator getWindIndicator()
		{
			return mWindIndicator;
		}

		public Color getDomeTint()
		{
			return mDomeTint;
		}

		public Color getDomeLightColor()
		{
			return mDomeLightColor;
		}

		public float getDomeLightRange()
		{
			return DomeLightRange;
		}

		public float getDomeLightHeight()
		{
			return DomeLightHeight;
		}

		public float getDomeLightIntensity()
		{
			return DomeLightIntensity;
		}

		// Switches the ambient loop to the one for the current weather.
		public void refreshAmbientSound()
		{
			if (mAmbientSoundId != -1)
			{
				AudioPlayer.getInstance().fadeSound(mAmbientSoundId);
			}

			SoundList soundList = SoundList.getInstance();
			SoundDefinition sound = soundList.Ambient;
			if (SandstormManager.getInstance().isSandstormInprogress())
			{
				sound = soundList.AmbientSandstorm;
			}
			else if (SolarFlareManager.getInstance().isSolarFlareInprogress())
			{
				sound = soundList.AmbientSolarFlare;
			}
			mAmbientSoundId = AudioPlayer.getInstance().playLoop(sound, null);
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeFloat(node, "time-of-day", mTimeOfDay);
			Serialization.serializeFloat(node, "wind", mWindIndicator.getValue());
		}

		public void deserialize(XmlNode node)
		{
			mTimeOfDay = Serialization.deserializeFloat(node["time-of-day"]);
			mWindIndicator.setValue(Serialization.deserializeFloat(node["wind"]));
		}
	}
}
