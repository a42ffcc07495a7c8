using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
namespace Planetbase
{
    /// <summary>The base type for all kinds of modules: buildings, mines, landers, etc.</summary>
    public class Module : Construction
    {
        /// <summary>
        /// Besides cross layouts, this value is reused in this class as the swing factor of water
        /// output, as the height and rim inset of the blinking lights, and as the outward offset of
        /// a tunnel hole.
        /// </summary>
        public const float CrossLayoutCenterSpacing = 0.25f; ///< Extra spacing around the center of the cross layout.
        public const float CrossLayoutEdgeSpacing = 1.0f; ///< Extra spacing around the edges of the cross layout.
        /// <summary>
        /// Added to the module origin for the floor point and the navigation node height; base-mesh
        /// holes sit at 2.5 times this, 0.5 above the origin.
        /// </summary>
        public const float FloorHeight = 0.2f; ///< Height of the dome floors.
        /// <summary>
        /// Used here as a clearance margin: a quarter of it (0.5) pads idle spots and component
        /// clearance, and the full 2.0 keeps placement away from environment objects.
        /// </summary>
        public const float FoundationSize = 2.0f; ///< Flattening in addition to the module area
        /// <summary>
        /// Multiplies the radius for foundation flattening, the mine exit bridge distance and the
        /// placement edge test; it is also added directly to the interior navigation radius and
        /// used as the offset of the cross-layout idle box.
        /// </summary>
        public const float FlattenSize = 1.5f; ///< Flattening in addition to the module radius
        /// <summary>
        /// Edge-to-edge gap in world units that canPlaceModule demands between this module and any
        /// construction found by its sphere cast.
        /// </summary>
        protected const float MinSeparation = 9.0f; ///< Minumum distance between modules
        public const int FlagLight = 1; ///< Dome light at night.
        public const int FlagControlPanel = 131072; ///< Works only with a built interior link.
        public const int FlagOperationspace = 262144; ///< Needs an operator component.

        /// <summary>These are the allowed sizes for a module.</summary>
        public static readonly float[] ValidSizes = new float[] { 7.5f, 10, 12.5f, 15, 17.5f };

        /// <summary>
        /// Index into ValidSizes, 0 to 4 for the five sizes; getRadius halves the entry, so index 0
        /// gives radius 3.75 and index 4 gives 8.75. It is also passed to ModuleType queries and
        /// drives node counts and subtitles.
        /// </summary>
        private int mSizeIndex;
        /// <summary>
        /// Supplies flags, capacities, generation, models and costs. It must be assigned before
        /// hasFlag or createIndicators run, since both read it.
        /// </summary>
        private ModuleType mModuleType;
        /// <summary>
        /// Interior modules hold the ring and center nodes from createNavigationNodes, and mines
        /// hold the exterior mine and bridge nodes; other modules leave this null. destroy removes
        /// each node from the graph of the module's location.
        /// </summary>
        private List<NavigationNode> mNavigationNodes;

        /// <summary>
        /// Last value computed by calculateCurrentPowerGeneration. updatePowerGeneration only
        /// writes it once the module is built, so it stays at the int default of 0 before that.
        /// </summary>
        private int mCurrentPowerGeneration; ///< Current power generation.
        private int mCurrentWaterGeneration; ///< Current water generation.
        /// <summary>
        /// Written by rotateObject and read by updateTurnSound, which starts or stops the turning
        /// sounds when this changes.
        /// </summary>
        private bool mRotating; ///< Is the module currently rotating to face the wind?
        /// <summary>
        /// Created by showLinkableModules; it is destroyed when that method rebuilds it and again
        /// in onPlaced.
        /// </summary>
        private GameObject mLinkableModuleLines; ///< Lines visualizing modules that can be linked to the current module.

        /// <summary>
        /// Restored by deserialize or created empty in onBuilt for storage modules; it is
        /// serialized and destroyed along with the module.
        /// </summary>
        private ResourceStorage mResourceStorage;

        /// <summary>Blinking lights around the edge of the module, when being targeted by a laser.</summary>
        private BlinkingLight[] mBlinkingLights;

        /// <summary>
        /// Holds the rotation of the mobile part read by deserialize until postInit, when
        /// createModels has found mObjectMobile and the value can be applied.
        /// </summary>
        private Quaternion mMobileRotation;

        /// <summary>
        /// Set through setTargetMeteor. While it is non-null, updateLaser aims and fires at it and
        /// findLaser skips this module.
        /// </summary>
        private GameObject mTargetMeteor; ///< The meteor targeted by the laser.
        private LineRenderer mLaserLine; ///< The line visualizing the laser beam.

        private GameObject mModuleCamera; ///< Special camera that can be used to observe this module.

        private Indicator mProductionProgressIndicator; ///< Mining progress.
        private Indicator mPowerStorageIndicator; ///< Storage stats.
        private Indicator mWaterStorageIndicator; ///< Storage stats.
        private Indicator mResourceStorageIndicator;
        private Indicator mRadioInterceptionChanceIndicator;
        private Indicator mDisasterInterceptionChanceIndicator;
        private Indicator mLaserChargeIndicator;
        /// <summary>
        /// Every sound id field uses -1 to mean nothing is playing. Each update method starts its
        /// sound only when the id is -1 and resets the id to -1 after stopping it.
        /// </summary>
        private int mLaserSoundId = -1; ///< Anti-meteor laser beam sound.
        private SoundDefinition mAmbientSound; ///< Special sound that is played when the module is operational.
        private int mAmbientSoundId = -1;
        private int mTurnSoundId = -1;
        private int mReleaseSoundId = -1;

        private Animation mAnimation; ///< Mostly opening and closing airlock and mining arm animations.
        /// <summary>
        /// setOperatorComponent plays entry 0 when an operator arrives and entry 1 when one leaves;
        /// createModels fills the array in the Animation component's enumeration order.
        /// </summary>
        private string[] mAnimationNames; ///< Animation names, in this precise order: opening, closing, ... 

        /// <summary>Predefined locations for attaching components to.</summary>
        /// <remarks>This might be empty which means components can be placed anywhere on the map inside the module.</remarks>
        private SimpleTransform[] mComponentLocations;

        /// <summary>
        /// postInit adds each module here and destroy removes it. The static finders and totals
        /// iterate this list, so it includes modules that are only placed.
        /// </summary>
        private static List<Module> mModules = new List<Module>(); ///< Cached list of all module objects, for quick access.
        /// <summary>
        /// One lazily created list per Category, filled by postInit through getCategory. A module
        /// goes into at most one list, the first category that matches.
        /// </summary>
        private static List<Module>[] mModuleCategories = new List<Module>[(int)Category.Count]; ///< Caches modules by category.
        /// <summary>
        /// Video screen objects found in postInit. checkPendingVideoScreens textures them and then
        /// empties the list.
        /// </summary>
        private static List<GameObject> mPendingVideoScreens = new List<GameObject>();
        /// <summary>
        /// Top of the model, set by calculateHeight and reused as the height of the sign anchor.
        /// </summary>
        private float mHeight;
        /// <summary>
        /// Set in postInit to radius + 1, or, for exterior modules whose model has a DomeStatic
        /// object, to that mesh's x extent + 1.
        /// </summary>
        private float mRepairRadius;

        #region Module type categories
        /// <summary>
        /// Categories cached in mModuleCategories. Count is both the array length and the value
        /// getCategory returns for a module that fits no category.
        /// </summary>
        public enum Category
        {
            Airlock,
            Mine,
            Storage,
            PowerStorage,
            WaterStorage,
            Count
        }
        #endregion

        #region Creation and deserialization
        /// <summary>Creates a module with the desired properties.</summary>
        public static Module create(Vector3 position, int sizeIndex, ModuleType moduleType)
        {
            // New-module path: init sets position, size and type and creates the indicators, then
            // postInit builds the model and registers the module. This path does not call onPlaced
            // or onBuilt.
            Module module = new Module();
            module.init(position, sizeIndex, moduleType);
            module.postInit();

            return module;
        }

        /// <summary>
        /// Load path: deserialize restores the saved state and postInit builds the model and
        /// registers the module, then the lifecycle callbacks are replayed according to the saved
        /// state.
        /// </summary>
        public static Module create(XmlNode node)
        {
            Module module = new Module();
            module.deserialize(node);
            module.postInit();

            // A built module gets both callbacks in placed-then-built order, so placement work
            // such as navigation nodes, foundations and component anchors exists before onBuilt
            // enables the nodes and adds the blocker. A module still under construction only gets
            // onPlaced.
            if (module.mState == BuildableState.Built)
            {
                module.onPlaced();
                module.onBuilt();
            }
            else
            {
                module.onPlaced();
            }

            return module;
        }

        public void init(Vector3 position, int sizeIndex, ModuleType moduleType)
        {
            base.init();

            // The module always sits at ground height 0, whatever the picked point's y, and each
            // new module gets a random yaw between 0 and 360 degrees.
            position.y = 0;
            mObject.transform.position = position;
            mObject.name = "Module" + mId;
            // Type and size must be assigned before createIndicators, which calls hasFlag and
            // queries the type's capacities and interception chances by size.
            mModuleType = moduleType;
            mSizeIndex = sizeIndex;
            mObject.transform.localRotation = Quaternion.Euler(0, UnityEngine.Random.Range(0.0f, 360.0f), 0);

            createIndicators();
            // Exterior modules get an oxygen value of -1 and interior modules start at 0.
            mOxygenIndicator.setValue(getLocation() == Location.Exterior ? -1f : 0f);
            // createIndicators tests storage capacity at size factor 1.0, while these checks use
            // the real size factor, so an indicator only gets its starting value here if capacity
            // is also positive at this size.
            if (mModuleType.getWaterStorageCapacity(getSizeFactor()) > 0)
            {
                mWaterStorageIndicator.setValue(0);
            }

            // Modules with flag 2097152 start with an empty laser charge.
            if (hasFlag(2097152))
            {
                mLaserChargeIndicator.setValue(0.0f);
            }

            if (mModuleType.getPowerStorageCapacity(getSizeFactor()) > 0)
            {
                mPowerStorageIndicator.setValue(0);
            }
        }

        protected override void postInit()
        {
            // The rest of this method depends on createModels having set mModel and the tagged
            // child objects, so the model is built before anything else.
            base.postInit();

            // Building the model must come before the power, water and scan updates below, because
            // those touch mObjectMobile and the model.
            createModels(mModuleType);

            mObject.name = "Module " + mId + " (" + mModuleType.getName() + ")";
            // Sets the initial generation values. updatePowerGeneration changes nothing until the
            // module is built, while updateWaterGeneration sets 0 for an unbuilt module.
            updatePowerGeneration();
            updateWaterGeneration();
            // A zero time step leaves the spin unchanged and only applies the pitch correction of
            // the mobile child.
            updateScanAnimation(0);

            mAmbientSound = SoundList.getInstance().getModuleSound(mModuleType, ModuleAction.Ambient);
            // Applies the rotation read by deserialize now that the mobile part exists.
            if (mObjectMobile != null)
            {
                mObjectMobile.transform.localRotation = mMobileRotation;
            }

            // A module is registered in at most one category list; a module for which getCategory
            // returns Count lives only in mModules.
            Category category = getCategory();
            if (category != Category.Count)
            {
                if (mModuleCategories[(int)category] == null)
                {
                    mModuleCategories[(int)category] = new List<Module>();
                }
                mModuleCategories[(int)category].Add(this);
            }

            // Video screens are queued for checkPendingVideoScreens rather than textured here.
            GameObject videoScreen = mModel.findTaggedObject("VideoScreen");
            if (videoScreen != null)
            {
                mPendingVideoScreens.Add(videoScreen);
            }
            mModules.Add(this);
            // The repair radius defaults to one unit beyond the dome. An exterior model with a
            // DomeStatic mesh uses that mesh's half-width along x plus one instead.
            mRepairRadius = getRadius() + 1.0f;
            if (getLocation() == Location.Exterior)
            {
                GameObject domeStatic = mModel.findTaggedObject("DomeStatic");
                if (domeStatic != null)
                {
                    mRepairRadius = domeStatic.GetComponentInChildren<MeshFilter>().mesh.bounds.extents.x + 1.0f;
                }
            }
        }
        public override void serialize(XmlNode parent, string name)
        {
            // The base writes its fields first. parent.LastChild is then taken as the node the
            // base just appended, so this line must follow base.serialize directly.
            base.serialize(parent, name);

            XmlNode node = parent.LastChild;
            // The type is saved by its class name, which deserialize resolves again through
            // TypeList.find.
            Serialization.serializeString(node, "module-type", mModuleType.GetType().Name);
            Serialization.serializeInt(node, "size-index", mSizeIndex);

            // Optional values are written only when their object exists. deserialize reads them
            // under the same conditions, which match because createIndicators derives the
            // indicators from the same type and size.
            if (mObjectMobile != null)
            {
                Serialization.serializeQuaternion(node, "mobile-rotation", mObjectMobile.transform.localRotation);
            }

            if (mResourceStorage != null)
            {
                mResourceStorage.serialize(node, "resource-storage");
            }
            if (mProductionProgressIndicator != null)
            {
                Serialization.serializeFloat(node, "production-progress", mProductionProgressIndicator.getValue());
            }
            if (mPowerStorageIndicator != null)
            {
                Serialization.serializeFloat(node, "power-storage", mPowerStorageIndicator.getValue());
            }
            if (mWaterStorageIndicator != null)
            {
                Serialization.serializeFloat(node, "water-storage", mWaterStorageIndicator.getValue());
            }
            if(mLaserChargeIndicator != null)
            {
                Serialization.serializeFloat(node, "laser-charge", mLaserChargeIndicator.getValue());
            }
        }
        public override void deserialize(XmlNode node)
        {
            base.deserialize(node);

            // Size and type are read before createIndicators because it depends on both. The
            // indicators must exist before their saved values are restored below.
            mSizeIndex = Serialization.deserializeInt(node["size-index"]);
            mModuleType = TypeList<ModuleType, ModuleTypeList>.find(Serialization.deserializeString(node["module-type"]));
            createIndicators();

            // The rotation is kept in a field because mObjectMobile does not exist until postInit
            // builds the model.
            XmlNode mobileRotationNode = node["mobile-rotation"];
            if (mobileRotationNode != null)
            {
                mMobileRotation = Serialization.deserializeQuaternion(mobileRotationNode);
            }
            XmlNode resourceStorageNode = node["resource-storage"];
            if (resourceStorageNode != null)
            {
                // Because the saved storage is restored here, onBuilt skips creating a new, empty
                // one.
                mResourceStorage = new ResourceStorage();
                mResourceStorage.deserialize(resourceStorageNode);
            }
            if (mProductionProgressIndicator != null)
            {
                mProductionProgressIndicator.setValue(Serialization.deserializeFloat(node["production-progress"]));
            }
            if (mPowerStorageIndicator != null)
            {
                mPowerStorageIndicator.setValue(Serialization.deserializeFloat(node["power-storage"]));
            }
            if(mLaserChargeIndicator != null)
            {
                mLaserChargeIndicator.setValue(Serialization.deserializeFloat(node["laser-charge"]));
            }
            if (mWaterStorageIndicator != null)
            {
                mWaterStorageIndicator.setValue(Serialization.deserializeFloat(node["water-storage"]));
            }
        }
        #endregion

