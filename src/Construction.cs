/*
 * Base class for placed base structures, covering their build sequence, oxygen, signs and the
 * static registry that drives them. Each instance registers itself in static lookup tables when
 * created, and static updateAll gives every registered construction a per-frame update plus a
 * staggered tick that refreshes signs, description items and grid indicators. Building splits
 * progress into equal-weight tasks over tagged model parts that rise into place or fade in, and
 * onBuilt then restores the full model and resets the grids. Oxygen moves each frame from richer
 * unlocked links into poorer ones and changes with each construction's own generation. Power and
 * water state come from a shared Grid, which resetGrid clears for everyone and update rebuilds
 * lazily. Loading runs in stages: modules, then connections that look modules up by id, then grid
 * and color setup.
 */
using System.Collections.Generic;
using System.Xml;
using GuiDefinitions;
using UnityEngine;
//
namespace Planetbase
{
	public abstract class Construction : Buildable
	{
		public const float MessageTimeThreshold = 60; // Time factor that has to pass before giving out certain messages to prevent early warnings
		// Module type flags tested through hasFlag (Module.Flag resolves here too)
		public static class Flag
		{
			/// <summary>
			/// These values are compared only through hasFlag overrides; the base hasFlag here
			/// always returns false.
			/// </summary>
			public const int Mining = 2;
			public const int Storage = 8;
		}
		//
		protected GameObject mObject;
		/// <summary>
		/// Model whose tagged children supply build tasks, tint and animations; setColor and
		/// updateTargetColor tint it recursively.
		/// </summary>
		protected GameObject mModel;
		/// <summary>
		/// Floor part whose emission color is blacked out in onPlaced and restored from
		/// mOriginalEmissionColor in onBuilt.
		/// </summary>
		protected GameObject mObjectFloor;
		protected GameObject mObjectBase;
		/// <summary>
		/// Switched on and off in updateTopRender with a gap between its on and off alpha
		/// thresholds while the roof fades.
		/// </summary>
		protected GameObject mObjectOpaque;
		/// <summary>
		/// Faded by alpha during building and roof rendering; hidden on meteor impact or when built
		/// while extremely damaged, and shown again by repair.
		/// </summary>
		protected GameObject mObjectTranslucent;
		protected GameObject mObjectMobile;
		protected GameObject mObjectSignAnchor;
		//
		protected List<BuildTask> mBuildTasks;
		/// <summary>
		/// Index into mBuildTasks of the task now animating; updateBuild advances it by at most one
		/// per call.
		/// </summary>
		protected int mCurrentBuildTask;
		//
		protected bool mPower;
		/// <summary>
		/// Set through setHasWater; a water consumer without water gets the no-water color and a
		/// critical water sign.
		/// </summary>
		protected bool mHasWater;
		/// <summary>
		/// Only interior constructions can be locked. A locked construction neither pulls oxygen
		/// from its links nor gives any to them, since updateOxygen checks both sides.
		/// </summary>
		protected bool mLocked;
		protected bool mHighPriority;
		//
		protected Grid mGrid;
		//
		protected int mId;
		//
		protected double mTimeBuilt;
		//
		protected Indicator mConditionIndicator;
		/// <summary>
		/// Starts at -1; once the construction requires oxygen, updateOxygen replaces any value
		/// isValidValue rejects with 0.
		/// </summary>
		protected Indicator mOxygenIndicator;
		//
		protected Indicator mPowerGridIndicator;
		/// <summary>
		/// Both grid indicators are created only for generators or storage, by initPowerDescription
		/// and initWaterDescription; otherwise they stay null and updateGridIndicators skips them.
		/// </summary>
		protected Indicator mWaterGridIndicator;
		//
		protected DescriptionItem mPowerDescriptionItem;
		protected DescriptionItem mWaterDescriptionItem;
		/// <summary>
		/// Created lazily by updateOxygenDescription the first time oxygen generation is nonzero.
		/// </summary>
		protected DescriptionItem mOxygenDescriptionItem;
		//
		protected List<Construction> mLinks = new List<Construction>();
		//
		protected float mTopAlpha = 1.0f;
		/// <summary>
		/// updateTopRender moves mTopAlpha toward this by 2 per time unit; 1 shows the roof and 0
		/// hides it.
		/// </summary>
		protected float mTargetTopAlpha = 1.0f;
		//
		protected Color mColor = Color.white;
		/// <summary>
		/// setColor stores the goal here, and updateTargetColor walks mColor toward it unless the
		/// change was immediate.
		/// </summary>
		protected Color mTargetColor = Color.white;
		//
		protected Light mLightComponent;
		/// <summary>
		/// Starts as the night flag in onBuilt and is later set by setAllLightsEnabled; emitting
		/// light also needs power, enabled and built.
		/// </summary>
		protected bool mLightEnabled;
		//
		protected AnimationState mCurrentAnimationState;
		//
		protected List<ConstructionComponent> mComponents = new List<ConstructionComponent>();
		/// <summary>
		/// The operator decides isUnoperated for modules with the operation-space flag; the
		/// surveyor decides isSurveyed and the Surveyed description item.
		/// </summary>
		protected ConstructionComponent mOperatorComponent, mSurveyorComponent;
		//
		protected Color mOriginalEmissionColor = Color.white;
		//
		public abstract Vector3 getFloorPosition();
		public abstract Vector3 getRandomWalkablePosition();
		public abstract bool getIdlePosition(out Vector3 position);
		//
		//////////////////////////////////////////////////////////////////////////
		// SETUP&TEARDOWN
		//////////////////////////////////////////////////////////////////////////
		public Construction()
		{
			mDescriptionItems = new ListWrapper<DescriptionItem>();
			mConditionIndicator = new Indicator(StringList.get("condition"), ResourceList.StaticIcons.Condition, IndicatorType.Condition, 1, 1);
			mConditionIndicator.setLevels(0.1f, 0.25f, 0.5f, 0.7f);
			//
			mOxygenIndicator = new Indicator(StringList.get("oxygen"), ResourceList.StaticIcons.Oxygen, IndicatorType.Oxygen, 0, 1);
			mOxygenIndicator.setValue(-1);
			//
			mObject = new GameObject();
			mObject.isStatic = true;
			// Because of this registration, every construction reaches updateAll, find and the
			// static searches from the moment it is created, even in the New state; serializeAll
			// filters those out.
			mConstructionDictionary.Add(mObject, this);
			mConstructions.Add(this);
		}
		protected virtual void init()
		{
			// deserialize later overwrites this fresh id with the saved one, which
			// deserializeConnections needs in order to resolve links by id.
			mId = IdGenerator.getInstance().generate();
		}
		protected virtual void postInit()
		{
			// Adds the description item for a flag that is already set when postInit runs.
			if (mHighPriority)
			{
				mDescriptionItems.add( DescriptionItem.HighPriority );
			}
		}
		protected void updateTint()
		{
			// Applies the environment's current dome tint to the whole model.
			mModel.setColorPropertyRecursive( ShaderProperty.Tint, EnvironmentManager.getInstance().getDomeTint() );
		}
		public override void destroy()
		{
			// Unregisters before calling end. destroyAll calls end directly instead, because
			// removing entries from mConstructions inside its index loop would skip constructions.
			mConstructionDictionary.Remove( mObject );
			mConstructions.Remove( this );
			Character.setExterior( this );
			end();
			//
		}
		public virtual void end()
		{
			// Runs base teardown, detaches from linked constructions, destroys the root object so
			// isDestroyed becomes true, ends all components, and clears every construction's grid.
			base.destroy();
			//
			// Remove links from other constructions
			List<Construction> links = new List<Construction>( mLinks );
			foreach ( Construction link in links )
			{
				link.removeLink( this );
			}
			//
			Object.Destroy( mObject );

			// Clear
			mObject = null;
			mGrid = null;

			// End all components
			List<ConstructionComponent> components = new List<ConstructionComponent>( mComponents );
			int componentCount = components.Count;
			for (int i = 0; i < componentCount; i++)
			{
				ConstructionComponent component = components[i];
				component.destroy();
			}

			// Reset the grid, in case this construction was part of one
			resetGrid();
		}
		//////////////////////////////////////////////////////////////////////////
		// SERIALIZE & DESERIALIZE
		//////////////////////////////////////////////////////////////////////////
		public override void serialize(XmlNode parent, string name)
		{
			// base.serialize must append this construction's node as the last child of parent,
			// because every field below is written into parent.LastChild.
			base.serialize( parent, name );
			XmlNode node = parent.LastChild;
			Serialization.serializeFloat( node, "condition", mConditionIndicator.getValue() );
			Serialization.serializeFloat( node, "oxygen", mOxygenIndicator.getValue() );
			Serialization.serializeInt( node, "id", mId );
			Serialization.serializeVector3( node, "position", mObject.transform.position );
			Serialization.serializeQuaternion( node, "orientation", mObject.transform.localRotation );
			Serialization.serializeDouble( node, "time-built", mTimeBuilt );
			Serialization.serializeBool( node, "locked", mLocked );
			Serialization.serializeBool( node, "high-priority", mHighPriority );
			// The components node is written only when there is at least one component;
			// deserialize treats a missing node as having none.
			if (mComponents != null && mComponents.Count > 0)
			{
				XmlNode componentsNode = Serialization.createNode( node, "components" );
				int componentCount = mComponents.Count;
				for (int i = 0; i < componentCount; i++)
				{
					ConstructionComponent component = mComponents[i];
					component.serialize( componentsNode, "component" );
				}
			}
		}
		public override void deserialize(XmlNode node)
		{
			base.deserialize( node );
			// Position and rotation go straight onto the root object. The saved id replaces the
			// one init generated, so ids stored in connection nodes match again.
			setPosition( Serialization.deserializeVector3( node["position"] ) );
			mObject.transform.localRotation = Serialization.deserializeQuaternion( node["orientation"] );
			mId = Serialization.deserializeId( node["id"] );
			mOxygenIndicator.setValue( Serialization.deserializeFloat( node["oxygen"] ) );
			mConditionIndicator.setValue( Serialization.deserializeFloat( node["condition"] ) );
			mEnabled = Serialization.deserializeBool( node["enabled"] );
			mLocked = Serialization.deserializeBool( node["locked"] );
			mHighPriority = Serialization.deserializeBool( node["high-priority"] );
			mTimeBuilt = Serialization.deserializeDouble( node["time-built"] );
			//
			XmlNode componentsNode = node["components"];
			// Each child node becomes a component through ConstructionComponent.create and is
			// appended in file order.
			if (componentsNode != null)
			{
				foreach (XmlNode componentNode in componentsNode.ChildNodes)
				{
					ConstructionComponent component = ConstructionComponent.create( this, componentNode );
					mComponents.Add( component );
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////
		// GENERAL
		//////////////////////////////////////////////////////////////////////////
		public override void setEnabled(bool enabled)
		{
			// The grid balance is recalculated so the shared totals reflect the new enabled state.
			// Signs, generation descriptions and every component's warnings are then refreshed.
			base.setEnabled( enabled );
			//
			if (mGrid != null)
			{
				mGrid.calculateBalance();
			}
			//
			updateWarnings();
			updateGenerationDescriptions();

			int componentCount = mComponents.Count;
			for (int i = 0; i < componentCount; i++)
			{
				mComponents[i].updateWarnings();
			}
		}
		private void updateGenerationDescriptions()
		{
			updatePowerDescription();
			updateWaterDescription();
			updateOxygenDescription();
		}
		//////////////////////////////////////////////////////////////////////////
		// GETTERS & SETTERS
		//////////////////////////////////////////////////////////////////////////
		public override GameObject getGameObject()
		{
			return mObject;
		}
		public override GameObject getSelectionModel()
		{
			return mModel;
		}
		public override int getId()
		{
			return mId;
		}
		public override string getName()
		{
			return "Construction";
		}
		public override Texture2D getIcon()
		{
			return null;
		}
		//////////////////////////////////////////////////////////////////////////
		// UPDATE
		//////////////////////////////////////////////////////////////////////////
		public virtual void update(float timeStep, long frameIndex)
		{
			// Per-frame work: oxygen flow, lazy grid rebuild, component updates, then easing of
			// light, roof alpha and tint. The heavier checks live in tick, which updateAll calls
			// only on some frames.
			updateOxygen( timeStep );
			//
			if (mGrid == null && isBuilt())
			{
				// calculateGrid is static and scans every construction. Any single built
				// construction without a grid therefore triggers a rebuild pass over all eligible
				// ones.
				calculateGrid();
			}
			//
			int componentCount = mComponents.Count;
			for (int i = 0; i < componentCount; i++)
			{
				mComponents[i].update( timeStep );
			}
			//
			updateLight( timeStep );
			updateTopRender( timeStep );
			updateTargetColor( timeStep );
		}
		/// Timed update
		public override void tick(float timeStep)
		{
			// timeStep is the scaled step from updateAll, so mTimeBuilt still accumulates full
			// game time even though tick runs only on some frames.
			base.tick( timeStep );
			if (isBuilt())
			{
				mTimeBuilt += timeStep;
			}
			//
			if (mLocked && mConditionIndicator.getLevel() > IndicatorLevel.Warning)
			{
				// Any lock, including the one onMeteorImpact applies, is released here once the
				// condition level compares above IndicatorLevel.Warning.
				setLocked( false );
			}
			//
			updateWarnings();
			updateDescriptionItems();
			//
			int componentCount = mComponents.Count;
			for (int i = 0; i < componentCount; i++)
			{
				ConstructionComponent component = mComponents[i];
				component.tick( timeStep );
			}
			//
			updateGridIndicators();
		}
		//
		public Indicator getPowerGridIndicator()
		{
			return mPowerGridIndicator;
		}
		//
		public Indicator getWaterGridIndicator()
		{
			return mWaterGridIndicator;
		}
		//
		public virtual bool isVital()
		{
			return false;
		}
		//
		private void updateGridIndicators()
		{
			// Grid-wide consumption becomes the value and generation the maximum, so the bar shows
			// how much of the shared capacity is in use; for example, 30 consumed of 50 generated
			// reads 30 of 50.
			if (mPowerGridIndicator != null && mGrid != null)
			{
				mPowerGridIndicator.setName( StringList.get( "power_grid" ) );
				mPowerGridIndicator.setValue( mGrid.getConsumption( GridResource.Power ) );
				mPowerGridIndicator.setMax( mGrid.getGeneration( GridResource.Power ) );
			}
			//
			if (mWaterGridIndicator != null && mGrid != null)
			{
				mWaterGridIndicator.setName( StringList.get( "water_grid" ) );
				mWaterGridIndicator.setValue( mGrid.getConsumption( GridResource.Water ) );
				mWaterGridIndicator.setMax( mGrid.getGeneration( GridResource.Water ) );
			}
		}
		//
		public bool isUnoperated()
		{
			// Only constructions whose hasFlag reports the operation-space flag can be unoperated;
			// the base hasFlag returns false, so those without an override never are.
			return hasFlag( Module.FlagOperationspace ) && mOperatorComponent == null;
		}
		//
		public bool isSurveyed()
		{
			return mSurveyorComponent != null;
		}
		//
		public bool isOperational()
		{
			// Checks in order: an operator where one is required; a built interior link that is
			// not extremely damaged where a control panel is flagged; then built, powered, enabled
			// and condition not extremely low.
			if (isUnoperated()) // Not operated
			{
				return false;
			}
			//
			if (hasFlag( Module.FlagControlPanel )) // Has control panel
			{
				bool controlPanelLinked = false;
//
				int linkCount = mLinks.Count;
				for (int i = 0; i < linkCount; i++)
				{
					Construction link = mLinks[i];
					// One qualifying interior link is enough for the control-panel requirement;
					// exterior links never count.
					if (link.getLocation() == Location.Interior && !link.isExtremelyDamaged() && link.isBuilt())
					{
						controlPanelLinked = true;
						break;
					}
				}
				if (!controlPanelLinked)
				{
					return false;
				}
			}
			//
			return isBuilt() && mPower && mEnabled && !mConditionIndicator.isExtremelyLow();
		}
		//
		public bool isExtremelyDamaged()
		{
			return mConditionIndicator.isExtremelyLow();
		}
		//
		public void updateDescriptionItems()
		{
			// Keeps at most one Unoperated item while a built operation-space module lacks an
			// operator; the contains checks stop repeated ticks from adding duplicates.
			if (isBuilt() && hasFlag( Module.FlagOperationspace ))
			{
				if (mOperatorComponent != null)
				{
					if (mDescriptionItems.contains( DescriptionItem.Unoperated ))
					{
						mDescriptionItems.remove( DescriptionItem.Unoperated );
					}
				}
				else
				{
					if (!mDescriptionItems.contains( DescriptionItem.Unoperated ))
					{
						mDescriptionItems.add( DescriptionItem.Unoperated );
					}
				}
			}
		}
		//
		public void setSurveyorComponent(ConstructionComponent surveyorComponent)
		{
			// Passing null clears the surveyor and removes the Surveyed item; the contains checks
			// stop the item from being added twice.
			mSurveyorComponent = surveyorComponent;
			if (mSurveyorComponent != null)
			{
				if (!mDescriptionItems.contains( DescriptionItem.Surveyed ))
				{
					mDescriptionItems.add( DescriptionItem.Surveyed );
				}
			}
			else
			{
				if (mDescriptionItems.contains( DescriptionItem.Surveyed ))
				{
					mDescriptionItems.remove( DescriptionItem.Surveyed );
				}
			}
		}
		//
		public void updateWarnings()
		{
			// Built constructions show signs only while canDisplayWarnings holds, meaning a Module
			// whose roof is fully shown or one that is exterior; otherwise all signs are cleared.
			// A disabled one shows the critical Disabled sign, and an unbuilt one only tracks
			// HighPriority.
			if (isBuilt())
			{
				if (canDisplayWarnings())
				{
					if (mEnabled)
					{
						if (hasFlag( Module.FlagOperationspace ))
						{
							if (mOperatorComponent != null)
							{
								setSignDisabled( SignType.Unoperated );
							}
							else
							{
								setSignEnabled( SignType.Unoperated, Sign.Severity.Low );
							}
						}
						setSignDisabled( SignType.Disabled );
						updateSign( mConditionIndicator, SignType.Condition );
						// The power sign applies only to consumers (maximum generation below zero)
						// that are attached to a grid and unpowered.
						if (!mPower && mGrid != null && getMaxPowerGeneration() < 0)
						{
							setSignEnabled( SignType.Power, Sign.Severity.Critical );
						}
						else
						{
							setSignDisabled( SignType.Power );
						}
						// While locked, the HighPriority sign is hidden, so the Locked sign
						// replaces it.
						if (mLocked)
						{
							setSignEnabled( SignType.Locked, Sign.Severity.Low );
						}
						else
						{
							setSignDisabled( SignType.Locked );
							if (mHighPriority)
							{
								setSignEnabled( SignType.HighPriority, Sign.Severity.Low );
							}
							else
							{
								setSignDisabled( SignType.HighPriority );
							}
						}
						// Water generation
						if (getWaterGeneration() < 0)
						{
							// Once shown, the water sign is removed only when water returns, and
							// it is raised only while attached to a grid. Constructions whose
							// water generation is zero or above are not touched here.
							if (hasSign( SignType.Water ))
							{
								if (mHasWater)
								{
									setSignDisabled( SignType.Water );
								}
							}
							else
							{
								if (!mHasWater && mGrid != null)
								{
									setSignEnabled( SignType.Water, Sign.Severity.Critical );
								}
							}
						}
						//
						// Warning messages
						if (requiresOxygen())
						{
							// While the sign exists, its severity follows the indicator. The
							// message below fires only when the sign goes from absent to present.
							if (hasSign( SignType.Oxygen ))
							{
								if (!mOxygenIndicator.isLow())
								{
									setSignDisabled( SignType.Oxygen );
								}
								else
								{
									setSignEnabled( SignType.Oxygen, mOxygenIndicator.getSignSeverity() );
								}
							}
							else
							{
								if (mOxygenIndicator.isLow())
								{
									// The message needs a Module built for longer than
									// MessageTimeThreshold; shouldDisplayWarningMessages checks
									// those two again and adds the need for a built interior link.
									if (mTimeBuilt > MessageTimeThreshold && this is Module && shouldDisplayWarningMessages())
									{
										Message message = new Message( StringList.get( "message_structure_no_oxygen", getName() ), ResourceList.StaticIcons.OxygenConsumption, this );
										message.setCondensedMessage( Message.StructuresNoOxygen );
										MessageLog.getInstance().addMessage( message );
									}
									setSignEnabled( SignType.Oxygen, mOxygenIndicator.getSignSeverity() );
								}
							}
						}
					}
					else
					{
						setSingleSignEnabled( SignType.Disabled, Sign.Severity.Critical );
					}
				}
				else
				{
					clearSigns();
				}
				// The target color is recomputed on every built-path call, so changes to power,
				// water and oxygen reach the tint.
				setColor( calculateColor() );
			}
			else
			{
				if (mHighPriority)
				{
					setSignEnabled( SignType.HighPriority, Sign.Severity.Low );
				}
				else
				{
					setSignDisabled( SignType.HighPriority );
				}
			}
		}
		// OXYGEN
		public void decreaseOxygen(float oxygenVolume)
		{
			// The consumed volume is scaled by OxygenChangeFactor and divided by room volume:
			// consuming 10 in a volume of 100 lowers the indicator by 10 * 0.5 / 100 = 0.05.
			// Nothing happens while the value is invalid.
			if (mOxygenIndicator.isValidValue())
			{
				mOxygenIndicator.decrease( (oxygenVolume * OxygenChangeFactor) / getVolume() );
			}
		}
		//
		protected static float OxygenCirculationFactor = 25.0f;
		protected static float OxygenChangeFactor = 0.5f;
		//
		private void updateOxygen(float timeStep)
		{
			// Only built interior constructions track oxygen. Order: make the value valid, leak
			// 0.5 per time unit when extremely damaged, pull from richer links, then apply own
			// generation if operational.
			if (requiresOxygen())
			{
				float volume = getVolume();
				//
				if (!mOxygenIndicator.isValidValue())
				{
					// Turns the initial -1, or any other value the indicator rejects, into 0 so
					// the steps below start from empty.
					mOxygenIndicator.setValue( 0 );
				}
				//
				if (isExtremelyDamaged())
				{
					mOxygenIndicator.decrease( 0.5f * timeStep );
				}
				//
				if (!mLocked)
				{
					// Flow goes one way per call. This construction only pulls from links that are
					// richer than it, above 0.1 and unlocked, so the poorer side always does the
					// pulling in its own update.
					int linkCount = mLinks.Count;
					for (int i = 0; i < linkCount; i++)
					{
						Construction link = mLinks[i];
						if (link.mOxygenIndicator.isValidValue() && !link.isLocked())
						{
							float linkValue = link.mOxygenIndicator.getValue();
							float linkVolume = link.getVolume();
							if (linkValue > 0.1f && linkValue > mOxygenIndicator.getValue())
							{
								// diffFactor grows with the gap and reaches 1 at a gap of 0.1 or
								// more; a gap of 0.05 gives 0.5. At full factor, with linkValue
								// 0.6 and timeStep 0.1, circulation = 0.1 * 25 * 0.6 = 1.5.
								float diffFactor = Mathf.Min( (linkValue - mOxygenIndicator.getValue()) * 10, 1 );
								float circulation = timeStep * OxygenCirculationFactor * linkValue * diffFactor;
								// The same amount is divided by each side's own volume, so oxygen
								// times volume is conserved: 1.5 moved from a link of volume 30
								// lowers it by 0.05, while this construction with volume 15 gains
								// 0.1.
								link.mOxygenIndicator.decrease( circulation / linkVolume );
								mOxygenIndicator.increase( circulation / volume );
							}
						}
					}
				}
				//
				if (isOperational())
				{
					// Generation is an integer rate. Oxygen changes by 0.5 * rate * timeStep /
					// volume, so a rate of -4 with timeStep 1 and volume 20 lowers it by 0.1.
					int oxygenGeneration = getOxygenGeneration();
					if (oxygenGeneration > 0)
					{
						mOxygenIndicator.increase( OxygenChangeFactor * oxygenGeneration * timeStep / volume );
					}
					else if (oxygenGeneration < 0)
					{
						mOxygenIndicator.decrease( OxygenChangeFactor * -oxygenGeneration * timeStep / volume );
					}
				}
			}
		}
		//
		public virtual float distanceTo(Vector3 position)
		{
			return (mObject.transform.position - position).magnitude;
		}
		/// Callback for when the object is destroyed, note that this object can be destroyed even when getState() == BuildableState.New and by other means than this->destroy()
		public override bool isDestroyed()
		{
			// True once end has cleared mObject; serializeAll uses this to skip torn-down
			// constructions.
			return mObject == null;
		}
		/// Whether the build can be deleted
		/// /param buttonEnabled - Whether the delete button should be enabled (includes buildables that can't be deleted but still have a button that gives a warning tooltip)
		public override bool isDeleteable( out bool buttonEnabled )
		{
			// Deletion is always reported as possible. Only the button is disabled, and only when
			// Grid reports this as a splitter construction.
			buttonEnabled = !Grid.isSplitterConstruction( this );
			return true;
		}
		/// Whether the actions of the selection menu should be available, even if it's still shown
		public override bool isActionMenuEnabled()
		{
			// Interior constructions need a built interior link and exterior ones any built link;
			// extremely damaged ones never get the menu.
			if (isExtremelyDamaged())
			{
				return false;
			}
			//
			if (getLocation() == Location.Interior)
			{
				return isBuilt() && anyBuiltInteriorLinks();
			}
			return isBuilt() && anyBuiltLinks();
		}
		//
		public List<ConstructionComponent> getComponents()
		{
			// Returns the live list rather than a copy, so callers that change it change this
			// construction's components directly.
			return mComponents;
		}
		//
		public int getComponentCount()
		{
			return mComponents.Count;
		}
		//
		public ConstructionComponent getComponent(int i)
		{
			return mComponents[i];
		}
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Build
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Callback for after the buildable has been placed
		public override void onPlaced()
		{
			base.onPlaced();
			//
			hideAllButFloors( mModel );
			//
			if (mObjectFloor != null && mObjectFloor.hasProperty( ShaderProperty.EmissionColor ))
			{
				// Saves the floor's emission color for onBuilt to restore, then blacks it out
				// while the construction is being built.
				mOriginalEmissionColor = mObjectFloor.getFirstMaterial().GetColor( ShaderProperty.EmissionColor );
				mObjectFloor.setColorPropertyRecursive( ShaderProperty.EmissionColor, Color.black );
			}
			//
			setColor( ColorUnderConstruction, true );
		}
		private void hideAllButFloors(GameObject gameObject)
		{
			// Children tagged DomeFloor stay visible and are not searched, so their descendants
			// keep their state. Every other child is hidden and then searched recursively.
			foreach (Transform child in gameObject.transform)
			{
				if (!child.gameObject.CompareTag( "DomeFloor" ))
				{
					child.gameObject.setVisibleRecursive( false );
					hideAllButFloors( child.gameObject );
				}
			}
		}
		//
		//
		public override void startBuilding()
		{
			// Tasks run in the order added: base, static, opaque, translucent, static translucent,
			// then up to three prop groups. A missing or inactive object produces no task.
			mBuildTasks = new List<BuildTask>();
			mCurrentBuildTask = 0;
			//
			addBuildTask( mModel.findTaggedObject( "DomeBase" ) );
			addBuildTask( mModel.findTaggedObject( "DomeStatic" ) );
			addBuildTask( mModel.findTaggedObject( "DomeOpaque" ) );
			addBuildTask( mModel.findTaggedObject( "DomeTranslucent" ) );
			addBuildTask( mModel.findTaggedObject( "DomeStaticTranslucent" ) );
			List<GameObject> propGameObjects = mModel.findTaggedObjects( "DomeProp" );
			if (propGameObjects.Count > 0)
			{
				// Props are dealt in turn into three groups led by props 0, 1 and 2; with seven
				// props the groups are {0,3,6}, {1,4} and {2,5}. If a group's leader is inactive,
				// addBuildTask returns null and the whole group is dropped.
				BuildTask buildTask = addBuildTask( propGameObjects[0] );
				if (buildTask != null)
				{
					for (int i = 3; i < propGameObjects.Count; i += 3)
					{
						buildTask.addSecondaryObject( propGameObjects[i] );
					}
				}
			}
			if (propGameObjects.Count > 1)
			{
				BuildTask buildTask = addBuildTask( propGameObjects[1] );
				if (buildTask != null)
				{
					for (int i = 4; i < propGameObjects.Count; i += 3)
					{
						buildTask.addSecondaryObject( propGameObjects[i] );
					}
				}
			}
			if (propGameObjects.Count > 2)
			{
				BuildTask buildTask = addBuildTask( propGameObjects[2] );
				if (buildTask != null)
				{
					for (int i = 5; i < propGameObjects.Count; i += 3)
					{
						buildTask.addSecondaryObject( propGameObjects[i] );
					}
				}
			}
			//
			base.startBuilding();
		}
		//
		private BuildTask addBuildTask(GameObject gameObject)
		{
			// Returns null for a null or inactive object, so callers skip attaching secondary
			// objects.
			if (gameObject != null && gameObject.activeSelf)
			{
				BuildTask buildTask = new BuildTask( gameObject );
				mBuildTasks.Add( buildTask );
				return buildTask;
			}
			return null;
		}
		/// Callback for when the buildable has finished building
		public override void onBuilt()
		{
			// The model is shown again and both indicators registered before updateWarnings runs.
			// The grid reset makes the next update rebuild grids with this construction included.
			base.onBuilt();
			mModel.setVisibleRecursive( true );
//
			mIndicators.Add( mConditionIndicator );
			mIndicators.Add( mOxygenIndicator );

			updateWarnings();
			resetGrid();
			//
			mLightEnabled = !EnvironmentManager.getInstance().isDay();
			if (isExtremelyDamaged() && mObjectTranslucent != null)
			{
				mObjectTranslucent.SetActive( false );
			}
			//
			if (mObjectFloor != null && mObjectFloor.hasProperty( ShaderProperty.EmissionColor ))
			{
				mObjectFloor.setColorPropertyRecursive( ShaderProperty.EmissionColor, mOriginalEmissionColor );
			}
			//
			setColor( calculateColor() );
//
			mBuildTasks = null;
			// The static callback from setOnBuiltCallback is invoked directly, so it must be set
			// before any construction finishes building.
			mOnBuiltCallback.Invoke(this);
		}
		/// Play the default animation of the construction
		protected void playDefaultAnimation(bool play, WrapMode wrapMode)
		{
			// Clears the tracked state first, so after a stop onTimeScaleChanged no longer touches
			// this construction's animation speed.
			mCurrentAnimationState = null;
			if (mModel != null)
			{
				Animation animation = mModel.GetComponent<Animation>();
				if (animation != null)
				{
					if (play)
					{
						// Uses the Animation's default clip. Speed and wrap mode are updated on
						// every call, but CrossFade starts only when nothing is playing.
						string animationName = animation.clip.name;
						mCurrentAnimationState = animation[animationName];
						mCurrentAnimationState.speed = getAnimationSpeed();
						mCurrentAnimationState.wrapMode = wrapMode;
						//
						if (!animation.isPlaying)
						{
							animation.CrossFade( animationName );
						}
					}
					else if (animation.isPlaying)
					{
						animation.Stop();
					}
				}
			}
		}
		/// Play an animation of the construction
		public void playAnimation(string name, WrapMode wrapMode, float speed = 1)
		{
			// Looks the state up by name; a missing name only logs a warning. The given speed
			// multiplies the time-scale speed, so speed 2 with a reduced time scale of 4 gives 4 *
			// 0.25 * 2 = 2.
			Animation animation = mModel.GetComponent<Animation>();
			AnimationState animationState = animation[name];
			if (animationState != null)
			{
				animation.wrapMode = wrapMode;
				mCurrentAnimationState = animation[name];
				mCurrentAnimationState.speed = getAnimationSpeed() * speed;
				animation.CrossFade( name );
			}
			else
			{
				Debug.LogWarning( "Could not find animation: " + name + " in model " + mModel.name );
			}
		}
		/// Returns the animation speed to use, based on the current game time scaling
		public virtual float getAnimationSpeed()
		{
			return TimeManager.getInstance().getReducedTimeScale() * 0.25f;
		}
		private void translateBuildObject(GameObject gameObject, float progress, float scale)
		{
			gameObject.setVisibleRecursive( true );
			// Sinks the object by (1 - progress) of its height: at progress 0.4 with height 5 it
			// sits 3 units below its rest position, and it reaches 0 at progress 1.
			gameObject.transform.localPosition = new Vector3( 0, -scale * (1.0f - progress), 0 );
		}
		/// Update the build progress
		public override bool updateBuild(float timeStep)
		{
			// Maps overall build progress onto the current task, with each of N tasks covering
			// 1/N. With 4 tasks, overall progress 0.6 and task index 2, local progress is (0.6 -
			// 0.5) / 0.25 = 0.4.
			float currentBuildProgress = mBuildProgress.getValue();
			// Every progress update clears high priority, including its description item and sign.
			setHighPriority( false );
			//
			if (mCurrentBuildTask < mBuildTasks.Count)
			{
				BuildTask buildTask = mBuildTasks[mCurrentBuildTask];
				// A task whose object was deactivated is skipped by advancing the index without
				// animating it.
				if (buildTask.getGameObject().activeSelf)
				{
					float buildTaskWeight = 1.0f / mBuildTasks.Count;
					float progress = Mathf.Clamp01( (currentBuildProgress - mCurrentBuildTask * buildTaskWeight) / buildTaskWeight );
					//
					float height = buildTask.getExtents().y * 2.0f;
					//
					GameObject gameObject = buildTask.getGameObject();
					// For translucent-tagged tasks, mObjectTranslucent fades in through alpha
					// instead of rising, whichever tagged object the task holds.
					if (gameObject.CompareTag( "DomeTranslucent" ) || gameObject.CompareTag( "DomeStaticTranslucent" ))
					{
						animateAlpha( mObjectTranslucent, progress );
					}
					else
					{
						translateBuildObject( gameObject, progress, height );
						for (int i = 0; i < buildTask.getSecondaryObjectCount(); ++i)
						{
							translateBuildObject( buildTask.getSecondaryObject( i ), progress, height );
						}
					}
					// Only one task advances per call, so a large jump in progress still steps
					// through the remaining tasks over several calls.
					if (progress >= 1)
					{
						mCurrentBuildTask++;
					}
				}
				else
				{
					mCurrentBuildTask++;
				}
			}
			//
			return base.updateBuild( timeStep );
		}
		//
		public void animateAlpha(GameObject gameObject, float progress)
		{
			// Uses the current tint with the clamped progress as alpha, and resets the object's
			// local position to zero.
			if (gameObject != null)
			{
				gameObject.setVisibleRecursive( true );
				Color color = mColor;
				color.a = Mathf.Clamp01( progress );
				gameObject.setColorRecursive( color );
				gameObject.transform.localPosition = Vector3.zero;
			}
		}
		//
		public virtual float getVolume()
		{
			// The base volume is 0; the oxygen math divides by getVolume, so subclasses that
			// require oxygen supply their own volume.
			return 0.0f;
		}
		//
		public override float getHeight()
		{
			return getRadius();
		}
		//
		public virtual float getLongRadius()
		{
			return getRadius();
		}
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Material
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Sets the tint color of the materials
		public override void setColor(Color color, bool immediate = false)
		{
			// A non-immediate call only sets the target, which updateTargetColor eases toward. An
			// immediate call applies the color at once and, once built, passes the same extra
			// argument that updateTargetColor uses.
			mTargetColor = color;
			//
			if (immediate)
			{
				mColor = color;
				if (isBuilt())
				{
					mModel.setColorRecursive( color, 0x403800 );
				}
				else
				{
					mModel.setColorRecursive( color );
				}
			}
		}
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Info
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Returns whether construction requires oxygen
		public bool requiresOxygen()
		{
			return getLocation() == Location.Interior && isBuilt();
		}
		/// <summary>
		/// The sign of each generation getter gives the role: positive produces and negative
		/// consumes. The base returns 0 for all of them, and updateWarnings and calculateColor
		/// treat a maximum below zero as a consumer.
		/// </summary>
		public virtual int getPowerGeneration()
		{
			return 0;
		}
		public virtual int getWaterGeneration()
		{
			return 0;
		}
		public virtual int getMaxWaterGeneration()
		{
			return 0;
		}
		public virtual int getMaxPowerGeneration()
		{
			return 0;
		}
		public virtual int getOxygenGeneration()
		{
			return 0;
		}
		public virtual int getPowerStorageCapacity()
		{
			return 0;
		}
		public virtual int getWaterStorageCapacity()
		{
			return 0;
		}
		public virtual int getStoredPower()
		{
			return 0;
		}
		public virtual int getStoredWater()
		{
			return 0;
		}
		/////////////////////////////////////////////
		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}
		public void setPosition(Vector3 position)
		{
			mObject.transform.position = position;
		}
		//
		public virtual bool isLinkable()
		{
			return true;
		}
		//
		public void setRenderTop(bool renderTop)
		{
			mTargetTopAlpha = renderTop ? 1.0f : 0.0f;
		}
		//
		private bool canDisplayWarnings()
		{
			// Interior signs wait until the roof alpha is exactly 1; exterior ones ignore roof
			// alpha. Only built Modules qualify.
			return (mTopAlpha == 1.0f || getLocation() == Location.Exterior) && isBuilt() && this is Module;
		}
		//
		public bool isTopOn()
		{
			return mTopAlpha == 1.0f;
		}
		//
		protected void updateTopRender(float timeStep, bool force = false)
		{
			// Runs only for built constructions that are not extremely damaged. Beyond maxDistance
			// horizontally from the camera, the roof is forced visible whatever the target.
			if (mState == BuildableState.Built && !isExtremelyDamaged())
			{
				float targetTopAlpha = mTargetTopAlpha;
				Vector3 vector = CameraManager.getInstance().getPosition() - getPosition();
				vector.y = 0;
				//
				float maxDistance = 90.0f;
				// A quality factor below 1 shrinks the distance, so 0.5 gives 45 units; factors of
				// 1 or more leave it at 90.
				float layerDistanceFactor = ExtraQualitySettings.getQualityLevelSettings().LayerDistanceFactor;
				if (layerDistanceFactor < 1)
				{
					maxDistance *= layerDistanceFactor;
				}
				// Comparing squared lengths avoids a square root, and zeroing vector.y means only
				// horizontal distance counts.
				if (vector.sqrMagnitude > maxDistance * maxDistance)
				{
					targetTopAlpha = 1;
				}
				//
				if (mTopAlpha != targetTopAlpha || force)
				{
					// Alpha moves 2 per time unit toward the target, so going from 1 to 0 takes
					// 0.5. With force and a step of 1.0, as setRenderTops uses, the change of 2
					// clamps straight to an end value.
					float sign = Mathf.Sign( targetTopAlpha - mTopAlpha );
					// Read before the step, so updateLockVisibility runs on the call where alpha
					// leaves an end value.
					bool wasOnOrOff = (mTopAlpha == 1.0f) || (mTopAlpha == 0.0f);
					mTopAlpha = Mathf.Clamp01( mTopAlpha + sign * timeStep * 2.0f );
					//
					bool on = mTopAlpha > 0;
					//
					if (mObjectOpaque != null)
					{
						// When fading out, the opaque part stays on until alpha drops to 0.85;
						// when fading in, it comes on once alpha passes 0.15.
						mObjectOpaque.SetActive( (sign < 0 && mTopAlpha > 0.85f) || (sign > 0 && mTopAlpha > 0.15f) );
					}
					// Only objects tagged DomeTranslucent fade with the roof;
					// DomeStaticTranslucent ones are left as they are here.
					if (mObjectTranslucent != null && mObjectTranslucent.CompareTag( "DomeTranslucent" ))
					{
						mObjectTranslucent.SetActive( on );
						if (on)
						{
							Color color = mColor;
							color.a = mTopAlpha;
							mObjectTranslucent.setColorRecursive( color );
						}
					}
					//
					if (wasOnOrOff)
					{
						updateLockVisibility();
					}
					// At either end value, warnings are refreshed because canDisplayWarnings
					// depends on the roof being fully shown, and a selected construction gets its
					// outlines redrawn.
					if (mTopAlpha == 0 || mTopAlpha == 1)
					{
						updateWarnings();
						//
						if (isSelected() && getSelectionModel() != null)
						{
							Selection.refreshOutlines();
						}
					}
				}
			}
		}
		//
		public bool shouldDisplayWarningMessages()
		{
			return (this is Module && anyBuiltInteriorLinks() && mTimeBuilt > MessageTimeThreshold);
		}
		//
		private void updateTargetColor(float timeStep)
		{
			// Each RGB channel steps 2 * timeStep toward the target, and all three snap to it once
			// each is within twice that step. With timeStep 0.05 the step is 0.1 and the snap
			// range 0.2. Alpha is not eased.
			if (mTargetColor != mColor && mModel != null)
			{
				Vector3 vector = new Vector3( Mathf.Sign( mTargetColor.r - mColor.r ), // R
												 Mathf.Sign( mTargetColor.g - mColor.g ), // G
												 Mathf.Sign( mTargetColor.b - mColor.b ) ); // B
				float change = timeStep * 2.0f;
				mColor.r += vector.x * change;
				mColor.g += vector.y * change;
				mColor.b += vector.z * change;
				float tolerance = change * 2.0f;
				if (Mathf.Abs( mColor.r - mTargetColor.r ) <= tolerance && Mathf.Abs( mColor.g - mTargetColor.g ) <= tolerance && Mathf.Abs( mColor.b - mTargetColor.b ) <= tolerance)
				{
					mColor = mTargetColor;
				}

				mModel.setColorRecursive( mColor, 0x403800 );

				// Translucent objects get the eased tint with the roof alpha, except those tagged
				// DomeStaticTranslucent.
				if (mObjectTranslucent != null && !mObjectTranslucent.CompareTag( "DomeStaticTranslucent" ))
				{
					mObjectTranslucent.setColorRecursive( new Color( mColor.r, mColor.g, mColor.b, mTopAlpha ) );
				}
			}
		}
		//
		public virtual void updateLockVisibility()
		{
		}
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Selection
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////
		/// Sets whether this object should be selected
		public override void setSelected(bool selected)
		{
			base.setSelected( selected );
		}

		//
		public Color calculateColor()
		{
			// Checks in priority order: extreme damage, unbuilt, unpowered power consumer, water
			// consumer without water, low oxygen, otherwise normal. A damaged construction
			// therefore shows the power-off color even when it also lacks water.
			Color newColor;
			if (isExtremelyDamaged())
			{
				newColor = ColorPowerOff;
			}
			else if (!isBuilt())
			{
				newColor = ColorUnderConstruction;
			}
			else if (!mPower && getMaxPowerGeneration() < 0)
			{
				newColor = ColorPowerOff;
			}
			else if (!mHasWater && getMaxWaterGeneration() < 0)
			{
				newColor = ColorNoWater;
			}
			else if (mOxygenIndicator.isLow())
			{
				newColor = ColorLowOxygen;
			}
			else
			{
				newColor = ColorNormal;
			}
			return newColor;
		}
		//
		public void setPower(bool power)
		{
			// Only a real change does any work; the descriptions and the target color then follow
			// the new state.
			if (power != mPower)
			{
				mPower = power;
				updateGenerationDescriptions();
//
				setColor( calculateColor() );
			}
		}
		//
		public virtual void setLocked(bool locked)
		{
			// Exterior constructions ignore locking, and a call with the current value skips
			// updateWarnings.
			if (getLocation() == Location.Interior && locked != mLocked)
			{
				mLocked = locked;
				updateWarnings();
			}
		}
		//
		public bool isPowered()
		{
			return mPower;
		}
		//
		public void setHasWater(bool hasWater)
		{
			if (hasWater != mHasWater)
			{
				mHasWater = hasWater;
				updateOxygenDescription();
//
				setColor( calculateColor() );
			}
		}
		//
		public bool hasWater()
		{
			return mHasWater;
		}
		//
		public void setHighPriority(bool highPriority)
		{
			// Unlike setPower, this does its work on every call, whether or not the value changes;
			// updateBuild calls it with false on each build step.
			mHighPriority = highPriority;
			if (highPriority)
			{
				mDescriptionItems.add( DescriptionItem.HighPriority );
			}
			else
			{
				mDescriptionItems.remove( DescriptionItem.HighPriority );
			}

			updateWarnings();
			int componentCount = mComponents.Count;
			for (int i = 0; i < componentCount; i++)
			{
				mComponents[i].updateWarnings();
			}
		}
		//
		public override bool isHighPriority()
		{
			return mHighPriority;
		}
		//
		public void setGrid(Grid grid)
		{
			mGrid = grid;
		}
		//
		public Grid getGrid()
		{
			return mGrid;
		}
		//
		public List<Construction> getLinks()
		{
			return mLinks;
		}
		//
		public int getLinkCount()
		{
			return mLinks.Count;
		}
		//
		public Construction getLink(int index)
		{
			return mLinks[index];
		}
		//
		public bool isLinkedTo(Construction otherConstruction)
		{
			// Looks two steps out: returns true when any direct link has otherConstruction among
			// its own links. Being a direct link alone does not count.
			int linkCount = mLinks.Count;
			for (int i = 0; i < linkCount; i++)
			{
				Construction link = mLinks[i];
				int linkLinkCount = link.getLinkCount();
				for (int j = 0; j < linkLinkCount; j++)
				{
					if (link.getLink( j ) == otherConstruction)
					{
						return true;
					}
				}
			}
			return false;
		}
		//
		public void addLink(Connection link)
		{
			// Accepts only a Connection but stores it in the general list; removeLink takes any
			// construction.
			mLinks.Add( link );
		}
		//
		public virtual void removeLink(Construction construction)
		{
			// A construction that is not in the list only causes a logged warning.
			if (!mLinks.Remove( construction ))
			{
				Debug.LogWarning( "Construction " + construction.getName() + " could not be removed from " + getName() );
			}
		}
		//
		public virtual bool hasFlag(int flag)
		{
			return false;
		}
		public void addComponent(ConstructionComponent component)
		{
			mComponents.Add( component );
		}
		public void removeComponent(ConstructionComponent component)
		{
			// Grid balance and descriptions are recomputed because the removed component no longer
			// adds to them.
			mComponents.Remove( component );
			if (mGrid != null)
			{
				mGrid.calculateBalance();
			}
			updatePowerDescription();
			updateWaterDescription();
		}
		public void onComponentBuilt()
		{
			// Descriptions are refreshed only while attached to a grid.
			if (mGrid != null)
			{
				mGrid.calculateBalance();
				updatePowerDescription();
				updateWaterDescription();
			}
		}
		//
		public bool isBreathable()
		{
			// An invalid value, such as the initial -1, counts as not breathable.
			return mOxygenIndicator.isValidValue() && !mOxygenIndicator.isLow();
		}
		//
		public override bool isSurvivable(Character character)
		{
			// Characters that don't require oxygen can survive here regardless.
			return isBreathable() || !character.requiresOxygen();
		}
		//
		protected void initPowerDescription(float powerGeneration)
		{
			// A zero rate adds nothing. A consumer of -10 without storage gets a description item
			// but no grid indicator; a generator, or anything with storage, also gets a power-grid
			// indicator.
			if (powerGeneration != 0)
			{
				mPowerDescriptionItem = new DescriptionItem();
				mDescriptionItems.add( mPowerDescriptionItem );
				if (powerGeneration > 0 || getPowerStorageCapacity() > 0)
				{
					mPowerGridIndicator = new Indicator( StringList.get( "power_grid" ), ResourceList.StaticIcons.PowerGrid, IndicatorType.PowerGrid, 0, 1 );
					mIndicators.Add( mPowerGridIndicator );
				}
				updatePowerDescription();
			}
		}
		//
		public void updatePowerDescription()
		{
			if (mPowerDescriptionItem != null)
			{
				Texture2D icon;
				string description;
				string tooltip;
				int gen = getPowerGeneration();
				int maxGen = getMaxPowerGeneration();
				// A maximum at or above zero is shown as a generator, "current / max". A maximum
				// below zero is shown as a consumer with the sign flipped, so gen -15 displays as
				// 15.
				if (maxGen >= 0)
				{
					int maxPowerGeneration = getMaxPowerGeneration();
					icon = ResourceList.StaticIcons.PowerGeneration;
					description = Util.gridResourceToString( gen ) + " / " + Util.gridResourceToString( maxPowerGeneration );
					tooltip = StringList.get( "tooltip_power_generation", Util.powerToString( gen ), Util.powerToString( maxPowerGeneration ) );
				}
				else
				{
					icon = ResourceList.StaticIcons.PowerConsumption;
					description = Util.gridResourceToString( -gen );
					int componentGen = getComponentPowerGeneration();
					// When components consume power, the tooltip also shows their share.
					if (componentGen < 0)
					{
						tooltip = StringList.get( "tooltip_power_consumption_components", Util.powerToString( -gen ), Util.powerToString( -componentGen ) );
					}
					else
					{
						tooltip = StringList.get( "tooltip_power_consumption", Util.powerToString( -gen ) );
					}
				}
				mPowerDescriptionItem.setText( description );
				mPowerDescriptionItem.setTooltip( tooltip );
				mPowerDescriptionItem.setIcon( icon );
			}
		}
		//
		public virtual bool anyWaterGeneratingComponents()
		{
			return false;
		}
		//
		protected void initWaterDescription(float waterGeneration)
		{
			// The description item and the grid indicator are decided separately. A zero-rate
			// construction with water-generating components gets the item, and storage alone gets
			// the indicator.
			if (waterGeneration != 0 || anyWaterGeneratingComponents())
			{
				mWaterDescriptionItem = new DescriptionItem();
				mDescriptionItems.add( mWaterDescriptionItem );
				//
				updateWaterDescription();
			}
			if (waterGeneration > 0 || getWaterStorageCapacity() > 0)
			{
				mWaterGridIndicator = new Indicator( StringList.get( "water_grid" ), ResourceList.StaticIcons.WaterGrid, IndicatorType.WaterGrid, 0, 1 );
				mIndicators.Add( mWaterGridIndicator );
			}
		}
		//
		protected void updateWaterDescription()
		{
			if (mWaterDescriptionItem != null)
			{
				int gen = getWaterGeneration();
				int maxGen = getMaxWaterGeneration();
				//
				Texture2D icon = maxGen <= 0 ? ResourceList.StaticIcons.WaterConsumption : ResourceList.StaticIcons.WaterGeneration;
				mWaterDescriptionItem.setIcon( icon );
				if (maxGen > 0)
				{
					mWaterDescriptionItem.setText( Util.gridResourceToString( gen ) + "/" + Util.gridResourceToString( getMaxWaterGeneration() ) );
					mWaterDescriptionItem.setTooltip( StringList.get( "tooltip_water_generation" ) + ": " + Util.gridResourceToString( gen ) );
				}
				else
				{
					mWaterDescriptionItem.setText( Util.gridResourceToString( -gen ) );
					int componentGen = getComponentWaterGeneration();
					if (componentGen == 0)
					{
						mWaterDescriptionItem.setTooltip( StringList.get( "tooltip_water_consumption" ) + ": " + Util.gridResourceToString( -gen ) );
					}
					else
					{
						mWaterDescriptionItem.setTooltip( StringList.get( "tooltip_water_consumption_components", Util.gridResourceToString( -gen ), Util.gridResourceToString( -componentGen ) ) );
					}
				}
			}
		}
		//
		protected void updateOxygenDescription()
		{
			int gen = getOxygenGeneration();
			// The item is created the first time generation is nonzero and kept afterwards. A
			// later zero then shows 0 with the consumption icon.
			if (gen != 0 && mOxygenDescriptionItem == null)
			{
				mOxygenDescriptionItem = new DescriptionItem();
				mDescriptionItems.add( mOxygenDescriptionItem );
			}
			//
			if (mOxygenDescriptionItem != null)
			{
				mOxygenDescriptionItem.setText( Mathf.Abs( gen ).ToString() );
				mOxygenDescriptionItem.setIcon( gen <= 0 ? ResourceList.StaticIcons.OxygenConsumption : ResourceList.StaticIcons.OxygenGeneration );
				string key = gen <= 0 ? "tooltip_oxygen_consumption" : "tooltip_oxygen_generation";
				mOxygenDescriptionItem.setTooltip( StringList.get( key, (float)Mathf.Abs( gen ) ) );
			}
		}
		//
		public void setLightEnabled(bool enabled)
		{
			mLightEnabled = enabled;
		}
		//
		public void updateLight(float timeStep)
		{
			// Only modules with the light flag get a light. While emitting, intensity rises by
			// timeStep per call and drops straight to the target if above it. Once not emitting,
			// it fades by timeStep per call, and the light object is destroyed when at most one
			// step remains.
			EnvironmentManager environmentManager = EnvironmentManager.getInstance();
			//
			if (isEmittingLight())
			{
				Module module = this as Module;
				if (module != null && module.hasFlag( Module.FlagLight ))
				{
					if (mLightComponent == null)
					{
						mLightComponent = createLight( 0 );
					}
					float range = getRadius() * environmentManager.getDomeLightRange();
					if (range != mLightComponent.range)
					{
						mLightComponent.range = range;
					}
					Vector3 pos = new Vector3( 0, getHeight() * environmentManager.getDomeLightHeight(), 0 );
					if (pos != mLightComponent.gameObject.transform.localPosition)
					{
						mLightComponent.gameObject.transform.localPosition = pos;
					}
					float intensity = environmentManager.getDomeLightIntensity();
					// The light dims to 75% while the roof's target alpha is hidden.
					if (mTargetTopAlpha == 0)
					{
						intensity *= 0.75f;
					}
					// The timeStep margin keeps the ramp below the target: with target 1.0 and
					// step 0.1, 0.85 rises to 0.95 and then stays there, settling within one step
					// under the target.
					if (mLightComponent.intensity < intensity - timeStep)
					{
						mLightComponent.intensity += timeStep;
					}
					else if (mLightComponent.intensity > intensity)
					{
						mLightComponent.intensity = intensity;
					}
					if (ExtraQualitySettings.getQualityLevelSettings().PointLightShadows)
					{
						mLightComponent.shadows = LightShadows.Hard;
						mLightComponent.shadowStrength = 0.75f;
					}
					//
					Color color = environmentManager.getDomeLightColor();
					if (color != mLightComponent.color)
					{
						mLightComponent.color = color;
					}
				}
			}
			else
			{
				if (mLightComponent != null)
				{
					if (mLightComponent.intensity > timeStep)
					{
						mLightComponent.intensity -= timeStep;
					}
					else
					{
						Object.Destroy( mLightComponent.gameObject );
						mLightComponent = null;
					}
				}
			}
		}
		//
		private bool isEmittingLight()
		{
			return mPower && mEnabled && isBuilt() && mLightEnabled;
		}
		//
		private Light createLight(float intensity)
		{
			EnvironmentManager environmentManager = EnvironmentManager.getInstance();
			// The light lives on a child of the root object, so Object.Destroy(mObject) in end
			// removes it too. It starts at the given intensity, 0 from updateLight, and
			// updateLight ramps it up.
			GameObject go = new GameObject();
			go.transform.parent = mObject.transform;
			go.name = "Light";
			Light light = go.AddComponent<Light>();
			light.type = LightType.Point;
			light.intensity = intensity;
			light.renderMode = LightRenderMode.ForceVertex;
			light.range = getRadius() * environmentManager.getDomeLightRange();
			light.gameObject.transform.localPosition = new Vector3( 0, getHeight() * environmentManager.getDomeLightHeight(), 0 );
			light.color = environmentManager.getDomeLightColor();
			return light;
		}
		//
		public Indicator getOxygenIndicator()
		{
			return mOxygenIndicator;
		}
		//
		protected int getComponentPowerGeneration()
		{
			// Sums only built and enabled components, using the same sign convention as
			// getPowerGeneration.
			int generation = 0;
			int count = mComponents.Count;
			for (int i = 0; i < count; i++)
			{
				ConstructionComponent component = mComponents[i];
				if (component.isBuilt() && component.isEnabled())
				{
					generation += component.getComponentType().getPowerGeneration();
				}
			}
			return generation;
		}
		//
		protected int getComponentWaterGeneration()
		{
			int generation = 0;
			int count = mComponents.Count;
			for (int i = 0; i < count; i++)
			{
				ConstructionComponent component = mComponents[i];
				if (component.isBuilt() && component.isEnabled())
				{
					generation += component.getComponentType().getWaterGeneration();
				}
			}
			return generation;
		}
		//
		public double getTimeBuilt()
		{
			return mTimeBuilt;
		}
		//
		public override bool isDamaged(Specialization specialization)
		{
			// Only the Engineer and Constructor specializations see damage, and only when the
			// condition level is anything other than Optimal.
			if (mConditionIndicator.isValidValue())
			{
				return mConditionIndicator.getLevel() != IndicatorLevel.Optimal && (specialization == TypeList<Specialization, SpecializationList>.find<Engineer>() || specialization == TypeList<Specialization, SpecializationList>.find<Constructor>());
			}
			return false;
		}
		//
		public override string getDescription()
		{
			string description = base.getDescription();
			if (DebugManager.getInstance().showExtraDescriptionInfo())
			{
				if (mGrid != null)
				{
					description += "Grid: " + mGrid.getDescription() + "\n";
				}
				description += "Power: " + mPower + "\n";
				description += "Enabled: " + mEnabled + "\n";
			}
			return description;
		}
		//
		public override bool isLockable(out bool buttonLock)
		{
			// Only interior constructions can be locked. buttonLock is true when the button would
			// lock and false when it would unlock.
			if (getLocation() == Location.Interior)
			{
				buttonLock = !mLocked;
				return true;
			}
			buttonLock = false;
			return false;
		}
		//
		public bool isLocked()
		{
			return mLocked;
		}
		// Callback for when a meteor hits this object and registers damage, only happens when getState() == BuildableState.Built
		public virtual void onMeteorImpact()
		{
			// Drops condition to 0, locks interior constructions, resets every grid, hides the
			// translucent part and notifies characters. Nothing happens unless the construction is
			// built.
			if (isBuilt())
			{
				MessageLog.getInstance().addMessage( new Message( StringList.get( "message_meteor_hit", getName() ), ResourceList.StaticIcons.Meteor, this ) );
				//
				mConditionIndicator.setValue( 0 );
				if (getLocation() == Location.Interior)
				{
					setLocked( true );
				}
				resetGrid();
				//
				if (mObjectTranslucent != null)
				{
					mObjectTranslucent.SetActive( false );
				}
				//
				Character.onMeteorImpact( this );
			}
		}
		//
		public override bool repair(float amount)
		{
			// Returns the result of increase unchanged. Each repair step that leaves condition out
			// of the extremely-low range resets all grids and shows a hidden translucent part
			// again if the roof is on or the construction is exterior.
			bool more = mConditionIndicator.increase( amount );
			if (!mConditionIndicator.isExtremelyLow())
			{
				resetGrid();
				if ((isTopOn() || getLocation() == Location.Exterior) && mObjectTranslucent != null && !mObjectTranslucent.activeSelf)
				{
					mObjectTranslucent.SetActive( true );
				}
			}
			return more;
		}
		//
		public virtual List<Vector2> getResourcePositions()
		{
			return null;
		}
		//
		public Transform getPoint(string name)
		{
			// Searches only the model's direct children; a miss logs a warning and returns null.
			foreach (Transform transform in mModel.transform)
			{
				if (transform.name == name)
				{
					return transform;
				}
			}
			Debug.LogWarning( "Could not find point " + name + " in " + mObject.name );
			return null;
		}
		//
		public int calculateTotalOxygenGeneration()
		{
			// Sums getOxygenGeneration over every registered construction, not just this one, so
			// every instance returns the same total.
			int sum = 0;
			//
			int count = mConstructions.Count;
			for (int i = 0; i < count; i++)
			{
				Construction construction = mConstructions[i];
				sum += construction.getOxygenGeneration();
			}
			//
			return sum;
		}
		public bool selectionCast(Ray ray, out float distance)
		{
			distance = float.PositiveInfinity;
			return false;
		}
		//
		public ConstructionComponent componentSelectionCast(Ray ray, out float distance)
		{
			// Components can be picked only while the roof is not fully shown. The nearest hit
			// wins; with no hit, the method returns null with infinite distance.
			if (!isTopOn())
			{
				int count = mComponents.Count;
				float minDistance = float.PositiveInfinity;
				ConstructionComponent minConstructionComponent = null;

				for (int i = 0; i < count; i++)
				{
					float tempDistance = float.PositiveInfinity;
					if (mComponents[i].selectionCast( ray, out tempDistance ) && tempDistance < minDistance)
					{
						minDistance = tempDistance;
						minConstructionComponent = mComponents[i];
					}
				}
				//
				distance = minDistance;
				return minConstructionComponent;
			}
			distance = float.PositiveInfinity;
			return null;
		}
		public override bool isAwaitingBuilder()
		{
			// Also requires the security manager to allow going outside.
			return base.isAwaitingBuilder() && SecurityManager.getInstance().isGoingOutsideAllowed();
		}
		//////////////////////////////////////////////////////////////////////////
		// STATIC
		//////////////////////////////////////////////////////////////////////////
		protected static Dictionary<GameObject, Construction> mConstructionDictionary = new Dictionary<GameObject,Construction>();
		/// <summary>
		/// Registry in creation order. destroy removes entries and destroyAll clears it, while
		/// updateAll, grid building, searches and saving all iterate it.
		/// </summary>
		protected static List<Construction> mConstructions = new List<Construction>();
		//
		protected static Dictionary<ModuleType, int> mModuleTypes = new Dictionary<ModuleType, int>();

		//
		/// Destroys all constructions
		public static void destroyAll()
		{
			// Calls end rather than destroy so the list isn't changed during the index loop; the
			// collections are cleared after it.
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.end();
			}
			mConstructionDictionary.Clear();
			mModuleTypes.Clear();
			mConstructions.Clear();
			Module.clear();
		}
		/// Updates all constructions
		public static void updateAll(float timeStep, int frameIndex)
		{
			// count is read once, so constructions added during the loop wait for the next call.
			int count = mConstructions.Count;
			//
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.update( timeStep, frameIndex );
			}
			//
			float scaledTimeStep = timeStep * 64.0f;
			// Only constructions whose low six id bits equal frameIndex tick on this call: id 130
			// gives 130 & 63 = 2, so it ticks when frameIndex is 2. Multiplying the step by 64
			// makes a tick cover about 64 frames of time when frameIndex cycles from 0 to 63.
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if ((construction.getId() & (64 - 1)) == frameIndex)
				{
					construction.tick( scaledTimeStep );
				}
			}
		}
		/// Finds a construction from a GameObject
		static public Construction find(GameObject gameObject)
		{
			if (mConstructionDictionary.ContainsKey( gameObject ))
			{
				return mConstructionDictionary[gameObject];
			}
			return null;
		}
		//
		static public void setRenderTops(bool renderTops, bool force = false)
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.setRenderTop( renderTops );
				if (force)
				{
					// With force, a step of 1.0 pushes alpha to an end value in one call instead
					// of fading.
					construction.updateTopRender( 1.0f, true );
				}
			}
		}
		//
		static public void resetGrid()
		{
			// Clears the shared Grid state and every construction's grid; the lazy calculateGrid
			// in update rebuilds them on the next frame.
			Grid.clear();
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.setGrid( null );
			}
		}
		//
		static public void calculateGrid()
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// A construction qualifies only if it is built, linked to something built, and
				// still without a grid when the loop reaches it; one given a grid by an earlier
				// calculate in this pass is skipped.
				if (construction.isBuilt() && construction.getGrid() == null && construction.anyBuiltLinks())
				{
					Grid grid = new Grid();
					grid.calculate( construction );
					construction.updateWarnings();
				}
			}
		}
		//
		public bool anyBuiltLinks()
		{
			int linkCount = mLinks.Count;
			for (int i = 0; i < linkCount; i++)
			{
				if (mLinks[i].isBuilt())
				{
					return true;
				}
			}
			return false;
		}
		//
		public Construction getBuiltLink()
		{
			int linkCount = mLinks.Count;
			for (int i = 0; i < linkCount; i++)
			{
				if (mLinks[i].isBuilt())
				{
					return mLinks[i];
				}
			}
			return null;
		}
		//
		public bool anyBuiltInteriorLinks()
		{
			int linkCount = mLinks.Count;
			for (int i = 0; i < linkCount; i++)
			{
				if (mLinks[i].isBuilt() && mLinks[i].getLocation() == Location.Interior)
				{
					return true;
				}
			}
			return false;
		}
		static public void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode constructionsNode = Serialization.createNode( rootNode, name );
			int constructionCount = mConstructions.Count;
			for (int i = 0; i < constructionCount; ++i)
			{
				Construction construction = mConstructions[i];
				// Constructions still in the New state or already torn down are not saved.
				if (!construction.isDestroyed() && construction.mState != BuildableState.New)
				{
					construction.serialize( constructionsNode, "construction" );
				}
			}
		}
		//
		static private XmlNode mXmlNode = null;
		//
		static public void startDeserializing(XmlNode node)
		{
			// Stores the node for the stage functions and queues three stages in a fixed order:
			// modules, then connections that need those modules for id lookup, then grid and color
			// setup. deserialize runs them through the loader.
			mXmlNode = node;
			mLoader = new Loader();
			mLoader.addStage( new Loader.Stage( deserializeModules ) );
			mLoader.addStage( new Loader.Stage( deserializeConnections ) );
			mLoader.addStage( new Loader.Stage( endDeserializing ) );
		}
		//
		static public bool deserialize()
		{
			return mLoader.runStage();
		}
		//
		static private bool deserializeModules()
		{
			foreach (XmlNode constructionNode in mXmlNode.ChildNodes)
			{
				if (constructionNode.Name == "construction")
				{
					string type = Serialization.deserializeType( constructionNode );
					// Only Module nodes are created in this stage; Connection nodes wait for the
					// next stage, once every module exists.
					if (type == typeof( Module ).Name)
					{
						Module.create( constructionNode );
					}
				}
			}

			return true;
		}
		//
		static private bool deserializeConnections()
		{
			foreach (XmlNode constructionNode in mXmlNode.ChildNodes)
			{
				if (constructionNode.Name == "construction")
				{
					string type = Serialization.deserializeType( constructionNode );
					if (type == typeof( Connection ).Name)
					{
						// The first two link ids of a connection are expected to resolve to
						// modules created in the previous stage. find(int) returns null for an
						// unknown id.
						List<Construction> links = deserializeLinks( constructionNode );
						if ((links[0] is Module) == false)
						{
							Debug.LogError( "Link is not module: " + links[0].getId() );
						}
						if ((links[1] is Module) == false)
						{
							Debug.LogError( "Link is not module: " + links[1].getId() );
						}
						Connection.create( (Module)links[0], (Module)links[1], constructionNode );
					}
				}
			}
			return true;
		}
		//
		static private bool endDeserializing()
		{
			// Grids are built only after all links exist. Colors are applied immediately without
			// easing, and the stored node is released.
			calculateGrid();
			for (int i = 0; i < mConstructions.Count; ++i)
			{
				mConstructions[i].setColor( mConstructions[i].calculateColor(), true );
			}
			//
			mXmlNode = null;
			return true;
		}
		//
		static public List<Construction> deserializeLinks(XmlNode constructionNode)
		{
			List<Construction> links = new List<Construction>();
			//
			List<int> linkIds = Serialization.deserializeIntList( constructionNode["links"], "id" );
			// Ids are resolved in file order, and an unknown id adds null at its position.
			foreach (int id in linkIds)
			{
				links.Add( find( id ) );
			}
			//
			return links;
		}
		//
		static public Construction find(int id)
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if (construction.getId() == id)
				{
					return construction;
				}
			}
			return null;
		}

		static public Construction findConstructionAwaitingMaterials(Character character, ResourceType resourceType)
		{
			return SearchUtil.findAwaitingMaterials( mConstructions, character, resourceType ) as Construction;
		}

		static public void findConstructionAwaitingMaterials(Character character, SortedList<float, Buildable> sortedList)
		{
			SearchUtil.findAwaitingMaterials( mConstructions, character, sortedList );
		}
		//
		static public Construction find(Vector3 position, BuildableState state, int maxTargets)
		{
			return SearchUtil.find( mConstructions, position, state, maxTargets ) as Construction;
		}
		//
		static public Construction findAwaitingBuilder(Character character)
		{
			return SearchUtil.findAwaitingBuilder( mConstructions, character ) as Construction;
		}
		//
		static public void setAllLightsEnabled(bool enabled)
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.setLightEnabled( enabled );
			}
		}
		//
		static public void onTimeScaleChanged(float timeScale, bool paused)
		{
			// Reapplies speed only to constructions that still hold an animation state.
			// getAnimationSpeed reads the time manager, so the parameters are not used directly.
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				if (construction.mCurrentAnimationState != null)
				{
					construction.mCurrentAnimationState.speed = construction.getAnimationSpeed();
				}
			}
		}
		//
		static public void setAllTints(Color tint)
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Only translucent parts receive the tint.
				if (construction.mObjectTranslucent != null)
				{
					construction.mObjectTranslucent.setColorPropertyRecursive( ShaderProperty.Tint, tint );
				}
			}
		}
		//
		static public int getInteriorConstructionCount()
		{
			int count = 0;
			for (int i = 0; i < mConstructions.Count; ++i)
			{
				if (mConstructions[i].getLocation() == Location.Interior)
				{
					++count;
				}
			}
			return count;
		}
		//
		static public void onPostLoad()
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				construction.updateWarnings();
			}
		}
		//
		static public Construction getFirst()
		{
			if (mConstructions.Count > 0)
			{
				return mConstructions[0];
			}
			return null;
		}
		//
		static public Vector3 getAveragePosition()
		{
			// Plain arithmetic mean of all registered positions.
			Vector3 position = Vector3.zero;
			for (int i = 0; i < mConstructions.Count; ++i)
			{
				position += mConstructions[i].getPosition();
			}
			return position / mConstructions.Count;
		}

		static public int getCount()
		{
			return mConstructions.Count;
		}

		//
		static public bool allBuilt()
		{
			// Returns true when nothing is registered.
			for (int i = 0; i < mConstructions.Count; ++i)
			{
				if (!mConstructions[i].isBuilt())
				{
					return false;
				}
			}
			return true;
		}
		//
		static public Construction findUnsurveyed()
		{
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Returns the first match in registry order: built, interior, no surveyor, and not
				// flagged with a control panel.
				if (construction.isBuilt() && construction.getLocation() == Location.Interior && !construction.isSurveyed() && !construction.hasFlag( Module.FlagControlPanel ))
				{
					return mConstructions[i];
				}
			}
			return null;
		}
		// Find the construction nearest to a position
		static public Construction findNearestConstruction(Vector3 position)
		{
			Construction nearestConstruction = null;
			float minDistance = float.PositiveInfinity;
			//
			int count = mConstructions.Count;
			for (int i = 0; i < count; ++i)
			{
				Construction construction = mConstructions[i];
				// Squared distance keeps the same ordering without a square root; on a tie, the
				// earlier construction is kept.
				float distance = (construction.getPosition() - position).sqrMagnitude;
				if (distance < minDistance)
				{
					nearestConstruction = construction;
					minDistance = distance;
				}
			}
			//
			return nearestConstruction;
		}
		//
		static public Construction findDamaged(Character character, Specialization specialization)
		{
			// The score is distance minus bonuses and the lowest score wins; only constructions
			// with no potential users for this character qualify. Example: a high-priority one 150
			// away with very low condition scores 150 - 100 - 100 = -50, beating an unprioritized
			// one 40 away.
			float minTime = float.MaxValue;
			Construction best = null;

			for (int i = 0; i < mConstructions.Count; ++i)
			{
				Construction construction = mConstructions[i];
				if (construction.isDamaged( specialization ) && construction.isBuilt() && construction.anyBuiltLinks())
				{
					int numUser = construction.getPotentialUserCount( character );
					if (numUser == 0)
					{
						float time = (construction.getPosition() - character.getPosition()).magnitude;
						if (construction.isHighPriority())
						{
							time -= 100.0f;
						}
						if (construction.mConditionIndicator.isVeryLow())
						{
							time -= 100.0f;
						}
						else if (construction.mConditionIndicator.isExtremelyLow())
						{
							time -= 200.0f;
						}
						if (time < minTime)
						{
							minTime = time;
							best = construction;
						}
					}
				}
			}

			return best;
		}
		static public Construction findExtremelyDamagedInterior(Character character)
		{
			// Picks the nearest qualifying one with no potential users, without any priority
			// adjustment.
			float minTime = float.MaxValue;
			Construction best = null;
			//
			for (int i = 0; i < mConstructions.Count; ++i)
			{
				Construction construction = mConstructions[i];
				if (construction.isExtremelyDamaged() && construction.isBuilt() && construction.getLocation() == Location.Interior && construction.anyBuiltLinks())
				{
					int numUser = construction.getPotentialUserCount( character );
					if (numUser == 0)
					{
						float time = (construction.getPosition() - character.getPosition()).magnitude;
						if (time < minTime)
						{
							minTime = time;
							best = construction;
						}
					}
				}
			}
			return best;
		}
		//
		public void debugDamage(float amount)
		{
			mConditionIndicator.decrease( amount );
		}
		//
		static private Callback mOnBuiltCallback;
//
		static public void setOnBuiltCallback(Callback callback)
		{
			// Replaces any previous callback; onBuilt invokes it for every construction that
			// finishes building.
			mOnBuiltCallback = callback;
		}
//
		static private Loader mLoader;
	}
}
