/*
 * The planet's surroundings: the time of day with its sun and light, the wind, the tint and lights
 * of the domes, and the ambient sound, which follows the sandstorms and solar flares.
 */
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
		// Game seconds from one dawn to the next
		private const float DayLength = 600.0f;
		private const float SunTilt = 0.3f;
		private const float WindChangeTime = 60.0f;
		private const float WindChangeSpeed = 0.05f;
		private static readonly Color NightDomeTint = new Color(0.6f, 0.65f, 0.8f);

		private float mTimeOfDay;
		private float mLightAmount;
		private Vector3 mSunDirection = Vector3.down;
		private Vector3 mWindDirection = Vector3.forward;
		private Indicator mWindIndicator;
		private float mWindTarget;
		private Color mDomeTint = Color.white;
		private Color mDomeLightColor = Color.white;
		private int mAmbientSoundId = -1;

		public EnvironmentManager()
		{
			mWindIndicator = new Indicator(StringList.get("wind"), ResourceList.StaticIcons.Wind, IndicatorType.Normal, 0.0f, 1.0f);
		}

		// Moves the day on, and the sun and the wind with it. The domes switch their lights and
		// tint when day turns to night and back, or whenever the flag asks for it.
		public void update(float timeStep, bool refreshDomes)
		{
			bool wasDay = isDay();
			mTimeOfDay = Mathf.Repeat(mTimeOfDay + timeStep / DayLength, 1.0f);

			// Over the day the sun crosses the sky; over the night it goes round below the horizon
			float sunAngle = mTimeOfDay / DayFraction * Mathf.PI;
			mSunDirection = -new Vector3(Mathf.Cos(sunAngle), Mathf.Sin(sunAngle), SunTilt).normalized;
			mLightAmount = Mathf.Max(0.0f, Mathf.Sin(sunAngle));
			MainLight.getInstance().getGameObject().transform.forward = mSunDirection;

			// The wind eases towards a strength drawn anew about once per WindChangeTime
			if (Random.value < timeStep / WindChangeTime)
			{
				mWindTarget = Random.value;
			}
			mWindIndicator.setValue(Mathf.MoveTowards(mWindIndicator.getValue(), mWindTarget, WindChangeSpeed * timeStep));

			if (refreshDomes || wasDay != isDay())
			{
				mDomeTint = isDay() ? Color.white : NightDomeTint;
				Construction.setAllLightsEnabled(!isDay());
				Construction.setAllTints(mDomeTint);
			}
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
