/*
 * Drives a ship that flies in from a random point above and to one side of a target module, lands
 * on its floor and opens its door. It then waits, closes the door, takes off and finally removes
 * itself. update runs a state machine timed by mStateTime, and setState resets that timer and
 * fires the overridable on* hooks. Ships come from create, either new (init then postInit) or
 * loaded (deserialize then postInit). postInit relies on mTargetModule and mState already being
 * set, and restores landed visuals for a ship saved on the ground.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class LandingShip : Ship
	{
		public enum Size
		{
			Regular,
			Large,
		}

		public enum State
		{
			Landing,
			OpeningDoor,
			Landed,
			ClosingDoor,
			TakingOff,
		}

		// ========================================
		// CONSTANTS
		// ========================================

		protected const string AnimationNameGearIn = "gear_in";
		/// <summary>
		/// Animation names are matched as substrings of the model's clip names by playAnimation and
		/// queueAnimation.
		/// </summary>
		protected const string AnimationNameGearOut = "gear_out";
		protected const string AnimationNameDoorOpen = "door_open";
		protected const string AnimationNameDoorClose = "door_close";
		protected const string AnimationNameLanded = "landed";
		/// <summary>
		/// Used twice: seconds spent landed before canTakeOff allows leaving, and seconds of
		/// takeoff flight before the ship is destroyed.
		/// </summary>
		private const float StayTime = 30.0f;
		/// <summary>
		/// Scales thrust into acceleration in updateFlight and also caps the pitch angle there at
		/// 10 degrees.
		/// </summary>
		private const float Speed = 10.0f;

		// ========================================
		// PROPERTIES
		// ========================================

		protected GameObject mModel;
		/// <summary>
		/// Seconds since the last setState; it is saved so a loaded ship resumes partway through
		/// its phase.
		/// </summary>
		protected float mStateTime;
		protected State mState;
		protected Size mSize;
		private Animation mAnimation;
		private List<string> mAnimationNames;
		private List<GameObject> mObjectEngines;
		private List<ParticleSystemData> mEngineParticles;
		/// <summary>
		/// Per-axis thrust in ship-local axes (x right, y up, z forward), each kept within -1..1 by
		/// the control methods.
		/// </summary>
		private Vector3 mThrust;
		private float mRotationThrust;
		/// <summary>
		/// Velocity in ship-local axes; updateFlight converts it to world space every step.
		/// </summary>
		private Vector3 mVelocity;
		private float mRotationSpeed;
		/// <summary>
		/// Tracks gear state so the gear-out and gear-in animations each play only once per phase.
		/// </summary>
		private bool mGearDeployed;
		private bool mDoorDeployed;
		protected bool mIntruders;
		private Module mTargetModule;
		private Quaternion mOriginalRotation;
		/// <summary>
		/// Random heading the ship turns toward during the final few units of its approach.
		/// </summary>
		private Quaternion mFinalRotation;

		protected abstract GameObject getPrefab();

		protected LandingShip()
		{
		}

		/// <summary>
		/// init must run before postInit, because postInit reads the target module and the ship's
		/// transform that init sets.
		/// </summary>
		public static LandingShip create<T>(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count) where T : LandingShip, new()
		{
			T landingShip = new T();
			landingShip.init(targetModule, size, visitorShipType);
			landingShip.postInit();
			return landingShip;
		}

		public static LandingShip create(string typeName, XmlNode node)
		{
			// The type name is resolved inside the Planetbase namespace; Activator needs a
			// parameterless constructor, and an unknown name gives a null type, which
			// CreateInstance rejects with an exception.
			Type type = Type.GetType("Planetbase." + typeName);
			LandingShip landingShip = (LandingShip)Activator.CreateInstance(type);
			landingShip.deserialize(node);
			landingShip.postInit();
			return landingShip;
		}

		protected virtual void init(Module targetModule, Size size, VisitorShipType visitorShipType = VisitorShipType.Count)
		{
			mSize = size;
			// Starts 75 units above the module and up to 150 units to either side along world x.
			Vector3 position = targetModule.getPosition() + Vector3.up * 75.0f + Vector3.right * UnityEngine.Random.Range(-150.0f, 150.0f);
			Vector3 floorPosition = targetModule.getFloorPosition();
			Vector3 targetPosition = new Vector3(floorPosition.x, position.y, floorPosition.z);
			Vector3 diff = targetPosition - position;
			diff.y = 0.0f;
			// Faces horizontally toward the pad, then turns by up to 45 degrees either way so the
			// approach curves in.
			mOriginalRotation = Quaternion.LookRotation(diff.normalized) * Quaternion.Euler(0, UnityEngine.Random.Range(-45.0f, 45.0f), 0);
			mFinalRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);
			mState = State.Landing;
			mTargetModule = targetModule;
			mObject.transform.position = position;
			mObject.transform.rotation = mOriginalRotation;
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		protected virtual void postInit()
		{
			mModel = GameObject.Instantiate(getPrefab());
			mModel.transform.parent = mObject.transform;
			mModel.transform.position = mObject.transform.position;
			mModel.transform.rotation = mObject.transform.rotation;
			mModel.name = "Landing Ship Model";
			mModel.disablePhysics();
			mTargetModule.addTargeter(this);

			mObject.setLayerRecursive(16);
			int childCount = mModel.transform.childCount;
			for(int i = 0; i < childCount; ++i)
			{
				GameObject child = mModel.transform.GetChild(i).gameObject;
				// Only direct children tagged ShipEngine count as engines; each of their children
				// gets an engine particle system. SetParent with false keeps the particle's local
				// transform, so it sits at that child's origin.
				if(child.CompareTag("ShipEngine"))
				{
					// The lists are created lazily, so they stay null for models without engines;
					// later methods null-check them.
					if(mObjectEngines == null)
					{
						mObjectEngines = new List<GameObject>();
						mEngineParticles = new List<ParticleSystemData>();
					}
					int grandChildCount = child.transform.childCount;
					for(int j = 0; j < grandChildCount; ++j)
					{
						GameObject grandChild = child.transform.GetChild(j).gameObject;
						ParticleSystemData particles = ParticleManager.getInstance().create(ResourceList.getInstance().Particles.Engine);
						particles.getGameObject().transform.SetParent(grandChild.transform, false);
						mEngineParticles.Add(particles);
					}
					mObjectEngines.Add(child);
				}
			}

			mAnimation = mModel.GetComponent<Animation>();
			if(mAnimation != null)
			{
				mAnimationNames = new List<string>();

				// Clip names are cached because Animation lookups need full names, while callers
				// pass fragments.
				foreach(AnimationState animationState in mAnimation)
				{
					mAnimationNames.Add(animationState.name);
				}
			}

			// A time step of 1 allows 5 radians of turn, more than half a circle, so the engines
			// snap straight to their target orientation.
			updateEngines(mVelocity.z, 1.0f);

			// A ship loaded mid-visit gets its gear and door shown deployed and its engine effects
			// switched off.
			if(mState == State.Landed || mState == State.OpeningDoor)
			{
				setEnginesActive(false);

				playAnimation(AnimationNameGearOut, WrapMode.Once);
				queueAnimation(AnimationNameDoorOpen);

				mGearDeployed = true;
			}
		}

		/// <summary>
		/// Stops everything, then plays each clip whose name contains the fragment, at the time
		/// scale in force at the moment of the call.
		/// </summary>
		protected void playAnimation(string name, WrapMode wrapMode = WrapMode.ClampForever)
		{
			if(mAnimation != null)
			{
				mAnimation.Stop();
				for(int i = 0; i < mAnimationNames.Count; ++i)
				{
					if(mAnimationNames[i].Contains(name))
					{
						mAnimation[mAnimationNames[i]].wrapMode = wrapMode;
						mAnimation[mAnimationNames[i]].speed = TimeManager.getInstance().getTimeScale();
						mAnimation.Play(mAnimationNames[i]);
					}
				}
			}
		}

		/// <summary>
		/// Plays after the current clip if one is running, otherwise straight away.
		/// </summary>
		protected void queueAnimation(string name)
		{
			if(mAnimation != null)
			{
				for(int i = 0; i < mAnimationNames.Count; ++i)
				{
					if(mAnimationNames[i].Contains(name))
					{
						if(mAnimation.isPlaying)
						{
							mAnimation.PlayQueued(mAnimationNames[i]);
						}
						else
						{
							mAnimation.Play(mAnimationNames[i]);
						}
					}
				}
			}
		}

		public override void destroy()
		{
			base.destroy();

			// Unregisters only from a module that still exists.
			if(!mTargetModule.isDestroyed())
			{
				mTargetModule.removeTargeter(this);
			}
		}

		protected override void end()
		{
			ParticleManager.getInstance().destroy(mEngineParticles);
			base.end();
		}

		public virtual void onOpeningDoor()
		{
			setEnginesActive(false);

			playAnimation(AnimationNameLanded, WrapMode.Once);
			queueAnimation(AnimationNameDoorOpen);
			
			mAudioSource.play(SoundList.getInstance().ShipAirRelease, false, Profile.getInstance().getSfxVolumeNormalized());
		}

		public virtual void onClosingDoor()
		{
			playAnimation(AnimationNameDoorClose);
		}

		/// <summary>
		/// Blocks exterior navigation in a circle of the ship's radius, centred one unit ahead of
		/// it. onTakeOff removes a blocker computed from the same expression, so the ship must not
		/// move or turn between the two calls.
		/// </summary>
		public virtual void onLanded()
		{
			NavigationGraph.getExterior().addBlocker(getPosition() + getTransform().forward, getRadius());
		}

		public virtual void onTakeOff()
		{
			// Takeoff starts from rest, whatever velocity was left over from landing or loading.
			mVelocity = Vector3.zero;
			mThrust = Vector3.zero;

			setEnginesActive(true);

			NavigationGraph.getExterior().removeBlocker(getPosition() + getTransform().forward, getRadius());
			
			mAudioSource.play(SoundList.getInstance().ShipEngineTakeOff, false, Profile.getInstance().getSfxVolumeNormalized());
		}

		public override float getRadius()
		{
			// The radius also sizes the navigation blocker.
			return(mSize == Size.Regular) ? 4.0f : 6.0f;
		}

		public override bool isDeleteable(out bool buttonEnabled)
		{
			buttonEnabled = false;
			return false;
		}

		public override void update(float timeStep)
		{
			// The timer advances before the checks; if the target module is gone, the ship is
			// queued for destruction and the base update is skipped for this step.
			mStateTime += timeStep;

			if(mTargetModule.isDestroyed())
			{
				destroyDeferred();
				return;
			}

			if(mState == State.Landing)
			{
				updateLanding(timeStep);
			}
			else if(mState == State.OpeningDoor)
			{
				updateOpeningDoor(timeStep);
			}
			else if(mState == State.Landed)
			{
				updateLanded(timeStep);
			}
			else if(mState == State.ClosingDoor)
			{
				updateClosingDoor(timeStep);
			}
			else if(mState == State.TakingOff)
			{
				updateTakingOff(timeStep);
			}

			base.update(timeStep);
		}

		public bool isLanded()
		{
			return mState == State.Landed;
		}

		private void updateLanding(float timeStep)
		{
			Vector3 shipPos = getPosition();
			Vector3 targetPos = mTargetModule.getFloorPosition();
			float distance = (shipPos - targetPos).magnitude;
			// The gear deploys once, within 5 units of the floor.
			if(distance < 5.0f && !mGearDeployed)
			{
				mGearDeployed = true;
				playAnimation(AnimationNameGearOut);
			}

			// The landing sound starts between 5 and 25 units out, and only when nothing else is
			// playing.
			if(!mAudioSource.isPlaying && distance < 25.0f && distance > 5.0f)
			{
				mAudioSource.play(SoundList.getInstance().ShipEngineLanding, false, Profile.getInstance().getSfxVolumeNormalized());
			}

			if(distance < 0.1f)
			{
				setState(State.OpeningDoor);
			}

			else if(distance < 1.0f && Mathf.Abs(mRotationSpeed) < 2.0f)
			{
				mVelocity = mVelocity * 0.5f;
				mRotationSpeed *= 0.5f;
				Vector3 direction = (targetPos - getPosition()).normalized;
				// The normalized direction is either unit length or zero, so this only skips the
				// zero case.
				if(direction.magnitude > 0.01f)
				{
					mObject.transform.position += direction * Mathf.Min(timeStep, distance);
				}
			}
			else
			{
				updateLandingControls(timeStep);
				updateFlight(timeStep);
				updateEngines(mVelocity.z, timeStep);
			}
		}

		private void updateOpeningDoor(float timeStep)
		{
			// The door takes just over 3 seconds, then the ship counts as landed.
			if(mStateTime > 3.0f)
			{
				setState(State.Landed);
			}
		}

		private void updateClosingDoor(float timeStep)
		{
			if(mStateTime > 3.0f)
			{
				setState(State.TakingOff);
			}
		}

		private void updateEngines(float speed, float timeStep)
		{
			if(mObjectEngines != null)
			{
				Vector3 targetDirection = getTargetEngineOrientation(speed);
				int engineCount = mObjectEngines.Count;
				for(int i = 0; i < engineCount; ++i)
				{
					// Each engine turns toward the target by at most 5 radians per second.
					mObjectEngines[i].transform.forward = Vector3.RotateTowards(mObjectEngines[i].transform.forward, targetDirection, 5.0f * timeStep, 1.0f);
				}
			}
		}

		private Vector3 getTargetEngineOrientation(float speed)
		{
			// Speed 0 gives fraction 0.01, so the engines point almost straight up; 10 gives 0.35;
			// about 28.6 or more gives 1, so they point fully forward.
			float fraction = Mathf.Clamp(speed * 0.035f, 0.01f, 1.0f);
			return(Vector3.Lerp(Vector3.up, mObject.transform.forward, fraction));
		}

		private void setEnginesActive(bool active)
		{
			if(mEngineParticles != null)
			{
				for(int i = 0; i < mEngineParticles.Count; ++i)
				{
					mEngineParticles[i].setEmissionEnabled(active);
				}
			}
		}

		private void updateLanded(float timeStep)
		{
			updateEngines(0.0f, timeStep);

			SoundDefinition sound = SoundList.getInstance().ShipIdle;
			// The idle loop starts only when it isn't already the current clip, so it isn't
			// restarted every frame.
			if(mAudioSource.clip != sound.Clip)
			{
				mAudioSource.play(sound, true, Profile.getInstance().getSfxVolumeNormalized());
			}

			if(canTakeOff())
			{
				setState(State.ClosingDoor);
			}
		}

		private void updateFlight(float timeStep)
		{
			// Damping differs per axis, so top speed is thrust times Speed over damping. At full
			// thrust that is about 66.7 sideways, 33.3 vertically and 400 forward. Turn rate
			// settles at 20 degrees per second.
			Vector3 damping = new Vector3(0.15f, 0.30f, 0.025f);
			mVelocity += (mThrust * Speed - Vector3.Scale(mVelocity, damping)) * timeStep;
			mRotationSpeed += (mRotationThrust * Speed - mRotationSpeed * 0.5f) * timeStep;

			Vector3 v = mObject.transform.right * mVelocity.x + mObject.transform.up * mVelocity.y + mObject.transform.forward * mVelocity.z;
			mObject.transform.position += v * timeStep;

			// Update rotation.
			Vector3 eulerAngles = mObject.transform.rotation.eulerAngles;
			// Rolls by half the turn rate and yaws by the turn rate. Pitch is set from forward
			// speed: 1.5 degrees per unit, capped at Speed.
			eulerAngles.z = -mRotationSpeed * 0.5f;
			eulerAngles.y += mRotationSpeed * timeStep;
			eulerAngles.x = -Mathf.Clamp(Mathf.Abs(mVelocity.z * 1.5f), 0.0f, Speed);
			mObject.transform.rotation = Quaternion.Euler(eulerAngles);
		}

		private void updateLandingControls(float timeStep)
		{
			Vector3 pos = mTargetModule.getPosition();
			Vector3 myPos = mObject.transform.position;
			Vector3 forward = mObject.transform.forward;
			Vector3 v = mObject.transform.right * mVelocity.x + mObject.transform.up * mVelocity.y + mObject.transform.forward * mVelocity.z;
			// Steers from where the ship will be in 2 seconds at its current velocity, which
			// brakes it ahead of arrival instead of overshooting.
			Vector3 p = myPos + v * 2.0f;
			float dirX = Vector3.Dot(pos - p, mObject.transform.right);
			float dirZ = Vector3.Dot(pos - p, forward);
			mThrust.x = Mathf.Clamp(dirX, -1.0f, 1.0f);
			// Pulls the predicted height toward world height 0: a predicted height of 8 gives -2,
			// clamped to -1, for a full descent, while 2 gives -0.5.
			mThrust.y = Mathf.Clamp(-(p.y) * 0.25f, -1.0f, 1.0f);
			mThrust.z = Mathf.Clamp(dirZ, -1.0f, 1.0f);

			float sqrDist = (pos - myPos).sqrMagnitude;
			// Farther than 5 units it turns at full rate toward the module. Between 1 and 5 units
			// it turns proportionally toward mFinalRotation. Within 1 unit it stops turning.
			if(sqrDist > 25.0f)
			{
				mRotationThrust = Mathf.Sign(Vector3.Dot(mObject.transform.right, pos - myPos));
			}
			else if(sqrDist > 1.0f)
			{
				mRotationThrust = Mathf.Clamp(Vector3.Dot(mObject.transform.right, mFinalRotation * Vector3.forward) * 0.5f, -1.0f, 1.0f);
			}
			else
			{
				mRotationThrust = 0.0f;
			}
		}

		private void updateTakeoffControls(float timeStep)
		{
			Vector3 pos = mObject.transform.position;
			// Lift eases from 0.75 at the start down to its floor of 0.1 at 2.6 seconds.
			mThrust.y = Mathf.Clamp(0.75f - mStateTime * 0.25f, 0.1f, 1.0f);

			if(pos.y > 2.5f)
			{
				// Forward thrust only begins above height 2.5, ramping from 0 at 1.5 seconds to 1
				// at 2.5 seconds.
				mThrust.z = Mathf.Clamp01(mStateTime - 1.5f);
			}

			mThrust.x = 0.0f;

			if(pos.y > 2.0f && pos.y < 20.0f)
			{
				// Between heights 2 and 20, mId mod 5 picks a turn rate of -1, -0.5, 0, 0.5 or 1,
				// so ships leave in differing directions. Outside that band the last value is
				// kept.
				mRotationThrust = ((mId % 5) - 2.0f) * 0.5f;
			}
		}

		private void updateTakingOff(float timeStep)
		{
			updateTakeoffControls(timeStep);
			updateFlight(timeStep);
			updateEngines(mVelocity.z, timeStep);

			// The gear retracts once, one second into takeoff.
			if(mAnimation != null && mGearDeployed && mStateTime > 1.0f)
			{
				mGearDeployed = false;
				playAnimation(AnimationNameGearIn);
			}

			if(mStateTime > StayTime)
			{
				destroyDeferred();
			}
		}

		private void setState(State state)
		{
			// The timer resets before the hook runs, so each phase is timed from this call.
			mStateTime = 0.0f;
			mState = state;

			if(mState == State.OpeningDoor)
			{
				onOpeningDoor();
			}
			else if(mState == State.Landed)
			{
				onLanded();
			}
			else if(mState == State.ClosingDoor)
			{
				onClosingDoor();
			}
			else if(mState == State.TakingOff)
			{
				onTakeOff();
			}
		}

		public override string getName()
		{
			return StringList.get("small_ship");
		}

		private float getSpeed()
		{
			float distance = (getPosition() - mTargetModule.getPosition()).magnitude;
			// The distance is capped at 20, so the result is half the capped distance: 8 units
			// away gives 4, and anything past 20 gives 10.
			return Speed * Mathf.Min(2000.0f / 100.0f, distance) * 0.05f;
		}

		protected Vector3 getSpawnPosition(int i)
		{
			// Lays positions behind the ship in rows of five. i/5 (integer division) steps each
			// row one unit further back, starting from 0.9 times the module's radius, and i%5-1
			// gives sideways offsets from -1 to 3. Example: i=7 sits 0.9R+1 back and 1 to the
			// right, plus a small random offset.
			return getPosition() - getTransform().forward * (mTargetModule.getRadius() * 0.9f + i / 5) + getTransform().right * (i % 5 - 1) + MathUtil.randFlatVector(0.25f);
		}

		protected virtual bool canTakeOff()
		{
			// The ship leaves after 30 seconds on the ground, but waits out any sandstorm in
			// progress.
			return mStateTime > StayTime && !SandstormManager.getInstance().isSandstormInprogress();
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);

			// Relies on base.serialize having appended this ship's node as the parent's last
			// child.
			XmlNode node = parent.LastChild;
			node.serializeFloat("state-time", mStateTime);
			node.serializeInt("state", (int)mState);
			node.serializeInt("target-module", mTargetModule.getId());
			node.serializeQuaternion("original-rotation", mOriginalRotation);
			node.serializeQuaternion("final-rotation", mFinalRotation);
			node.serializeInt("size", (int)mSize);
			node.serializeBool("intruders", mIntruders);
			node.serializeVector3("velocity", mVelocity);
		}

		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			mStateTime = node["state-time"].deserializeFloat();
			mState = (State)node["state"].deserializeInt();
			// The target is looked up by its saved id, so that construction must already exist
			// when the ship loads.
			mTargetModule = (Module)Construction.find(node["target-module"].deserializeInt());
			mOriginalRotation = node["original-rotation"].deserializeQuaternion();
			mFinalRotation = node["final-rotation"].deserializeQuaternion();
			mSize = (Size)node["size"].deserializeInt();
			mIntruders = node["intruders"].deserializeBool();
			mVelocity = node["velocity"].deserializeVector3();
		}

		public void setIntruders()
		{
			// Only sets the protected flag, which subclasses can read and which is saved with the
			// ship.
			mIntruders = true;
		}
	}
}
