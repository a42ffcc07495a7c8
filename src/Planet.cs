/*
 * A playable planet: its name and texts, its definition assets, the amounts of atmosphere, light
 * and hazards, the milestones needed to unlock it, and the crew and stock the colony ship brings.
 * Each planet class fills the protected fields in its constructor and calls initStrings last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	/// <summary>
	/// Holds one planet's settings, which a subclass constructor fills into the protected fields.
	/// initStrings turns the five Quantity fields into one localized text, so it must run after
	/// they are set, and later changes to them don't reach that text. Starting specializations and
	/// resources are collected through the generic add helpers, each resolving the registered
	/// instance for its type.
	/// </summary>
	public abstract class Planet
	{
		/// <summary>
		/// ModuleType.getPowerGeneration multiplies by the member's integer value times 0.5, so the
		/// order None, Low, High gives 0, 0.5 and 1. A solar kind making 10000 at size factor 1
		/// gives 5000 under Low light. Member names also form string keys, as in quantity_low.
		/// </summary>
		public enum Quantity
		{
			None,
			Low,
			High
		}

		// In the order of mTextures.
		public enum TerrainTexture
		{
			/// <summary>
			/// loadTexture indexes mTextures by this value, so mTextures needs at least four
			/// entries, Foundations being index 3.
			/// </summary>
			Flat1,
			Flat2,
			Slope,
			Foundations
		}

		protected string mName;
		protected string mDifficultyString;
		protected string mDescription;
		protected string mCharacteristicsString;
		protected PlanetDefinition mDefinition;
		protected Quantity mAtmosphereDensity;
		protected Quantity mLightAmount;
		protected Quantity mSandstormRisk;
		protected Quantity mSolarFlareRisk;
		protected Quantity mMeteorRisk;
		protected int mMilestonesToUnlock;
		protected string[] mTextures;
		protected char mLetter;
		protected float mIntruderMinPrestige;
		protected int mInitialMusicTrack;
		protected int mExtraIntruders;

		private List<SpecializationCount> mStartingSpecializations = new List<SpecializationCount>();
		private ResourceAmounts mStartingResources = new ResourceAmounts();

		/// <summary>
		/// Each call appends a new entry, so calling twice for the same T lists that specialization
		/// twice rather than summing the counts.
		/// </summary>
		protected void addStartingSpecialization<T>(int count) where T : Specialization
		{
			mStartingSpecializations.Add(new SpecializationCount(TypeList<Specialization, SpecializationList>.find<T>(), count));
		}

		protected void addStartingResource<T>(int amount) where T : ResourceType
		{
			mStartingResources.add(TypeList<ResourceType, ResourceTypeList>.find<T>(), amount);
		}

		/// <summary>
		/// Builds one line per quantity as label, colon, value, separated by newlines with none
		/// after the last.
		/// </summary>
		protected void initStrings()
		{
			mCharacteristicsString =
				StringList.get("atmosphere_density") + ": " + getQuantityString(mAtmosphereDensity) + "\n" +
				StringList.get("light_amount") + ": " + getQuantityString(mLightAmount) + "\n" +
				StringList.get("sandstorm_risk") + ": " + getQuantityString(mSandstormRisk) + "\n" +
				StringList.get("solar_flare_risk") + ": " + getQuantityString(mSolarFlareRisk) + "\n" +
				StringList.get("meteor_risk") + ": " + getQuantityString(mMeteorRisk);
		}

		private static string getQuantityString(Quantity quantity)
		{
			return StringList.get("quantity_" + quantity.ToString().ToLowerInvariant());
		}

		/// <summary>
		/// Returns the planet's own list, not a copy, unlike getStartingResources.
		/// </summary>
		public List<SpecializationCount> getStartingSpecializations()
		{
			return mStartingSpecializations;
		}

		// A fresh copy, which the caller may add to.
		public ResourceAmounts getStartingResources()
		{
			return mStartingResources.clone();
		}

		public string getName()
		{
			return mName;
		}

		public string getDifficultyString()
		{
			return mDifficultyString;
		}

		public string getDescription()
		{
			return mDescription;
		}

		public string getCharacteristicsString()
		{
			return mCharacteristicsString;
		}

		public char getLetter()
		{
			return mLetter;
		}

		public int getMilestonesToUnlock()
		{
			return mMilestonesToUnlock;
		}

		public int getInitialMusicTrack()
		{
			return mInitialMusicTrack;
		}

		// A planet can be played once its definition assets exist.
		public bool isAvailable()
		{
			return mDefinition != null;
		}

		public PlanetDefinition getDefinition()
		{
			return mDefinition;
		}

		// The globe shown on the location screen.
		public GameObject getPrefab()
		{
			// The path uses the concrete class name, so renaming a planet class changes which
			// prefab loads.
			return ResourceUtil.loadPrefab("Prefabs/Planets/Prefab" + GetType().Name);
		}

		public GameObject[] getBackdrops()
		{
			// Reads mDefinition without a check, so call it only while isAvailable is true.
			return mDefinition.Backdrops;
		}

		public Quantity getLightAmount()
		{
			return mLightAmount;
		}

		public Quantity getAtmosphereDensity()
		{
			return mAtmosphereDensity;
		}

		public Quantity getSandstormRisk()
		{
			return mSandstormRisk;
		}

		public Quantity getSolarFlareRisk()
		{
			return mSolarFlareRisk;
		}

		public Quantity getMeteorRisk()
		{
			return mMeteorRisk;
		}

		public float getIntruderMinPrestige()
		{
			return mIntruderMinPrestige;
		}

		public int getExtraIntruders()
		{
			return mExtraIntruders;
		}

		public Texture2D loadTexture(TerrainTexture texture)
		{
			return ResourceList.loadTexture(mTextures[(int)texture]);
		}

		public Texture2D loadNormalMap(TerrainTexture texture)
		{
			// Looks up the normal map by the base texture path with _normal appended.
			return ResourceList.loadTexture(mTextures[(int)texture] + "_normal");
		}
	}
}