        #region State updating
        public override void update(float timeStep, long frameIndex)
        {
            // Each helper checks its own flags and state and leaves a module unchanged when it
            // does not apply, so every module type can run this same sequence.
            base.update(timeStep, frameIndex);

            updateMining(timeStep);
            updatePowerStorage(timeStep);
            updateWaterStorage(timeStep);
            updateBlinkingLights(timeStep);
            updateNacelle(timeStep);
            updatePanels(timeStep);
            updateScanAnimation(timeStep);
            updateTurnSound();
            updateLaser(timeStep);
        }
        public void updateInterceptionIndicators()
        {
            // The radio indicator exists exactly when the type's radio chance at this size is
            // positive, which is the condition createIndicators uses. The value shown comes from
            // the VisitorEventManager singleton, not from this module's own chance.
            if (mModuleType.getRadioInterceptionChance(mSizeIndex) > 0.0f)
            {
                mRadioInterceptionChanceIndicator.setValue(VisitorEventManager.getInstance().getRadioInterceptionChance());
            }
            // The disaster indicator likewise shows Colony.getDisasterInterceptionChance rather
            // than a value of this module.
            if (mDisasterInterceptionChanceIndicator != null)
            {
                mDisasterInterceptionChanceIndicator.setValue(Colony.getInstance().getDisasterInterceptionChance());
            }
        }
        #endregion

        #region State tick
        public override void tick(float timeStep)
        {
            // Decay requires all of these: built, a positive decay time, mTimeBuilt over 2400,
            // enabled, no interactions, and either a consumer (negative maximum generation) or a
            // generator that is producing. A generator that is idle at zero output does not decay.
            base.tick(timeStep);

            // Only degrade (become Damaged after a while) if there are no operators.
            if( isBuilt() && mModuleType.getConditionDecayTime(mSizeIndex) > 0f && mTimeBuilt > 2400.0 && mEnabled &&
                !anyInteractions() && ( getMaxPowerGeneration() < 0 || mCurrentPowerGeneration > 0 ) )
            {
                // Each tick lowers the condition by timeStep divided by the decay time; for
                // example timeStep 1 with decay time 12000 takes off 1/12000.
                mConditionIndicator.decrease(timeStep / mModuleType.getConditionDecayTime(mSizeIndex));
            }

            // Modules with FlagOperationspace show the Unoperated description item exactly while
            // no operator component is assigned. The contains checks avoid adding it twice and
            // avoid needless removals.
            if(hasFlag(FlagOperationspace) && isBuilt())
            {
                if(mOperatorComponent == null && !mDescriptionItems.contains(DescriptionItem.Unoperated))
                {
                    mDescriptionItems.add(DescriptionItem.Unoperated);
                }
                else if(mOperatorComponent != null && mDescriptionItems.contains(DescriptionItem.Unoperated))
                {
                    mDescriptionItems.remove(DescriptionItem.Unoperated);
                }
            }

            // Generation is recomputed every tick because it depends on wind, light, condition and
            // the enabled state, all of which change over time.
            updatePowerGeneration();
            updateWaterGeneration();
            updateGaugeEffect();
            updateTankEffect();
            updateOxygenDescription();
            updateAmbientSound();
            updateInterceptionIndicators();
            updateReleaseSound();

            // The resource storage indicator mirrors the space ratio of the storage.
            if (mResourceStorage != null)
            {
                mResourceStorageIndicator.setValue(mResourceStorage.getSpaceRatio());
            }
        }
        #endregion
        #region Power and Balances

        public override int getMaxPowerGeneration()
        {
            // The maximum depends on the size factor and on the current planet's light amount and
            // atmosphere density. Positive values mean a generator and negative values a consumer;
            // without a type it is 0.
            if (mModuleType != null)
            {
                Planet planet = PlanetManager.getCurrentPlanet();
                return mModuleType.getPowerGeneration(getSizeFactor(), planet.getLightAmount(), planet.getAtmosphereDensity());
            }
            return 0;
        }

        /// <summary>
        /// Returns the cached value from the last updatePowerGeneration, not a fresh calculation.
        /// </summary>
        public override int getPowerGeneration()
        {
            return mCurrentPowerGeneration;
        }

        public override int getMaxUsers()
        {
            return mModuleType.getMaxUsers();
        }

        public override bool isHighPriorityConstruction()
        {
            // Only a module still in the Placed state can count as high-priority construction.
            return (mState == BuildableState.Placed && mHighPriority);
        }

        /// <summary>
        /// Returns 0 unless the module is built and enabled. A generator (positive maximum) is
        /// scaled by wind for flag 64 and by light for flag 128, halved at low condition, zeroed at
        /// extremely low condition and rounded to the nearest thousand. A consumer adds its
        /// components' generation instead and is not rounded.
        /// </summary>
        private int calculateCurrentPowerGeneration()
        {
            if (isBuilt() && isEnabled())
            {
                int maxPowerGeneration = getMaxPowerGeneration();
                if (maxPowerGeneration > 0)
                {
                    if (hasFlag(64))
                    {
                        maxPowerGeneration = Mathf.RoundToInt(EnvironmentManager.getInstance().getWindIndicator().getValue() * maxPowerGeneration);
                    }
                    if (hasFlag(128))
                    {
                        maxPowerGeneration = Mathf.RoundToInt(EnvironmentManager.getInstance().getLightAmount() * maxPowerGeneration);
                    }

                    // Condition affects electricity.
                    if (mConditionIndicator.isExtremelyLow())
                    {
                        maxPowerGeneration = 0;
                    }
                    else if (mConditionIndicator.isLow())
                    {
                        maxPowerGeneration /= 2;
                    }
                    // Integer rounding to the nearest 1000: a maximum of 7000 with wind value 0.43
                    // gives 3010, which low condition halves to 1505, and (1505 + 500) / 1000 *
                    // 1000 = 2000.
                    maxPowerGeneration = (maxPowerGeneration + 500) / 1000 * 1000;
                }
                else
                {
                    // A maximum of zero or below adds the components' generation unrounded.
                    maxPowerGeneration += getComponentPowerGeneration();
                }

                return maxPowerGeneration;
            }

            return 0;
        }

        /// <summary>Gets animation speed. Affected by environment conditions.</summary>
        public override float getAnimationSpeed()
        {
            // Flag 64 modules animate in proportion to the wind indicator value, so a wind value
            // of 0 stops the animation.
            if(mModuleType.hasFlag(64))
            {
                return base.getAnimationSpeed() * EnvironmentManager.getInstance().getWindIndicator().getValue();
            }

            return base.getAnimationSpeed();
        }

        public void updatePowerGeneration()
        {
            // An unbuilt module keeps its last value. Work only happens on a change: the looping
            // default animation is switched for flag 65536, the grid is asked to rebalance and the
            // power description is refreshed.
            if ( isBuilt() )
            {
                int powerGeneration = calculateCurrentPowerGeneration();
                if (powerGeneration != mCurrentPowerGeneration)
                {
                    mCurrentPowerGeneration = powerGeneration;

                    if (hasFlag(65536))
                    {
                        // The animation loops while output is positive and stops at zero.
                        playDefaultAnimation(powerGeneration > 0, WrapMode.Loop);
                    }

                    if (mGrid != null)
                    {
                        mGrid.requestCalculateBalance();
                    }

                    updatePowerDescription();
                }
            }
        }

        public void updateWaterGeneration()
        {
            // Unlike power, this also runs for unbuilt, disabled or extremely damaged modules and
            // forces their generation to 0. It refreshes the water description on every call,
            // whether or not the value changed.
            int maxWaterGeneration = getMaxWaterGeneration();
            int previousWaterGeneration = mCurrentWaterGeneration;

            if (isBuilt() && isEnabled() && !isExtremelyDamaged())
            {
                if (maxWaterGeneration > 0)
                {
                    // Positive output swings slowly with time since built: max + max * 0.25 *
                    // (sin(t * 0.01) - 1), which lies between half and all of the maximum. For
                    // example a maximum of 1000 gives 500 when sin is -1 and 1000 when sin is 1.
                    mCurrentWaterGeneration = (maxWaterGeneration + (int)(maxWaterGeneration * CrossLayoutCenterSpacing * (Math.Sin(mTimeBuilt * 0.01f) - 1.0)));
                }
                else
                {
                    // Zero or negative values, which mean consumption, pass through unchanged.
                    mCurrentWaterGeneration = maxWaterGeneration;
                }
            }
            else
            {
                mCurrentWaterGeneration = 0;
            }

            // The grid balance is recalculated only when the value actually changed.
            if (mCurrentWaterGeneration != previousWaterGeneration && mGrid != null)
            {
                mGrid.requestCalculateBalance();
            }

            updateWaterDescription();
        }

