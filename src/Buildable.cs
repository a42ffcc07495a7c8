/*
 * Adds a construction lifecycle to selectables: a buildable is placed, receives delivered
 * materials that pay off its pending costs, is built by characters over time, and ends in the
 * built state. onUserPlaced must run before building, because it sets progress to zero, copies the
 * cost into the pending amounts and fixes the number of build stages. While building, updateBuild
 * raises progress and consumes stored materials one by one. onBuilt then clears the materials, the
 * pending costs and the progress indicator. State, progress, materials and pending costs
 * round-trip through XML, and static helpers choose which buildable a character should bring
 * materials to.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public abstract class Buildable : Selectable
	{	// Protected member variables
		/// <summary>
		/// Holds 0 to 1 during construction and -1 before placement and after completion.
		/// getBuildProgress returns 0 whenever the indicator value is not valid.
		/// </summary>
		protected Indicator mBuildProgress = null;
		protected BuildableState mState = BuildableState.New;
		/// <summary>
		/// Null until the first accepted delivery, and null again after onBuilt.
		/// </summary>
		protected ResourceArray mConstructionMaterials = null;
		/// <summary>
		/// Null before placement and after onBuilt. addConstructionMaterial lowers it one unit per
		/// delivery.
		/// </summary>
		protected ResourceAmounts mPendingConstructionCosts = null;
		protected List<Indicator> mIndicators = null;
		protected bool mEnabled = true;
		protected bool mValidPosition = true;
		/// <summary>
		/// Set in onPlaced to the cost's total unit count. It divides the progress rate and decides
		/// when materials are consumed.
		/// </summary>
		protected int mBuildStages = 1;
		#region Constructors
		public Buildable()
		{
			mIndicators = new List<Indicator>();

			mBuildProgress = new Indicator(StringList.get("build_progress"), ResourceList.StaticIcons.Build, IndicatorType.Progress, 0f, 1f);
			mBuildProgress.setValue(-1f);
			mIndicators.Add(mBuildProgress);

			mPendingConstructionCosts = null;
		}
		#endregion
		#region Public virtual methods
		public virtual bool isHighPriority()
		{
			return false;
		}
		/// <summary>
		/// Materials still held are set back to idle rather than destroyed.
		/// </summary>
		public override void destroy()
		{	// Call base first
			base.destroy();
			// Clear construction materials
			if(mConstructionMaterials != null)
			{	// Set construction materials to idle
				for(int i = 0, count = mConstructionMaterials.getCount(); i < count; i++)
				{
					mConstructionMaterials.getItem(i).setState(Resource.State.Idle);
				}
			}
		}
		#endregion
		#region Public non-virtual methods
		public BuildableState getState()
		{
			return mState;
		}
		public float getBuildProgress()
		{
			if(mBuildProgress.isValidValue())
			{
				return mBuildProgress.getValue();
			}
			return 0f;
		}
		public ResourceAmounts getPendingConstructionCosts()
		{
			return mPendingConstructionCosts;
		}
		/// <summary>
		/// Works on a clone of the pending costs and removes one unit for every other character
		/// that is carrying a resource or heading for one. Example: with 3 metal pending and two
		/// other characters carrying metal, 1 metal remains. Requires the pending costs to be
		/// non-null.
		/// </summary>
		public ResourceAmounts getPredictedPendingConstructionCosts(Character excludecharacter)
		{
			ResourceAmounts pendingConstructionCosts = mPendingConstructionCosts.clone();
			// Check characters targeting this
			for(int i = 0; i < mTargeters.Count; i++)
			{
				Selectable targeter = mTargeters[i];
				Character targetingCharacter = targeter as Character;
				if(targetingCharacter != null && excludecharacter != targetingCharacter)
				{
					Resource resource = targetingCharacter.getLoadedResource();
					if(resource != null)
					{
						pendingConstructionCosts.remove(resource.getResourceType(), 1);
					}
					else
					{	// Check indirect resource (Should be more reliable than checking target, which is erased when reaching resource while targeting construction)
						Resource indirectResource = targetingCharacter.getIndirectTargetResource();
						if(indirectResource != null && !indirectResource.isDestroyed())
						{
							pendingConstructionCosts.remove(indirectResource.getResourceType(), 1);
						}
					}
				}
			}
			return pendingConstructionCosts;
		}
		public virtual bool isAwaitingBuilder()
		{
			return mState == BuildableState.Placed && (mPendingConstructionCosts == null || mPendingConstructionCosts.isEmpty());
		}
		public virtual bool isAwaitingMaterials()
		{
			return !isDestroyed() && mState == BuildableState.Placed	&& mPendingConstructionCosts != null && !mPendingConstructionCosts.isEmpty();
		}
		public virtual bool isHighPriorityConstruction()
		{
			return false;
		}
		/// <summary>
		/// A resource whose type is not among the pending costs is ignored and not stored.
		/// Otherwise it is kept and exactly one unit of its type is removed from the pending costs.
		/// </summary>
		public void addConstructionMaterial(Resource resource)
		{	// Safety check
			if(mPendingConstructionCosts.containsResourceType(resource.getResourceType()))
			{	// Create material array on-the-fly (May not be needed for everything being built)
				if(mConstructionMaterials == null)
				{
					mConstructionMaterials = new ResourceArray();
				}
				// Add construction material
				mConstructionMaterials.add(resource);
				// Remove corresponding pending costs item
				mPendingConstructionCosts.remove(resource.getResourceType(), 1);
			}
		}
		/// <summary>
		/// calculateCost must return non-null here. Later decrements work on the clone, not on the
		/// object calculateCost returns.
		/// </summary>
		public void onUserPlaced()
		{
			mBuildProgress.setValue(0f);
			mPendingConstructionCosts = calculateCost().clone();
			onPlaced();
		}
		/// <summary>
		/// The stage count is the cost's total amount: 2 units of one type plus 3 of another gives
		/// 5 stages. calculateCost must be non-null here too.
		/// </summary>
		public virtual void onPlaced()
		{
			mState = BuildableState.Placed;
			if(mPendingConstructionCosts != null)
			{	// Set name for PendingConstructionCosts
				mPendingConstructionCosts.setName(StringList.get("pending_resources"));
			}
			// NOTE: Current implementation uses number of consumed resource as degree of buildProgress, based on step size which equals time
			mBuildStages = calculateCost().getTotalAmount();
		}
		public virtual void startBuilding()
		{
			mState = BuildableState.Building;
		}
		public virtual void onBuilt()
		{
			mState = BuildableState.Built;
			// Clear construction materials
			if(mConstructionMaterials != null)
			{
				mConstructionMaterials.destroyAll();
				mConstructionMaterials = null;
			}
			// Remove build progress indicator
			mIndicators.Remove(mBuildProgress);
			mBuildProgress.setValue(-1f);
			mPendingConstructionCosts = null;
		}
		/// <summary>
		/// Each call adds timeStep*0.4/stages, so the whole build takes stages/0.4 time units; 5
		/// stages take 12.5. When increase reports completion, onBuilt runs and true is returned.
		/// </summary>
		public virtual bool updateBuild(float timeStep)
		{
			if(mBuildProgress.increase(timeStep * 0.4f / mBuildStages))
			{	// Registar as built
				onBuilt();
				return true;
			}
			// Destroy one construction material per step
			int currentStage = (int)(mBuildStages*mBuildProgress.getValue());	// Track rate of destruction vs stages
			if(mConstructionMaterials != null && currentStage > mBuildStages-mConstructionMaterials.getCount())
			{
				mConstructionMaterials.destroyLast();
			}
			return false;
		}
		public override string getDescription()
		{
			string description = base.getDescription();

			if(DebugManager.getInstance().showExtraDescriptionInfo())
			{
				description += "State: " + stateToString(mState) + "\n";
				description += "Position: " + getPosition() + "\n";

				// Show construction materials
				if(mConstructionMaterials != null)
				{
					description += "Construction materials: " + mConstructionMaterials.ToString() + "\n";
				}
			}
			return description;
		}
		public bool isBuilt()
		{
			return mState == BuildableState.Built;
		}
		public virtual Location getBuildLocation()
		{
			return Location.Exterior;
		}
		public virtual ResourceAmounts calculateCost()
		{
			return null;
		}
		/// <summary>
		/// Built buildables return two thirds of each cost amount rounded to nearest, so 3 gives 2,
		/// 2 gives 1 and 1 gives 1. Unbuilt ones return null, so recycle drops nothing.
		/// </summary>
		public override ResourceAmounts calculateRecycleAmounts()
		{
			if(isBuilt())
			{
				ResourceAmounts materials = calculateCost();
				foreach(ResourceAmount resourceAmount in materials)
				{
					resourceAmount.setAmount(Mathf.RoundToInt(resourceAmount.getAmount() * 0.666f));
				}
				return materials;
			}
			return null;
		}
		public override ICollection<Indicator> getIndicators()
		{
			return mIndicators;
		}
		public bool isEnabled()
		{
			return mEnabled;
		}
		public virtual void setEnabled(bool enabled)
		{
			mEnabled = enabled;
		}
		public virtual bool canBeDisabled()
		{
			return true;
		}
		/// <summary>
		/// The state is written as its integer value, so the order of BuildableState values must
		/// stay stable for saved data to load. The optional children are written only when present.
		/// </summary>
		public virtual void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeBool(node, "enabled", mEnabled);
			Serialization.serializeInt(node, "state", (int)mState);
			Serialization.serializeFloat(node, "build-progress", mBuildProgress.getValue());

			// Construction materials
			if(mConstructionMaterials != null)
			{
				mConstructionMaterials.serialize(node, "construction-materials");
			}
			// Pending construction costs
			if(mPendingConstructionCosts != null)
			{
				mPendingConstructionCosts.serialize(node, "pending-construction-costs");
			}
		}
		/// <summary>
		/// When an optional child is missing, its field keeps its current value.
		/// </summary>
		public virtual void deserialize(XmlNode node)
		{
			mEnabled = Serialization.deserializeBool(node["enabled"]);
			mState = (BuildableState)Serialization.deserializeInt(node["state"]);
			mBuildProgress.setValue(Serialization.deserializeFloat(node["build-progress"]));

			// For construction materials
			if(node["construction-materials"] != null)
			{
				mConstructionMaterials = new ResourceArray();
				mConstructionMaterials.deserialize(node["construction-materials"]);
			}
			// For pending construction costs
			if(node["pending-construction-costs"] != null)
			{
				mPendingConstructionCosts = new ResourceAmounts();
				mPendingConstructionCosts.deserialize(node["pending-construction-costs"]);
			}
		}
		public virtual bool isDamaged(Specialization specialization)
		{
			return false;
		}
		public virtual bool repair(float amount)
		{	// Reported as repaired
			return false;
		}
		#endregion
		#region Color methods
		protected static readonly Color ColorPlacing = new Color(0.5f, 1f, 1f, 0.5f);
		protected static readonly Color ColorInvalid = new Color(1f, 0f, 0f, 0.5f);
		protected static readonly Color ColorUnderConstruction = new Color(0.33f, 0.33f, 0.33f, 1f);
		protected static readonly Color ColorPowerOff = new Color(0.5f, 0.5f, 0.4f, 1f);
		protected static readonly Color ColorNoWater = new Color(0.5f, 0.5f, 1f, 1f);
		protected static readonly Color ColorLowOxygen = new Color(1f, 0.5f, 0.5f, 1f);
		protected static readonly Color ColorUnlinkable = new Color(0.25f, 0.25f, 0.25f, 1f);
		protected static readonly Color ColorNormal = Color.white;

		/// <summary>
		/// Applies the invalid or placing tint immediately.
		/// </summary>
		public void setValidPosition(bool validPosition)
		{
			mValidPosition = validPosition;
			setColor(!validPosition ? ColorInvalid : ColorPlacing, true);
		}
		public bool isValidPosition()
		{
			return mValidPosition;
		}
		#endregion
		#region Tick methods
		/// <summary>
		/// A buildable left without targeters while building drops back to Placed, keeping its
		/// progress.
		/// </summary>
		public virtual void tick(float timeStep)
		{
			if(mState == BuildableState.Building && !anyTargeters())
			{
				mState = BuildableState.Placed;
			}
		}
		#endregion
		#region CharacterStatusManager
		public virtual bool isSurvivable(Character character)
		{	// Should be overridden if true
			return false;
		}
		#endregion
		#region Repair
		public virtual ResourceType getRepairResource()
		{	// Should be overridden
			return null;
		}
		public virtual float getRepairRadius()
		{	// Default to radius
			return getRadius();
		}
		public virtual float getRepairTime()
		{	// Default to minute
			return 60f;
		}
		#endregion

		/// <summary>
		/// direction points from the character to the centre, and the target sits 0.5 beyond the
		/// radius on the character's side. If the character stands at the centre, the direction is
		/// zero and the target is the centre.
		/// </summary>
		public virtual Vector3 getBuildTarget(Vector3 currentPosition, out Vector3 direction)
		{
			direction = (getPosition() - currentPosition).normalized;
			// Not exact - should be on circumference of bounding circle in the direction of the character
			Vector3 target = getPosition() - direction*(getRadius() + 0.5f);
			return target;
		}

		#region Static methods
		/// <summary>
		/// Constructions are searched only when going outside is allowed. When both kinds are
		/// found, one of them gets 20 added to its distance, depending on the character's location,
		/// and the smaller distance wins, with ties going to the component. Example: an exterior
		/// character with a construction at 15 and a component at 30 compares 35 against 30 and
		/// picks the component.
		/// </summary>
		public static Buildable findAwaitingMaterials(Character character, ResourceType resourceType)
		{
			Buildable construction = null;
			if(SecurityManager.getInstance().isGoingOutsideAllowed())
			{
				construction = Construction.findConstructionAwaitingMaterials(character, resourceType);
			}
			Buildable component = ConstructionComponent.findComponentAwaitingMaterials(character, resourceType);
			if(construction != null && component == null)
			{
				return construction;
			}
			else if(construction == null && component != null)
			{
				return component;
			}
			else if(construction != null && component != null)
			{
				Vector3 offset;
				float constructionDistance, componentDistance;

				offset = construction.getPosition() - character.getPosition();
				constructionDistance = offset.magnitude;

				offset = component.getPosition() - character.getPosition();
				componentDistance = offset.magnitude;

				if(character.getLocation() == Location.Exterior)
				{	// Encourage interior construction
					constructionDistance += 20f;
				}
				else
				{	// Encourage exterior construction
					componentDistance += 20f;
				}

				return constructionDistance < componentDistance ? construction : component;
			}
			return null;
		}
		/// <summary>
		/// Entries are ordered by their float key, and the comparer keeps duplicate keys.
		/// Constructions are still skipped during alerts.
		/// </summary>
		public static IList<Buildable> findAwaitingMaterials(Character character)
		{	// Use sorted list to automatically sort by distance
			SortedList<float, Buildable> buildables = new SortedList<float, Buildable>(new DuplicateKeyComparer<float>());
			// Construction should get higher priority - add them first to list
			if(SecurityManager.getInstance().isGoingOutsideAllowed())
			{
				Construction.findConstructionAwaitingMaterials(character, buildables);
			}
			ConstructionComponent.findConstructionAwaitingMaterials(character, buildables);
			// Return as a list
			return buildables.Values;
		}

		/// <summary>
		/// Any value other than the four listed states, including Unknown, maps to "Unknown".
		/// </summary>
		public static string stateToString(BuildableState state)
		{
			switch(state)
			{
				case BuildableState.Placing:	return "Placing";
				case BuildableState.Placed:		return "Placed";
				case BuildableState.Building:	return "Building";
				case BuildableState.Built:	return "Built";
				default:										return "Unknown";
			}
		}
		#endregion
	}
}
