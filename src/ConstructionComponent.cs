/*
 * Models one piece of equipment placed inside a construction: a Unity GameObject parented to the
 * construction's object, a model built from its ComponentType, optional resource storage, and
 * indicators for production progress and condition. Instances come from the two create overloads.
 * One starts from a type and runs init; the other loads from XML and runs deserialize. Both then
 * run postInit, and the XML path also replays onPlaced and onBuilt. Each instance registers itself
 * in a static list and a GameObject-keyed dictionary, which the static finders scan to choose the
 * nearest or best-scored component for a character. Per frame, update drives tree growth,
 * production, sparks and colour fading. Once built, tick handles condition, warnings, description
 * items, ownership, animation, remote operation, surveillance and sound.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


namespace Planetbase
{
    /// <summary>
    /// State such as mState, mBuildProgress, mIndicators, mInteractions and mEnabled is inherited
    /// from Buildable and used throughout, alongside the fields listed at the end of the class.
    /// </summary>
    public class ConstructionComponent : Buildable
    {
        // Component type flags tested through hasFlag, the same values as ComponentFlags
        public static class Flag
        {
            public const int Healing = ComponentFlags.Heal;
        }

        /// <summary>
        /// Private, so every instance goes through a create overload. That overload must follow
        /// with init or deserialize and then postInit; until then mComponentType, mModel and the
        /// point lists are null.
        /// </summary>
        private ConstructionComponent(Construction construction)
        {
            mParentConstruction = construction;
            mDescriptionItems = new ListWrapper<DescriptionItem>();

            mObject = new GameObject();
            // Parenting to the construction's object makes the component move with it. This is why
            // getRotation and setRotation work on localRotation, relative to the construction.
            mObject.transform.parent = mParentConstruction.getGameObject().transform;

            // Registration happens before the type is known; destroy removes both entries and
            // clear empties them. A fresh GameObject is created per instance, so the dictionary
            // key cannot repeat.
            mComponentDictionary.Add(mObject, this);
            mComponents.Add(this);

            mProductionProgress = new Indicator(StringList.get("production_progress"), ResourceList.StaticIcons.Build, IndicatorType.Progress, -1.0f, 1.0f, SignType.Unknown);
            mConditionIndicator = new Indicator(StringList.get("condition"),           ResourceList.StaticIcons.Condition, IndicatorType.Condition, -1.0f, 1.0f, SignType.Unknown);
        }

        /// <summary>
        /// The fresh-placement path: the type comes from the caller and a new id is generated.
        /// Unlike the XML overload it calls neither onPlaced nor onBuilt.
        /// </summary>
        public static ConstructionComponent create(Construction construction, ComponentType componentType)
        {
            ConstructionComponent component = new ConstructionComponent(construction);
            component.init(componentType);
            component.postInit();
            return component;
        }

        public static ConstructionComponent create(Construction construction, XmlNode node)
        {
            // deserialize must come before postInit because postInit reads mComponentType to name
            // the object, build the model and look up the sound.
            ConstructionComponent component = new ConstructionComponent(construction);
            component.deserialize(node);
            component.postInit();

            // Both branches run onPlaced first, so a loaded built component passes through the
            // under-construction material. onBuilt then replaces it, because it calls createModel
            // again.
            if (component.mState == BuildableState.Built)
            {
                component.onPlaced();
                component.onBuilt();
            }
            else
            {
                component.onPlaced();
            }

            return component;
        }

        /// <summary>
        /// Only runs on the fresh path; loaded components get their type, id, condition and
        /// container from deserialize instead.
        /// </summary>
        private void init(ComponentType componentType)
        {
            mComponentType = componentType;

            // Types with no embedded resources keep a null container, which is why contains,
            // extractResource, isSpaceAvailable, getStorageRatio and shouldEmbedProduction test
            // for null.
            if (componentType.getEmbeddedResourceCount() > 0)
            {
                mResourceContainer = new ResourceContainer(componentType.getEmbeddedResourceCount(), this);
            }

            if (mComponentType.requiresMaintenance())
            {
                // Condition starts at full only for maintenance types; isDamaged and findDamaged
                // depend on the indicator holding a valid value.
                mConditionIndicator.setValue(1.0f);
            }

            mId = Singleton<IdGenerator>.getInstance().generate();
        }

        /// <summary>
        /// Called from postInit and again from onBuilt. The previous model is destroyed, so every
        /// cached reference into it (mesh filters, animation, tagged points, tree) must be fetched
        /// again below.
        /// </summary>
        private void createModel()
        {
            if (mModel != null)
            {
                UnityEngine.Object.Destroy(mModel);
            }

            mModel = mComponentType.createModel();
            // worldPositionStays is false, so the model keeps its local offset and rotation
            // relative to mObject rather than its world placement.
            mModel.transform.SetParent(mObject.transform, false);
            mModel.name = "Component Model";
            mModel.disablePhysics();

            // The generated anchor is added before the tagged search at the next lines, so
            // findTaggedObjects("AnchorPoint") picks it up along with any authored anchors. mModel
            // must already be assigned because the anchor is parented to it.
            if (mComponentType.hasFlag(ComponentFlags.GenerateAnchor))
            {
                generateAnchorPoint();
            }

            mMeshFilters = mModel.GetComponentsInChildren<MeshFilter>();
            mAnimation   = mModel.GetComponent<Animation>();

            mAnchorPoints     = mModel.findTaggedObjects("AnchorPoint");
            mTransitionPoints = mModel.findTaggedObjects("TransitionPoint");
            mResourcePoints   = mModel.findTaggedObjects("ResourcePoint");
            mParticlePoints   = mModel.findTaggedObjects("ParticlePoint");
            mTree             = mModel.findTaggedObject("Tree");
        }

        /// <summary>
        /// Must run after the type is set. It builds the model, then sets up the oxygen description
        /// item and the sound, which tick and updateSound rely on.
        /// </summary>
        private void postInit()
        {
            mObject.name = "Component (" + mComponentType.getName() + ")";

            createModel();

            // These checks only log warnings about how the model's animation is configured;
            // nothing is changed.
            Animation animation = mModel.GetComponent<Animation>();
            if (animation != null)
            {
                if (animation.playAutomatically)
                {
                    UnityEngine.Debug.LogWarning("Component " + getName() + " is tagged as Play Automatically");
                }

                if (animation.cullingType != AnimationCullingType.BasedOnRenderers)
                {
                    UnityEngine.Debug.LogWarning("Component " + getName() + " animation culling is not Based On Renderers");
                }
            }

            // Evaluated once here. A component whose getOxygenGeneration returns 0 at this moment
            // never gets the item, and updateOxygenDescription then does nothing for it.
            float oxygenGeneration = getOxygenGeneration();
            if (oxygenGeneration != 0.0f)
            {
                // Created empty; updateOxygenDescription fills the text, icon and tooltip right
                // away and refreshes them on every tick.
                mOxygenGenerationItem = new DescriptionItem(null, null, null, null);

                mDescriptionItems.add(mOxygenGenerationItem);
                updateOxygenDescription();
            }

            // A null sound turns updateSound into a no-op for this component.
            mSound = SoundList.getInstance().getComponentSound(mComponentType);
        }

        /// <summary>
        /// Places one anchor 1.25 units from the model origin, chosen from where the component sits
        /// in the construction's local space. The anchor faces back toward the model.
        /// </summary>
        private void generateAnchorPoint()
        {
            Vector3 localPosition = mParentConstruction.getTransform().InverseTransformPoint(getPosition());
            float forwardOffset = 1.0f;
            float forwardMargin = 0.25f;
            float sign;
            float distance = forwardOffset + forwardMargin;
            Vector3 forward;

            GameObject anchorPointObject = new GameObject();
            anchorPointObject.name = "Auto Generated Anchor";

            // Near the construction's local z axis (|x| < 2) the anchor goes along x, on the side
            // opposite the sign of x; for example, x = 0.5 gives (-1.25, 0, 0). Mathf.Sign returns
            // 1 for 0.
            if (Mathf.Abs(localPosition.x) < forwardOffset * 2.0f)
            {
                sign    = Mathf.Sign(localPosition.x);
                forward = new Vector3(-sign * distance, 0.0f, 0.0f);
            }
            else
            if (Mathf.Abs(localPosition.z) < forwardOffset * 2.0f)
            {
                sign    = Mathf.Sign(localPosition.z);
                forward = new Vector3(0.0f, 0.0f, -sign * distance);
            }
            else
            {
                // Far from both axes the anchor goes diagonally with the signs of the position;
                // for example, x = 3 and z = -4 give (1.25, 0, -1.25).
                forward = new Vector3(Mathf.Sign(localPosition.x) * distance, 0.0f, Mathf.Sign(localPosition.z) * distance);
            }

            anchorPointObject.tag = "AnchorPoint";
            // Set as a world position but parented with worldPositionStays false, so the value
            // ends up as the anchor's local position under mModel.
            anchorPointObject.transform.position = forward;
            // Pointing forward at -offset makes the anchor face the model origin; for an offset of
            // (-1.25, 0, 0) it faces +x.
            anchorPointObject.transform.forward  = -forward.normalized;
            anchorPointObject.transform.SetParent(mModel.transform, false);
        }

        /// <summary>
        /// Feeds the build ratio into the Progress property of the first material, which is the
        /// per-instance under-construction material assigned in onPlaced. Base.updateBuild then
        /// advances the build.
        /// </summary>
        public override bool updateBuild(float timeStep)
        {
            Material material = mModel.getFirstMaterial();
            material.SetFloat(ShaderProperty.Progress, mBuildProgress.getRatio());

            return base.updateBuild(timeStep);
        }

        public override float getOutlineWidth()
        {
            return 0.25f;
        }

        /// <summary>
        /// Storage types ask for their whole stored list while space remains, otherwise null. This
        /// branch uses the container without a null test. Consumers ask only while their container
        /// has space.
        /// </summary>
        public List<ResourceType> getNeededResources()
        {
            if (mComponentType.getStoredResources() != null)
            {
                return mResourceContainer.isSpaceAvailable() ? mComponentType.getStoredResources() : null;
            }
            else
            {
                List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
                if (resourceConsumption != null && mResourceContainer != null && mResourceContainer.isSpaceAvailable())
                {
                    // A single consumed type, or MultipleConsumption, asks for the whole list.
                    // Otherwise only the types not yet held are asked for: with consumption [A, B]
                    // and A already held, the result is [B], and with both held it is an empty
                    // list rather than null.
                    if (resourceConsumption.Count <= 1 || mComponentType.hasFlag(ComponentFlags.MultipleConsumption))
                    {
                        return resourceConsumption;
                    }
                    else
                    {
                        List<ResourceType> consumption = new List<ResourceType>();
                        for (int i = 0, c = resourceConsumption.Count; i < c; ++i)
                        {
                            ResourceType resource = resourceConsumption[i];
                            if (mResourceContainer.findResource(resource) == null)
                            {
                                consumption.Add(resource);
                            }
                        }

                        return consumption;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Like getNeededResources, but counts characters already heading here.
        /// getPotentialUserCount must be below the space left, so with 2 slots left and 2
        /// characters coming the result is null.
        /// </summary>
        public List<ResourceType> getPredictedNeededResources(Character character)
        {
            if (mComponentType.getStoredResources() != null)
            {
                return getPotentialUserCount(character) < mResourceContainer.getSpaceLeft() ? mComponentType.getStoredResources() : null;
            }
            else
            {
                List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
                if (resourceConsumption != null && mResourceContainer != null && mResourceContainer.isSpaceAvailable())
                {
                    if (resourceConsumption.Count <= 1 || mComponentType.hasFlag(ComponentFlags.MultipleConsumption))
                    {
                        return getPotentialUserCount(character) < mResourceContainer.getSpaceLeft() ? resourceConsumption : null;
                    }
                    else
                    {
                        // The per-type branch also skips types another targeter is already
                        // delivering. It returns null rather than an empty list when nothing is
                        // missing, since the list is only allocated on the first hit.
                        if (getPotentialUserCount(character) < mResourceContainer.getSpaceLeft())
                        {
                            List<ResourceType> consumption = null;
                            for (int i = 0, c = resourceConsumption.Count; i < c; ++i)
                            {
                                ResourceType resource = resourceConsumption[i];
                                if (mResourceContainer.findResource(resource) == null && !anyTargetersDeliveringResource(resource, character))
                                {
                                    if (consumption == null)
                                    {
                                        consumption = new List<ResourceType>();
                                    }

                                    consumption.Add(resource);
                                }
                            }

                            return consumption;
                        }
                    }
                }
            }

            return null;
        }

        public bool contains(ResourceType resourceType)
        {
            return mResourceContainer != null && mResourceContainer.contains(resourceType);
        }

        /// <summary>
        /// Returns null for components without a container; otherwise whatever
        /// ResourceContainer.extract yields.
        /// </summary>
        public Resource extractResource(ResourceType resourceType)
        {
            if (mResourceContainer != null)
            {
                return mResourceContainer.extract(resourceType);
            }

            return null;
        }

        /// <summary>
        /// Hidden until built, so callers going through the Buildable interface see no container
        /// during construction. Code in this class uses mResourceContainer directly.
        /// </summary>
        public override ResourceContainer getResourceContainer()
        {
            return isBuilt() ? mResourceContainer : null;
        }

        public override Vector3 getPosition()
        {
            return mObject.transform.position;
        }

        /// <summary>
        /// Yaw relative to the construction, in Unity's eulerAngles range of 0 to 360 degrees.
        /// </summary>
        public float getRotation()
        {
            return mObject.transform.localRotation.eulerAngles.y;
        }

        public override Texture2D getIcon()
        {
            return mComponentType.getIcon();
        }

        public override string getName()
        {
            return mComponentType.getName();
        }

        public override Location getLocation()
        {
            return mParentConstruction.getLocation();
        }

        public override string getDescription()
        {
            string description = base.getDescription();

            // The extra lines appear only when the debug manager asks for them, and each line only
            // when its value is positive.
            if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
            {
                // Walks every CharacterIndicator value by casting indices up to the Count entry.
                for (int index = 0; index < (int)CharacterIndicator.Count; ++index)
                {
                    CharacterIndicator indicator = (CharacterIndicator)index;
                    float statusRecoveryTime = mComponentType.getStatusRecoveryTime(indicator);
                    if (statusRecoveryTime > 0.0f)
                    {
                        description += indicator.ToString() + " recovery: " + statusRecoveryTime + "s\n";
                    }
                }

                float maxUsageTime = mComponentType.getMaxUsageTime();
                if (maxUsageTime > 0.0f)
                {
                    description += "Max usage time: " + maxUsageTime + "s\n";
                }

                float usageCooldown = mComponentType.getUsageCooldown();
                if (usageCooldown > 0.0f)
                {
                    description += "Usage cooldown: " + usageCooldown + "s\n";
                }

                if (mUsageTime > 0.0f)
                {
                    description += "Usage time: " + mUsageTime.ToString("n2") + "s\n";
                }

                float conditionDecayTime = mComponentType.getConditionDecayTime();
                if (conditionDecayTime > 0.0f)
                {
                    description += "Condition decay time: " + conditionDecayTime.ToString() + "s\n";
                }

                float resourceProductionPeriod = mComponentType.getResourceProductionPeriod();
                if (resourceProductionPeriod > 0.0f)
                {
                    description += "Production period: " + resourceProductionPeriod.ToString("n2") + "s\n";
                }
            }

            return description;
        }

        public override GameObject getGameObject()
        {
            return mObject;
        }

        public override GameObject getSelectionModel()
        {
            return mModel;
        }

        /// <summary>
        /// For each mesh the result takes its full height (twice extents.y) plus 0.5, with a floor
        /// of 1. Extents of 0.8 give 2.1. The bounds are mesh-local, so transform scale is not
        /// applied. getSignYOffset builds on this value.
        /// </summary>
        public override float getHeight()
        {
            if (mMeshFilters != null)
            {
                float height = 1.0f;
                for (int i = 0; i < mMeshFilters.Length; ++i)
                {
                    height = Mathf.Max(mMeshFilters[i].sharedMesh.bounds.extents.y * 2.0f + 0.5f, height);
                }

                return height;
            }

            return 1.0f;
        }

        /// <summary>
        /// The order of the tests matters: a Recreation component returns LeisureComponent even if
        /// its class name contains Pad or Table. Pad classes other than MedicinalPad share the
        /// VegetablePad id.
        /// </summary>
        public override string getHelpId()
        {
            if (hasFlag(ComponentFlags.Recreation))
            {
                return "LeisureComponent";
            }
            if (mComponentType.GetType().Name.Contains("Pad") && mComponentType != TypeList<ComponentType, ComponentTypeList>.find<MedicinalPad>())
            {
                return "VegetablePad";
            }
            if (mComponentType.GetType().Name.Contains("Table"))
            {
                return "Table";
            }
            return mComponentType.GetType().Name;
        }

        public override float getRadius()
        {
            return mComponentType.getRadius();
        }

        /// <summary>
        /// Base.serialize appends this component's node, and parent.LastChild is taken to be that
        /// node so all fields below land inside it.
        /// </summary>
        public override void serialize(XmlNode parent, string name)
        {
            base.serialize(parent, name);

            XmlNode node = parent.LastChild;
            Serialization.serializeInt(node, "id", mId);
            // The type is stored by class name and resolved by the same name through TypeList.find
            // in deserialize.
            Serialization.serializeString(node, "component-type", mComponentType.GetType().Name);
            Serialization.serializeVector3(node, "position", mObject.transform.position);
            Serialization.serializeQuaternion(node, "orientation", mObject.transform.localRotation);
            // Condition and production progress are written as raw indicator values. onBuilt
            // resets progress only when it is not a valid value, so a loaded progress carries
            // over.
            Serialization.serializeFloat(node, "condition", mConditionIndicator.getValue());
            Serialization.serializeFloat(node, "production-progress", mProductionProgress.getValue());
            Serialization.serializeFloat(node, "time", mTime);
            Serialization.serializeBool(node, "enabled", mEnabled);
            Serialization.serializeInt(node, "produced-item-index", mProducedItemIndex);

            if (mResourceContainer != null)
            {
                mResourceContainer.serialize(node, "resource-container");
            }
        }

        /// <summary>
        /// All nodes except time and resource-container are read unconditionally. A missing time
        /// leaves mTime at 0, so a loaded tree restarts its growth.
        /// </summary>
        public override void deserialize(XmlNode node)
        {
            base.deserialize(node);

            mId = Serialization.deserializeId(node["id"]);
            mComponentType = TypeList<ComponentType, ComponentTypeList>.find(Serialization.deserializeString(node["component-type"]));
            mObject.transform.position = Serialization.deserializeVector3(node["position"]);
            mObject.transform.localRotation = Serialization.deserializeQuaternion(node["orientation"]);
            mConditionIndicator.setValue(Serialization.deserializeFloat(node["condition"]));
            mProductionProgress.setValue(Serialization.deserializeFloat(node["production-progress"]));
            mProducedItemIndex = Serialization.deserializeInt(node["produced-item-index"]);

            if (node["time"] != null)
            {
                mTime = Serialization.deserializeFloat(node["time"]);
            }

            mEnabled = Serialization.deserializeBool(node["enabled"]);

            // The container is rebuilt only from a saved node; init does not run on this path, so
            // a component saved without one stays without one.
            XmlNode resourceContainerNode = node["resource-container"];
            if (resourceContainerNode != null)
            {
                mResourceContainer = new ResourceContainer(this);
                mResourceContainer.deserialize(resourceContainerNode);
            }
        }

        /// <summary>
        /// A fresh material instance per component, so setting its Progress in updateBuild affects
        /// only this model. It keeps the model's original texture.
        /// </summary>
        public override void onPlaced()
        {
            Material material = Material.Instantiate(ResourceList.getInstance().Materials.ComponentUnderConstruction);
            material.mainTexture = mModel.getFirstMaterial().mainTexture;
            mModel.setMaterialRecursive(material, false);
            base.onPlaced();
        }

        /// <summary>
        /// Without immediate, only the target changes and updateTargetColor fades toward it over
        /// later frames. With immediate, mColor is snapped too, so the fade has nothing left to do.
        /// </summary>
        public override void setColor(Color color, bool immediate = false)
        {
            mTargetColor = color;

            if (immediate)
            {
                mColor = color;

                mModel.setColorRecursive(color, isBuilt() ? ColorMask.Built : -1);
            }
        }

        public Color calculateColor()
        {
            // Drives the colour target set in updateWarnings: ColorNormal while operational,
            // ColorPowerOff otherwise.
            return isOperational() ? ColorNormal : ColorPowerOff;
        }

        /// <summary>
        /// Base runs first, then createModel throws away the under-construction model and its
        /// material. The description items and indicators added here exist only for built
        /// components.
        /// </summary>
        public override void onBuilt()
        {
            base.onBuilt();
            createModel();

            mObject.setLayerRecursive(Layers.Constructions);

            int powerGeneration = mComponentType.getPowerGeneration();
            // Negative generation means consumption and is shown as a positive amount; -5 is
            // displayed as 5 with the consumption icon.
            if (powerGeneration < 0)
            {
                mPowerGenerationItem = new DescriptionItem(Util.gridResourceToString(-powerGeneration), ResourceList.StaticIcons.PowerConsumption, StringList.get("tooltip_power_consumption", Util.powerToString(-powerGeneration)));
                mDescriptionItems.add(mPowerGenerationItem);
            }

            int waterGeneration = mComponentType.getWaterGeneration();
            if (waterGeneration < 0.0f)
            {
                mWaterGenerationItem = new DescriptionItem(Util.gridResourceToString(-waterGeneration), ResourceList.StaticIcons.WaterConsumption, StringList.get("tooltip_water_consumption") + ": " + Util.gridResourceToString(-waterGeneration));
                mDescriptionItems.add(mWaterGenerationItem);
            }

            Specialization operatorSpecialization = mComponentType.getOperatorSpecialization();
            // The operator hint is shown only for types without a production list; producers show
            // their progress indicator instead.
            if (operatorSpecialization != null && mComponentType.getProduction() == null)
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, operatorSpecialization.getIcon(), StringList.get("tooltip_operator") + " " + operatorSpecialization.getName(Human.Gender.Unknown)));
            }

            if (hasFlag(ComponentFlags.SlowProduction))
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, ResourceList.StaticIcons.SlowProduction, StringList.get("tooltip_slow_production")));
            }

            if (hasFlag(ComponentFlags.FastProduction))
            {
                mDescriptionItems.add(new DescriptionItem(string.Empty, ResourceList.StaticIcons.FastProduction, StringList.get("tooltip_fast_production")));
            }

            if (hasFlag(ComponentFlags.Recreation))
            {
                mDescriptionItems.add(DescriptionItem.Relaxing);
            }

            // update the construction results
            mParentConstruction.onComponentBuilt();

            // setup production indicator
            if (mComponentType.isProducer())
            {
                // Only an invalid value is reset to 0, so production progress loaded by
                // deserialize survives.
                if (!mProductionProgress.isValidValue())
                {
                    mProductionProgress.setValue(0.0f);
                }

                List<ProductionItem> production = mComponentType.getProduction();
                if (production != null)
                {
                    // Icon and name come from the first production item; for DualProduction,
                    // setProducedItemIndex later switches the icon to the selected item.
                    mProductionProgress.setIcon(production[0].getIcon());
                    mProductionProgress.setName(StringList.get("production_progress", production[0].getResourceType().getName()));
                }
            }

            // The indicators are added to mIndicators only here, so they appear only once the
            // component is built.
            mIndicators.Add(mConditionIndicator);
            mIndicators.Add(mProductionProgress);
        }

        #region Production
        public Construction getParentConstruction() { return mParentConstruction; }

        /// <summary>
        /// Runs every step whatever the build state; each helper applies its own conditions.
        /// Production, for example, needs isOperational, which needs isBuilt.
        /// </summary>
        public void update(float timeStep)
        {
            updateTree(timeStep);
            updateProduction(timeStep);
            updateSparks();
            updateTargetColor(timeStep);
        }

        private void updateTree(float timeStep)
        {
            // mTime accumulates only after the build is done. It is also saved as time and reset
            // to 0 by updateSparks when sparks are first created.
            if (isBuilt())
            {
                mTime += timeStep;
                // The tree grows linearly from 0 to full size over 120 s; at 60 s its scale is
                // 0.5. After that the scale is no longer written and stays at the last value set.
                if (mTree != null && mTime < 120.0f)
                {
                    mTree.transform.localScale = (mTime / 120.0f) * Vector3.one;
                }
            }
        }

        public override void tick(float timeStep)
        {
            base.tick(timeStep);

            // Everything in tick waits for the build; before that only base.tick runs.
            if (isBuilt())
            {
                updateCondition(timeStep);
                updateWarnings();
                updateDescriptionItems();
                updateOwners();
                updateOxygenDescription();
                updateAnimation();
                updateRemoteOperation();
                updateSurveyance();
                updateSound();
            }
        }

        private void updateOxygenDescription()
        {
            if (mOxygenGenerationItem != null)
            {
                // The text shows the absolute value and the icon follows the sign, with zero
                // counted as consumption. At night a HalfDay type with 10 shows 5 with the
                // consumption icon.
                float oxygenGeneration = getOxygenGeneration();
                mOxygenGenerationItem.setText(Mathf.Abs(oxygenGeneration).ToString());
                mOxygenGenerationItem.setIcon((oxygenGeneration > 0.0f ? ResourceList.StaticIcons.OxygenGeneration : ResourceList.StaticIcons.OxygenConsumption));
                mOxygenGenerationItem.setTooltip(StringList.get(oxygenGeneration > 0.0f ? "tooltip_oxygen_generation" : "tooltip_oxygen_consumption", Mathf.Abs(oxygenGeneration)));
            }
        }

        private void updateAnimation()
        {
            // The model's animation plays while anyone interacts with the component and stops
            // otherwise.
            if (anyInteractions() && mModel != null)
            {
                if (mAnimation != null && !mAnimation.isPlaying)
                {
                    mAnimation.Play();
                }
            }
            else
            {
                if (mAnimation != null && mAnimation.isPlaying)
                {
                    mAnimation.Stop();
                }
            }
        }

        /// <summary>
        /// Models with the Sparks flag need at least two particle points: index 0 is the hand and
        /// index 1 is where the sparks come from. Nothing here changes while the component is not
        /// operational.
        /// </summary>
        private void updateSparks()
        {
            if (hasFlag(ComponentFlags.Sparks))
            {
                if (isOperational())
                {
                    if (anyInteractions())
                    {
                        Transform sparksTransform = mParticlePoints[1].transform;
                        Transform handTransform = mParticlePoints[0].transform;

                        if (mSparks == null)
                        {
                            mSparks = Singleton<ParticleManager>.getInstance().create(ResourceList.getInstance().Particles.SparksSmall);
                            GameObject sparksObject = mSparks.getGameObject();
                            sparksObject.transform.SetParent(sparksTransform, false);
                            sparksObject.transform.position = sparksTransform.position;
                            sparksObject.transform.rotation = sparksTransform.rotation;
                            mTime = 0.0f;
                        }

                        Vector3 d = (sparksTransform.position - handTransform.position);
                        // Emission turns on while the hand is closer to the sparks point than its
                        // own localScale.x. With a scale of 0.3 and a distance of 0.2, 0.04 < 0.09
                        // and sparks emit. Comparing squared values avoids a square root.
                        if (d.sqrMagnitude < handTransform.localScale.x * handTransform.localScale.x)
                        {
                            mSparks.setEmissionEnabled(true);
                            playSparksSound();
                        }
                        else
                        {
                            mSparks.setEmissionEnabled(false);
                            stopSparksSound();
                        }
                    }
                    else
                    {
                        // When operational but unused, the particle system is handed back and
                        // cleared, so the next use creates a fresh one.
                        if (mSparks != null)
                        {
                            Singleton<ParticleManager>.getInstance().stop(mSparks);
                            mSparks = null;
                        }

                        stopSparksSound();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the loop only while the camera is within the sound's range and no loop is
        /// running. An id of -1 marks that none is playing.
        /// </summary>
        private void playSparksSound()
        {
            SoundDefinition sound = SoundList.getInstance().Sparks;
            if (CameraManager.getInstance().isSoundInRange(sound, getPosition()))
            {
                if (mSparksSoundId == -1)
                {
                    mSparksSoundId = Singleton<AudioPlayer>.getInstance().playLoop(sound, this);
                }
            }
        }

        private void stopSparksSound()
        {
            if (mSparksSoundId != -1)
            {
                Singleton<AudioPlayer>.getInstance().stopSound(mSparksSoundId);
                mSparksSoundId = -1;
            }
        }

        /// <summary>
        /// Fades each RGB channel toward the target at 2 units per second. Alpha is left alone
        /// until the snap assigns the whole target.
        /// </summary>
        private void updateTargetColor(float timeStep)
        {
            if (mColor != mTargetColor)
            {
                // Mathf.Sign returns 1 for 0, so a channel already at its target still moves by
                // delta this step; it stays within the snap threshold.
                Vector3 sign = new Vector3(Mathf.Sign(mTargetColor.r - mColor.r), Mathf.Sign(mTargetColor.g - mColor.g), Mathf.Sign(mTargetColor.b - mColor.b));
                float delta = timeStep * 2.0f;

                mColor.r += sign.x * delta;
                mColor.g += sign.y * delta;
                mColor.b += sign.z * delta;

                // Example with timeStep 0.1: delta is 0.2 and the threshold is 0.4. Red going from
                // 0 to 1 reaches 0.2, 0.4 and then 0.6, where the gap of 0.4 allows the snap if
                // the other channels are also close.
                float snapThreshold = delta * 2.0f;

                // snap to target color
                if (Mathf.Abs(mColor.r - mTargetColor.r) <= snapThreshold && Mathf.Abs(mColor.g - mTargetColor.g) <= snapThreshold && Mathf.Abs(mColor.b - mTargetColor.b) <= snapThreshold)
                {
                    mColor = mTargetColor;
                }

                mModel.setColorRecursive(mColor, ColorMask.Built);
            }
        }

        /// <summary>
        /// While in use, claims one unoperated module of the operated type and releases it when
        /// idle. onPostLoad runs the same logic to rebuild the links after loading.
        /// </summary>
        private void updateRemoteOperation()
        {
            ModuleType operatedModuleType = mComponentType.getOperatedModuleType();
            if (operatedModuleType != null)
            {
                if (anyInteractions())
                {
                    if (mRemoteModule == null)
                    {
                        mRemoteModule = Module.findUnoperated(operatedModuleType);
                        if (mRemoteModule != null)
                        {
                            mRemoteModule.setOperatorComponent(this);
                        }
                    }
                }
                else
                {
                    if (mRemoteModule != null)
                    {
                        mRemoteModule.setOperatorComponent(null);
                        mRemoteModule = null;
                    }
                }
            }
        }

        /// <summary>
        /// While operational and in use, fills the list up to the type's count, stopping early when
        /// no unsurveyed construction is left. With a count of 3 and only 1 found, the rest are
        /// tried again next tick. Otherwise every surveyed construction is released.
        /// </summary>
        private void updateSurveyance()
        {
            int surveyedConstructionCount = mComponentType.getSurveyedConstructionCount();
            if (surveyedConstructionCount > 0)
            {
                if (isOperational() && anyInteractions())
                {
                    if (mSurveyedConstructions == null)
                    {
                        mSurveyedConstructions = new List<Construction>();
                    }

                    while (mSurveyedConstructions.Count < surveyedConstructionCount)
                    {
                        Construction construction = Construction.findUnsurveyed();
                        if (construction != null)
                        {
                            mSurveyedConstructions.Add(construction);
                            construction.setSurveyorComponent(this);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    if (mSurveyedConstructions != null)
                    {
                        for (int count = mSurveyedConstructions.Count, i = 0; i < count; i++)
                        {
                            mSurveyedConstructions[i].setSurveyorComponent(null);
                        }

                        mSurveyedConstructions.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Expects mSurveyedConstructions to have been created by updateSurveyance.
        /// </summary>
        public void removeSurveyedModule(Construction construction)
        {
            mSurveyedConstructions.Remove(construction);
        }

        public void clearRemoteModule()
        {
            mRemoteModule = null;
        }

        /// <summary>
        /// mOwnedByDescriptionItem holds the item for the most recently added owner, and that is
        /// the one removeOwner takes out.
        /// </summary>
        public void addOwner(Human human)
        {
            if (mOwners == null)
            {
                mOwners = new List<Human>();
            }

            mOwners.Add(human);

            mOwnedByDescriptionItem = new DescriptionItem(StringList.get("owned_by") + " " + human.getName(), human.getIcon(), string.Empty);
            mDescriptionItems.add(mOwnedByDescriptionItem);
        }

        public void removeOwner(Human human)
        {
            mOwners.Remove(human);
            mDescriptionItems.remove(mOwnedByDescriptionItem);
        }

        /// <summary>
        /// Types without consumption can always produce. With MultipleConsumption, the held amount
        /// of the consumed types must reach holdCount; otherwise one of every consumed type must be
        /// held. Consumers are expected to have a container here.
        /// </summary>
        public bool canProduce()
        {
            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();
            if (resourceConsumption != null)
            {
                if (mComponentType.hasFlag(ComponentFlags.MultipleConsumption))
                {
                    int holdCount = mComponentType.getHoldResourceCount();
                    // holdCount is capped at the total resources held, with a minimum of 1. If the
                    // type holds 3 but 2 are stored, 2 are needed; with [A, B] holding one each,
                    // the running total reaches 2 at B. An empty container needs 1 and fails.
                    if (holdCount > mResourceContainer.getResourceCount())
                    {
                        holdCount = Mathf.Max(mResourceContainer.getResourceCount(), 1);
                    }

                    int currentHoldCount = 0;
                    for (int i = 0, c = resourceConsumption.Count; i < c; ++i)
                    {
                        ResourceType resource = resourceConsumption[i];
                        currentHoldCount += mResourceContainer.getCountOf(resource);

                        if (currentHoldCount >= holdCount)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                else
                {
                    for (int i = 0, c = resourceConsumption.Count; i < c; ++i)
                    {
                        if (!mResourceContainer.contains(resourceConsumption[i]))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return true;
        }

        public override List<CharacterAnimation> getUsageAnimations()
        {
            List<CharacterAnimation> animations = mComponentType.getUsageAnimations();
            return animations != null ? animations : base.getUsageAnimations();
        }

        /// <summary>
        /// Only the first production item is compared, so a type's other outputs do not count.
        /// </summary>
        public bool canProduceResource(ResourceType resourceType)
        {
            List<ProductionItem> production = mComponentType.getProduction();
            if (production != null && production[0].getResourceType() == resourceType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Production needs an enabled parent, condition above extremely low, a producer type, an
        /// operational component and the resources for canProduce. Operator-flagged types also need
        /// someone interacting.
        /// </summary>
        private void updateProduction(float timeStep)
        {
            if (mParentConstruction.isEnabled() && !mConditionIndicator.isExtremelyLow() && mComponentType.isProducer() && isOperational() && canProduce())
            {
                if (!mComponentType.hasFlag(ComponentFlags.Operator) || anyInteractions())
                {
                    float productionRatio = 1.0f;

                    // The rate follows the work speed of the first interacting character only;
                    // without interactions it stays at 1.
                    if (anyInteractions())
                    {
                        productionRatio *= mInteractions[0].getCharacter().getWorkSpeed();
                    }

                    // adjust rate by status
                    if (mConditionIndicator.isLow()) productionRatio *= 0.5f;

                    // A low condition halves the rate. The progress step is rate × timeStep /
                    // period: a period of 60 s, rate 1 and step 0.5 s add about 0.0083, and
                    // completeProduction runs when increase reports completion.
                    float resourceProductionPeriod = mComponentType.getResourceProductionPeriod();
                    if (mProductionProgress.increase(productionRatio * timeStep / resourceProductionPeriod))
                    {
                        completeProduction();
                    }
                }
            }
        }

        /// <summary>
        /// Removes and destroys one of each held type, starting at the index from
        /// Resource.getHighestCountResourceIndex and wrapping around. With [A, B, C] and a start of
        /// 1 the order is B, C, A. MultipleConsumption stops after the first type removed.
        /// </summary>
        private void consumeResources(List<ResourceType> resourceConsumption)
        {
            if (resourceConsumption != null)
            {
                int firstResourceTypeIndex = Resource.getHighestCountResourceIndex(resourceConsumption);
                for (int i = 0; i < resourceConsumption.Count; ++i)
                {
                    ResourceType resourceType = resourceConsumption[(i + firstResourceTypeIndex) % resourceConsumption.Count];
                    if (mResourceContainer.contains(resourceType))
                    {
                        Resource resource = mResourceContainer.remove(resourceType);
                        if (resource != null)
                        {
                            resource.destroy();
                        }

                        if (mComponentType.hasFlag(ComponentFlags.MultipleConsumption))
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes and destroys one resource per listed ingredient subtype; a subtype not found
        /// yields null and nothing is destroyed.
        /// </summary>
        private void consumeResources(Recipe recipe)
        {
            ResourceSubtype[] ingredients = recipe.getIngredients();
            for (int i = 0, c = ingredients.Length; i < c; ++i)
            {
                Resource resource = mResourceContainer.remove(ingredients[i]);
                if (resource != null)
                {
                    resource.destroy();
                }
            }
        }

        /// <summary>
        /// Output goes into the container when there is one and the type lacks DropProduction;
        /// otherwise produceResource drops it nearby.
        /// </summary>
        private bool shouldEmbedProduction()
        {
            return mResourceContainer != null && !hasFlag(ComponentFlags.DropProduction);
        }

        /// <summary>
        /// Consumes inputs, creates outputs, then resets progress to 0 so the next cycle starts
        /// from empty. Producers are expected to have a non-empty production list.
        /// </summary>
        private void completeProduction()
        {
            List<ProductionItem> production = mComponentType.getProduction();
            List<ResourceType> resourceConsumption = mComponentType.getResourceConsumption();

            Recipe recipe = findRecipe();
            if (recipe != null)
            {
                // A recipe whose first ingredient is Generic consumes from the type's consumption
                // list; any other recipe consumes its own ingredient subtypes.
                if (recipe.getIngredients()[0] != ResourceSubtype.Generic)
                {
                    consumeResources(recipe);
                }
                else
                {
                    consumeResources(resourceConsumption);
                }

                // create multiple meals
                int mealCount = Mathf.Max(recipe.getIngredients().Length, 1);
                // One meal per ingredient, with at least one: a 2-ingredient recipe yields 2 meals
                // of the first production type, using the recipe's meal subtype.
                for (int i = 0; i < mealCount; ++i)
                {
                    produceResource(production[0].getResourceType(), recipe.getMeal(), shouldEmbedProduction());
                }
            }
            else
            {
                if (resourceConsumption != null)
                {
                    consumeResources(resourceConsumption);
                }

                // DualProduction makes only the item chosen through setProducedItemIndex; other
                // types make every item in the list each cycle.
                if (hasFlag(ComponentFlags.DualProduction))
                {
                    produceItem(production[mProducedItemIndex]);
                }
                else
                {
                    for (int i = 0; i < production.Count; ++i)
                    {
                        produceItem(production[i]);
                    }
                }
            }

            mProductionProgress.setValue(0.0f);
        }

        private void produceItem(ProductionItem item)
        {
            // An item with no resource type is a bot, spawned in the interior radius + 1 units in
            // front of the component.
            if (item.getResourceType() != null)
            {
                produceResource(item.getResourceType(), item.getSubtype(), shouldEmbedProduction());
            }
            else
            {
                Character.create(item.getBotType(), getPosition() + getTransform().forward * (getRadius() + 1.0f), Location.Interior);
            }
        }

        /// <summary>
        /// Returns the first recipe, in list order, whose ingredient subtypes are all held, so list
        /// order acts as priority. A recipe with no ingredients matches at once.
        /// </summary>
        private Recipe findRecipe()
        {
            List<Recipe> recipes = mComponentType.getRecipes();
            if (recipes != null)
            {
                for (int i = 0, c = recipes.Count; i < c; ++i)
                {
                    Recipe recipe = recipes[i];
                    ResourceSubtype[] ingredients = recipe.getIngredients();
                    bool available = true;

                    for (int a = 0, b = ingredients.Length; a < b; ++a)
                    {
                        if (mResourceContainer == null || !mResourceContainer.contains(ingredients[a]))
                        {
                            available = false;
                            break;
                        }
                    }

                    if (available)
                    {
                        return recipe;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Condition decays only while nobody uses the component, by timeStep / decay time per
        /// tick: 0.5 s over a 600 s decay time passes 1/1200. While in use only the sign is
        /// refreshed.
        /// </summary>
        private void updateCondition(float timeStep)
        {
            if (mComponentType.requiresMaintenance())
            {
                if (!anyInteractions())
                {
                    updateIndicator(mConditionIndicator, timeStep / mComponentType.getConditionDecayTime(), SignType.Condition);
                }
                else
                {
                    updateSign(mConditionIndicator, SignType.Condition);
                }
            }
        }

        /// <summary>
        /// Also sets the colour target at the end, so disabling or losing power shows through the
        /// fade in updateTargetColor.
        /// </summary>
        public void updateWarnings()
        {
            if (mEnabled && mParentConstruction.isEnabled())
            {
                // Both this component and its parent must be enabled; otherwise the else branch
                // shows the Disabled sign as critical.
                setSignDisabled(SignType.Disabled);

                // Water consumers show a critical Water sign while the parent construction has no
                // water, which is also when isOperational returns false.
                if (mComponentType.getWaterGeneration() < 0.0f)
                {
                    if (mParentConstruction.hasWater())
                    {
                        setSignDisabled(SignType.Water);
                    }
                    else
                    {
                        setSignEnabled(SignType.Water, Sign.Severity.Critical);
                    }
                }

                if (isHighPriority())
                {
                    setSignEnabled(SignType.HighPriority, Sign.Severity.Low);
                }
                else
                {
                    setSignDisabled(SignType.HighPriority);
                }
            }
            else
            {
                setSingleSignEnabled(SignType.Disabled, Sign.Severity.Critical);
            }

            setColor(calculateColor());
        }

        private void updateDescriptionItems()
        {
            if (mPowerGenerationItem != null)
            {
                // A disabled component, or one in a disabled construction, shows 0 instead of its
                // consumption.
                mPowerGenerationItem.setText(Util.gridResourceToString(mEnabled && mParentConstruction.isEnabled() ? -mComponentType.getPowerGeneration() : 0));
            }

            if (mWaterGenerationItem != null)
            {
                mWaterGenerationItem.setText(Util.gridResourceToString(mEnabled && mParentConstruction.isEnabled() ? -mComponentType.getWaterGeneration() : 0));
            }
        }

        private void consumeResource(Resource resource)
        {
            mResourceContainer.remove(resource);
            resource.destroy();
        }
        #endregion

        #region General Methods
        public ComponentType getComponentType()
        {
            return mComponentType;
        }

        /// <summary>
        /// Order matters: the model and stored resources go before mObject is destroyed and
        /// unregistered. Once mObject is null, isDestroyed reports true and the point accessors
        /// return null. The remote module, surveyed constructions and owners are then unlinked.
        /// </summary>
        public override void destroy()
        {
            base.destroy();

            if (mSparks != null)
            {
                Singleton<ParticleManager>.getInstance().destroy(mSparks);
                mSparks = null;
            }

            if (mResourceContainer != null)
            {
                mResourceContainer.destroyResources();
            }

            UnityEngine.Object.Destroy(mObject);
            // The dictionary is keyed by the same reference, so the removal still works after
            // Destroy has been called on it.
            mComponentDictionary.Remove(mObject);
            mComponents.Remove(this);
            mParentConstruction.removeComponent(this);

            mObject = null;
            mModel = null;
            mTransitionPoints = null;
            mAnchorPoints     = null;

            if (mRemoteModule != null) mRemoteModule.setOperatorComponent(null);

            if (mSurveyedConstructions != null)
            {
                for (int i = 0, c = mSurveyedConstructions.Count; i < c; ++i)
                {
                    mSurveyedConstructions[i].setSurveyorComponent(null);
                }
            }

            if (mOwners != null)
            {
                foreach (Human human in mOwners)
                {
                    human.removeOwned(this);
                }
            }
        }

        public void setPosition(Vector3 position)
        {
            mObject.transform.position = position;
        }

        public void setRotation(Quaternion rotation)
        {
            mObject.transform.localRotation = rotation;
        }

        /// <summary>
        /// Yaw only, relative to the construction.
        /// </summary>
        public void setRotation(float rotationDegrees)
        {
            mObject.transform.localRotation = Quaternion.Euler(0.0f, rotationDegrees, 0.0f);
        }

        /// <summary>
        /// Needs a container; callers such as produceResource reach this only when
        /// shouldEmbedProduction found one.
        /// </summary>
        public void embedResource(Resource resource)
        {
            mResourceContainer.add(resource);
        }

        public bool isSpaceAvailable()
        {
            return mResourceContainer != null && mResourceContainer.isSpaceAvailable();
        }

        public float getStorageRatio()
        {
            // No container counts as full (1.0), which adds the whole storage penalty when
            // findTransformer scores it.
            return mResourceContainer != null ? mResourceContainer.getStorageRatio() : 1.0f;
        }
        #endregion

        #region Buildable methods
        /// <summary>
        /// Each stored resource adds one of its type to the base refund.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            ResourceAmounts resources = base.calculateRecycleAmounts();

            if (mResourceContainer != null)
            {
                for (int i = 0; i < mResourceContainer.getResourceCount(); ++i)
                {
                    resources.add(mResourceContainer.getResources()[i].getResourceType(), 1);
                }
            }

            return resources;
        }

        /// <summary>
        /// Refunded resources are spread over four spots around the component. Index 0 goes to
        /// (-0.5, 0, -0.5), 1 to (0.5, 0, -0.5), 2 to (-0.5, 0, 0.5) and 3 to (0.5, 0, 0.5), and
        /// the pattern repeats from 4.
        /// </summary>
        public override void recycle()
        {
            ResourceAmounts resourceAmounts = calculateRecycleAmounts();
            if (resourceAmounts != null)
            {
                int index = 0;
                foreach (ResourceAmount resourceAmount in resourceAmounts)
                {
                    for (int j = 0; j < resourceAmount.getAmount(); ++j)
                    {
                        Vector3 offset = new Vector3(index % 2 - 0.5f, 0, (index / 2) % 2 - 0.5f);
                        Resource resource = Resource.create(resourceAmount.getResourceType(), getPosition() + offset, Location.Interior);
                        resource.setRotation(getTransform().rotation);
                        resource.drop(Resource.State.Idle);
                        index += 1;
                    }
                }
            }
        }

        private bool updateHeal(Character character, float timeStep, out bool done)
        {
            done = false;

            if (hasFlag(ComponentFlags.Heal))
            {
                done = character.isStatusMaxedOut(CharacterIndicator.Health);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the amount to condition; the result is whatever Indicator.increase returns.
        /// </summary>
        public override bool repair(float amount)
        {
            return mConditionIndicator.increase(amount);
        }

        /// <summary>
        /// Refreshes signs, colour and description items right away instead of waiting for the next
        /// tick.
        /// </summary>
        public override void setEnabled(bool enabled)
        {
            base.setEnabled(enabled);

            updateWarnings();
            updateDescriptionItems();
        }

        public override bool canBeDisabled()
        {
            return mComponentType.hasFlag(ComponentFlags.CanBeDisabled);
        }

        /// <summary>
        /// Counts as damaged only with a valid condition below Optimal and when the type's operator
        /// specialization matches the one asked for, so findDamaged matches repairers to
        /// components.
        /// </summary>
        public override bool isDamaged(Specialization specialization)
        {
            return mConditionIndicator.isValidValue() && mConditionIndicator.getLevel() != IndicatorLevel.Optimal && mComponentType.getOperatorSpecialization() == specialization;
        }

        /// <summary>
        /// Embedded output is created at the component's position and put into its container.
        /// Dropped output goes to a spot near the component inside the parent construction.
        /// </summary>
        private void produceResource(ResourceType resourceType, ResourceSubtype subtype, bool embedded)
        {
            if (embedded)
            {
                Resource resource = Resource.create(resourceType, subtype, getPosition(), Location.Interior);
                embedResource(resource);
            }
            else
            {
                // The parent's resource positions are local 2D offsets: x along the construction's
                // right axis and y along its forward axis.
                List<Vector2> resourcePositions = mParentConstruction.getResourcePositions();
                if (resourcePositions != null)
                {
                    List<Vector3> resourcePoints = new List<Vector3>();

                    Vector3   componentPosition = getPosition();
                    Transform constructionTransform = mParentConstruction.getTransform();
                    // Only spots within 0.75 × the construction radius of the component qualify; a
                    // radius of 8 gives 6 units.
                    float halfConstructingRadius = mParentConstruction.getRadius() * 0.75f;

                    foreach (Vector2 localResourcePosition in resourcePositions)
                    {
                        Vector3 resourcePosition = constructionTransform.position + constructionTransform.right * localResourcePosition.x + constructionTransform.forward * localResourcePosition.y;

                        Vector3 diff = componentPosition - resourcePosition;
                        float distance = diff.magnitude;

                        if (distance < halfConstructingRadius)
                        {
                            resourcePoints.Add(resourcePosition);
                        }
                    }

                    // With no spot near the component, it drops in front of it, as with no spots at all
                    if (resourcePoints.Count == 0)
                    {
                        // The fallback spot is 2.25 units in front of the component, the same as
                        // the branch for constructions with no spots.
                        resourcePoints.Add(getPosition() + getTransform().forward * 2.25f);
                    }

                    // The index advances before use and wraps on the current candidate count. With
                    // 3 candidates and a previous index of 2 the next is 0. The count can differ
                    // between calls, since candidates are rebuilt each time.
                    mNextProductionPosition = (mNextProductionPosition + 1) % resourcePoints.Count;

                    Vector3 position = resourcePoints[mNextProductionPosition];
                    Vector3 floor;
                    if (PhysicsUtil.findFloor(position, out floor, 5120))
                    {
                        // The resource is created only when a floor is found less than 2 units
                        // above the component's height; otherwise this cycle's output is not
                        // created.
                        if (floor.y - getPosition().y < 2)
                        {
                            Resource resource = Resource.create(resourceType, subtype, position, Location.Interior);
                            resource.setRotation(mObject.transform.rotation);
                            resource.drop(Resource.State.Idle);
                        }
                    }
                }
                else
                {
                    Resource resource = Resource.create(resourceType, subtype, getPosition() + getTransform().forward * 2.25f, Location.Interior);
                    resource.setRotation(getTransform().rotation);
                    resource.drop(Resource.State.Idle);
                }
            }
        }

        public override Location getBuildLocation()
        {
            return Location.Interior;
        }

        public override ResourceAmounts calculateCost()
        {
            return mComponentType.getConstructionCosts().clone();
        }

        public override int getMaxUsers()
        {
            return mComponentType.getMaxUsers();
        }
        #endregion

        #region Interaction
        /// <summary>
        /// Hands out anchor indices round robin: it returns the current index and moves to the
        /// next. With 3 anchors and an index of 2 it returns 2 and the next call gets 0. Without
        /// anchors the index stays put.
        /// </summary>
        public int nextInteractionPointIndex()
        {
            int currentIndex = mInteractionPointIndex;

            if (mAnchorPoints != null && mAnchorPoints.Count > 0)
            {
                mInteractionPointIndex = (mInteractionPointIndex + 1) % mAnchorPoints.Count;
            }

            return currentIndex;
        }

        /// <summary>
        /// Sets the next index to follow the one just used; with 4 anchors, using 3 makes the next
        /// 0. Needs mAnchorPoints to be non-null.
        /// </summary>
        public void setUsedInteractionPointIndex(int currentIndex)
        {
            if (mAnchorPoints.Count > 0)
            {
                mInteractionPointIndex = (currentIndex + 1) % mAnchorPoints.Count;
            }
        }

        public Transform getAnchorPoint(int index = -1)
        {
            if (mObject != null)
            {
                // -1 selects the current interaction index, and the modulo wraps any larger index
                // onto the anchor list.
                if (index == -1) index = mInteractionPointIndex;

                if (mAnchorPoints != null && mAnchorPoints.Count > 0)
                {
                    return mAnchorPoints[index % mAnchorPoints.Count].transform;
                }
            }

            return null;
        }

        public Transform getTargetPoint()
        {
            if (mObject != null)
            {
                // A transition point is preferred; the anchor at the same index serves when there
                // is none.
                Transform transitionPoint = getTransitionPoint(mInteractionPointIndex);
                if (transitionPoint == null)
                {
                    transitionPoint = getAnchorPoint(mInteractionPointIndex);
                }

                return transitionPoint;
            }

            return null;
        }

        public Transform getResourcePoint(int index = 0)
        {
            if (mObject != null && mResourcePoints != null && mResourcePoints.Count > 0)
            {
                // The index is not wrapped here, so callers must pass one within the resource
                // point list.
                return mResourcePoints[index].transform;
            }

            return null;
        }

        public Transform getTransitionPoint(int index = -1)
        {
            if (mObject != null)
            {
                // Unlike getAnchorPoint, the index is not wrapped, so it must be valid for the
                // transition point list.
                if (index == -1) index = mInteractionPointIndex;

                if (mTransitionPoints != null && mTransitionPoints.Count > 0)
                {
                    return mTransitionPoints[index].transform;
                }
            }

            return null;
        }

        public CharacterAnimation getAnimationInTransition(int index)
        {
            CharacterAnimation[] transitionInAnimations = mComponentType.getTransitionInAnimations();
            // The index goes straight into the type's array, which must be long enough when
            // present.
            return transitionInAnimations != null ? transitionInAnimations[index] : null;
        }

        public CharacterAnimation getAnimationOutTransition(int index)
        {
            if (mModel != null)
            {
                CharacterAnimation[] transitionOutAnimations = mComponentType.getTransitionOutAnimations();
                return transitionOutAnimations != null ? transitionOutAnimations[index] : null;
            }

            return null;
        }
        #endregion

        public override string ToString()
        {
            return getName();
        }

        public bool hasFlag(int flag)
        {
            return mComponentType.hasFlag(flag);
        }

        /// <summary>
        /// Water consumers stop working when the parent construction lacks water. Beyond that, the
        /// component must still exist, be built and enabled, and have an operational parent.
        /// </summary>
        public bool isOperational()
        {
            if (mComponentType.getWaterGeneration() < 0.0f && !mParentConstruction.hasWater())
            {
                return false;
            }

            return !isDestroyed() && isBuilt() && mEnabled && mParentConstruction.isOperational();
        }

        /// <summary>
        /// Components flagged AllowDisabled only need an enabled parent instead of an operational
        /// one, and skip the water test; findRestorer uses this.
        /// </summary>
        private bool canBeUsed()
        {
            if (hasFlag(ComponentFlags.AllowDisabled))
            {
                return !isDestroyed() && isBuilt() && mEnabled && mParentConstruction.isEnabled();
            }

            return isOperational();
        }

        public override bool isDestroyed()
        {
            return mObject == null;
        }

        /// <summary>
        /// Switching outputs discards the current progress.
        /// </summary>
        public void setProducedItemIndex(int index)
        {
            mProducedItemIndex = index;
            mProductionProgress.setValue(0.0f);

            if (hasFlag(ComponentFlags.DualProduction) && mProductionProgress != null)
            {
                mProductionProgress.setIcon(mComponentType.getProduction()[mProducedItemIndex].getIcon());
            }
        }

        public int getProducedItemIndex()
        {
            return mProducedItemIndex;
        }

        /// <summary>
        /// Owner-type components with no owner get a new empty list and a search on every tick
        /// until Human.findOwnerForComponent returns someone.
        /// </summary>
        private void updateOwners()
        {
            if (isBuilt() && hasFlag(ComponentFlags.Owner))
            {
                if (mOwners == null || mOwners.Count == 0)
                {
                    mOwners = new List<Human>();

                    Human owner = Human.findOwnerForComponent(this);
                    if (owner != null)
                    {
                        owner.addOwned(this);
                    }
                }
            }
        }

        /// <summary>
        /// HalfDay types turn into consumers at night at half rate with integer division: 10
        /// becomes -5 and 3 becomes -1.
        /// </summary>
        public int getOxygenGeneration()
        {
            int oxygenGeneration = mComponentType.getOxygenGeneration();
            if (mComponentType.hasFlag(ComponentFlags.HalfDay) && !Singleton<EnvironmentManager>.getInstance().isDay())
            {
                oxygenGeneration = -oxygenGeneration / 2;
            }

            return oxygenGeneration;
        }

        public override int getId()
        {
            return mId;
        }

        /// <summary>
        /// Tests only the first mesh's local bounds. The ray is moved into that mesh's space, so
        /// the distance returned is in mesh-local units and selectionCastAll compares components by
        /// it.
        /// </summary>
        public bool selectionCast(Ray ray, out float distance)
        {
            if (mMeshFilters != null && mMeshFilters.Length > 0)
            {
                Transform meshTransform = mMeshFilters[0].gameObject.transform;

                Vector3 localScale = meshTransform.localScale;

                // JIRA PB-236: Tiny buildings (less than 0.5f) can't be selected.
                if (meshTransform.localScale.y < 0.5f) meshTransform.localScale = Vector3.one;

                // The scale is put back right after the ray is transformed, so only the ray maths
                // sees the unit scale.
                Ray localRay = new Ray(meshTransform.InverseTransformPoint(ray.origin), meshTransform.InverseTransformDirection(ray.direction));

                meshTransform.localScale = localScale;

                if (mMeshFilters[0].sharedMesh != null)
                {
                    return mMeshFilters[0].sharedMesh.bounds.IntersectRay(localRay, out distance);
                }
            }

            distance = 0.0f;
            return false;
        }

        public bool intersects(ConstructionComponent component)
        {
            // Treats both as circles: radii of 1 and 1.5 with centres 2 apart overlap, since 2 <
            // 2.5.
            return (getPosition() - component.getPosition()).magnitude < getRadius() + component.getRadius();
        }

        public override float getRepairTime()
        {
            return mComponentType.getRepairTime();
        }

        public override float getSignYOffset()
        {
            return getHeight() + 0.5f;
        }

        public override float getSignSize()
        {
            return 1.0f;
        }

        /// <summary>
        /// While in use and within the camera's range, the loop starts only if no component in the
        /// same construction with the same sound already has one playing. Identical components thus
        /// share one loop. When idle the loop fades out.
        /// </summary>
        public void updateSound()
        {
            if (mSound != null)
            {
                if (anyInteractions())
                {
                    if (CameraManager.getInstance().isSoundInRange(mSound, getPosition()))
                    {
                        bool foundSameSound = false;
                        for (int i = 0; i < mParentConstruction.getComponentCount(); ++i)
                        {
                            ConstructionComponent component = mParentConstruction.getComponent(i);
                            // The scan includes this component, so a loop already running here
                            // also counts as found.
                            if (component.mSound == mSound && component.mSoundId != -1)
                            {
                                foundSameSound = true;
                            }
                        }

                        if (!foundSameSound && mSoundId == -1)
                        {
                            mSoundId = Singleton<AudioPlayer>.getInstance().playLoop(mSound, this);
                        }
                    }
                }
                else 
                {
                    if (mSoundId != -1)
                    {
                        Singleton<AudioPlayer>.getInstance().fadeSound(mSoundId);
                        mSoundId = -1;
                    }
                }
            }
        }

        public override bool isAwaitingMaterials()
        {
            // Components of an unpowered construction are not reported as waiting for materials.
            return base.isAwaitingMaterials() && getParentConstruction().isPowered();
        }

        #region Static Methods
        public static ConstructionComponent find(GameObject gameObject)
        {
            // Only each component's root object mObject is a key; child objects of its model are
            // not found.
            if (mComponentDictionary.ContainsKey(gameObject))
            {
                return mComponentDictionary[gameObject];
            }

            return null;
        }

        public static ConstructionComponent findComponentAwaitingMaterials(Character character, ResourceType resourceType)
        {
            return SearchUtil.findAwaitingMaterials<ConstructionComponent>(mComponents, character, resourceType);
        }

        public static void findConstructionAwaitingMaterials(Character character, SortedList<float, Buildable> sortedList)
        {
            SearchUtil.findAwaitingMaterials<ConstructionComponent>(mComponents, character, sortedList);
        }

        public static ConstructionComponent find(Vector3 position, BuildableState state, int maxTargets)
        {
            return SearchUtil.find<ConstructionComponent>(mComponents, position, state, maxTargets);
        }

        public static ConstructionComponent findAwaitingBuilder(Character character)
        {
            return SearchUtil.findAwaitingBuilder<ConstructionComponent>(mComponents, character);
        }

        /// <summary>
        /// Only operational components in survivable constructions that need an operator of the
        /// given specialization and have no user heading to them qualify. Scores are distance plus
        /// 5 × the colony's stock of the product.
        /// </summary>
        public static ConstructionComponent findUnoperated(Character character, Specialization specialization, bool highPriority)
        {
            float closestDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;
            ResourceAmounts currentTotalResources = Resource.getTotalAmounts();

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getParentConstruction().isSurvivable(character))
                {
                    ComponentType componentType = component.getComponentType();
                    if (component.requiresOperator() && componentType.getOperatorSpecialization() == specialization)
                    {
                        if (component.getPotentialUserCount(character) == 0 && (!highPriority || component.getParentConstruction().isHighPriority()))
                        {
                            float distance = (component.getPosition() - character.getPosition()).magnitude;

                            ResourceType productionResource = null;
                            if (componentType.getProduction() != null)
                            {
                                productionResource = componentType.getProduction()[0].getResourceType();
                                // With 4 units in stock, a component 10 units away scores 30.
                                // Components making scarce resources therefore win over closer
                                // ones.
                                distance += currentTotalResources.getAmount(productionResource) * 5.0f;
                            }

                            if (distance < closestDistance)
                            {
                                closestDistance    = distance;
                                closestComponent   = component;
                            }
                        }
                    }
                }
            }

            return closestComponent;
        }

        public override bool isHighPriority()
        {
            return mParentConstruction.isHighPriority();
        }

        /// <summary>
        /// Operator-flagged types need an operator only if they can produce, or are not producers.
        /// A remote operator also needs an unoperated module of its operated type to exist.
        /// </summary>
        private bool requiresOperator()
        {
            if (hasFlag(ComponentFlags.Operator))
            {
                if (!mComponentType.isProducer() || canProduce())
                {
                    ModuleType operatedModuleType = mComponentType.getOperatedModuleType();
                    if (operatedModuleType == null)
                    {
                        return true;
                    }
                    else
                    {
                        Module module = Module.findUnoperated(operatedModuleType);
                        return module != null;
                    }
                }
            }

            return false;
        }

        public override bool isSurvivable(Character character)
        {
            return mParentConstruction.isSurvivable(character);
        }

        public static ConstructionComponent findFree(Character character, int flag)
        {
            float closestSqrDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;

            // Have to iterate over all components...
            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                // Owner-type components are left to findRestorer. A candidate needs the flag on
                // its type, no cooldown for this character and room for another user; the nearest
                // wins by squared distance.
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.mParentConstruction.isSurvivable(character) && !component.hasFlag(ComponentFlags.Owner))
                {
                    float cooldown = character.getUsageCooldown(component.getComponentType());
                    if (cooldown == 0.0f && component.getComponentType().hasFlag(flag) && component.getPotentialUserCount(character) < component.getMaxUsers())
                    {
                        float sqrDistance = (component.getPosition() - character.getPosition()).sqrMagnitude;
                        if (sqrDistance < closestSqrDistance)
                        {
                            closestSqrDistance = sqrDistance;
                            closestComponent = component;
                        }
                    }
                }
            }

            return closestComponent;
        }

        // The nearest usable component whose use restores this status first: the character's own
        // one (a bed), or one with no owner and room for another user
        public static ConstructionComponent findRestorer(Character character, CharacterIndicator indicator)
        {
            float closestSqrDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                bool owned = component.mOwners != null && component.mOwners.Contains(character as Human);
                // && binds tighter than ||, so the last clause reads: owned, or (not an Owner type
                // and with room for another user). A character's own component is accepted even
                // when full.
                if (component.mComponentType.getPrimaryStatusRecovery() == indicator && component.canBeUsed() && component.isSurvivable(character) && character.getUsageCooldown(component.mComponentType) == 0.0f &&
                    (owned || !component.hasFlag(ComponentFlags.Owner) && component.getPotentialUserCount(character) < component.getMaxUsers()))
                {
                    float sqrDistance = (component.getPosition() - character.getPosition()).sqrMagnitude;
                    if (sqrDistance < closestSqrDistance)
                    {
                        closestSqrDistance = sqrDistance;
                        closestComponent = component;
                    }
                }
            }

            return closestComponent;
        }

        public static ConstructionComponent findPlaceToConsume(Character character, ResourceType resourceType)
        {
            float closestSqrDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                // Same rules as findFree, except the type's consumed resource must equal the one
                // asked for.
                if (component.isOperational() && component.mParentConstruction.isSurvivable(character) && !component.hasFlag(ComponentFlags.Owner))
                {
                    float cooldown = character.getUsageCooldown(component.getComponentType());
                    if (cooldown == 0.0f && component.getComponentType().getConsumedResource() == resourceType && component.getPotentialUserCount(character) < component.getMaxUsers())
                    {
                        float sqrDistance = (component.getPosition() - character.getPosition()).sqrMagnitude;
                        if (sqrDistance < closestSqrDistance)
                        {
                            closestSqrDistance = sqrDistance;
                            closestComponent = component;
                        }
                    }
                }
            }

            return closestComponent;
        }

        public static ConstructionComponent findDamaged(Character character, Specialization specialization)
        {
            float closestDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                // Candidates are damaged for this specialization, built and unclaimed. Lower
                // adjusted distances win: high priority subtracts 100 and a very low condition 10.
                if (component.isDamaged(specialization) && component.isBuilt() && component.getPotentialUserCount(character) == 0)
                {
                    float distance = (component.getPosition() - character.getPosition()).magnitude;

                    if (component.isHighPriority()) distance -= 100.0f;
                    // The extremely-low bonus of 20 applies only when isVeryLow is false. A
                    // high-priority, very low component 30 units away scores -80.
                    if (component.mConditionIndicator.isVeryLow()) distance -= 10.0f;
                    else if (component.mConditionIndicator.isExtremelyLow()) distance -= 20.0f;

                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestComponent = component;
                    }
                }
            }

            return closestComponent;
        }

        public static ConstructionComponent findTransformer(Character character, ResourceType resourceType)
        {
            const float storageMultiplier = 50.0f;
            float bestScore = float.MaxValue;
            ConstructionComponent bestComponent = null;
            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getComponentType().isTransformer() && Singleton<ManufactureLimits>.getInstance().isUnderLimit(component))
                {
                    // Uses predicted needs, so a component already being filled by others is
                    // skipped.
                    List<ResourceType> neededResources = component.getPredictedNeededResources(character);
                    if (neededResources != null && neededResources.Contains(resourceType))
                    {
                        float distance      = (character.getPosition() - component.getPosition()).magnitude;
                        float storageRatio  = component.getStorageRatio();
                        // Fuller components are penalised: 20 units away at ratio 0.5 scores 45,
                        // beating 10 units away at ratio 0.9, which scores 55.
                        float score = distance + storageRatio * storageMultiplier;

                        if (score < bestScore)
                        {
                            bestScore     = score;
                            bestComponent = component;
                        }
                    }
                }
            }

            return bestComponent;
        }

        /// <summary>
        /// Lists every operational transformer with remaining predicted needs and its distance;
        /// unlike findTransformer it does not check manufacture limits.
        /// </summary>
        public static TransformerList findTransformers(Character character)
        {
            TransformerList transformerList = new TransformerList();

            Vector3 characterPosition = character.getPosition();

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.isOperational() && component.getComponentType().isTransformer())
                {
                    List<ResourceType> neededResources = component.getPredictedNeededResources(character);
                    if (neededResources != null && neededResources.Count > 0)
                    {
                        transformerList.add(new TransformerEntry(component, (characterPosition - component.getPosition()).magnitude, neededResources));
                    }
                }
            }

            return transformerList;
        }

        public static void clear()
        {
            // Only empties the static registries; the GameObjects themselves are not destroyed
            // here.
            mComponentDictionary.Clear();
            mComponents.Clear();
        }

        public static ConstructionComponent findOperational(ComponentType componentType)
        {
            // Returns the first match in registration order.
            for (int j = 0, d = mComponents.Count; j < d; ++j)
            {
                ConstructionComponent component = mComponents[j];
                if (component.isOperational() && component.getComponentType() == componentType)
                {
                    return component;
                }
            }

            return null;
        }

        public static ConstructionComponent find(int id)
        {
            for (int j = 0, d = mComponents.Count; j < d; ++j)
            {
                ConstructionComponent component = mComponents[j];
                if (component.getId() == id)
                {
                    return component;
                }
            }

            return null;
        }

        /// <summary>
        /// Method used to update the operator counts after loading a save
        /// </summary>
        public static void onPostLoad()
        {
            // Runs the claim and release logic of updateRemoteOperation for every component, so
            // operators still in use reclaim a module.
            for (int j = 0, d = mComponents.Count; j < d; ++j)
            {
                ConstructionComponent component = mComponents[j];
                component.updateRemoteOperation();
            }
        }

        public static ConstructionComponent findStorage(Character character, ResourceType resourceType)
        {
            float closestSqrDistance = float.MaxValue;
            ConstructionComponent closestComponent = null;
            Vector3 characterPosition = character.getPosition();

            for (int i = 0, a = mComponents.Count; i < a; ++i)
            {
                ConstructionComponent component = mComponents[i];

                if (component.isOperational())
                {
                    List<ResourceType> storedResources = component.getComponentType().getStoredResources();
                    // Space left must exceed the number of characters already heading here. With 3
                    // slots and 2 coming it qualifies; with 2 and 2 it does not.
                    if (storedResources != null && storedResources.Contains(resourceType) && component.mResourceContainer.getSpaceLeft() > component.getPotentialUserCount(character))
                    {
                        float sqrDistance = (component.getPosition() - characterPosition).sqrMagnitude;

                        if (sqrDistance < closestSqrDistance)
                        {
                            closestComponent = component;
                            closestSqrDistance = sqrDistance;
                        }
                    }
                }
            }

            return closestComponent;
        }

        /// <summary>
        /// Counts only operational components, not every finished one.
        /// </summary>
        public static bool isComponentTypeBuilt(ComponentType componentType)
        {
            for (int i = 0, c = mComponents.Count; i < c; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.getComponentType() == componentType && component.isOperational())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only while a matching component is in the Placed state.
        /// </summary>
        public static bool isComponentTypePlaced(ComponentType componentType)
        {
            for (int i = 0, c = mComponents.Count; i < c; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (component.getComponentType() == componentType && component.getState() == BuildableState.Placed)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when no components are registered.
        /// </summary>
        public static bool allBuilt()
        {
            for (int i = 0; i < mComponents.Count; ++i)
            {
                ConstructionComponent component = mComponents[i];
                if (!component.isBuilt())
                {
                    return false;
                }
            }

            return true;
        }

        public static ConstructionComponent selectionCastAll(Ray ray, out float distance)
        {
            int componentCount = mComponents.Count;

            float closestDistance = float.PositiveInfinity;
            ConstructionComponent closestComponent = null;

            for (int i = 0; i < componentCount; ++i)
            {
                // skip over components hidden by side construction
                if (mComponents[i].getParentConstruction().isTopOn()) continue;

                // Among components whose mesh bounds the ray hits, the smallest distance wins.
                // With no hit the result is null and distance stays positive infinity.
                float componentDistance = float.PositiveInfinity;
                if (mComponents[i].selectionCast(ray, out componentDistance))
                {
                    if (componentDistance < closestDistance)
                    {
                        closestDistance = componentDistance;
                        closestComponent = mComponents[i];
                    }
                }
            }

            distance = closestDistance;
            return closestComponent;
        }

        public static int getCountOfType(ComponentType componentType)
        {
            int componentCount = mComponents.Count;
            int count = 0;
            for (int i = 0; i < componentCount; ++i)
            {
                if (mComponents[i].getComponentType() == componentType)
                {
                    ++count;
                }
            }

            return count;
        }

        public static int getOperationalCountOfType(ComponentType componentType)
        {
            int componentCount = mComponents.Count;
            int count = 0;
            for (int i = 0; i < componentCount; ++i)
            {
                if (mComponents[i].getComponentType() == componentType && mComponents[i].isOperational())
                {
                    ++count;
                }
            }

            return count;
        }

        public static void onTimeScaleChanged(float timeScale, bool paused)
        {
            // pause component animations while the game is paused
            for (int i = 0; i < mComponents.Count; ++i)
            {
                // Only the pause flag is used; timeScale does not affect the animations.
                ConstructionComponent component = mComponents[i];
                Animation animation = component.mAnimation;

                if (animation != null)
                {
                    animation.enabled = !paused;
                }
            }
        }
        #endregion

        /// <summary>
        /// Registration order is what the first-match finders such as findOperational and find(int)
        /// return by.
        /// </summary>
        private static List<ConstructionComponent> mComponents = new List<ConstructionComponent>();
        private static Dictionary<GameObject, ConstructionComponent> mComponentDictionary = new Dictionary<GameObject, ConstructionComponent>();

        private List<Human>         mOwners;
        private List<Construction>  mSurveyedConstructions;
        /// <summary>
        /// Anchor, transition, resource and particle points are found by tag on the current model
        /// and replaced by each createModel call.
        /// </summary>
        private List<GameObject>    mAnchorPoints;
        private List<GameObject>    mTransitionPoints;
        private List<GameObject>    mResourcePoints;
        private List<GameObject>    mParticlePoints;
        private Construction        mParentConstruction;
        private GameObject          mObject;
        private GameObject          mModel;
        private GameObject          mTree;
        /// <summary>
        /// Null for types without embedded resources, unless a saved container was loaded.
        /// </summary>
        private ResourceContainer   mResourceContainer;
        private ComponentType       mComponentType;
        /// <summary>
        /// Set to 0 after each completed cycle and by setProducedItemIndex; saved and restored as
        /// production-progress.
        /// </summary>
        private Indicator           mProductionProgress;
        private Indicator           mConditionIndicator;
        /// <summary>
        /// The current anchor or transition index used by getTargetPoint and advanced by
        /// nextInteractionPointIndex.
        /// </summary>
        private int                 mInteractionPointIndex;
        /// <summary>
        /// Round-robin index into the drop spots computed in produceResource.
        /// </summary>
        private int                 mNextProductionPosition;
        private float               mUsageTime;
        /// <summary>
        /// Seconds since the build finished, used for tree growth and saved as time.
        /// </summary>
        private float               mTime;
        private int                 mId;
        /// <summary>
        /// The production item chosen for DualProduction types; saved and restored with the
        /// component.
        /// </summary>
        private int                 mProducedItemIndex;
        private MeshFilter[]        mMeshFilters;
        /// <summary>
        /// The module this component operates remotely, claimed in updateRemoteOperation and
        /// released when idle or on destroy.
        /// </summary>
        private Module              mRemoteModule;
        /// <summary>
        /// mColor is what the model currently shows and mTargetColor is where updateTargetColor is
        /// fading it.
        /// </summary>
        private Color               mColor                      = ColorNormal;
        private Color               mTargetColor                = ColorNormal;
        private Animation           mAnimation;
        private ParticleSystemData  mSparks;
        /// <summary>
        /// Audio ids with -1 meaning nothing is playing; the sound code checks this before starting
        /// and after stopping a loop.
        /// </summary>
        private int                 mSparksSoundId              = -1;
        private int                 mSoundId                    = -1;
        private DescriptionItem     mOxygenGenerationItem;
        private DescriptionItem     mPowerGenerationItem;
        private DescriptionItem     mWaterGenerationItem;
        private DescriptionItem     mOwnedByDescriptionItem;
        private SoundDefinition     mSound;
    }
}