        /// <summary>
        /// Only the grid's power collector moves energy. A positive grid balance charges its
        /// indicator and a negative one drains it, in both cases by balance times timeStep, and the
        /// grid recalculates at once whenever increase or decrease returns true.
        /// </summary>
        private void updatePowerStorage(float timeStep)
        {
            if (isBuilt() && mGrid != null)
            {
                float powerStorage = getPowerStorageCapacity();
                if (powerStorage > 0 && mGrid.getCollector(GridResource.Power) == this)
                {
                    float powerBalance = mGrid.getBalance(GridResource.Power);
                    if (powerBalance > 0)
                    {
                        if (mPowerStorageIndicator.increase(powerBalance * timeStep))
                        {
                            mGrid.calculateBalance();
                        }
                    }
                    else
                    {
                        int totalPowerStorageCapacity = getOverallPowerStorageCapacity();
                        // Fill percentages of all power storage, taken from the static totals
                        // before and after draining, detect crossing the 20 % and 10 % marks.
                        // Because of the else-if, a drop from 21 % straight to 9 % posts only the
                        // low message.
                        int previousPercentStored = (100 * getOverallPowerStorage() / totalPowerStorageCapacity);

                        if (mPowerStorageIndicator.decrease(-powerBalance * timeStep))
                        {
                            mGrid.calculateBalance();
                        }

                        int currentPercentStored = (100 * getOverallPowerStorage() / totalPowerStorageCapacity);
                        if (previousPercentStored >= 20 && currentPercentStored < 20)
                        {
                            MessageLog.getInstance().addMessage(new Message(StringList.get("message_low_power_storage"), ResourceList.StaticIcons.PowerStorage, Message.Importance.Low));
                        }
                        else if (previousPercentStored >= 10 && currentPercentStored < 10)
                        {
                            MessageLog.getInstance().addMessage(new Message(StringList.get("message_critical_power_storage"), ResourceList.StaticIcons.PowerStorage, Message.Importance.High));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Water counterpart of updatePowerStorage, with the same collector rule, immediate
        /// recalculation and 20 % and 10 % messages.
        /// </summary>
        private void updateWaterStorage(float timeStep)
        {
            if (isBuilt() && mGrid != null)
            {
                float waterStorage = getWaterStorageCapacity();
                if (waterStorage > 0 && mGrid != null && mGrid.getCollector(GridResource.Water) == this)
                {
                    float waterBalance = mGrid.getBalance(GridResource.Water);
                    if (waterBalance > 0)
                    {
                        if (mWaterStorageIndicator.increase(waterBalance * timeStep))
                        {
                            mGrid.calculateBalance();
                        }
                    }
                    else
                    {
                        int totalWaterStorageCapacity = getOverallWaterStorageCapacity();
                        int previousPercentStored = (100 * getOverallWaterStorage() / totalWaterStorageCapacity);
                        if (mWaterStorageIndicator.decrease(-waterBalance * timeStep))
                        {
                            mGrid.calculateBalance();
                        }
                        int currentPercentStored = (100 * getOverallWaterStorage() / totalWaterStorageCapacity);
                        if (previousPercentStored >= 20 && currentPercentStored < 20)
                        {
                            MessageLog.getInstance().addMessage(new Message(StringList.get("message_low_water_storage"), ResourceList.StaticIcons.Water, Message.Importance.Low));
                        }
                        else if (previousPercentStored >= 10 && currentPercentStored < 10)
                        {
                            MessageLog.getInstance().addMessage(new Message(StringList.get("message_critical_water_storage"), ResourceList.StaticIcons.Water, Message.Importance.High));
                        }
                    }
                }
            }
        }
        #endregion
        #region Self Updates

        private void updateBlinkingLights(float timeStep)
        {
            // Operational flag 4096 modules show four red lights while anyTargeters is true and
            // remove them once nothing targets the module.
            if (hasFlag(4096) && isOperational())
            {
                if (anyTargeters())
                {
                    if (mBlinkingLights == null)
                    {
                        // Lights are created only once per targeting, 0.25 up and 0.25 in from the
                        // rim on the +x, -x, +z and -z sides of the module object; a radius of 5
                        // puts them 4.75 out.
                        mBlinkingLights = new BlinkingLight[4];
                        float bias = getRadius() - CrossLayoutCenterSpacing;
                        float height = CrossLayoutCenterSpacing;
                        mBlinkingLights[0] = new BlinkingLight(new Vector3(bias, height, 0), Color.red, mObject);
                        mBlinkingLights[1] = new BlinkingLight(new Vector3(-bias, height, 0), Color.red, mObject);
                        mBlinkingLights[2] = new BlinkingLight(new Vector3(0, height, bias), Color.red, mObject);
                        mBlinkingLights[3] = new BlinkingLight(new Vector3(0, height, -bias), Color.red, mObject);
                    }

                    for (int i = 0; i < mBlinkingLights.Length; i++)
                    {
                        mBlinkingLights[i].update(timeStep);
                    }
                }
                else if (mBlinkingLights != null)
                {
                    for (int i = 0; i < mBlinkingLights.Length; i++)
                    {
                        mBlinkingLights[i].destroy();
                    }
                    // Clearing the array makes the next targeting create fresh lights.
                    mBlinkingLights = null;
                }
            }
        }

        private void updateNacelle(float timeStep)
        {
            // Flag 64 modules with a mobile part turn it toward the wind direction while they are
            // operational, not extremely damaged, and the wind ratio is above 0.1.
            if (hasFlag(64) && mObjectMobile != null)
            {
                if (isOperational() && !isExtremelyDamaged() && EnvironmentManager.getInstance().getWindIndicator().getRatio() > 0.1f)
                {
                    rotateObject(mObjectMobile, EnvironmentManager.getInstance().getWindDirection(), timeStep);
                }
            }
        }

        private void updatePanels(float timeStep)
        {
            if (hasFlag(128) && mObjectMobile != null)
            {
                if (isOperational())
                {
                    EnvironmentManager environmentManager = EnvironmentManager.getInstance();
                    if (environmentManager.isDay() && !isExtremelyDamaged())
                    {
                        // The target is the reverse of the sun direction projected onto the ground
                        // plane and normalized, so the part only yaws; at night it does not turn.
                        Vector3 targetDirection = -environmentManager.getSunDirection();
                        targetDirection.y = 0;
                        targetDirection.Normalize();
                        rotateObject(mObjectMobile, targetDirection, timeStep);
                    }
                }
            }
        }
        private void updateScanAnimation(float timeStep)
        {
            // Flag 524288 modules spin the mobile part about y at 4 degrees per unit of timeStep
            // while they are operational and operated and no animation is playing.
            if (hasFlag(524288) && mObjectMobile != null)
            {
                if (isOperational() && !isUnoperated())
                {
                    // If animation exists check that it is not playing.
                    if ((mAnimation == null || !mAnimation.isPlaying))
                    {// If animation is not playing, or animation does not exsist, rorate dome.
                        mObjectMobile.transform.Rotate(0, 4 * timeStep, 0);
                    }
                }
                // Fix bug: after animation bottom part is at -35 degrees and top part 0.
                if (mObjectMobile.transform.childCount > 0)
                {
                    GameObject childMobile = mObjectMobile.transform.GetChild(0).gameObject;
                    if (childMobile.CompareTag("DomeMobile"))
                    {
                        float xRotation = childMobile.transform.localRotation.x;
                        if (Mathf.Abs(xRotation + 35f) > 1f)
                        {
                            childMobile.transform.localRotation = Quaternion.Euler(-35, 0, 0);
                        }
                    }
                }
            }
        }

        #endregion
        #region sound

        public void updateAmbientSound()
        {
            // The loop plays only while the camera reports the sound in range, the module is
            // operational, and it is either a consumer or a generator that is producing; otherwise
            // the sound fades out. A null mAmbientSound turns this method off.
            if (mAmbientSound != null)
            {
                bool audible = CameraManager.getInstance().isSoundInRange(mAmbientSound, getPosition());
                if (audible && isOperational() && (getMaxPowerGeneration() <= 0 || getPowerGeneration() > 0))
                {
                    if (mAmbientSoundId == -1)
                    {
                        mAmbientSoundId = AudioPlayer.getInstance().playLoop(mAmbientSound, this);
                    }
                }
                else if (mAmbientSoundId != -1)
                {
                    AudioPlayer.getInstance().fadeSound(mAmbientSoundId);
                    mAmbientSoundId = -1;
                }
            }
        }

        public void updateTurnSound()
        {
            // Entering rotation plays the start sound once and begins the loop; leaving it stops
            // the loop and plays the end sound. The -1 check keeps it to one loop per rotation.
            if (mRotating)
            {
                if (mTurnSoundId == -1)
                {
                    SoundDefinition startSound = SoundList.getInstance().getModuleSound(mModuleType, ModuleAction.TurnStart);
                    SoundDefinition loopSound = SoundList.getInstance().getModuleSound(mModuleType, ModuleAction.TurnLoop);
                    AudioPlayer.getInstance().play(startSound, this);
                    mTurnSoundId = AudioPlayer.getInstance().playLoop(loopSound, this);
                }
            }
            else if (mTurnSoundId != -1)
            {
                AudioPlayer.getInstance().stopSound(mTurnSoundId);
                SoundDefinition endSound = SoundList.getInstance().getModuleSound(mModuleType, ModuleAction.TurnEnd);
                AudioPlayer.getInstance().play(endSound, this);
                mTurnSoundId = -1;
            }
        }
        #endregion
        public void updateReleaseSound()
        {
            // The release loop plays while this module is the grid collector for power or water
            // and that grid's balance is negative, meaning its storage is being drawn down.
            if (mGrid != null)
            {
                if ((mGrid.getCollector(GridResource.Power) == this && mGrid.getBalance(GridResource.Power) < 0) ||
                    (mGrid.getCollector(GridResource.Water) == this && mGrid.getBalance(GridResource.Water) < 0))
                {
                    if (mReleaseSoundId == -1)
                    {
                        SoundDefinition startSound = SoundList.getInstance().getModuleSound(mModuleType, ModuleAction.Release);
                        mReleaseSoundId = AudioPlayer.getInstance().playLoop(startSound, this);
                    }
                }
                else if (mReleaseSoundId != -1)
                {
                    AudioPlayer.getInstance().stopSound(mReleaseSoundId);
                    mReleaseSoundId = -1;
                }
            }
        }

        /// <summary>Draws and updates the anti meteor laser.</summary>
        public void updateLaser(float timeStep)
        {
            // Applies only to built flag 2097152 modules: mObjectMobile is the yawing base and its
            // first child is the aiming part. Without a target the beam is removed and the laser
            // recharges and returns to a raised rest pose; with a target it turns, fires and
            // drains its charge.
            if (hasFlag(2097152) && isBuilt())
            {
                GameObject mobileParent = mObjectMobile;
                GameObject child = mObjectMobile.transform.GetChild(0).gameObject;

                if (mTargetMeteor == null)
                {
                    if (mLaserLine != null)
                    {
                        // Removes a beam left over from the previous target and stops its sound.
                        UnityEngine.Object.Destroy(mLaserLine.gameObject);
                        AudioPlayer.getInstance().stopSound(mLaserSoundId);
                        mLaserSoundId = -1;
                        mLaserLine = null;
                    }

                    if (!mLaserChargeIndicator.isMaxedOut())
                    {
                        // Charge grows by timeStep/120 of the 0 to 1 indicator, so an empty laser
                        // is full after 120 time units. The rest-pose adjustments below happen
                        // only while it is charging.
                        mLaserChargeIndicator.increase(timeStep / 120.0f);

                        // don't make the angle too narrow.
                        Vector3 euler = child.transform.rotation.eulerAngles;
                        if (euler.y > -45)
                        {
                            euler.y = (euler.y - timeStep * 0.1f);
                            child.transform.rotation = Quaternion.Euler(euler);
                        }

                        // Allows the child object to point not straight forward but a bit upwards,
                        // so it's ready to take down meteors if they are coming from above.

                        Vector3 dir = child.transform.forward;
                        Vector3 flattenedDirection = new Vector3(dir.x, 0.0f, dir.z).normalized;
                        // Adding the up vector to the flattened heading and normalizing gives a
                        // direction 45 degrees above the horizontal, which is the rest pose.
                        Vector3 flattenedUp = (flattenedDirection + Vector3.up).normalized;
                        // if it's too close, the vectors are too hard to rotate between, and the
                        // child keeps pointing forward.
                        if (Vector3.Dot(dir, flattenedUp) < 0.9961946f) // angle > 5 degrees
                        {
                            // Turns at most 0.03 radians per call, whatever the timeStep.
                            child.transform.forward = Vector3.RotateTowards(dir, flattenedUp, 0.03f, 2.0f);
                        }
                    }
                }
                else
                {
                    // The base yaws toward the meteor's horizontal direction and the child pitches
                    // toward the full direction, each by at most 0.3 radians per call.
                    Vector3 firingDirection = (mTargetMeteor.transform.position - child.transform.position).normalized;
                    Vector3 flattenedDirection = new Vector3(firingDirection.x, 0.0f, firingDirection.z).normalized;
                    mobileParent.transform.forward = Vector3.RotateTowards(mobileParent.transform.forward, flattenedDirection, 0.3f, 2.0f);
                    child.transform.forward = Vector3.RotateTowards(child.transform.forward, firingDirection, 0.3f, 2.0f);
                    GameObject laserPosition = mModel.findTaggedObject("AnchorPoint");

                    // 0.9998476 is about the cosine of 1 degree, so the beam is created once the
                    // aim is within roughly one degree. After that the else branch keeps its
                    // points on the line even if the aim drifts.
                    if (Vector3.Dot(child.transform.forward, firingDirection) > 0.9998476f && mLaserLine == null)
                    {
                        Vector3 from = laserPosition.transform.position;
                        Vector3 to = mTargetMeteor.transform.position;
                        Material material = ResourceList.getInstance().Materials.Laser;
                        mLaserLine = Util.createLine(from, to, mModel, 2.5f, material).GetComponent<LineRenderer>();
                        mLaserSoundId = playSoundLoop(SoundList.getInstance().Laser);
                    }
                    else if (mLaserLine != null)
                    {
                        // The five line points are spaced evenly at 0, 0.25, 0.5, 0.75 and 1 of
                        // the way from the anchor to the meteor.
                        Vector3 from = laserPosition.transform.position;
                        Vector3 to = mTargetMeteor.transform.position;
                        mLaserLine.SetPosition(0, from);
                        mLaserLine.SetPosition(1, Vector3.Lerp(from, to, 0.25f));
                        mLaserLine.SetPosition(2, Vector3.Lerp(from, to, 0.5f));
                        mLaserLine.SetPosition(3, Vector3.Lerp(from, to, 0.75f));
                        mLaserLine.SetPosition(4, to);
                    }

                    // The meteor is hit on every call while it is targeted, whether or not the
                    // beam is drawn yet.
                    mTargetMeteor.GetComponent<MeteorBehaviour>().laserHit(this, timeStep);
                    // Charge drains by timeStep/4, so a full charge lasts 4 time units of firing.
                    // When decrease returns true the target is dropped and recharging resumes next
                    // call.
                    if (mLaserChargeIndicator.decrease(timeStep / 4))
                    {// If laser charge is depleated, cancle the mission target.
                        setTargetMeteor(null);
                    }

                }
            }

        }

        /// <summary>Forces the specified game object to turn in the specified direction.</summary>
        private void rotateObject(GameObject gameObject, Vector3 targetDirection, float timeStep)
        {
            // Uses hysteresis: a still object starts turning only when its facing is more than
            // about 36 degrees off (dot below 0.81), then keeps turning until it is within about 5
            // degrees (dot 0.996). Each step rotates by at most timeStep * 0.1 radians, and
            // mRotating drives the turn sounds.
            float directionMatch = Vector3.Dot(targetDirection, gameObject.transform.forward);
            if (mRotating)
            {
                Vector3 rotation = Vector3.RotateTowards(gameObject.transform.forward, targetDirection, timeStep * 0.1f, 0.1f);
                gameObject.transform.forward = rotation;
                mRotating = (directionMatch < 0.996f);
            }
            else
            {
                mRotating = (directionMatch < 0.81f);
            }
        }
        #region General gettters and setters

        public override String getName()
        {
            // Returns an empty name when no type is set.
            if (mModuleType != null)
            {
                return mModuleType.getName();
            }
            return string.Empty;
        }
        public override String getSubtitle()
        {
            // This module has no different sizes, so the sizes are not displayed (no subtitle).
            if (mModuleType.getMinSize() == mModuleType.getMaxSize())
            {
                return string.Empty;
            }

            // Otherwise the localized key is "size_" followed by the index, for example size_2.
            return StringList.get("size_" + mSizeIndex);
        }

        public override Texture2D getIcon()
        {
            return mModuleType.getIcon();
        }
        public ModuleType getModuleType()
        {
            return mModuleType;
        }
        public override bool isEditable()
        {
            // The module is editable only when its type offers component types at this size.
            return mModuleType != null && mModuleType.getComponentTypes(mSizeIndex) != null;
        }
        public override int getWaterGeneration()
        {
            return mCurrentWaterGeneration;
        }
        /// <summary>
        /// Type water generation at this size plus the components' generation; a negative result
        /// means consumption.
        /// </summary>
        public override int getMaxWaterGeneration()
        {
            return mModuleType.getWaterGeneration(getSizeFactor()) + getComponentWaterGeneration();
        }
        /// <summary>
        /// Oxygen needs power. The module's own oxygen additionally needs water and a built module,
        /// while components add theirs whenever the module is powered, even without water.
        /// </summary>
        public override int getOxygenGeneration()
        {
            int oxygenGeneration = 0;
            if (mPower)
            {
                if (mHasWater)
                {
                    if (mModuleType != null && isBuilt())
                    {
                        oxygenGeneration += mModuleType.getOxygenGeneration(getSizeFactor());
                    }
                }
                for (int i = 0, n = mComponents.Count; i < n; i++)
                {
                    ConstructionComponent component = mComponents[i];
                    oxygenGeneration += component.getOxygenGeneration();
                }
            }
            return oxygenGeneration;
        }

        /// <summary>
        /// Linear scan for the node nearest to position by squared distance, skipping excludedNode.
        /// Returns null when there are no nodes or the only one is excluded.
        /// </summary>
        public NavigationNode findClosestNavigationNode(Vector3 position, NavigationNode excludedNode = null)
        {
            float closestDistanceSqr = float.MaxValue;
            NavigationNode closestNode = null;

            if (mNavigationNodes != null)
            {
                for (int i = 0; i < mNavigationNodes.Count; i++)
                {
                    NavigationNode node = mNavigationNodes[i];
                    if (node != excludedNode)
                    {
                        float distanceSqr = (node.getPosition() - position).sqrMagnitude;
                        if (distanceSqr < closestDistanceSqr)
                        {
                            closestDistanceSqr = distanceSqr;
                            closestNode = node;
                        }
                    }
                }
            }

            return closestNode;
        }

        public int getSizeIndex()
        {
            return mSizeIndex;
        }

        /// <summary>
        /// Only interior modules have a volume; exterior ones report 0.
        /// </summary>
        public override float getVolume()
        {
            if (getLocation() == Location.Interior)
            {
                return getInteriorVolume(getRadius());
            }

            return 0.0f;
        }

        /// <summary>
        /// Volume grows with the cube of the radius: radius 5 gives 2.092301 * 125, about 261.5.
        /// </summary>
        public static float getInteriorVolume(float radius)
        {
            return 2.092301f * radius * radius * radius;
        }

        public override float getHeight()
        {
            return mHeight;
        }
        #endregion
        #region Places and builds
        public override void onPlaced()
        {
            base.onPlaced();

            // Interior nodes are created disabled here and enabled only by onBuilt.
            if (getLocation() == Location.Interior)
            {
                createNavigationNodes();
            }

            // Flag 256 types clear a terrain area as wide as the module. Other types get a
            // foundation of the module diameter, flattened out to 1.5 times the radius at the
            // module's height; a radius of 5 gives width 10 flattened to 7.5.
            if (hasFlag(256))
            {
                TerrainGenerator.getInstance().clearArea(getPosition(), getRadius() * 2);
            }
            else
            {
                TerrainGenerator.getInstance().addFoundations(getPosition(), getRadius() * 2, getRadius() * FlattenSize, getPosition().y);
            }

            // The preview lines from showLinkableModules are no longer needed once the module is
            // placed.
            if (mLinkableModuleLines != null)
            {
                GameObject.Destroy(mLinkableModuleLines);
            }

            setupLayers();

            // Cache component locations (for nicely arranged components)

            List<GameObject> anchorPoints = mModel.findTaggedObjects("AnchorPoint");
            // mComponentLocations stays null when the model has no AnchorPoint objects, which
            // makes canPlaceComponent use free placement instead of snapping. Positions are stored
            // in world space together with each anchor's local rotation.
            if (anchorPoints.Count > 0)
            {
                mComponentLocations = new SimpleTransform[anchorPoints.Count];
                for (int i = 0, n = anchorPoints.Count; i < n; i++)
                {
                    mComponentLocations[i] = new SimpleTransform(anchorPoints[i].transform.position, anchorPoints[i].transform.localRotation);
                }
            }
            updateGaugeEffect();
            updateTankEffect();
        }
        /// <summary>
        /// Adds count nodes evenly on a circle of the given radius at floor height, starting from
        /// the module's yaw so that the ring turns with the module. Each node is linked to the
        /// previous one and the last closes the loop to the first.
        /// </summary>
        private void addCircleNodes(float radius, int count)
        {
            Vector3 center = getPosition() + Vector3.up * FloorHeight;
            NavigationGraph interior = NavigationGraph.getInterior();
            float angleBias = mObject.transform.localRotation.eulerAngles.y * Mathf.PI / 180.0f;
            List<NavigationNode> newNodes = new List<NavigationNode>();

            for (int i = 0; i < count; i++)
            {
                // The angle step is 2 * pi / count, so with 16 nodes there is one node every 22.5
                // degrees.
                float angle = angleBias + 2 * Mathf.PI * i / count;
                float x = Mathf.Sin(angle) * radius;
                float z = Mathf.Cos(angle) * radius;
                newNodes.Add(interior.addNode(center + new Vector3(x, 0.0f, z)));
                if (i > 0)
                {
                    NavigationNode.link(newNodes[i], newNodes[i - 1]);
                }
            }
            NavigationNode.link(newNodes[0], newNodes[count - 1]);
            mNavigationNodes.AddRange(newNodes);
        }

        /// <summary>
        /// Builds the interior walk graph for the layout: Circular gets a ring, None a single
        /// center node, and Cross both of these plus four corner nodes forming two spokes through
        /// the center. Every node is tagged with this module and starts disabled.
        /// </summary>
        private void createNavigationNodes()
        {
            mNavigationNodes = new List<NavigationNode>();
            
            ModuleType.LayoutType layoutType = mModuleType.getLayoutType();
            Vector3 center = getPosition() + Vector3.up * FloorHeight;
            NavigationGraph interior = NavigationGraph.getInterior();

            // The ring grows with the size index, from 16 nodes at index 0 to 32 at index 4, and
            // sits 0.85 inside the rim.
            int count = 16 + mSizeIndex * 4;
            if (layoutType == ModuleType.LayoutType.Circular || layoutType == ModuleType.LayoutType.Cross)
            {
                addCircleNodes(getRadius() - 0.85f, count);
            }

            if (layoutType == ModuleType.LayoutType.None || layoutType == ModuleType.LayoutType.Cross)
            {
                mNavigationNodes.Add(interior.addNode(center)); // center
            }

            // For Cross the ring was added first and the center last, so the center is the last
            // element, and ring indices 0, count/4, count/2 and 3*count/4 lie a quarter turn
            // apart; with 16 nodes these are 0, 4, 8 and 12.
            if (layoutType == ModuleType.LayoutType.Cross)
            {
                // Center of the land bridge.
                NavigationNode bridge = mNavigationNodes[mNavigationNodes.Count - 1];

                // Two bridges in the crossing directions.
                NavigationNode mid1 = mNavigationNodes[0];
                NavigationNode mid2 = mNavigationNodes[count / 4];
                NavigationNode mid3 = mNavigationNodes[count / 2];
                NavigationNode mid4 = mNavigationNodes[3 * count / 4];

                // Four "corner" nodes that fall in the ring part of the module.
                NavigationNode corner1 = interior.addNode((mid1.getPosition() + bridge.getPosition()) * 0.5f);
                NavigationNode corner2 = interior.addNode((mid2.getPosition() + bridge.getPosition()) * 0.5f);
                NavigationNode corner3 = interior.addNode((mid3.getPosition() + bridge.getPosition()) * 0.5f);
                NavigationNode corner4 = interior.addNode((mid4.getPosition() + bridge.getPosition()) * 0.5f);
                // Each corner sits halfway between its spoke's ring node and the center.
                mNavigationNodes.Add(corner1);
                mNavigationNodes.Add(corner2);
                mNavigationNodes.Add(corner3);
                mNavigationNodes.Add(corner4);

                // The links run ring, corner, center, opposite corner, ring, which gives two paths
                // crossing at the center.
                NavigationNode.link(mid1, corner1);
                NavigationNode.link(corner1, bridge);

                NavigationNode.link(bridge, corner3);
                NavigationNode.link(corner3, mid3);

                NavigationNode.link(mid2, corner2);
                NavigationNode.link(corner2, bridge);

                NavigationNode.link(bridge, corner4);
                NavigationNode.link(corner4, mid4);
            }

            for (int i = 0; i < mNavigationNodes.Count; i++)
            {
                NavigationNode node = mNavigationNodes[i];
                node.setEnabled(false);
                node.setTag(this);
            }
        }

        /// <summary>
        /// Mines get exterior nodes: one at the module position and a bridge 1.5 radii ahead,
        /// linked to each other. For radius 5 the bridge is 7.5 forward and the lookup point for
        /// the existing graph is 10 forward.
        /// </summary>
        private void createMineNavigationNodes()
        {
            Vector3 bridge = getPosition() + getTransform().forward * getRadius() * FlattenSize;
            Vector3 pathway = getPosition() + getTransform().forward * getRadius() * 2.0f;

            NavigationGraph exterior = NavigationGraph.getExterior();
            // The mine joins the existing exterior graph through the node nearest the pathway
            // point.
            NavigationNode landing = exterior.findNearestNode(pathway);
            NavigationNode mine = exterior.addNode(getPosition());
            NavigationNode bridgeNode = exterior.addNode(bridge);
            NavigationNode.link(bridgeNode, mine);
            NavigationNode.link(bridgeNode, landing);

            mNavigationNodes = new List<NavigationNode>();
            mNavigationNodes.Add(mine);
            mNavigationNodes.Add(bridgeNode);
        }
        /// <summary>
        /// Interior modules use radius + 1.5, plus one more when the model has a DomeProp. Exterior
        /// modules use the type's exterior nav radius, never less than 0.
        /// </summary>
        public float getNavRadius()
        {
            float navigationRadius = 0.0f;
            if (getLocation() == Location.Interior)
            {
                navigationRadius = getRadius() + FlattenSize;
                if (mModel.findTaggedObject("DomeProp") != null)
                {
                    navigationRadius += 1.0f;
                }

                return navigationRadius;
            }

            return Mathf.Max(navigationRadius, mModuleType.getExteriorNavRadius());
        }
        /// <summary>
        /// With several nodes, picks a random node and a random point on the segment to its first
        /// link. With one node it picks a point up to 1 unit around it, and without nodes it
        /// returns the floor position.
        /// </summary>
        public override Vector3 getRandomWalkablePosition()
        {
            if (mNavigationNodes != null)
            {
                if (mNavigationNodes.Count > 1)
                {
                    NavigationNode node = mNavigationNodes[UnityEngine.Random.Range(0, mNavigationNodes.Count)];
                    Vector3 position = node.getPosition();
                    if (node.getLinkCount() > 0)
                    {
                        position = Vector3.Lerp(position, node.getLinks()[0].getPosition(), UnityEngine.Random.Range(0.0f, 1.0f));
                    }
                    return position;
                }
                else
                {
                    return mNavigationNodes[0].getPosition() + MathUtil.randFlatVector(1.0f);
                }
            }

            return getFloorPosition();
        }
        /// <summary>
        /// Only flag 2048 modules offer idle spots. Returns false with the floor position when no
        /// spot is found or the layout is neither Circular nor Cross.
        /// </summary>
        public override bool getIdlePosition(out Vector3 position)
        {
            Vector3 defaultPosition = getFloorPosition();
            position = defaultPosition;
            if (hasFlag(2048))
            {
                if (mModuleType.getLayoutType() == ModuleType.LayoutType.Circular)
                {
                    // Circular layout: a random point along a ring edge, then moved 0.5 toward the
                    // floor center. This branch indexes mNavigationNodes, so it needs the interior
                    // nodes to exist.
                    NavigationNode node = mNavigationNodes[UnityEngine.Random.Range(0, mNavigationNodes.Count)];
                    Vector3 nodePosition = node.getPosition();
                    if (node.getLinkCount() > 0)
                    {
                        nodePosition = Vector3.Lerp(nodePosition, node.getLinks()[0].getPosition(), UnityEngine.Random.Range(0.0f, 1.0f));
                    }

                    position = nodePosition + (defaultPosition - nodePosition).normalized * 0.5f;
                    return true;
                }
                else if (mModuleType.getLayoutType() == ModuleType.LayoutType.Cross)
                {
                    // Find random position in the valid box region.
                    List<Vector3> candidates = new List<Vector3>();
                    // The loops visit only -1.5 and +1.5 for i and j, the four corners of a 3 by 3
                    // box around the center in the module's frame. Each free corner is kept with
                    // up to 0.5 of random jitter.
                    for (float i = -FlattenSize; i <= FlattenSize; i += 2.0f * FlattenSize)
                    {
                        for (float j = -FlattenSize; j <= FlattenSize; j += 2.0f * FlattenSize)
                        {
                            Vector3 possibleIdlePosition = defaultPosition + getTransform().right * i + getTransform().forward * j;
                            if (isIdleFree(possibleIdlePosition))
                            {
                                candidates.Add(possibleIdlePosition + MathUtil.randFlatVector(FoundationSize * 0.25f));
                            }
                        }
                    }

                    if (candidates.Count > 0)
                    {
                        position = candidates[UnityEngine.Random.Range(0, candidates.Count)];
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A point is free when it is farther from every component than that component's radius
        /// plus 0.5.
        /// </summary>
        private bool isIdleFree(Vector3 position)
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                float requiredClearance = mComponents[i].getRadius() + FoundationSize * 0.25f;
                if ((mComponents[i].getPosition() - position).sqrMagnitude < requiredClearance * requiredClearance)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same test as isIdleFree but without the 0.5 margin.
        /// </summary>
        private bool isClearOfComponents(Vector3 position)
        {
            for (int i = 0; i < mComponents.Count; i++)
            {
                float requiredClearance = mComponents[i].getRadius();
                if ((mComponents[i].getPosition() - position).sqrMagnitude < requiredClearance * requiredClearance)
                {
                    return false;
                }
            }

            return true;
        }

        public override void onBuilt()
        {
            base.onBuilt();

            // The exterior blocker covers getNavRadius. destroy removes it by recomputing the same
            // position and radius.
            NavigationGraph.getExterior().addBlocker(getPosition(), getNavRadius());
            if (hasFlag(Construction.Flag.Mining))
            {
                // Mines get their exterior nodes only once they are built.
                createMineNavigationNodes();
            }

            if (mNavigationNodes != null)
            {
                for (int i = 0; i < mNavigationNodes.Count; i++)
                {
                    // Enables the nodes that onPlaced created disabled.
                    mNavigationNodes[i].setEnabled(true);
                }
            }

            updatePowerGeneration();
            updateWaterGeneration();

            // Indicators get their maxima and join mIndicators only here, so they appear once the
            // module is built.
            initIndicators();

            initPowerDescription(getMaxPowerGeneration());
            initWaterDescription(getMaxWaterGeneration());
            // A storage module gets an empty storage covering the floor within its radius unless
            // deserialize already restored one.
            if (hasFlag(Construction.Flag.Storage) && mResourceStorage == null)
            {
                mResourceStorage = new ResourceStorage(getFloorPosition(), getRadius());
                mResourceStorageIndicator.setValue(0.0f);
            }

            int prestige = mModuleType.getPrestige();
            if (prestige > 0)
            {
                mDescriptionItems.add(new DescriptionItem(mModuleType.getPrestige().ToString(), ResourceList.StaticIcons.Prestige, StringList.get("prestige") + ": " + prestige, null));
            }
            if (mModuleType.hasFlag(ModuleFlags.SingleExit))
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, ResourceList.StaticIcons.DeadEnd, StringList.get("tooltip_dead_end"), null));
            }

            // Counts built modules per type in mModuleTypes. destroy decrements the count and
            // removes the entry when it would reach zero, and isModuleTypeBuilt(type) tests for
            // the key.
            int buildingCount = 0;
            if (mModuleTypes.TryGetValue(mModuleType, out buildingCount))
            {
                mModuleTypes[mModuleType] = buildingCount + 1;
            }
            else
            {
                mModuleTypes.Add(mModuleType, 1);
            }

            updateGaugeEffect();
            updateAmbientSound();

            // Resources lying inside the dome radius are marked interior. destroy reverses this
            // with a radius one unit larger.
            if (getLocation() == Location.Interior)
            {
                Resource.setResourcesLocation(getPosition(), getRadius(), Location.Interior);
            }

            // A finished module is no longer high priority.
            setHighPriority(false);
        }

        /// <summary>
        /// Creates indicators according to the type: mining progress, resource storage, power and
        /// water storage (capacity tested at size factor 1.0), laser charge and interception
        /// chances. All ranges here run from 0 to 1; storage maxima are set later in
        /// initIndicators.
        /// </summary>
        private void createIndicators()
        {
            if (hasFlag(Construction.Flag.Mining))
            {
                ResourceType ore = ResourceTypeList.OreInstance;
                mProductionProgressIndicator = new Indicator(StringList.get("production_progress", ore.getName()), ore.getIcon(), IndicatorType.Progress, 0.0f, 1.0f, SignType.Unknown);
            }
            if (hasFlag(Construction.Flag.Storage))
            {
                Texture2D commonIcon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStorage>().getIcon();
                mResourceStorageIndicator = new Indicator(StringList.get("storage"), commonIcon, IndicatorType.Progress, 0.0f, 1.0f, SignType.Unknown);
            }

            if (mModuleType.getPowerStorageCapacity(1.0f) > 0)
            {
                mPowerStorageIndicator = new Indicator(StringList.get("power_storage"), ResourceList.StaticIcons.PowerStorage, IndicatorType.Storage, 0.0f, 1.0f, SignType.Unknown);
            }

            if (mModuleType.getWaterStorageCapacity(1.0f) > 0)
            {
                mWaterStorageIndicator = new Indicator(StringList.get("water_storage"), ResourceList.StaticIcons.Water, IndicatorType.Storage, 0.0f, 1.0f, SignType.Unknown);
            }

            if (hasFlag(2097152))
            {
                mLaserChargeIndicator = new Indicator(StringList.get("laser_charge"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAntiMeteorLaser>().getIcon(), IndicatorType.Normal, 0.0f, 1.0f, SignType.Unknown);
            }

            if (mModuleType.getRadioInterceptionChance(mSizeIndex) > 0.0f)
            {
                Texture2D commonIcon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon();
                mRadioInterceptionChanceIndicator = new Indicator(StringList.get("radio_interception_chance"), commonIcon, IndicatorType.InterceptionChance, 0.0f, 1.0f, SignType.Unknown);
            }

            if (mModuleType.getDisasterInterceptionChance(mSizeIndex) > 0.0f)
            {
                Texture2D commonIcon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon();
                mDisasterInterceptionChanceIndicator = new Indicator(StringList.get("disaster_interception_chance"), commonIcon, IndicatorType.InterceptionChance, 0.0f, 1.0f, SignType.Unknown);
            }
            if (hasFlag(2097152))
            {
                Texture2D commonIcon = TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon();
                mDisasterInterceptionChanceIndicator = new Indicator(StringList.get("laser_chance"), commonIcon, IndicatorType.InterceptionChance, 0.0f, 1.0f, SignType.Unknown);
            }
        }
        /// <summary>
        /// Called from onBuilt. It sets storage maxima with the real size factor and then adds each
        /// existing indicator to mIndicators in a fixed order.
        /// </summary>
        private void initIndicators()
        {
            if (mPowerStorageIndicator != null)
            {
                mPowerStorageIndicator.setMax(mModuleType.getPowerStorageCapacity(getSizeFactor()));
                mIndicators.Add(mPowerStorageIndicator);
            }
            if (mWaterStorageIndicator != null)
            {
                mWaterStorageIndicator.setMax(mModuleType.getWaterStorageCapacity(getSizeFactor()));
                mIndicators.Add(mWaterStorageIndicator);
            }
            if (mRadioInterceptionChanceIndicator != null)
            {
                mIndicators.Add(mRadioInterceptionChanceIndicator);
            }
            if (mDisasterInterceptionChanceIndicator != null)
            {
                mIndicators.Add(mDisasterInterceptionChanceIndicator);
            }
            if (mLaserChargeIndicator != null)
            {
                mIndicators.Add(mLaserChargeIndicator);
            }
            if (mProductionProgressIndicator != null)
            {
                mIndicators.Add(mProductionProgressIndicator);
            }
            if (mResourceStorageIndicator != null)
            {
                mIndicators.Add(mResourceStorageIndicator);
            }
        }
        /// <summary>
        /// Flag 16 uses radius + 1 as the height. Otherwise the height is the highest top of any
        /// renderer bounds in the model, bounds.center.y + extents.y.
        /// </summary>
        private void calculateHeight()
        {
            if (hasFlag(16))
            {
                mHeight = getRadius() + 1.0f;
            }
            else
            {
                Renderer[] renderers = mModel.GetComponentsInChildren<Renderer>();

                mHeight = 0.0f;
                for (int i = 0; i < renderers.Length; i++)
                {
                    mHeight = Mathf.Max(mHeight, renderers[i].bounds.center.y + renderers[i].bounds.extents.y);
                }
            }
        }
        /// <summary>
        /// The tear-down runs in order: resources move outside while the module still counts as
        /// built, links are destroyed from a copy, and the exterior blocker is removed before
        /// base.destroy. After that come the nodes, storage, type counts, category and global
        /// lists, and sounds.
        /// </summary>
        public override void destroy()
        {
            if (isBuilt() && getLocation() == Location.Interior)
            {
                // Uses radius + 1, one unit more than onBuilt, so items at the rim also return to
                // exterior.
                Resource.setResourcesLocation(getPosition(), getRadius() + 1.0f, Location.Exterior);
            }

            // Destroying connections might alter the links collection, make a copy to be robust.
            List<Construction> links = new List<Construction>(mLinks);
            foreach (Construction link in links)
            {
                link.destroy();
            }

            if (isBuilt())
            {
                NavigationGraph.getExterior().removeBlocker(getPosition(), getNavRadius());
            }

            base.destroy();

            if (mNavigationNodes != null)
            {
                foreach (NavigationNode node in mNavigationNodes)
                {
                    NavigationGraph.getInstance(getLocation()).removeNode(node);
                }
            }

            if (mResourceStorage != null)
            {
                mResourceStorage.destroy();
            }

            // Reverses the count added in onBuilt; the last module of a type removes the
            // dictionary key.
            if (isBuilt())
            {
                int buildingCount = mModuleTypes[mModuleType];
                if (buildingCount > 1)
                {
                    mModuleTypes[mModuleType] = buildingCount - 1;
                }
                else
                {
                    mModuleTypes.Remove(mModuleType);
                }
            }

            Category category = getCategory();
            if (category != Category.Count)
            {
                mModuleCategories[(int)category].Remove(this);
            }

            mModules.Remove(this);

            stopSound(ref mAmbientSoundId);
            stopSound(ref mTurnSoundId);
            stopSound(ref mReleaseSoundId);
        }

        /// <summary>
        /// Releases the operator and surveyor references to this module and stops the laser sound,
        /// which destroy leaves alone.
        /// </summary>
        public override void end()
        {
            base.end();

            if (mOperatorComponent != null)
            {
                mOperatorComponent.clearRemoteModule();
            }

            if (mSurveyorComponent != null)
            {
                mSurveyorComponent.removeSurveyedModule(this);
            }

            if (mLaserSoundId != -1)
            {
                AudioPlayer.getInstance().stopSound(mLaserSoundId);
                mLaserSoundId = -1;
            }
        }

        /// <summary>
        /// The model is rebuilt only when the index really changes. Indicators, nodes and other
        /// size-derived state are not redone here.
        /// </summary>
        public void changeSize(int sizeIndex)
        {
            if (mSizeIndex != sizeIndex)
            {
                mSizeIndex = sizeIndex;

                createModels(mModuleType);
            }
        }

        /// <summary>
        /// Swaps in a model for the current size; the old model is destroyed only when a new one
        /// was created. It then caches animation clip names, tagged parts, prop layers, tint, gauge
        /// and tank effects, height and camera, and moves the sign anchor to the new height.
        /// </summary>
        private void createModels(ModuleType moduleType)
        {
            GameObject model = moduleType.createModel(mSizeIndex);
            if (model != null)
            {
                if (mModel != null)
                {
                    GameObject.Destroy(mModel);
                }
                mModel = model;
                mModel.transform.SetParent(mObject.transform, false);

                // Assign the module layer.
                mModel.layer = Layers.Constructions; // Module
                mModel.disablePhysics();
            }
            mAnimation = mModel.GetComponent<Animation>();
            if (mAnimation != null)
            {
                // Clip names are stored in enumeration order, and setOperatorComponent relies on
                // the first two.
                mAnimationNames = new string[mAnimation.GetClipCount()];
                int i = 0;
                foreach (AnimationState state in mAnimation)
                {
                    mAnimationNames[i] = state.name;
                    i++;
                }
            }
            // Interior dome might not exist if it's hidden by geometry near doorway.
            mObjectFloor = mModel.findTaggedObject("DomeFloor");
            if (mObjectFloor != null && mObjectFloor.GetComponent<Renderer>() != null)
            {
                // The floor casts no shadows.
                mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }
            mObjectBase = mModel.findTaggedObject("DomeBase");
            mObjectOpaque = mModel.findTaggedObject("DomeOpaque");

            // Falls back to DomeStaticTranslucent when the model has no DomeTranslucent part.
            mObjectTranslucent = mModel.findTaggedObject("DomeTranslucent");
            if (mObjectTranslucent == null)
            {
                mObjectTranslucent = mModel.findTaggedObject("DomeStaticTranslucent");
            }

            mObjectMobile = mModel.findTaggedObject("DomeMobile");

            if (model != null)
            {
                foreach (Transform childTransform in model.transform)
                {
                    GameObject child = childTransform.gameObject;
                    if (child.CompareTag("DomeProp"))
                    {
                        // Direct DomeProp children go to layer 13, the same layer setupLayers
                        // gives all props.
                        child.layer = 13;
                    }
                }
            }

            updateTint();
            updateGaugeEffect();
            updateTankEffect();
            calculateHeight();

            // Get module camera from model object

            mModuleCamera = mModel.findNamedObject("ModuleCamera");

            // Create transform for anchoring the sign, so it can follow the module as it spins.

            if (mObjectSignAnchor == null)
            {
                // The sign anchor is created once per module and reused when the model is rebuilt;
                // only its height changes.
                mObjectSignAnchor = new GameObject();
                mObjectSignAnchor.transform.SetParent(mObject.transform, false);
                mObjectSignAnchor.name = "Sign Anchor";
            }
            mObjectSignAnchor.transform.localPosition = new Vector3(0.0f, mHeight, 0.0f);
        }
        public override string ToString()
        {
            return mObject.name + " " + getPosition();
        }
        #endregion
        #region Module data accessors (utility)

        /// <summary>
        /// The size factor is (BaseCosts[size] + 1) / 2, so an entry of 1 gives 1.0 and an entry of
        /// 3 gives 2.0. It scales the type's capacities and generation.
        /// </summary>
        public float getSizeFactor()
        {
            return (ModuleType.BaseCosts[mSizeIndex] + 1f) * 0.5f;
        }
        public override int getPowerStorageCapacity()
        {
            if (mModuleType != null)
            {
                return mModuleType.getPowerStorageCapacity(getSizeFactor());
            }
            return 0;
        }
        public override int getWaterStorageCapacity()
        {
            if (mModuleType != null)
            {
                return mModuleType.getWaterStorageCapacity(getSizeFactor());
            }
            return 0;
        }
        /// <summary>
        /// Returns the rounded indicator value, or 0 when there is no indicator or its value is not
        /// valid.
        /// </summary>
        public override int getStoredPower()
        {
            if (mPowerStorageIndicator != null && mPowerStorageIndicator.isValidValue())
            {
                return Mathf.RoundToInt(mPowerStorageIndicator.getValue());
            }
            return 0;
        }
        public override int getStoredWater()
        {
            if (mWaterStorageIndicator != null && mWaterStorageIndicator.isValidValue())
            {
                return Mathf.RoundToInt(mWaterStorageIndicator.getValue());
            }
            return 0;
        }
        public float getResourceStorage()
        {
            if (mResourceStorageIndicator != null && mResourceStorageIndicator.isValidValue())
            {
                return mResourceStorageIndicator.getValue();
            }
            return 0.0f;
        }
        /// <summary>
        /// All flags come from the module type.
        /// </summary>
        public override bool hasFlag(int flag)
        {
            return mModuleType.hasFlag(flag);
        }
        #endregion
        #region Connections

        /// <summary>Gets the number of module links in the interior.</summary>
        public int getInteriorLinkCount()
        {
            int count = 0;
            for (int i = 0; i < mLinks.Count; i++)
            {
                if (mLinks[i].getLocation() == Location.Interior)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>Returns a module connection in the interior.</summary>
        public Construction getInteriorLink()
        {
            // Returns the first interior link in mLinks order, or null if there is none.
            for (int i = 0; i < mLinks.Count; i++)
            {
                if (mLinks[i].getLocation() == Location.Interior)
                {
                    return mLinks[i];
                }
            }

            return null;
        }

        /// <summary>Gets the connection at the specified index.</summary>
        public Connection getConnection(int i)
        {
            return (Connection)mLinks[i];
        }
        /// <summary>
        /// Returns whichever end of the i-th connection is not this module.
        /// </summary>
        public Module getLinkedModule(int i)
        {
            Connection link = (Connection)mLinks[i];
            if (link.getModule1() == this)
            {
                return link.getModule2();
            }
            else
            {
                return link.getModule1();
            }
        }

        /// <summary>Disables dome props that are hitting connections with other domes (overlapping with their dome).</summary>
        public void refreshProps()
        {
            // Mobile module does not have children.
            if (mModel != null)
            {
                // For each link, hides the props that overlap a circle of the link's radius
                // centered on the rim point facing that link.
                foreach (Connection link in mLinks)
                {
                    Vector3 direction = (link.getPosition() - getPosition()).normalized;
                    disableProps(getPosition() + direction * getRadius(), link.getRadius());
                }
            }
        }

        /// <summary>Helper method that does the actual disabling of the colliding props.</summary>
        private void disableProps(Vector3 position, float radius)
        {
            foreach (Transform childTransform in mModel.transform)
            {
                GameObject child = childTransform.gameObject;
                if (child.CompareTag("DomeProp") && isColliding(position, radius, child))
                {
                    child.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Treats the prop as a circle of its larger horizontal extent around its bounds center and
        /// reports a hit when the distance is under that plus radius. With extents 0.8 and 0.5 and
        /// radius 2, it hits within 2.8; the distance also includes the height difference.
        /// </summary>
        private bool isColliding(Vector3 position, float radius, GameObject gameObject)
        {
            Bounds bounds = gameObject.GetComponent<Renderer>().bounds;
            Vector3 extents = bounds.extents;
            float maxCrossDimension = Mathf.Max(extents.x, extents.z);
            float totalRadius = maxCrossDimension + radius;
            return (position - gameObject.GetComponent<Renderer>().bounds.center).sqrMagnitude < totalRadius * totalRadius;
        }
        #endregion
        #region Mining
        /// <summary>
        /// A mine with at least one interaction advances production. The rate is the first
        /// operator's work speed times a bonus of 0.5 plus 0.5 per interaction, divided by 150.
        /// </summary>
        private void updateMining(float timeStep)
        {
            if (hasFlag(Construction.Flag.Mining) && anyInteractions() && isBuilt())
            {
                ResourceType ore = ResourceTypeList.OreInstance;

                mProductionProgressIndicator.setIcon(ore.getIcon());

                if (!mProductionProgressIndicator.isValidValue())
                {
                    mProductionProgressIndicator.setValue(0.0f);
                }

                Character operator_ = mInteractions[0].getCharacter();
                // One worker gives a bonus of 1.0 and two give 1.5. At work speed 1, one worker
                // fills the 0 to 1 progress in 150 time units and two in 100.
                float interactionBonus = 0.5f + getInteractionCount() * 0.5f;
                if (mProductionProgressIndicator.increase(timeStep * operator_.getWorkSpeed() * interactionBonus / 150.0f))
                {
                    // Progress resets whenever it fills. If no drop position is found, no ore is
                    // produced for that cycle.
                    mProductionProgressIndicator.setValue(0.0f);

                    Vector3 dropPosition;
                    if (findValidProductionPosition(out dropPosition))
                    {
                        Resource resource = Resource.create(ore, dropPosition, Location.Exterior);
                        resource.setRotation(mObject.transform.rotation);
                        resource.drop();
                    }
                }
            }
        }
        /// <summary>
        /// Tries a point 1.5 radii ahead and 2 units to the right, then 2 units to the left, and
        /// accepts a spot whose floor, found with mask 1280, lies below height 2.5. On failure it
        /// returns false with Vector3.zero.
        /// </summary>
        private bool findValidProductionPosition(out Vector3 dropPosition)
        {
            // Spawn to the side of the output area.
            dropPosition = getPosition() + getTransform().forward * getRadius() * FlattenSize + getTransform().right * 2.0f;
            Vector3 testedPosition;
            if (PhysicsUtil.findFloor(dropPosition, out testedPosition, 1280) && testedPosition.y < 2.5)
            {
                return true;
            }

            // Try other side.
            dropPosition = getPosition() + getTransform().forward * getRadius() * FlattenSize - getTransform().right * 2.0f;
            if (PhysicsUtil.findFloor(dropPosition, out testedPosition, 1280) && testedPosition.y < 2.5)
            {
                return true;
            }

            dropPosition = Vector3.zero;
            return false;
        }
        #endregion
        #region Location
        /// <summary>
        /// Exterior when the type says so or when no type is set, otherwise interior.
        /// </summary>
        public override Location getLocation()
        {
            if (mModuleType != null)
            {
                return mModuleType.isExterior() ? Location.Exterior : Location.Interior;
            }
            return Location.Exterior;
        }
        #endregion
        #region Evacuation Utility
        /// <summary>Utility that checks if this is an essential module type that others might depend on (e.g. power or water generating modules).</summary>
        public override bool isVital()
        {
            // The module is vital when it has flag 4, its type generates water or oxygen, it
            // generates power, or its type has power or water storage at this size.
            float factor = getSizeFactor();
            return (hasFlag(4) || mModuleType.getWaterGeneration(factor) > 0 || mModuleType.getOxygenGeneration(factor) > 0 ||
                getMaxPowerGeneration() > 0 || mModuleType.getPowerStorageCapacity(factor) > 0 || mModuleType.getWaterStorageCapacity(factor) > 0);
        }
        #endregion
        #region Visuals
        /// <summary>
        /// Cuts the passage for a connection. Dome meshes get a hole near the rim point facing the
        /// other module, sized by link type: size index 0 uses radius 2, raised 0.5 and pushed 0.25
        /// outward, otherwise 2.5, 0.25 and 0.375. The base mesh gets a hole of the link's radius
        /// at height 0.5.
        /// </summary>
        public void removeGeometry(Connection link)
        {
            if (mModel != null)
            {
                Module thisModule = this;
                // The other module is whichever end of the link is not this one.
                Module otherModule = (Module)(((link.getLink(0) != this) ? link.getLink(0) : link.getLink(1)));
                Vector3 thisCenter = thisModule.getPosition();
                Vector3 otherCenter = otherModule.getPosition();
                
                Vector3 direction = otherCenter - thisCenter;
                // The direction is flattened so the hole faces horizontally even when the two
                // modules differ in height.
                direction.y = 0.0f;
                direction.Normalize();
                float radius = thisModule.getRadius();
                float linkRadius = link.getRadius();

                Vector3 passageGap = thisCenter + direction * radius;

                foreach (Transform childTransform in mModel.transform)
                {
                    GameObject child = childTransform.gameObject;
                    if (isDomeMesh(child))
                    {
                        MeshFilter meshFilter = child.GetComponent<MeshFilter>();
                        if (meshFilter != null)
                        {
                            float holeRadius, height, centerOffset;
                            if (link.getSizeIndex() == 0)
                            {
                                // tunnel
                                holeRadius = 2;
                                height = 0.5f;
                                centerOffset = CrossLayoutCenterSpacing;
                            }
                            else
                            {
                                // airlock
                                holeRadius = 2.5f;
                                height = 0.25f;
                                centerOffset = 0.375f;
                            }

                            // Hole centers are converted into each child's local space because the
                            // mesh vertices are local.
                            Vector3 localPosition = child.transform.InverseTransformPoint(passageGap + direction * centerOffset);
                            MeshUtil.makeSphericHole(meshFilter.mesh, localPosition + Vector3.up * height, holeRadius);
                        }
                    }

                    if (isBaseMesh(child))
                    {
                        Vector3 localPosition = child.transform.InverseTransformPoint(passageGap);
                        MeshFilter meshFilter = child.GetComponent<MeshFilter>();
                        if (meshFilter != null)
                        {
                            MeshUtil.makeSphericHole(meshFilter.mesh, localPosition + Vector3.up * FloorHeight * 2.5f, linkRadius);
                        }
                    }
                }
            }
        }
        private bool isDomeMesh(GameObject gameObject)
        {
            return gameObject.tag == "DomeOpaque" || gameObject.tag == "DomeTranslucent" || gameObject.tag == "DomeStaticTranslucent" || gameObject.tag == "DomeStatic" || gameObject.tag == "DomeMobile";
        }
        private bool isBaseMesh(GameObject gameObject)
        {
            return gameObject.tag == "DomeBase";
        }

        public override String getHelpId()
        {
            // The help id is the type's class name without "ModuleType", so ModuleTypeStorage
            // gives Storage.
            return mModuleType.GetType().Name.Replace("ModuleType", string.Empty);
        }

        #endregion
        #region Editing
        /// <summary>
        /// Checks a candidate point and, when it is accepted, may turn a mine to face away from the
        /// wall. It rejects by height, slope around the edge, distance from the map center, lack of
        /// potential links, nearby constructions, nearby flattened areas and environment objects,
        /// in that order.
        /// </summary>
        public bool canPlaceModule(Vector3 position, Vector3 normal, float size)
        {
            if (hasFlag(Construction.Flag.Mining))
            { // Mines must be placed against the terrain.
                // A mine must hit the terrain between heights 1 and 3; every other module must hit
                // at or below 0.1.
                if (position.y < 1.0f || position.y > 3.0f)
                {
                    return false;
                }
            }
            else
            { // The rest must be hitting the terrain but not by sticking up.
                if (position.y > 0.1f)
                {
                    return false;
                }
            }

            if (!hasFlag(Construction.Flag.Mining))
            {
                // Make sure there are no too steep restrictions, try the edges of the module.
                Vector3 testedPosition;

                // Samples eight floor points on a circle of 0.75 * size. Size 10 samples 7.5 out
                // along the axes and 7.5 / sqrt 2, about 5.3, along both diagonal axes; any floor
                // above 2 rejects the point.
                float edge = size * 0.5f * FlattenSize;
                float corner = edge / 1.41421356f; // /sqrt(2)
                // Test different points around the edge.
                Vector3[] queries = new Vector3[]{
                        position + new Vector3(edge, 0, 0), position + new Vector3(-edge, 0, 0), position + new Vector3(0, 0, edge), position + new Vector3(0, 0, -edge),
                        position + new Vector3(corner, 0, corner), position + new Vector3(corner, 0, -corner), position + new Vector3(-corner, 0, corner), position + new Vector3(-corner, 0, -corner)
                    };

                for (int i = 0; i < queries.Length; i++)
                {
                    PhysicsUtil.findFloor(queries[i], out testedPosition, 256);
                    if (testedPosition.y > 2)
                    {
                        return false;
                    }
                }
            }

            Vector3 flattenedPosition = position;
            flattenedPosition.y = 0.0f;

            // The buildable disk is centered at (1000, 1000) on the ground plane with a radius of
            // 375.
            Vector2 planetCenter = new Vector2(2000.0f, 2000.0f) * 0.5f;

            float dist = (planetCenter - new Vector2(flattenedPosition.x, flattenedPosition.z)).magnitude;
            if (dist > 375f)
            {
                return false;
            }

            // Once other constructions exist, the module must be linkable from this point to at
            // least one module.
            if (mConstructions.Count > 1 && !anyPotentialLinks(flattenedPosition))
            {
                return false;
            }

            // Casts a sphere of radius half size plus 9 downward from 20 above for 40 units. Any
            // Connection hit rejects the point, as does another construction whose edge is less
            // than 9 from this module's edge.
            RaycastHit[] hits = Physics.SphereCastAll(flattenedPosition + Vector3.up * 20, size * 0.5f + MinSeparation, Vector3.down, 40, 4198400);
            if (hits != null)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit hit = hits[i];
                    GameObject buildable = hit.collider.gameObject.transform.root.gameObject;
                    Construction construction = mConstructionDictionary[buildable];
                    if (construction != null)
                    {
                        if (construction is Connection)
                        {
                            return false;
                        }

                        // Example: centers 20 apart with radii 5 and 6 leave a gap of 9, which is
                        // accepted; centers 18 apart leave 7, which rejects.
                        float distance = (flattenedPosition - construction.getPosition()).magnitude - getRadius() - construction.getRadius();
                        if (distance < MinSeparation)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Not hitting construction: " + buildable.name);
                    }
                }
            }

            // Disallow flattened areas to be close to one another.
            if (Physics.CheckSphere(flattenedPosition, size * 0.5f + MinSeparation + 1, 65536))
            {
                return false;
            }

            // Keep clear of environment objects.
            if (Physics.CheckSphere(flattenedPosition, size * 0.5f + FoundationSize, 1024))
            {
                return false;
            }

            // Orient mines away from the terrain wall.
            if (hasFlag(Construction.Flag.Mining))
            {
                // A mine turns to the horizontal part of the hit normal only when it is off by
                // more than 30 degrees; smaller offsets keep the current facing.
                Vector3 mountainDirection = new Vector3(normal.x, 0.0f, normal.z);
                mountainDirection.Normalize();
                // only rotate if needed (for precision)
                if (Vector3.Dot(mObject.transform.forward, mountainDirection) < Mathf.Cos(30.0f * Mathf.Deg2Rad))
                {
                    mObject.transform.forward = mountainDirection;
                }
            }

            return true;
        }
        public override ResourceAmounts calculateCost()
        {
            return mModuleType.calculateCost(mSizeIndex);
        }

        /// <summary>
        /// A built module returns 80 % of its cost rounded up, after 1 is subtracted from each
        /// resource when it is extremely damaged: a cost of 6 gives 5, or 4 when damaged. Refunds
        /// of built components and of links are added on top.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            ResourceAmounts recycleAmounts = new ResourceAmounts();
            if (isBuilt())
            {
                recycleAmounts = calculateCost();

                if (isExtremelyDamaged())
                {
                    for (int i = 0; i < recycleAmounts.getCount(); i++)
                    {
                        ResourceAmount amount = recycleAmounts.get(i);
                        amount.setAmount(amount.getAmount() - 1);
                    }
                }

                for (int i = 0; i < recycleAmounts.getCount(); i++)
                {
                    ResourceAmount amount = recycleAmounts.get(i);
                    amount.setAmount(Mathf.CeilToInt(amount.getAmount() * 0.8f));
                }
            }

            foreach (ConstructionComponent component in mComponents)
            {
                if (component.isBuilt())
                {
                    recycleAmounts.add(component.calculateRecycleAmounts());
                }
            }

            // When a built interior link exists, the first interior link in mLinks is left out of
            // the refund and all other links are included; otherwise every link's refund is added.
            if (anyBuiltInteriorLinks())
            { // Don't give back doorway resources if there's nothing more to build.
                bool once = false;
                for (int i = 0; i < mLinks.Count; i++)
                {
                    if (mLinks[i].getLocation() == Location.Interior && !once)
                    {
                        once = true;
                        continue;
                    }

                    recycleAmounts.add(mLinks[i].calculateRecycleAmounts());
                }
            }
            else
            { // add all as if they were recycled
                for (int i = 0; i < mLinks.Count; i++)
                {
                    recycleAmounts.add(mLinks[i].calculateRecycleAmounts());
                }
            }

            return recycleAmounts;
        }
        /// <summary>
        /// Tests linkability as if this module stood at overridePosition.
        /// </summary>
        private bool anyPotentialLinks(Vector3 overridePosition)
        {
            for (int i = 0; i < mModules.Count; i++)
            {
                Module module = mModules[i];
                if (module != null && module != this && Connection.canLink(this, module, overridePosition, module.getPosition()))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Rebuilds the preview lines on every call. At a valid position it draws one line from
        /// this module's rim to each linkable module's rim, along the horizontal direction between
        /// their floor points.
        /// </summary>
        public void showLinkableModules()
        {
            if (mLinkableModuleLines != null)
            {
                GameObject.Destroy(mLinkableModuleLines);
            }

            if (mValidPosition)
            {
                mLinkableModuleLines = new GameObject();
                mLinkableModuleLines.transform.parent = mObject.transform;

                for (int i = 0; i < mConstructions.Count; i++)
                {
                    Module module = mConstructions[i] as Module;
                    if (module != null && module != this && Connection.canLink(this, module))
                    {
                        Vector3 direction = module.getFloorPosition() - getFloorPosition();
                        direction.y = 0;
                        direction.Normalize();

                        Vector3 edgeFrom = this.getFloorPosition() + direction * getRadius();
                        Vector3 edgeTo = module.getFloorPosition() - direction * module.getRadius();

                        Util.createLine(edgeFrom, edgeTo, mLinkableModuleLines, 0.5f, null);
                    }
                }
            }
        }
        /// <summary>
        /// A built interior module rebuilds a fresh model and then cuts holes again for each
        /// remaining built interior connection, so the hole of the removed link disappears. Props
        /// and the top render are refreshed for any interior module.
        /// </summary>
        public override void removeLink(Construction construction)
        {
            base.removeLink(construction);

            if (getLocation() == Location.Interior)
            {
                if (isBuilt())
                {
                    createModels(mModuleType);
                    setupLayers();
                    for (int i = 0; i < mLinks.Count; i++)
                    {
                        Connection link = mLinks[i] as Connection;
                        if (link.isBuilt() && link.getLocation() == Location.Interior)
                        {
                            removeGeometry(link);
                        }
                    }
                }

                refreshProps();
                updateTopRender(0.0f, true);
            }
        }

        /// <summary>
        /// Puts the whole model on the constructions layer, then the floor on layer 12 inside or 22
        /// outside, and the props on 13. The recursive call comes first because it would otherwise
        /// overwrite the later layers.
        /// </summary>
        private void setupLayers()
        {
            mModel.setLayerRecursive(Layers.Constructions);
            if (getLocation() == Location.Interior)
            {
                if (mObjectFloor != null)
                {
                    mObjectFloor.setLayerRecursive(12);
                }
            }
            else
            {
                if (mObjectFloor != null)
                {
                    mObjectFloor.setLayerRecursive(22);
                }
            }

            List<GameObject> props = mModel.findTaggedObjects("DomeProp");
            for (int i = 0; i < props.Count; i++)
            {
                props[i].setLayerRecursive(13);
            }
        }
        /// <summary>
        /// The gauge shader gets the power fill ratio, and Plugged is set to 1 while this module is
        /// the grid's power collector with a negative balance.
        /// </summary>
        private void updateGaugeEffect()
        {
            if (mPowerStorageIndicator != null && mPowerStorageIndicator.isValidValue())
            {
                GameObject gauge = mModel.findTaggedObject("Gauge");
                if (gauge != null)
                {
                    float plugged = 0.0f;

                    // Check if there's a receiver with insufficient supply of electricity to show red plug.
                    if( mGrid != null && mGrid.getCollector(GridResource.Power) == this && mGrid.getBalance(GridResource.Power) < 0 )
                    {
                        plugged = 1.0f;
                    }

                    Material material = gauge.GetComponent<Renderer>().material;
                    material.SetFloat(ShaderProperty.Plugged, plugged);
                    material.SetFloat(ShaderProperty.FillRatio, mPowerStorageIndicator.getRatio());
                }
            }
        }

        /// <summary>
        /// The tank shader gets the water fill ratio.
        /// </summary>
        private void updateTankEffect()
        {
            if (mWaterStorageIndicator != null && mWaterStorageIndicator.isValidValue())
            {
                float fillRatio = mWaterStorageIndicator.getRatio();
                GameObject tankObject = mModel.findTaggedObject("Tank");
                if (tankObject != null)
                {
                    Material material = tankObject.GetComponent<Renderer>().material;
                    material.SetFloat(ShaderProperty.FillRatio, fillRatio);
                }
            }
        }
        #endregion
        #region Upgrades

        /// <summary>
        /// Placement check that may also move the component. With anchors it snaps to the nearest
        /// one; without them it clamps the position and runs the layout rules. Any overlap with
        /// existing components rejects it.
        /// </summary>
        public bool canPlaceComponent(ConstructionComponent component)
        {
            bool valid = true;
            if (mComponentLocations != null)
            { // Snap to nearest pre-defined position.
                snapToComponentLocation(component);
            }
            else
            { // Allow free placement in a layout-dependent manner.
                clampComponentPosition(component);
                valid = isValidLayoutPosition(component);
            }

            return !intersectsAnyComponents(component) && valid;
        }
        /// <summary>
        /// Picks the anchor with the smallest squared distance to the component and copies its
        /// position and rotation. A non-null mComponentLocations always has at least one entry, so
        /// bestTransform is set.
        /// </summary>
        private void snapToComponentLocation(ConstructionComponent component)
        {
            SimpleTransform bestTransform = null;
            float bestScore = Single.PositiveInfinity;
            for (int i = 0, n = mComponentLocations.Length; i < n; i++)
            {
                float score = (mComponentLocations[i].getPosition() - component.getPosition()).sqrMagnitude;
                if (score < bestScore)
                {
                    bestScore = score;
                    bestTransform = mComponentLocations[i];
                }
            }

            component.setPosition(bestTransform.getPosition());
            component.setRotation(bestTransform.getRotation());
        }

        /// <summary>
        /// Components without flag 256 are pulled back inside a circle of the module radius minus
        /// the component radius, minus 1 more for Cross and Circular layouts. Radius 5 with a
        /// component of radius 1 in a Cross layout gives a limit of 3.
        /// </summary>
        private void clampComponentPosition(ConstructionComponent component)
        {
            if (!component.hasFlag(256))
            {
                ModuleType.LayoutType layoutType = mModuleType.getLayoutType();

                Vector3 center = getPosition();
                float bridgeWidth = (layoutType == ModuleType.LayoutType.Cross || layoutType == ModuleType.LayoutType.Circular) ? 1.0f : 0.0f;
                float limit = getRadius() - component.getRadius() - bridgeWidth;
                Vector3 delta = (component.getPosition() - center);
                if (delta.sqrMagnitude > limit * limit)
                {
                    Vector3 direction = (component.getPosition() - center).normalized;
                    component.setPosition(center + direction * limit);
                }
            }
        }
        /// <summary>
        /// Reports an overlap with any other component, or a position within 1 unit of a flag 256
        /// component's anchor point.
        /// </summary>
        private bool intersectsAnyComponents(ConstructionComponent component)
        {
            for (int i = 0, n = mComponents.Count; i < n; i++)
            {
                ConstructionComponent other = mComponents[i];
                if (other.hasFlag(256))
                {
                    Transform anchor = other.getAnchorPoint(-1);
                    if (anchor != null)
                    {
                        if ((component.getPosition() - anchor.position).sqrMagnitude < 1.0f)
                        {
                            return true;
                        }
                    }
                }

                // The other != component check lets a component that is already in the list be
                // tested without matching itself.
                if (other != component && other.intersects(component))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves and turns the component to fit the layout rules and then says whether it is
        /// allowed. The steps run in this order: wall placement, grid snapping, the rotation rules,
        /// the link check and the layout area check.
        /// </summary>
        public bool isValidLayoutPosition(ConstructionComponent component)
        {
            // Assumptions: module is sphere, margins are << its radius, houses are rectangular (or bounding-box is).

            // Dimensions.
            float moduleRadius = getRadius();
            float componentRadius = component.getRadius();

            // Coordinates.
            Vector3 localPosition = mObject.transform.InverseTransformPoint(component.getPosition());
            ModuleType.LayoutType layoutType = mModuleType.getLayoutType();
            bool isWall = component.hasFlag(256);
            Vector3 floorPosition = getFloorPosition();
            // Wall components (flag 256) are placed at 95 % of the wall distance, which is the
            // full radius with flag 65536 and otherwise the radius minus the type's wall
            // separation, and are turned to face the center.
            if (component.hasFlag(256))
            {
                Vector3 direction = component.getPosition() - floorPosition;
                direction.y = 0.0f;
                direction.Normalize();
                float distance = component.hasFlag(65536) ? moduleRadius : moduleRadius - component.getComponentType().getWallSeparation();
                component.setPosition(floorPosition + direction * distance * 0.95f); // Need to "touch", or the outer foundation gets flattened.
                direction = (-getTransform().InverseTransformDirection(direction));
                // The yaw is the atan2 of the inward direction in module space, in degrees.
                component.setRotation(Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg);

                // Reject components that are too tightly placed.
                Transform anchor = component.getAnchorPoint(-1);
                if (anchor != null && !isClearOfComponents(anchor.position))
                {
                    return false;
                }
            }

            // Snap to grid for square layout (every other position is waste).
            if (hasFlag(8192) && !component.hasFlag(256))
            {
                // Flag 8192 modules snap to a grid whose cell is 2.05 component radii. In a Cross
                // layout the central bridge half-width of 0.625 is taken off before snapping and
                // added back after. With radius 1 and local x 3.0: 2.375 / 2.05 floors to 1, the
                // cell center is 1.5 * 2.05 = 3.075, and adding 0.625 gives 3.7.
                float gridSize = componentRadius * 2.05f;
                float bridgeWidth = layoutType == ModuleType.LayoutType.Cross ? 1.25f * 0.5f : 0.0f;
                if (Math.Abs(localPosition.x) > bridgeWidth)
                {
                    localPosition.x = localPosition.x - bridgeWidth * Mathf.Sign(localPosition.x);
                }
                
                if (Math.Abs(localPosition.z) > bridgeWidth)
                {
                    localPosition.z = localPosition.z - bridgeWidth * Mathf.Sign(localPosition.z);
                }

                // Adding 0.5 puts components on cell centers rather than cell corners.
                Vector3 idAfterSnap = MathUtil.Floor(localPosition / gridSize) + new Vector3(0.5f, 0.0f, 0.5f);
                localPosition = gridSize * idAfterSnap + MathUtil.Sign(idAfterSnap) * bridgeWidth;
                // The snapped offset is rebuilt from the module's right and forward axes, so its
                // height comes from getFloorPosition.
                Vector3 worldPosition = mObject.transform.right * localPosition.x + mObject.transform.forward * localPosition.z;
                component.setPosition(getFloorPosition() + worldPosition);
            }

            // Align auto wall components better with grid walls.
            if (component.hasFlag(524288))
            {
                // Flag 524288 components turn by 90 degrees when their anchor lies within 0.5 of
                // either module axis.
                Transform anchor = component.getAnchorPoint(-1);
                Vector3 localAnchor = mObject.transform.InverseTransformPoint(anchor.position);
                if (Mathf.Abs(localAnchor.x) < 0.5f || Mathf.Abs(localAnchor.z) < 0.5f)
                {
                    component.setRotation(component.getRotation() + 90.0f);
                }
            }

            // Special wall logic (don't overlap, choose orientation automatically)
            if (component.hasFlag(16777216))
            {
                // Flag 16777216: beyond 2 along z the component faces +90 or -90 depending on the
                // x side, between 0 and 2 it faces 180, otherwise 0. localPosition holds the
                // grid-snapped position when snapping ran.
                if (Mathf.Abs(localPosition.z) > 2.0f)
                {
                    component.setRotation((localPosition.x < 0.0f) ? 90.0f : -90.0f);
                }
                else if (localPosition.z > 0.0f && localPosition.z < 2.0f)
                {
                    component.setRotation(180.0f);
                }
                else
                {
                    component.setRotation(0.0f);
                }
            }

            localPosition.y = 0.0f;
            // Special wall logic (don't overlap, choose orientation automatically)
            if (component.hasFlag(2097152))
            {
                // Flag 2097152 components face 90 degrees when they are more than two component
                // radii off either axis, otherwise 0.
                float tolerance = component.getRadius() * 2.0f;
                if (Math.Abs(localPosition.x) > tolerance || Math.Abs(localPosition.z) > tolerance)
                {
                    component.setRotation(90.0f);
                }
                else
                {
                    component.setRotation(0.0f);
                }
            }

            // Components that block a link opening are rejected outright.
            if (isNextToLink(component))
            {
                return false;
            }

            if (layoutType == ModuleType.LayoutType.Cross && !isWall)
            { // No components in the land-bridge area.
                // Cross layout, non-wall: the component must be within radius - 1 - component
                // radius of the center and at least component radius + 0.25 off both axes. Module
                // radius 7.5 with a component of radius 1 means inside 5.5 and |x|, |z| at least
                // 1.25.
                float modulePlaceableRadius = moduleRadius - 1.0f - component.getRadius();
                float moduleFreeRadiusX = component.getRadius() + CrossLayoutCenterSpacing;
                return localPosition.sqrMagnitude <= modulePlaceableRadius * modulePlaceableRadius && (Math.Abs(localPosition.x) >= moduleFreeRadiusX && Math.Abs(localPosition.z) >= moduleFreeRadiusX);
            }
            else if (layoutType == ModuleType.LayoutType.Circular && !isWall)
            {
                // Circular layout, non-wall: the component must be strictly inside radius - 1 -
                // component radius.
                float modulePlaceableRadius = moduleRadius - 1.0f - component.getRadius();
                return localPosition.sqrMagnitude < modulePlaceableRadius * modulePlaceableRadius;
            }

            return true;
        }

        /// <summary>Recycles and destroys this module's components that are next to a link.</summary>
        private void recycleLinkComponents()
        {
            // Recycles and destroys the wall components covering a link opening. The index steps
            // back after each removal because the loop expects destroy to take the component out
            // of mComponents.
            for (int i = 0; i < mComponents.Count; i++)
            {
                ConstructionComponent component = mComponents[i];
                if (isNextToLink(component))
                {
                    component.recycle();
                    component.destroy();
                    i--;
                }
            }
        }

        /// <summary>
        /// Only wall components (flag 256) can block a link. It returns true when the component is
        /// closer than link radius + own radius - 0.5 to the rim point facing an interior link;
        /// link radius 2 with a component of radius 1 means closer than 2.5.
        /// </summary>
        private bool isNextToLink(ConstructionComponent component)
        {
            if (component.hasFlag(256))
            {
                float radius = component.getRadius();
                float moduleRadius = getRadius();
                for (int i = 0, n = mLinks.Count; i < n; i++)
                {
                    Connection link = (Connection)mLinks[i];
                    if (link.getLocation() == Location.Interior)
                    {
                        Vector3 direction = link.getPosition() - getPosition();
                        direction.Normalize();

                        Vector3 edge = getPosition() + direction * moduleRadius;

                        if ((edge - component.getPosition()).magnitude < link.getRadius() + radius - 0.5f)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        public StorageSlot findStorageSlot(Vector3 position)
        {
            // Returns null when the module has no storage.
            if (mResourceStorage != null)
            {
                return mResourceStorage.findFreeSlot(position);
            }

            return null;
        }

        public int getEmptyStorageSlotCount()
        {
            if (mResourceStorage != null)
            {
                return mResourceStorage.getEmptySlotCount();
            }

            return 0;
        }

        public override void setLocked(bool locked)
        {
            // Passes the lock on only for a real change, so each connection updates its lock
            // visibility once.
            if (locked != mLocked)
            {
                base.setLocked(locked);

                for (int i = 0; i < mLinks.Count; i++)
                {
                    Connection connection = mLinks[i] as Connection;
                    connection.updateLockVisibility();
                }
            }
        }

        public override List<Vector2> getResourcePositions()
        {
            return mModuleType.getResourcePositions(mSizeIndex);
        }

        public override ResourceType getRepairResource()
        {
            return mModuleType.getRepairResource();
        }

        public override float getRepairRadius()
        {
            return mRepairRadius;
        }
        #endregion
        #region Autorotation and positioning
        public void autoRotate(Connection connection)
        {
            // Auto-rotate towards connection.
            mObject.transform.localRotation = Quaternion.LookRotation((connection.getPosition() - getPosition()).normalized);
        }
        #endregion
        #region Displayed values
        /// <summary>
        /// Half the valid size: 7.5 gives 3.75 and 17.5 gives 8.75.
        /// </summary>
        public override float getRadius()
        {
            return ValidSizes[mSizeIndex] * 0.5f;
        }
        /// <summary>
        /// The floor sits 0.2 above the module origin.
        /// </summary>
        public override Vector3 getFloorPosition()
        {
            return mObject.transform.position + Vector3.up * FloorHeight;
        }
        public Indicator getPowerStorageIndicator()
        {
            return mPowerStorageIndicator;
        }
        public Indicator getWaterStorageIndicator()
        {
            return mWaterStorageIndicator;
        }

        /// <summary>
        /// Opens (clip 0) when an operator is first assigned and closes (clip 1) when it is
        /// removed; switching directly between two operators plays nothing. Warnings refresh only
        /// while the module is not destroyed.
        /// </summary>
        public void setOperatorComponent(ConstructionComponent operatorComponent)
        {
            if (mAnimation != null)
            {
                if (mOperatorComponent == null && operatorComponent != null)
                {
                    // Open airlock
                    mAnimation.Play(mAnimationNames[0]);
                }
                else if (mOperatorComponent != null && operatorComponent == null)
                {
                    // Close airlock
                    mAnimation.Play(mAnimationNames[1]);
                }
            }

            mOperatorComponent = operatorComponent;
            if (!isDestroyed())
            {
                updateWarnings();
            }
        }
        #endregion
        #region Misc

        /// <summary>
        /// Checks the type's available component types at this size, not the components actually
        /// built.
        /// </summary>
        public override bool anyWaterGeneratingComponents()
        {
            ComponentType[] componentTypes = mModuleType.getComponentTypes(mSizeIndex);
            if (componentTypes != null)
            {
                for (int i = 0; i < componentTypes.Length; i++)
                {
                    if (componentTypes[i].getWaterGeneration() != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        public void setTargetMeteor(GameObject meteor)
        {
            mTargetMeteor = meteor;
        }
        #endregion
        #region General Utility
        private Category getCategory()
        {
            // The first match wins: airlock (flag 4), mine, storage, power storage, then water
            // storage. A module with both power and water storage lands only in the PowerStorage
            // list, so the water storage totals leave it out.
            if (hasFlag(4))
            {
                return Category.Airlock;
            }
            if (hasFlag(Construction.Flag.Mining))
            {
                return Category.Mine;
            }
            if (hasFlag(Construction.Flag.Storage))
            {
                return Category.Storage;
            }
            if (getPowerStorageCapacity() > 0)
            {
                return Category.PowerStorage;
            }
            if (getWaterStorageCapacity() > 0)
            {
                return Category.WaterStorage;
            }

            return Category.Count;
        }
        #endregion
        #region Construction intreface overrides
        public override void restoreModel()
        {
            mModel.restoreMaterialRecursive();
            mModel.restoreMeshRecursive();
        }

        /// <summary>
        /// Picks where a builder stands for the current task, with the index clamped to the last
        /// task, by backing off from the task along its build direction by its z extent plus 0.75.
        /// The starting direction points from the task to the module center when the task lies more
        /// than about 0.71 from the center, else from the builder toward the center. Without tasks
        /// the target is the module's -z rim.
        /// </summary>
        public override Vector3 getBuildTarget(Vector3 currentPosition, out Vector3 direction)
        {
            if (mBuildTasks != null && mBuildTasks.Count > 0)
            {
                BuildTask buildTask = mBuildTasks[Mathf.Min(mCurrentBuildTask, mBuildTasks.Count - 1)];

                Vector3 offset = buildTask.getPosition() - getPosition();
                // Go to opening of airlock when next task is outside the module.
                if (offset.sqrMagnitude > 0.5f)
                {
                    direction = (getPosition() - buildTask.getPosition()).normalized;
                }
                else
                {// Use the helper to get closer to the module first. Will get to the opening/airlock.
                    direction = (getPosition() - currentPosition).normalized;
                }

                direction = buildTask.getBuildDirection(direction);

                return buildTask.getPosition() - direction * (buildTask.getExtents().z + 0.75f);
            }

            direction = Vector3.forward;
            return getPosition() - direction * getRadius();
        }

        public override Transform getSignAnchor()
        {
            // A built module uses the sign anchor at model height; otherwise the sign follows the
            // module root.
            if (isBuilt())
            {
                return mObjectSignAnchor.transform;
            }
            return mObject.transform;
        }

        public override float getSignYOffset()
        {
            return 2.5f;
        }

        public override float getSignSize()
        {
            return 2.5f;
        }
        public GameObject getModuleCamera()
        {
            return mModuleCamera;
        }
        public override bool isCloseCameraAvailable()
        {
            return mModuleCamera != null;
        }

        /// <summary>
        /// A meteor impact empties stored water and power.
        /// </summary>
        public override void onMeteorImpact()
        {
            base.onMeteorImpact();
            if (mWaterStorageIndicator != null)
            {
                mWaterStorageIndicator.setValue(0.0f);
            }
            if (mPowerStorageIndicator != null)
            {
                mPowerStorageIndicator.setValue(0.0f);
            }
        }
        #endregion
        #region Global (Static) Module Utility Methods
        /// <summary>Links two modules if possible.</summary>
        /// <param name="renderTops">Only used during initial setup, to prevent redundant rendering operations.</param>
        public static void linkModules(Module m1, Module m2, bool renderTops)
        {
            // The connection is created only when linking is allowed. It is treated as user placed
            // and given the top-render setting, and then both modules recycle any wall components
            // left in the new passage.
            if (Connection.canLink(m1, m2))
            {
                Connection connection = Connection.create(m1, m2);
                connection.onUserPlaced();
                connection.setRenderTop(renderTops);
                m1.recycleLinkComponents();
                m2.recycleLinkComponents();
            }
        }

        /// <summary>Returns the closest module to the specified position.</summary>
        public static Module findClosest(Vector3 position)
        {
            // Nearest module by squared distance over all modules, built or not; null when the
            // list is empty.
            float minDistanceSqr = float.MaxValue;
            Module choice = null;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                float distanceSqr = (module.getPosition() - position).sqrMagnitude;
                if (distanceSqr < minDistanceSqr)
                {
                    choice = module;
                    minDistanceSqr = distanceSqr;
                }
            }

            return choice;
        }

        /// <summary>Returns the closest module that the specified module can be linked to.</summary>
        public static Module findLinkable(Module module)
        {
            // Nearest other module that Connection.canLink accepts.
            float minDistanceSqr = float.MaxValue;
            Module choice = null;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module other = mModules[i];
                float distanceSqr = (other.getPosition() - module.getPosition()).sqrMagnitude;
                if (other != module && distanceSqr < minDistanceSqr && Connection.canLink(module, other))
                {
                    choice = other;
                    minDistanceSqr = distanceSqr;
                }
            }

            return choice;
        }

        /// <summary>Returns the closest module that has remaining free storage slots.</summary>
        public static Module findStorage(Character character)
        {
            // Scans only the Storage category. A module qualifies when it is operational,
            // survivable for the character, and has more empty slots than potential users, so a
            // slot remains for this character.
            float minDistanceSqr = float.MaxValue;
            Module choice = null;
            Vector3 position = character.getPosition();
            List<Module> cache = mModuleCategories[(int)Category.Storage];
            if (cache != null)
            {
                for (int i = 0, n = cache.Count; i < n; i++)
                {
                    Module module = cache[i];
                    if (module.isOperational() && module.isSurvivable(character) && module.getEmptyStorageSlotCount() > module.getPotentialUserCount(character))
                    {
                        float distanceSqr = (module.getPosition() - position).sqrMagnitude;
                        if (distanceSqr < minDistanceSqr)
                        {
                            choice = module;
                            minDistanceSqr = distanceSqr;
                        }
                    }
                }
            }

            return choice;
        }
        /// <summary>
        /// Nearest operational module with the flag and at most maxTargeters potential users;
        /// interior modules must also be survivable for the character.
        /// </summary>
        public static Module findOperational(Character character, int flag, int maxTargeters = int.MaxValue)
        {
            float minDistanceSqr = float.MaxValue;
            Module choice = null;
            Vector3 position = character.getPosition();
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.hasFlag(flag) && module.isOperational() && module.getPotentialUserCount(character) <= maxTargeters)
                {
                    if (module.getLocation() == Location.Exterior || module.isSurvivable(character))
                    {
                        float distanceSqr = (module.getPosition() - position).sqrMagnitude;
                        if (distanceSqr < minDistanceSqr)
                        {
                            choice = module;
                            minDistanceSqr = distanceSqr;
                        }
                    }
                }
            }

            return choice;
        }

        /// <summary>
        /// With highPriority set, only high-priority mines qualify.
        /// </summary>
        public static Module findMine(Character character, bool highPriority, int maxTargeters)
        {
            float closestDistanceSqr = float.MaxValue;
            Module choice = null;
            Vector3 position = character.getPosition();
            List<Module> cache = mModuleCategories[(int)Category.Mine];
            if (cache != null)
            {
                for (int i = 0, n = cache.Count; i < n; i++)
                {
                    Module module = cache[i];
                    if (!highPriority || module.isHighPriority())
                    {
                        if (module.isOperational() && module.getPotentialUserCount(character) <= maxTargeters)
                        {
                            float distanceSqr = (module.getPosition() - position).sqrMagnitude;
                            if (distanceSqr < closestDistanceSqr)
                            {
                                choice = module;
                                closestDistanceSqr = distanceSqr;
                            }
                        }
                    }
                }
            }

            return choice;
        }
        /// <summary>
        /// The squared distance is penalized by (10 per potential user) squared: two users add 400,
        /// the same as standing 20 units away when the airlock is at the character's spot.
        /// </summary>
        public static Module findClosestAirlock(Character character, Vector3 position)
        {
            float closestDistanceSqr = float.MaxValue;
            Module choice = null;
            List<Module> cache = mModuleCategories[(int)Category.Airlock];
            if (cache != null)
            {
                for (int i = 0, n = cache.Count; i < n; i++)
                {
                    Module module = cache[i];
                    if (module.isOperational() && (module.getLocation() == Location.Exterior || module.isSurvivable(character)))
                    {
                        float distanceSqr = (module.getPosition() - position).sqrMagnitude;

                        // penalize busy airlocks
                        float deviation = 10.0f * module.getPotentialUserCount(character);
                        distanceSqr += deviation * deviation;

                        if (distanceSqr < closestDistanceSqr)
                        {
                            choice = module;
                            closestDistanceSqr = distanceSqr;
                        }
                    }
                }
            }

            return choice;
        }
        /// <summary>
        /// Exterior-only search that limits targeters rather than potential users.
        /// </summary>
        public static Module findOperational(Vector3 position, int flag, int maxTargets = int.MaxValue)
        {
            float minDistanceSqr = float.MaxValue;
            Module choice = null;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.hasFlag(flag) && module.isOperational() && module.getTargeterCount() <= maxTargets && module.getLocation() == Location.Exterior)
                {
                    float distanceSqr = (module.getPosition() - position).sqrMagnitude;
                    if (distanceSqr < minDistanceSqr)
                    {
                        choice = module;
                        minDistanceSqr = distanceSqr;
                    }
                }
            }

            return choice;
        }
        /// <summary>
        /// Returns the first operational module of the type in list order, not the nearest.
        /// </summary>
        public static Module findOperational(ModuleType moduleType)
        {
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.isOperational() && module.getModuleType() == moduleType)
                {
                    return module;
                }
            }

            return null;
        }
        public static Module findOfType(ModuleType moduleType)
        {
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.getModuleType() == moduleType)
                {
                    return module;
                }
            }

            return null;
        }
        /// <summary>
        /// Sums prestige over built modules only.
        /// </summary>
        public static int calculateTotalPrestige()
        {
            int sum = 0;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                if (mModules[i].isBuilt())
                {
                    sum += mModules[i].getModuleType().getPrestige();
                }
            }

            return sum;
        }

        /// <summary>
        /// True when a built module of the type exists at size index minSize or larger.
        /// </summary>
        public static bool isModuleTypeBuilt(ModuleType moduleType, int minSize)
        {
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.isBuilt() && module.getModuleType() == moduleType && module.getSizeIndex() >= minSize)
                {
                    return true;
                }
            }

            return false;
        }
        public static bool isModuleTypePlaced(ModuleType moduleType, int minSize)
        {
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.getState() == BuildableState.Placed && module.getModuleType() == moduleType && module.getSizeIndex() >= minSize)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the count map kept by onBuilt and destroy instead of scanning the module list.
        /// </summary>
        public static bool isModuleTypeBuilt(ModuleType moduleType)
        {
            return mModuleTypes.ContainsKey(moduleType);
        }
        // Note, only returns Powered ones, if not powered there will probably be beep sounds.
        public static Module findUnoperated(ModuleType moduleType)
        {
            // Returns the first module of the type that is powered and unoperated.
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.getModuleType() == moduleType && module.isPowered() && module.isUnoperated())
                {
                    return module;
                }
            }

            return null;
        }
        /// <summary>
        /// Combines independent chances with total += (1 - total) * p, so 0.3 and 0.5 give 0.3 +
        /// 0.7 * 0.5 = 0.65. Only operational modules that are not unoperated count.
        /// </summary>
        public static float calculateRadioInterceptionChance()
        {
            float totalInterceptionChance = 0.0f;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.isOperational() && !module.isUnoperated())
                {
                    float individualInterceptionChance = module.getModuleType().getRadioInterceptionChance(module.getSizeIndex());
                    totalInterceptionChance += (1.0f - totalInterceptionChance) * individualInterceptionChance;
                }
            }

            return totalInterceptionChance;
        }
        /// <summary>
        /// Same combination as the radio chance, using each type's disaster interception chance.
        /// </summary>
        public static float calculateDisasterInterceptionChance()
        {
            float totalInterceptionChance = 0.0f;
            for (int i = 0, n = mModules.Count; i < n; i++)
            {
                Module module = mModules[i];
                if (module.isOperational() && !module.isUnoperated())
                {
                    float individualInterceptionChance = module.getModuleType().getDisasterInterceptionChance(module.getSizeIndex());
                    totalInterceptionChance += (1.0f - totalInterceptionChance) * individualInterceptionChance;
                }
            }

            return totalInterceptionChance;
        }
        /// <summary>
        /// Among operational lasers with no target that lie within 500 units (squared distance
        /// 250000), or at any distance when the debug 100 % interception option is set, returns the
        /// one with the highest charge, and only if that charge is above 0.5.
        /// </summary>
        public static Module findLaser(Vector3 position)
        {
            int moduleNumber = mModules.Count;
            float highestCharge = 0.0f;
            Module returnModule = null;
            float maxDistanceSquared = 250000f;
            for (int i = 0; i < moduleNumber; i++)
            {
                Module module = mModules[i];
                if (module.hasFlag(2097152) && module.isOperational() && module.mTargetMeteor == null)
                {
                    if ((module.getPosition() - position).sqrMagnitude < maxDistanceSquared || DebugManager.getInstance().is100PercentInterceptionChance())
                    {
                        float charge = module.mLaserChargeIndicator.getValue();
                        if (charge > 0.5f && charge > highestCharge)
                        {
                            returnModule = module;
                            highestCharge = charge;
                        }
                    }
                }

            }
            return returnModule;
        }
        /// <summary>
        /// Empties the module list and each category list; the category lists stay allocated.
        /// </summary>
        public static void clear()
        {
            mModules.Clear();
            for (int i = 0; i < mModuleCategories.Length; i++)
            {
                if (mModuleCategories[i] != null)
                {
                    mModuleCategories[i].Clear();
                }
            }
        }
        /// <summary>
        /// Sums capacity over the power storage category and divides by 1000 only at the end, so
        /// two modules of 1500 give 3, not 2.
        /// </summary>
        public static int getOverallPowerStorageCapacity()
        {
            List<Module> cache = mModuleCategories[(int)Category.PowerStorage];
            if (cache != null)
            {
                int N = cache.Count;
                int sum = 0;
                for (int i = 0; i < N; i++)
                {
                    sum += cache[i].getPowerStorageCapacity();
                }

                return sum / 1000;
            }

            return 0;
        }

        /// <summary>
        /// Water counterpart of getOverallPowerStorageCapacity, with the same division after
        /// summing.
        /// </summary>
        public static int getOverallWaterStorageCapacity()
        {
            List<Module> cache = mModuleCategories[(int)Category.WaterStorage];
            if (cache != null)
            {
                int N = cache.Count;
                int sum = 0;
                for (int i = 0; i < N; i++)
                {
                    sum += cache[i].getWaterStorageCapacity();
                }

                return sum / 1000;
            }

            return 0;
        }

        public static int getOverallPowerStorage()
        {
            List<Module> cache = mModuleCategories[(int)Category.PowerStorage];
            if (cache != null)
            {
                int N = cache.Count;
                int sum = 0;
                for (int i = 0; i < N; i++)
                {
                    sum += cache[i].getStoredPower();
                }

                return sum / 1000;
            }

            return 0;
        }

        public static int getOverallWaterStorage()
        {
            List<Module> cache = mModuleCategories[(int)Category.WaterStorage];
            if (cache != null)
            {
                int N = cache.Count;
                int sum = 0;
                for (int i = 0; i < N; i++)
                {
                    sum += cache[i].getStoredWater();
                }

                return sum / 1000;
            }

            return 0;
        }

        /// <summary>
        /// Sums the current generation of all modules, producers positive and consumers negative,
        /// in thousands truncated toward zero, so -1500 gives -1.
        /// </summary>
        public static int getOverallPowerBalance()
        {
            int N = mModules.Count;
            int sum = 0;
            for (int i = 0; i < N; i++)
            {
                sum += mModules[i].getPowerGeneration();
            }

            return sum / 1000;
        }

        public static int getOverallWaterBalance()
        {
            int N = mModules.Count;
            int sum = 0;
            for (int i = 0; i < N; i++)
            {
                sum += mModules[i].getWaterGeneration();
            }

            return sum / 1000;
        }

        /// <summary>
        /// Unlike the balances, this total is not divided by 1000.
        /// </summary>
        public static int getOverallOxygenGeneration()
        {
            int N = mModules.Count;
            int sum = 0;
            for (int i = 0; i < N; i++)
            {
                sum += mModules[i].getOxygenGeneration();
            }

            return sum;
        }

        public static bool anyVideoScreensPending()
        {
            return mPendingVideoScreens.Count > 0;
        }

        /// <summary>
        /// Gives each pending screen a texture with the upper-cased colony name and the localized
        /// subtitle, skipping objects that are gone, then empties the queue.
        /// </summary>
        public static void checkPendingVideoScreens()
        {
            // For some reason found video screens aren't always resolvable (get material will return null...)
            for (int i = 0; i < mPendingVideoScreens.Count; i++)
            {
                if (mPendingVideoScreens[i] != null)
                {
                    Material material = mPendingVideoScreens[i].GetComponent<Renderer>().material;
                    string colonyName = Colony.getInstance().getName().ToUpper();
                    Texture2D modified = TextToTextureRenderer.RenderTextToTexture(colonyName, StringList.get("signpost_subtitle"), ResourceList.getInstance().PrefabSignpostTextScene);
                    material.SetTexture(ShaderProperty.ScrollTex, modified);
                }
            }

            mPendingVideoScreens.Clear();
        }
        public static int getCountOfType(ModuleType moduleType)
        {
            int N = mModules.Count;
            int count = 0;
            for (int i = 0; i < N; i++)
            {
                if (mModules[i].getModuleType() == moduleType)
                {
                    count++;
                }
            }

            return count;
        }
        public static int getOperationalCountOfType(ModuleType moduleType)
        {
            int N = mModules.Count;
            int count = 0;
            for (int i = 0; i < N; i++)
            {
                if (mModules[i].getModuleType() == moduleType && mModules[i].isOperational())
                {
                    count++;
                }
            }

            return count;
        }
        /// <summary>
        /// Returns a new empty list for a category that was never populated, so adding to the
        /// result registers nothing.
        /// </summary>
        public static List<Module> getCategoryModules(Category category)
        {
            return mModuleCategories[(int)category] ?? new List<Module>();
        }

        public static int getModuleCount()
        {
            return mModules.Count;
        }
        #endregion
    }
}
