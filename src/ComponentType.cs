/*
 * Base of the component kinds placed inside modules: data set by each kind's constructor (size,
 * costs, flags from ComponentFlags, what it consumes, stores and produces, who operates and
 * repairs it, grid figures, the statuses using it restores and the animations of its users).
 * Model and icon are found by the kind's class name, which is also its save key and help id; the
 * display name is the string keyed by it. Power and water figures are milli-units, negative for
 * consumption.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public abstract class ComponentType
	{
		protected GameObject mModel;
		protected Texture2D mIcon;
		protected float mRadius = 1.0f;
		protected float mWallSeparation;
		protected int mFlags;
		protected ResourceAmounts mConstructionCosts = new ResourceAmounts();
		protected int mEmbeddedResourceCount;
		protected List<ResourceType> mStoredResources;
		protected List<ResourceType> mResourceConsumption;
		protected int mHoldResourceCount = 1;
		protected List<ProductionItem> mProduction;
		protected List<Recipe> mRecipes;
		protected float mResourceProductionPeriod;
		protected ResourceType mConsumedResource;
		protected Specialization mOperatorSpecialization;
		protected ModuleType mOperatedModuleType;
		protected int mSurveyedConstructionCount;
		protected float mConditionDecayTime;
		protected float mRepairTime = 60.0f;
		protected int mPowerGeneration;
		protected int mWaterGeneration;
		protected int mOxygenGeneration;
		protected int mMaxUsers = 1;
		protected float[] mStatusRecoveryTimes = new float[(int)CharacterIndicator.Count];
		protected CharacterIndicator mPrimaryStatusRecovery = CharacterIndicator.Count;
		protected float mMaxUsageTime;
		protected float mUsageCooldown;
		protected List<CharacterAnimation> mUsageAnimations;
		protected CharacterAnimation[] mTransitionInAnimations;
		protected CharacterAnimation[] mTransitionOutAnimations;

		protected ComponentType()
		{
			mModel = ResourceUtil.loadPrefab("Prefabs/Components/Prefab" + GetType().Name);
			mIcon = ResourceList.loadTexture("Textures/Icons/Components/" + GetType().Name);
		}

		public GameObject createModel()
		{
			return Object.Instantiate(mModel);
		}

		public string getName()
		{
			return StringList.get(GetType().Name);
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public float getRadius()
		{
			return mRadius;
		}

		public float getWallSeparation()
		{
			return mWallSeparation;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public ResourceAmounts getConstructionCosts()
		{
			return mConstructionCosts;
		}

		public int getEmbeddedResourceCount()
		{
			return mEmbeddedResourceCount;
		}

		public List<ResourceType> getStoredResources()
		{
			return mStoredResources;
		}

		public List<ResourceType> getResourceConsumption()
		{
			return mResourceConsumption;
		}

		public int getHoldResourceCount()
		{
			return mHoldResourceCount;
		}

		public List<ProductionItem> getProduction()
		{
			return mProduction;
		}

		public List<Recipe> getRecipes()
		{
			return mRecipes;
		}

		public float getResourceProductionPeriod()
		{
			return mResourceProductionPeriod;
		}

		public bool isProducer()
		{
			return mProduction != null;
		}

		// Characters bring its inputs
		public bool isTransformer()
		{
			return mResourceConsumption != null;
		}

		public ResourceType getConsumedResource()
		{
			return mConsumedResource;
		}

		public Specialization getOperatorSpecialization()
		{
			return mOperatorSpecialization;
		}

		public ModuleType getOperatedModuleType()
		{
			return mOperatedModuleType;
		}

		public int getSurveyedConstructionCount()
		{
			return mSurveyedConstructionCount;
		}

		public bool requiresMaintenance()
		{
			return mConditionDecayTime > 0.0f;
		}

		public float getConditionDecayTime()
		{
			return mConditionDecayTime;
		}

		public float getRepairTime()
		{
			return mRepairTime;
		}

		public int getPowerGeneration()
		{
			return mPowerGeneration;
		}

		public int getWaterGeneration()
		{
			return mWaterGeneration;
		}

		public int getOxygenGeneration()
		{
			return mOxygenGeneration;
		}

		public int getMaxUsers()
		{
			return mMaxUsers;
		}

		// Seconds of use that restore the status from empty to full; 0 if it does not restore it
		public float getStatusRecoveryTime(CharacterIndicator indicator)
		{
			return mStatusRecoveryTimes[(int)indicator];
		}

		public CharacterIndicator getPrimaryStatusRecovery()
		{
			return mPrimaryStatusRecovery;
		}

		public float getMaxUsageTime()
		{
			return mMaxUsageTime;
		}

		public float getUsageCooldown()
		{
			return mUsageCooldown;
		}

		public List<CharacterAnimation> getUsageAnimations()
		{
			return mUsageAnimations;
		}

		public CharacterAnimation[] getTransitionInAnimations()
		{
			return mTransitionInAnimations;
		}

		public CharacterAnimation[] getTransitionOutAnimations()
		{
			return mTransitionOutAnimations;
		}

		public string getUsageDescription()
		{
			return StringList.get("using", getName());
		}

		public string getPassiveUsageDescription(string characterName)
		{
			return StringList.get("used_by", characterName);
		}
	}
}
