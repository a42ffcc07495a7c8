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

		private static List<Character> mCharacters = new List<Character>();

		protected int mId;
		protected string mName;
		protected Specialization mSpecialization;
		protected GameObject mObject;
		protected Location mLocation;
		protected State mState;
		protected bool mDestroyed;

		// Runtime status bits: 1 armed, 2 hostile
		protected int mStatusFlags;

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

		protected Character()
		{
			mDescriptionItems = new ListWrapper<DescriptionItem>();
		}

		#region Registry
		public static Character create(Specialization specialization, Vector3 position, Location location)
		{
			throw new System.NotImplementedException("new-game");
		}

		public static void updateAll(float timeStep, int frameIndex)
		{
			throw new System.NotImplementedException("colonists");
		}

		public static void serializeAll(XmlNode parent, string name)
		{
			throw new System.NotImplementedException("save-load");
		}

		public static void deserializeAll(XmlNode node)
		{
			throw new System.NotImplementedException("save-load");
		}

		public static void destroyAll()
		{
			foreach (Character character in mCharacters)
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

		// The nearest character under the ray, or null
		public static Character selectionCast(Ray ray, out float distance)
		{
			throw new System.NotImplementedException("selection");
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
			throw new System.NotImplementedException("maintenance");
		}

		// Everyone re-evaluates what to do when the alert state changes
		public static void onAlert()
		{
			throw new System.NotImplementedException("disasters");
		}

		public static void onMeteorImpact(Construction construction)
		{
			throw new System.NotImplementedException("disasters");
		}

		// The characters that were inside a removed construction are now outside
		public static void setExterior(Construction construction)
		{
			throw new System.NotImplementedException("colonists");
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

		public bool isFitForWork()
		{
			throw new System.NotImplementedException("colonists");
		}

		// Looser than isFitForWork
		public bool isFitForCriticalWork()
		{
			throw new System.NotImplementedException("colonists");
		}

		// Multiplies building, repairing, operating and their animations
		public float getWorkSpeed()
		{
			throw new System.NotImplementedException("colonists");
		}

		// Time left before this component type may be used again, 0 when usable now
		public float getUsageCooldown(ComponentType componentType)
		{
			throw new System.NotImplementedException("production");
		}

		public void onMealEaten(ResourceSubtype subtype)
		{
			throw new System.NotImplementedException("colonists");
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
		public bool needsRestoring()
		{
			throw new System.NotImplementedException("maintenance");
		}

		// Heals or repairs by this fraction; true when done
		public bool restore(float amount)
		{
			throw new System.NotImplementedException("maintenance");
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
			throw new System.NotImplementedException("colonists");
		}

		// Lets go of the carried resource, leaving it in that state
		public void unloadResource(Resource.State state)
		{
			throw new System.NotImplementedException("colonists");
		}

		// Puts the carried resource in a free storage slot of the module
		public void storeResource(Module module)
		{
			throw new System.NotImplementedException("colonists");
		}

		// Puts the carried resource in the component's container
		public void embedResource(ConstructionComponent component, Resource.State state)
		{
			throw new System.NotImplementedException("colonists");
		}

		// Destroys the carried resource: the hands are empty
		public void destroyResource()
		{
			throw new System.NotImplementedException("colonists");
		}
		#endregion

		#region Targets
		public Target getTarget()
		{
			return mTarget;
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
		public void startWalking(Target target)
		{
			throw new System.NotImplementedException("colonists");
		}

		public void startWalking(Vector3 position, Location location)
		{
			startWalking(new Target(position, location));
		}

		// Also makes the selectable the target
		public void startWalking(Selectable selectable)
		{
			throw new System.NotImplementedException("colonists");
		}

		public void setIdle(CharacterAnimation animation = null, CharacterAnimation.PlayMode playMode = CharacterAnimation.PlayMode.CrossFade)
		{
			throw new System.NotImplementedException("colonists");
		}

		public void playAnimation(CharacterAnimation animation, WrapMode wrapMode, CharacterAnimation.PlayMode playMode)
		{
			throw new System.NotImplementedException("colonists");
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

		#region Security
		// Drops the gun: no longer armed
		public void releaseWeapon()
		{
			throw new System.NotImplementedException("disasters");
		}

		public void playFleeSound()
		{
			throw new System.NotImplementedException("disasters");
		}
		#endregion
	}
}
