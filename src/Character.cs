/*
 * Base of every living being in the colony (colonists, visitors, bots). Each one has a
 * specialization, one Indicator per need (0 to 1), a target and an indirect target, maybe a carried
 * resource and a condition, and a state. The static registry runs them every frame: idle characters
 * try their go-rules, and arriving at a target tries the target rules, which start interactions.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class Character : Selectable
	{
		// Capability flags, tested through hasFlag (the specialization's flags)
		public static class Flag
		{
			public const int Build = 2;
			public const int UsesSparks = 8;
		}

		protected enum State
		{
			Idle,
			Walking,
			WaitingForAirlock,
			Interacting,
			Dead
		}

		protected const float Height = 1.8f;
		protected const float Radius = 0.5f;
		private const float WalkSpeed = 3.0f;
		// Seconds spent in an airlock while it cycles
		private const float AirlockTime = 2.0f;
		// Seconds to refill oxygen in breathable air, and the volume breathed each second there
		private const float OxygenRefillTime = 10.0f;
		private const float OxygenConsumption = 1.0f;
		private const float MealVarietyMoraleBonus = 0.1f;

		// The sign each need shows when low (comfort shows none)
		private static readonly SignType[] IndicatorSigns = { SignType.Health, SignType.Food, SignType.Water, SignType.Oxygen, SignType.Sleep, SignType.Morale, SignType.Unknown, SignType.Condition };

		protected static List<Character> mCharacters = new List<Character>();

		protected int mId;
		protected string mName;
		protected Specialization mSpecialization;
		protected GameObject mObject;
		protected Location mLocation;
		protected State mState;
		protected bool mDestroyed;

		// Runtime status bits: 1 armed, 2 hostile
		protected int mStatusFlags;
		// The gun held while armed
		private Resource mWeapon;

		// One per CharacterIndicator, null for the needs this kind does not have
		protected Indicator[] mIndicators = new Indicator[(int)CharacterIndicator.Count];
		protected Condition mCondition;

		protected Target mTarget;
		protected Selectable mIndirectTarget;
		protected Resource mIndirectTargetResource;
		protected Resource mLoadedResource;

		// Hand bone and tool tip of the model, null when it has none
		protected Transform mAnchorPoint;
		protected Transform mParticlePoint;

		protected AiRuleSet mRuleSet;
		// Seconds each need takes to run out from full; 0 for those that only change by events
		protected float[] mDecayTimes = new float[(int)CharacterIndicator.Count];
		private List<Indicator> mIndicatorList = new List<Indicator>();

		// The walk under way: its path (null while the search waits), the next node, where it ends,
		// and the airlock it leads to when the target is on the other side
		private NavigationPath mPath;
		private int mPathIndex;
		private Vector3 mWalkDestination;
		private Module mAirlock;
		private float mAirlockTime;

		private ResourceSubtype mLastMeal;
		// Game time from which each component type used may be used again
		private Dictionary<ComponentType, double> mUsableTimes = new Dictionary<ComponentType, double>();

		protected Character(Specialization specialization, Vector3 position, Location location)
		{
			mDescriptionItems = new ListWrapper<DescriptionItem>();
			mId = Singleton<IdGenerator>.getInstance().generate();
			mSpecialization = specialization;
			mLocation = location;
			mObject = new GameObject();
			GameObject model = Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Characters/Prefab" + specialization.GetType().Name));
			model.transform.SetParent(mObject.transform, false);
			mObject.transform.position = position;
			mCharacters.Add(this);
		}

		// Called by the kind's constructor once the name is known
		protected void setName(string name)
		{
			mName = name;
			mObject.name = GetType().Name + " (" + name + ")";
		}

		protected void addIndicator(CharacterIndicator characterIndicator, string name, Texture2D icon, float decayTime)
		{
			Indicator indicator = new Indicator(StringList.get(name), icon, IndicatorType.Normal, 1.0f, 1.0f, IndicatorSigns[(int)characterIndicator]);
			mIndicators[(int)characterIndicator] = indicator;
			mIndicatorList.Add(indicator);
			mDecayTimes[(int)characterIndicator] = decayTime;
		}

		#region Registry
		// Bots are the kinds with a trade value
		public static Character create(Specialization specialization, Vector3 position, Location location)
		{
			if (specialization.getValue() > 0)
			{
				return new Bot(specialization, position, location);
			}
			return new Colonist(specialization, position, location);
		}

		public static void updateAll(float timeStep, int frameIndex)
		{
			// Characters created meanwhile (bots) start next frame; those boarding ships go
			foreach (Character character in mCharacters.ToArray())
			{
				if (!character.isDead())
				{
					character.update(timeStep);
				}
			}
		}

		public static void serializeAll(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (Character character in mCharacters)
			{
				character.serialize(node, "character");
			}
		}

		// Visitors and intruders come back with their ship, the others by their specialization;
		// a loaded character starts idle (or in its saved interaction)
		public static void deserializeAll(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				System.Type type = System.Type.GetType("Planetbase." + Serialization.deserializeType(child));
				Vector3 position = Serialization.deserializeVector3(child["position"]);
				Location location = (Location)Serialization.deserializeInt(child["location"]);
				Character character = type == typeof(Visitor) || type == typeof(Intruder) ?
					(Character)System.Activator.CreateInstance(type, position, Serialization.deserializeSelectable(child["owned-ship"])) :
					create(TypeList<Specialization, SpecializationList>.find(Serialization.deserializeString(child["specialization"])), position, location);
				character.deserialize(child);
			}
		}

		public static Character find(int id)
		{
			return mCharacters.Find(character => character.mId == id);
		}

		private void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeString(node, "name", mName);
			Serialization.serializeString(node, "specialization", mSpecialization.GetType().Name);
			Serialization.serializeVector3(node, "position", getPosition());
			Serialization.serializeQuaternion(node, "orientation", getRotation());
			Serialization.serializeInt(node, "location", (int)mLocation);
			Serialization.serializeBool(node, "dead", isDead());
			Serialization.serializeInt(node, "status-flags", mStatusFlags);
			Serialization.serializeSelectable(node, "owned-ship", this is Human ? ((Human)this).getOwnedShip() : null);
			Serialization.serializeSelectable(node, "loaded-resource", mLoadedResource);
			Serialization.serializeSelectable(node, "weapon", mWeapon);
			XmlNode indicatorsNode = Serialization.createNode(node, "indicators");
			for (int i = 0; i < (int)CharacterIndicator.Count; ++i)
			{
				if (mIndicators[i] != null)
				{
					Serialization.serializeFloat(indicatorsNode, ((CharacterIndicator)i).ToString().ToLowerInvariant(), mIndicators[i].getValue());
				}
			}
			if (mCondition != null)
			{
				mCondition.serialize(node, "condition");
			}
		}

		// Resources are loaded first: the carried ones are taken back into the hand
		private void deserialize(XmlNode node)
		{
			mId = Serialization.deserializeId(node["id"]);
			setName(Serialization.deserializeString(node["name"]));
			mObject.transform.rotation = Serialization.deserializeQuaternion(node["orientation"]);
			mLocation = (Location)Serialization.deserializeInt(node["location"]);
			foreach (XmlNode indicatorNode in node["indicators"].ChildNodes)
			{
				mIndicators[(int)System.Enum.Parse(typeof(CharacterIndicator), indicatorNode.Name, true)].setValue(Serialization.deserializeFloat(indicatorNode));
			}
			if (node["condition"] != null)
			{
				mCondition = Condition.create(node["condition"]);
			}
			mWeapon = (Resource)Serialization.deserializeSelectable(node["weapon"]);
			if (mWeapon != null)
			{
				loadResource(mWeapon);
				mLoadedResource = null;
			}
			Resource loadedResource = (Resource)Serialization.deserializeSelectable(node["loaded-resource"]);
			if (loadedResource != null)
			{
				loadResource(loadedResource);
			}
			mStatusFlags = Serialization.deserializeInt(node["status-flags"]);
			if (Serialization.deserializeBool(node["dead"]))
			{
				mState = State.Dead;
			}
		}

		public static void destroyAll()
		{
			foreach (Character character in mCharacters.ToArray())
			{
				character.destroy();
			}
			mCharacters.Clear();
		}

		// Living characters of type T
		public static int getCountOfType<T>() where T : Character
		{
			int count = 0;
			foreach (Character character in mCharacters)
			{
				if (character is T && !character.isDead())
				{
					count++;
				}
			}
			return count;
		}

		// The nearest character under the ray, or null: each one fills a box of its height and radius
		public static Character selectionCast(Ray ray, out float distance)
		{
			Character nearestCharacter = null;
			distance = float.PositiveInfinity;
			foreach (Character character in mCharacters)
			{
				Vector3 size = new Vector3(character.getRadius() * 2.0f, character.getHeight(), character.getRadius() * 2.0f);
				Bounds bounds = new Bounds(character.getPosition() + Vector3.up * character.getHeight() * 0.5f, size);
				float characterDistance;
				if (bounds.IntersectRay(ray, out characterDistance) && characterDistance < distance)
				{
					distance = characterDistance;
					nearestCharacter = character;
				}
			}
			return nearestCharacter;
		}

		// The nearest other living character, or null
		public static Character findNearestCharacter(Character from)
		{
			Character nearestCharacter = null;
			float nearestSqrDistance = float.MaxValue;
			foreach (Character character in mCharacters)
			{
				if (character != from && !character.isDead())
				{
					float sqrDistance = (character.getPosition() - from.getPosition()).sqrMagnitude;
					if (sqrDistance < nearestSqrDistance)
					{
						nearestSqrDistance = sqrDistance;
						nearestCharacter = character;
					}
				}
			}
			return nearestCharacter;
		}

		// The nearest character the restorer's specialization restores, not already being restored
		public static Character findRestoreable(Character restorer)
		{
			Character nearestCharacter = null;
			float nearestSqrDistance = float.MaxValue;
			foreach (Character character in mCharacters)
			{
				if (character != restorer && !character.isDead() && character.needsRestoring() && character.getRestorerSpecialization() == restorer.getSpecialization() && character.getPotentialUserCount(restorer) == 0)
				{
					float sqrDistance = (character.getPosition() - restorer.getPosition()).sqrMagnitude;
					if (sqrDistance < nearestSqrDistance)
					{
						nearestSqrDistance = sqrDistance;
						nearestCharacter = character;
					}
				}
			}
			return nearestCharacter;
		}

		// Everyone re-evaluates what to do when the alert state changes: walks are dropped
		public static void onAlert()
		{
			foreach (Character character in mCharacters)
			{
				if (character.mState == State.Walking || character.mState == State.WaitingForAirlock)
				{
					character.setIdle();
				}
			}
		}

		// Those in the hit construction are hurt as in a mining accident, humans with injuries
		public static void onMeteorImpact(Construction construction)
		{
			foreach (Character character in mCharacters)
			{
				Vector3 offset = character.getPosition() - construction.getPosition();
				offset.y = 0.0f;
				if (!character.isDead() && offset.magnitude < construction.getRadius())
				{
					character.decayIndicator(CharacterIndicator.Health, Random.Range(0.3f, 0.6f));
					if (character is Human)
					{
						((Human)character).setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
					}
				}
			}
		}

		// The characters that were inside a removed construction are now outside
		public static void setExterior(Construction construction)
		{
			foreach (Character character in mCharacters)
			{
				Vector3 offset = character.getPosition() - construction.getPosition();
				offset.y = 0.0f;
				if (character.mLocation == Location.Interior && offset.magnitude < construction.getRadius())
				{
					character.mLocation = Location.Exterior;
					if (character.mState == State.Walking || character.mState == State.WaitingForAirlock)
					{
						character.setIdle();
					}
				}
			}
		}
		#endregion

		#region Selectable
		public override string getName()
		{
			return mName;
		}

		public override Texture2D getIcon()
		{
			return mSpecialization.getIcon();
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override GameObject getSelectionModel()
		{
			return mObject;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public override float getHeight()
		{
			return Height;
		}

		public override float getRadius()
		{
			return Radius;
		}

		public override Location getLocation()
		{
			return mLocation;
		}

		public override int getId()
		{
			return mId;
		}

		public override bool isDestroyed()
		{
			return mDestroyed;
		}

		public override void destroy()
		{
			base.destroy();
			Object.Destroy(mObject);
			mDestroyed = true;
			mCharacters.Remove(this);
		}

		public override ICollection<Indicator> getIndicators()
		{
			return mIndicatorList;
		}

		// Adds what the character is doing in its interaction
		public override string getDescription()
		{
			string description = base.getDescription();
			Interaction interaction = getFirstInteraction();
			if (interaction != null && interaction.getCharacter() == this)
			{
				description += interaction.getDescription();
			}
			return description;
		}

		// Starting an interaction ends the walk to it; ending it leaves the character idle
		public override void addInteraction(Interaction interaction)
		{
			base.addInteraction(interaction);
			if (interaction.getCharacter() == this)
			{
				setTarget(null);
				mState = State.Interacting;
				Transform anchorPoint = interaction.getAnchorPoint();
				if (anchorPoint != null)
				{
					setPosition(anchorPoint.position);
					mObject.transform.rotation = anchorPoint.rotation;
				}
				List<CharacterAnimation> animations = interaction.getCharacterAnimations(this);
				if (animations != null && animations.Count > 0)
				{
					playAnimation(animations[0], WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade);
				}
			}
		}

		public override void removeInteraction(Interaction interaction)
		{
			base.removeInteraction(interaction);
			// Using a component to restore a status starts its type's cooldown
			ConstructionComponent component = interaction.getSelectable() as ConstructionComponent;
			if (interaction.getCharacter() == this && component != null && interaction.isRestoreStatusInteraction())
			{
				mUsableTimes[component.getComponentType()] = Singleton<Colony>.getInstance().getGameTime() + component.getComponentType().getUsageCooldown();
			}
			if (interaction.getCharacter() == this && !isDead())
			{
				setIdle();
			}
		}
		#endregion

		#region Kind and status
		public Specialization getSpecialization()
		{
			return mSpecialization;
		}

		public bool hasFlag(int flag)
		{
			return mSpecialization.hasFlag(flag);
		}

		public bool hasStatusFlag(int flag)
		{
			return (mStatusFlags & flag) != 0;
		}

		public Condition getCondition()
		{
			return mCondition;
		}

		public bool isDead()
		{
			return mState == State.Dead;
		}

		public bool isWaitingForAirlock()
		{
			return mState == State.WaitingForAirlock;
		}

		public abstract bool requiresOxygen();

		// No condition and no need very low
		public bool isFitForWork()
		{
			return !isDead() && mCondition == null && !isAnyIndicatorAtOrBelow(IndicatorLevel.VeryLow);
		}

		// Looser than isFitForWork: no need extremely low
		public bool isFitForCriticalWork()
		{
			return !isDead() && !isAnyIndicatorAtOrBelow(IndicatorLevel.ExtremelyLow);
		}

		private bool isAnyIndicatorAtOrBelow(IndicatorLevel level)
		{
			foreach (Indicator indicator in mIndicatorList)
			{
				if (indicator.getLevel() <= level)
				{
					return true;
				}
			}
			return false;
		}

		// Multiplies building, repairing, operating and their animations: from half speed with no
		// morale to full speed with full morale (1 for those without morale)
		public float getWorkSpeed()
		{
			Indicator morale = mIndicators[(int)CharacterIndicator.Morale];
			return morale != null ? 0.5f + 0.5f * morale.getRatio() : 1.0f;
		}

		// Time left before this component type may be used again, 0 when usable now
		public float getUsageCooldown(ComponentType componentType)
		{
			double usableTime;
			if (mUsableTimes.TryGetValue(componentType, out usableTime))
			{
				return Mathf.Max((float)(usableTime - Singleton<Colony>.getInstance().getGameTime()), 0.0f);
			}
			return 0.0f;
		}

		// A meal unlike the last one raises morale
		public void onMealEaten(ResourceSubtype subtype)
		{
			if (subtype != mLastMeal)
			{
				restoreStatus(CharacterIndicator.Morale, MealVarietyMoraleBonus);
			}
			mLastMeal = subtype;
		}
		#endregion

		#region Indicators
		public bool isStatusSuboptimal(CharacterIndicator indicator)
		{
			Indicator status = mIndicators[(int)indicator];
			return status != null && status.getLevel() != IndicatorLevel.Optimal;
		}

		public bool isStatusMaxedOut(CharacterIndicator indicator)
		{
			Indicator status = mIndicators[(int)indicator];
			return status != null && status.isMaxedOut();
		}

		public bool isIndicatorLow(CharacterIndicator indicator)
		{
			Indicator status = mIndicators[(int)indicator];
			return status != null && status.isLow();
		}

		public bool isIndicatorLessOrEqual(CharacterIndicator indicator, IndicatorLevel level)
		{
			Indicator status = mIndicators[(int)indicator];
			return status != null && status.getLevel() <= level;
		}

		// Any need low
		public bool isLowStatus()
		{
			foreach (Indicator status in mIndicators)
			{
				if (status != null && status.isLow())
				{
					return true;
				}
			}
			return false;
		}

		// Raises the need by this fraction of full; true once it is full
		public bool restoreStatus(CharacterIndicator indicator, float amount)
		{
			Indicator status = mIndicators[(int)indicator];
			return status != null && status.increase(amount);
		}

		public void decayIndicator(CharacterIndicator indicator, float amount)
		{
			Indicator status = mIndicators[(int)indicator];
			if (status != null)
			{
				status.decrease(amount);
			}
		}
		#endregion

		#region Restoring by others
		// Hurt or sick (a human), or worn (a bot)
		public bool needsRestoring()
		{
			return isStatusSuboptimal(CharacterIndicator.Health) || isStatusSuboptimal(CharacterIndicator.Condition) || mCondition != null;
		}

		// Heals or repairs by this fraction; true when done: health or integrity full, condition cured
		public bool restore(float amount)
		{
			if (restoreStatus(CharacterIndicator.Health, amount) || restoreStatus(CharacterIndicator.Condition, amount))
			{
				mCondition = null;
				return true;
			}
			return false;
		}

		public abstract Specialization getRestorerSpecialization();

		// The resource the restorer needs, or null
		public abstract ResourceType getRestoringResource();
		#endregion

		#region Carrying
		public bool isLoaded()
		{
			return mLoadedResource != null;
		}

		public Resource getLoadedResource()
		{
			return mLoadedResource;
		}

		public bool isCarrying(ResourceType resourceType)
		{
			return mLoadedResource != null && mLoadedResource.getResourceType() == resourceType;
		}

		// Picks the resource up into the hand
		public void loadResource(Resource resource)
		{
			Transform hand = mAnchorPoint != null ? mAnchorPoint : mObject.transform;
			resource.detach();
			resource.setPosition(hand.position + Vector3.up * Height * 0.5f);
			resource.getGameObject().transform.SetParent(hand, true);
			resource.setState(Resource.State.Loaded);
			resource.setCarrier(this);
			// A gun fetched for combat arms the hands instead of loading them
			if (resource.getResourceType() is Gun && Singleton<SecurityManager>.getInstance().isSpecializationCombating(mSpecialization))
			{
				mWeapon = resource;
				mStatusFlags |= 1;
			}
			else
			{
				mLoadedResource = resource;
			}
		}

		// Lets go of the carried resource, leaving it in that state
		public void unloadResource(Resource.State state)
		{
			releaseResource().drop(state);
		}

		// Puts the carried resource in a free storage slot of the module
		public void storeResource(Module module)
		{
			StorageSlot slot = module.findStorageSlot(getPosition());
			Resource resource = releaseResource();
			if (slot != null)
			{
				slot.addResource(resource);
			}
			else
			{
				resource.drop(Resource.State.Idle);
			}
		}

		// Puts the carried resource in the component's container
		public void embedResource(ConstructionComponent component, Resource.State state)
		{
			Resource resource = releaseResource();
			component.getResourceContainer().add(resource);
			resource.setState(state);
		}

		// Destroys the carried resource, if any: the hands are empty
		public void destroyResource()
		{
			if (mLoadedResource != null)
			{
				releaseResource().destroy();
			}
		}

		private Resource releaseResource()
		{
			Resource resource = mLoadedResource;
			mLoadedResource = null;
			resource.setCarrier(null);
			return resource;
		}
		#endregion

		#region Targets
		public Target getTarget()
		{
			return mTarget;
		}

		// The character registers as a targeter of what it walks to
		private void setTarget(Target target)
		{
			if (mTarget != null && mTarget.getSelectable() != null)
			{
				mTarget.getSelectable().removeTargeter(this);
			}
			mTarget = target;
			if (mTarget != null && mTarget.getSelectable() != null)
			{
				mTarget.getSelectable().addTargeter(this);
			}
		}

		// What the target is fetched for (a site, a transformer, a patient), kept until the next
		// goal; a fetched resource is remembered for it
		public void setIndirectTarget(Selectable indirectTarget)
		{
			if (mIndirectTarget != null)
			{
				mIndirectTarget.removeTargeter(this);
			}
			mIndirectTarget = indirectTarget;
			mIndirectTargetResource = null;
			if (indirectTarget != null)
			{
				indirectTarget.addTargeter(this);
				mIndirectTargetResource = getTargetResource();
			}
		}

		// The resource fetched for the indirect target
		public Resource getIndirectTargetResource()
		{
			return mIndirectTargetResource;
		}

		public Buildable getTargetBuildable()
		{
			return mTarget != null ? mTarget.getSelectable() as Buildable : null;
		}

		public ConstructionComponent getTargetComponent()
		{
			return mTarget != null ? mTarget.getSelectable() as ConstructionComponent : null;
		}

		public Construction getTargetConstruction()
		{
			return mTarget != null ? mTarget.getSelectable() as Construction : null;
		}

		public Character getTargetCharacter()
		{
			return mTarget != null ? mTarget.getSelectable() as Character : null;
		}

		public Resource getTargetResource()
		{
			return mTarget != null ? mTarget.getSelectable() as Resource : null;
		}
		#endregion

		#region Movement and animation
		// Walks to the target, through the airlock nearest to it when it is on the other side;
		// false (and idle) when there is no such airlock
		public bool startWalking(Target target)
		{
			setTarget(target);
			mAirlock = null;
			if (target.getLocation() != Location.Unknown && target.getLocation() != mLocation)
			{
				mAirlock = Module.findClosestAirlock(this, target.getPosition());
				if (mAirlock == null)
				{
					setIdle();
					return false;
				}
				walkTo(mAirlock.getPosition());
			}
			else
			{
				walkTo(target.getPosition());
			}
			return true;
		}

		private void walkTo(Vector3 destination)
		{
			mWalkDestination = destination;
			mPath = null;
			mPathIndex = 0;
			mState = State.Walking;
			NavigationGraph.requestPath(this);
			playAnimation(new CharacterAnimation(CharacterAnimationType.Walk), WrapMode.Loop, CharacterAnimation.PlayMode.CrossFade);
		}

		// Where the path search of the walk must lead
		public Vector3 getWalkDestination()
		{
			return mWalkDestination;
		}

		// The search's result, still filled in while its status is Processing
		public void setPath(NavigationPath path)
		{
			if (mState == State.Walking)
			{
				mPath = path;
			}
		}

		public void startWalking(Vector3 position, Location location)
		{
			startWalking(new Target(position, location));
		}

		// Also makes the selectable the target
		public void startWalking(Selectable selectable)
		{
			startWalking(new Target(selectable));
		}

		// Drops the target and the walk; the indirect target stays while something is carried
		public void setIdle(CharacterAnimation animation = null, CharacterAnimation.PlayMode playMode = CharacterAnimation.PlayMode.CrossFade)
		{
			setTarget(null);
			if (mLoadedResource == null)
			{
				setIndirectTarget(null);
			}
			mPath = null;
			mAirlock = null;
			mState = State.Idle;
			playAnimation(animation != null ? animation : new CharacterAnimation(CharacterAnimationType.Idle), WrapMode.Loop, playMode);
		}

		// Plays the clip named after the animation type on the model, when it has one
		public void playAnimation(CharacterAnimation animation, WrapMode wrapMode, CharacterAnimation.PlayMode playMode)
		{
			Animation player = mObject.GetComponentInChildren<Animation>();
			string name = animation.getAnimationType().ToString();
			if (player != null && player[name] != null)
			{
				player[name].speed = animation.getSpeed();
				player[name].wrapMode = wrapMode;
				if (playMode == CharacterAnimation.PlayMode.Immediate)
				{
					player.Play(name);
				}
				else
				{
					player.CrossFade(name);
				}
			}
		}

		public void setPosition(Vector3 position)
		{
			mObject.transform.position = position;
		}

		public Vector3 getDirection()
		{
			return mObject.transform.forward;
		}

		public void setDirection(Vector3 direction)
		{
			mObject.transform.rotation = Quaternion.LookRotation(direction);
		}

		public Quaternion getRotation()
		{
			return mObject.transform.rotation;
		}

		// Turns to face the point, staying upright
		public void lookAt(Vector3 position)
		{
			Vector3 direction = position - getPosition();
			direction.y = 0.0f;
			setDirection(direction);
		}

		public Transform getAnchorPoint()
		{
			return mAnchorPoint;
		}

		public Transform getParticlePoint()
		{
			return mParticlePoint;
		}
		#endregion

		#region Update
		// Needs first, then the current activity: the go-rules while idle, the walk, the airlock
		private void update(float timeStep)
		{
			updateIndicators(timeStep);
			if (isDead())
			{
				return;
			}
			if (mCondition != null && mCondition.update(timeStep))
			{
				mCondition = null;
			}
			if (mState == State.Idle)
			{
				mRuleSet.update(this);
			}
			else if (mState == State.Walking)
			{
				updateWalking(timeStep);
			}
			else if (mState == State.WaitingForAirlock)
			{
				mAirlockTime += timeStep;
				if (mAirlockTime > AirlockTime)
				{
					crossAirlock();
				}
			}
		}

		// Each need runs down over its decay time, except oxygen in breathable air, which refills
		// while the character breathes the construction's air. A vital need run out kills.
		private void updateIndicators(float timeStep)
		{
			Construction construction = getConstruction();
			bool breathing = construction != null && construction.isBreathable();
			for (int i = 0; i < (int)CharacterIndicator.Count; ++i)
			{
				Indicator indicator = mIndicators[i];
				if (indicator != null)
				{
					if (i == (int)CharacterIndicator.Oxygen && breathing)
					{
						indicator.increase(timeStep / OxygenRefillTime);
						construction.decreaseOxygen(OxygenConsumption * timeStep);
					}
					else if (mDecayTimes[i] > 0.0f)
					{
						indicator.decrease(timeStep / mDecayTimes[i]);
					}
					if (IndicatorSigns[i] != SignType.Unknown)
					{
						updateSign(indicator, IndicatorSigns[i]);
					}
					if (indicator.getValue() <= 0.0f && isVital((CharacterIndicator)i))
					{
						die((CharacterIndicator)i);
						return;
					}
				}
			}
		}

		private static bool isVital(CharacterIndicator indicator)
		{
			return indicator != CharacterIndicator.Sleep && indicator != CharacterIndicator.Morale && indicator != CharacterIndicator.Comfort;
		}

		// The construction the character stands in: the one its nearest interior node belongs to
		private Construction getConstruction()
		{
			if (mLocation != Location.Interior)
			{
				return null;
			}
			NavigationNode node = NavigationGraph.getInterior().findNearestNode(getPosition());
			return node != null ? node.getTag() as Construction : null;
		}

		// Lets go of what it carries and of its targets, and posts a message condensed by cause
		private void die(CharacterIndicator cause)
		{
			if (mLoadedResource != null)
			{
				unloadResource(Resource.State.Idle);
			}
			if (mWeapon != null)
			{
				releaseWeapon();
			}
			setIdle();
			mState = State.Dead;

			Message message = new Message(StringList.get("message_character_died", mName), ResourceList.StaticIcons.Death, this);
			if (hasStatusFlag(2))
			{
				message.setCondensedMessage(Message.IntrudersKilled);
				// The alert ends with the last intruder
				if (getCountOfType<Intruder>() == 0)
				{
					Singleton<SecurityManager>.getInstance().setAlertState(AlertState.NoAlert);
				}
			}
			else if (this is Bot)
			{
				message.setCondensedMessage(Message.DeathBot);
			}
			else if (cause == CharacterIndicator.Oxygen)
			{
				message.setCondensedMessage(Message.DeathOxygen);
			}
			else if (cause == CharacterIndicator.Nutrition)
			{
				message.setCondensedMessage(Message.DeathStarvation);
			}
			else if (cause == CharacterIndicator.Hydration)
			{
				message.setCondensedMessage(Message.DeathDehydration);
			}
			else
			{
				message.setCondensedMessage(Message.DeathGeneric);
			}
			Singleton<MessageLog>.getInstance().addMessage(message);
		}

		// Follows the path's nodes, then steps to the destination itself; a path that could not be
		// found leaves the character idle
		private void updateWalking(float timeStep)
		{
			if (mPath == null || mPath.getStatus() == NavigationPath.Status.Processing)
			{
				return;
			}
			// Also when what it walks to went on the way (a recycled module)
			if (mPath.getStatus() != NavigationPath.Status.Ready || mTarget.getSelectable() != null && mTarget.getSelectable().isDestroyed())
			{
				setIdle();
				return;
			}
			if (mAirlock == null && mTarget.getRadius() > 0.0f && (mTarget.getSelectable().getPosition() - getPosition()).magnitude < mTarget.getRadius())
			{
				onArrival();
				return;
			}

			List<NavigationNode> nodes = mPath.getNodes();
			Vector3 destination = mPathIndex < nodes.Count ? nodes[mPathIndex].getPosition() : mWalkDestination;
			Vector3 offset = destination - getPosition();
			float step = WalkSpeed * timeStep;
			if (offset.magnitude > step)
			{
				setPosition(getPosition() + offset.normalized * step);
				if (offset.x != 0.0f || offset.z != 0.0f)
				{
					lookAt(destination);
				}
				return;
			}

			setPosition(destination);
			++mPathIndex;
			if (mPathIndex > nodes.Count)
			{
				if (mAirlock != null)
				{
					mAirlockTime = 0.0f;
					mState = State.WaitingForAirlock;
				}
				else
				{
					onArrival();
				}
			}
		}

		// Comes out on the other side, at the node nearest the airlock, and walks on to the target
		private void crossAirlock()
		{
			mLocation = mLocation == Location.Interior ? Location.Exterior : Location.Interior;
			NavigationNode node = NavigationGraph.getInstance(mLocation).findNearestNode(mAirlock.getPosition());
			if (node != null)
			{
				setPosition(node.getPosition());
			}
			mAirlock = null;
			walkTo(mTarget.getPosition());
		}

		// The target rules act on what was reached; when none does, the character goes idle
		private void onArrival()
		{
			mState = State.Idle;
			// A loose resource reached lies beside the character, ready to be picked up
			Resource resource = getTargetResource();
			bool beside = resource != null && resource.getState() == Resource.State.Idle;
			if (beside)
			{
				resource.setState(Resource.State.Loaded);
			}
			if (!mRuleSet.updateTarget(this))
			{
				if (beside)
				{
					resource.setState(Resource.State.Idle);
				}
				setIdle();
			}
			else if (mState == State.Idle && mTarget != null)
			{
				// The rule acted at once (embedding, storing, picking up): the visit is over
				setIdle();
			}
		}
		#endregion

		#region Security
		// Drops the gun: no longer armed
		public void releaseWeapon()
		{
			mStatusFlags &= ~1;
			mWeapon.setPosition(getPosition());
			mWeapon.drop(Resource.State.Idle);
			mWeapon.setCarrier(null);
			mWeapon = null;
		}

		public void playFleeSound()
		{
			playSound(SoundList.getInstance().Flee);
		}
		#endregion
	}
}
