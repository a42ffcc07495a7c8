/*
 * Builds and manages the tube that links two modules. The constructor decides the connection's
 * location and whether it is regular or a cable, sizes it from both modules, merges prefab meshes
 * into a few combined meshes, then orients and places the object, flattens the terrain and wires
 * navigation nodes into the interior graph. The create overloads then finish a new connection with
 * init and postInit, or a loaded one with deserialize, postInit and the placement and built
 * callbacks. Being built drives the rest: onBuilt enables the nodes, blocks the exterior graph
 * along the tube and marks resources on its floor as interior, and destroy undoes these steps. The
 * static canLink checks rules, distance and a sphere sweep to decide whether two modules may be
 * joined.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
    // A tube connecting two modules and allowing colonists and bots to walk freely between them.
    // (There are two types of connections, regular and cable: regular ones are corridors inside the base or paths outside of it)
    public class Connection : Construction
    {
		/// <summary>
		/// Caps getSizeIndex, and also caps the radius through Module.ValidSizes[MaxSizeIndex], so
		/// very large modules still get a corridor of the capped size.
		/// </summary>
		private const int MaxSizeIndex	 		= 2;	// Maximum size of the connection
		private const float FrameWidth	 		= 0.6f;	// How wide is the frame of the connection?
		private const float FloorHeight  		= 0.15f;// The height of the floor in this module
		/// <summary>
		/// Compared in canLink with the gap between the two module rims (centre distance minus both
		/// radii), not with the centre distance.
		/// </summary>
		private const float MaxLength	 		= 20.0f;// The maximum length of any link
		/// <summary>
		/// getMaxPowerGeneration truncates the length before multiplying, so a 7.8 m connection
		/// gives (int)7.8 = 7 and a value of -350.
		/// </summary>
		private const int PowerConsumptionPerMeter = 50;// How much power does each meter of connection consume?
		/// <summary>
		/// Length along local z of one tile mesh; tile counts and stretch factors for corridors,
		/// paths and cables are all derived from it.
		/// </summary>
		private const float ModelLength			= 3.0f;

		/// <summary>
		/// Distance between the two rim points computed in the constructor; it drives tile count,
		/// power, volume, colliders, blockers and node placement.
		/// </summary>
		private float mLength;
        /// <summary>
        /// Half the smaller module radius (capped) for regular connections, or a fixed 0.5 for
        /// cables; set once in the constructor.
        /// </summary>
        private float mRadius;
        /// <summary>
        /// Exterior if either module is exterior, otherwise Interior; almost every behaviour
        /// (nodes, doors, blockers, cost, volume) branches on it.
        /// </summary>
        private Location mLocation;
        private ConnectionType mConnectionType;
		/// <summary>
		/// Empty unless the connection is interior and both end modules had a nearby node; when
		/// filled it holds eight nodes in a fixed order: 0 and 1 at the start and end on the +right
		/// lane, 2 and 3 three units inside them, 4 and 5 at the ends of the -right lane, and 6 and
		/// 7 three units inside those.
		/// </summary>
		private List<NavigationNode> mNavigationNodes = new List<NavigationNode>();
		/// <summary>
		/// Index 0 belongs to the module1 end and 1 to the module2 end; these objects are only
		/// created for interior regular connections and stay null otherwise.
		/// </summary>
		private GameObject[] mLocks = new GameObject[2];
		private GameObject[] mFrames = new GameObject[2];

        /// <summary>
        /// The link order is meaningful: module1 is the start of the tube (local -z) and module2
        /// the end, and getModule1/getModule2 read them back by position in mLinks.
        /// </summary>
        private Connection(Module module1, Module module2)
        {
            ResourceList resourceList = ResourceList.getInstance();
            
            // Initialize members
            mLocation = (module1.getLocation() == Location.Exterior || module2.getLocation() == Location.Exterior) ? Location.Exterior : Location.Interior;
            // Links are registered before any geometry is built; mLinks[0] must be module1 for
            // getModule1 and setEndLockVisible to pick the right end.
            mLinks.Add(module1);
            mLinks.Add(module2);
			// The type must be known before the radius, because cables ignore the module sizes.
			mConnectionType = calculateConnectionType(module1, module2);

			// The smaller of the two size indices selects which prefab size is used for the tiles.
			int sizeIndex = Mathf.Min(module1.getSizeIndex(), module2.getSizeIndex());
			// Example: module radii 6 and 9 with a larger cap give maxRadius 6, so a regular tube
			// gets mRadius 3.
			float maxRadius = Mathf.Min(Mathf.Min(module1.getRadius(), module2.getRadius()), Module.ValidSizes[MaxSizeIndex] * 0.5f);
			mRadius = mConnectionType == ConnectionType.Cable ? 0.5f : maxRadius * 0.5f;

            // Add connection to the list of links in each module
            module1.addLink(this);
            // Each module also holds this connection in its own links, which getLinkCount and
            // isLinkedTo in canLink rely on.
            module2.addLink(this);

            // Tubes are created facing the module which is added first, so:
            // module1 is always the "start" module
            Vector3 position1 = module1.getPosition();
            Vector3 position2 = module2.getPosition();
            // Horizontal unit direction from module1 to module2; it is reused to pull the flatten
            // endpoints one unit inward and as the cable's axis.
            Vector3 diff = position2 - position1;
            diff.y = 0.0f;
            diff.Normalize();
            // Each end point lies on a module's rim where a tube of half-width mRadius fits inside
            // the circle; see calculateConnectionPoint for the worked numbers.
            Vector3 connectionPosition1 = calculateConnectionPoint(module1, module2.getPosition(), mRadius);
            Vector3 connectionPosition2 = calculateConnectionPoint(module2, module1.getPosition(), mRadius);
            Vector3 diffConn = connectionPosition2 - connectionPosition1;

            // The object is centred between the rim points, and all tile positions below are local
            // offsets from this centre along z.
            Vector3 position = (connectionPosition2 + connectionPosition1) * 0.5f;
            mLength = diffConn.magnitude;
            // Tile count always rounds up, so tiles are only ever shrunk: for mLength 7.5,
            // modelCount = (int)2.5 + 1 = 3, correctedModelLength = 7.5 / 9 ≈ 0.833 and offset =
            // 2.5 m per tile.
            int modelCount = (int)(mLength / ModelLength) + 1;
            float correctedModelLength = mLength / (modelCount * ModelLength);
            float offset = ModelLength * correctedModelLength;
            // Half length; tiles are laid from -refLength to +refLength so the run is centred on
            // the object.
            float refLength = mLength * 0.5f;
            if (mConnectionType == ConnectionType.Regular)
            {
                if (mLocation == Location.Exterior)
                {
                    // Exterior regular connections are plain paths: only a floor mesh and
                    // collider, with no doors, frames or walls.
                    Material material = ResourceList.getInstance().Materials.Path;
                    GameObject[] floorPrefabs = resourceList.PrefabPathFloor;
                    // The size index is clamped to the available path prefabs so a large
                    // connection still finds a floor model.
                    int sizeIndex2 = Mathf.Min(sizeIndex, floorPrefabs.Length - 1);

                    // Create some generic objects in hierarchy
                    mModel = new GameObject();
                    // All generated geometry sits under mModel so postInit can disable physics and
                    // the constructor can smooth meshes on one subtree.
                    mModel.transform.parent = mObject.transform;
                    mModel.name = "Connection Model";

                    // Create floor
                    CombineInstance[] floorTiles = new CombineInstance[modelCount];
                    for (int i = 0; i < modelCount; ++i)
                    {
                        // Tile centres: with the example above, -3.75 + 1.25 + 2.5·i gives -2.5, 0
                        // and 2.5.
                        Vector3 modelPosition = new Vector3(0, 0, -refLength + offset * 0.5f + offset * i);
                        Vector3 scale = new Vector3(1, 1, correctedModelLength);
                        floorTiles[i] = createCorridorTile(floorPrefabs[sizeIndex2], modelPosition, Vector3.zero, scale);
                    }

                    mObjectFloor = createCorridorObject(floorTiles, material, "DomeFloor", mModel, "PathFloor", 22);
                    mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                    // One box covers the whole floor; its centre height is half of FloorHeight so
                    // the box spans from 0 up to FloorHeight.
                    BoxCollider floorCollider = mObjectFloor.AddComponent<BoxCollider>();
                    floorCollider.center = new Vector3(0.0f, 0.075f, 0);
                    floorCollider.size = new Vector3(mRadius * 2.0f, FloorHeight, mLength);
                }
                else
                {
                    // Interior corridor: one clamped size index picks matching prefabs for floor,
                    // dome, translucent shell, joints and frames.
                    int sizeIndex2 = Mathf.Min(sizeIndex, resourceList.PrefabCorridorBase.Length - 1);
                    GameObject dome = resourceList.PrefabCorridorBase[sizeIndex2];
                    GameObject floorPrefab = resourceList.PrefabCorridorFloor[sizeIndex2];
                    GameObject opaqueAllPrefab = resourceList.PrefabCorridorTranslucent[sizeIndex2];
                    GameObject opaquePrefab = resourceList.PrefabCorridorJoint[sizeIndex2];
                    GameObject opaqueBasePrefab = resourceList.PrefabCorridorJointBase[sizeIndex2];
                    GameObject framePrefab = resourceList.PrefabCorridorFrame[sizeIndex2];
                    GameObject frameBasePrefab = resourceList.PrefabCorridorFrameBase[sizeIndex2];

                    // Create tiles for each object type
                    CombineInstance[] floorTiles = new CombineInstance[modelCount];
                    // Dome tiles hold modelCount domes, modelCount-1 joint bases and 2 frame bases
                    // (2·modelCount+1); opaque tiles hold modelCount-1 joints and 2 frames
                    // (modelCount+1), so every slot is filled exactly.
                    CombineInstance[] domeTiles = new CombineInstance[modelCount * 2 + 1];
                    CombineInstance[] opaqueTiles = new CombineInstance[modelCount + 1];

                    // Create some generic objects in hierarchy
                    mModel = new GameObject();
                    mModel.transform.parent = mObject.transform;
                    mModel.name = "Connection Model";

                    int opaqueIndex = 0;
                    int domeIndex = 0;
                    for (int i = 0; i < modelCount; ++i)
                    {
                        Vector3 modelPosition = new Vector3(0, 0, -refLength + offset * 0.5f + offset * i);
                        Vector3 scale = new Vector3(1, 1, correctedModelLength);
                        floorTiles[i] = createCorridorTile(floorPrefab, modelPosition, Vector3.zero, scale);
                        domeTiles[domeIndex++] = createCorridorTile(dome, modelPosition, Vector3.zero, scale);

                        // Joints sit on the boundaries between tiles, so none is placed before the
                        // first tile; with the example they land at -1.25 and 1.25.
                        if (i > 0)
                        {
                            Vector3 jointPosition = new Vector3(0, 0, -refLength + offset * i);
                            opaqueTiles[opaqueIndex++] = createCorridorTile(opaquePrefab, jointPosition, Vector3.zero, scale);
                            domeTiles[domeIndex++] = createCorridorTile(opaqueBasePrefab, jointPosition, Vector3.zero, scale);
                        }
                    }

                    // End frames are set FloorHeight inside each end; the start frame is turned
                    // 180° so both frames face outward.
                    Vector3 opaqueRotation = new Vector3(0, 180, 0);
                    Vector3 opaqueLeftPosition = new Vector3(0, 0, -(refLength - FloorHeight));
                    Vector3 opaqueRightPosition = new Vector3(0, 0, refLength - FloorHeight);
                    // A LeftDoor flag moves that end's frame and door 0.24 further toward the
                    // middle: +z at the start end, -z at the far end.
                    if (module1.hasFlag(ModuleFlags.LeftDoor))
                    {
                        opaqueLeftPosition.z += 0.24f;
                    }

                    if (module2.hasFlag(ModuleFlags.LeftDoor))
                    {
                        opaqueRightPosition.z -= 0.24f;
                    }

                    opaqueTiles[opaqueIndex++] = createCorridorTile(framePrefab, opaqueLeftPosition, opaqueRotation);
                    opaqueTiles[opaqueIndex++] = createCorridorTile(framePrefab, opaqueRightPosition);

                    domeTiles[domeIndex++] = createCorridorTile(frameBasePrefab, opaqueLeftPosition, opaqueRotation);
                    domeTiles[domeIndex++] = createCorridorTile(frameBasePrefab, opaqueRightPosition);

                    Material opaqueMaterial = ResourceList.getInstance().Materials.CorridorOpaque;
                    Material baseMaterial = ResourceList.getInstance().Materials.CorridorBase;
                    // Floor, base and opaque parts are each one combined mesh, keeping the draw
                    // count independent of the tile count.
                    mObjectFloor = createCorridorObject(floorTiles, baseMaterial, "DomeFloor", mModel, "CorridorFloor", 12);
                    mObjectFloor.GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;

                    mObjectBase = createCorridorObject(domeTiles, baseMaterial, "DomeBase", mModel, "CorridorBase", 12);
                    mObjectOpaque = createCorridorObject(opaqueTiles, opaqueMaterial, "DomeOpaque", mModel, "CorridorOpaque", Layers.Constructions);

                    // Doors and frames are separate instances rather than merged tiles so each end
                    // can be shown or hidden on its own in setEndLockVisible.
                    GameObject doorPrefab = ResourceList.getInstance().PrefabCorridorDoor;
                    mLocks[0] = createCorridorObject(doorPrefab, mModel, "Untagged", opaqueLeftPosition, opaqueRotation);
                    mLocks[1] = createCorridorObject(doorPrefab, mModel, "Untagged", opaqueRightPosition);
                    
                    mFrames[0] = createCorridorObject(framePrefab, mModel, "Untagged", opaqueLeftPosition, opaqueRotation);
                    mFrames[1] = createCorridorObject(framePrefab, mModel, "Untagged", opaqueRightPosition);

                    BoxCollider floorCollider = mObjectFloor.AddComponent<BoxCollider>();
                    floorCollider.center = new Vector3(0.0f, 0.075f, 0);
                    floorCollider.size = new Vector3(mRadius * 2.0f, FloorHeight, mLength);

                    // The translucent shell is a single instance stretched to mLength/ModelLength
                    // instead of being tiled.
                    mObjectTranslucent = createCorridorObject(opaqueAllPrefab, mModel, "DomeTranslucent", Vector3.zero, Vector3.zero, new Vector3(1, 1, mLength / ModelLength));
                    // The material is cloned per connection so its texture scale of (1,
                    // modelCount), which repeats the textures once per tile, does not alter other
                    // corridors.
                    Material translucentMaterial = Object.Instantiate(ResourceList.getInstance().Materials.CorridorTranslucent);
                    Vector2 textureScale = new Vector2(1, modelCount);
                    translucentMaterial.mainTextureScale = textureScale;
                    translucentMaterial.SetTextureScale(ShaderProperty.NormalTexName, textureScale);
                    translucentMaterial.SetTextureScale(ShaderProperty.OpacityTexName, textureScale);
                    mObjectTranslucent.setMaterialRecursive(translucentMaterial, false);
                    mObjectTranslucent.layer = Layers.Constructions;
                }
            }
            else
            {
                // Create some generic objects in hierarchy
                mModel = new GameObject();
                // Cables get the same mModel parent but their meshes are built by createCable.
                mModel.transform.parent = mObject.transform;
                mModel.name = "Connection Model";
                // Receives the midpoint and the horizontal direction so chunks and joints can be
                // laid along the tube's own axis.
                createCable(position, diff, connectionPosition1, connectionPosition2);
            }
            
            // Orient connection so that its right point to the next module
            float dy = connectionPosition2.y - connectionPosition1.y;
            // Yaw comes from the angle between +z and the horizontal span; pitch comes from the
            // height difference over that span.
            Vector3 floorDiff = new Vector3(diffConn.x, 0, diffConn.z);
            float angle = Vector3.Angle(new Vector3(0, 0, 1), floorDiff);
            // The sign is flipped because a positive x rotation tilts forward downward, so a
            // higher far end must give a negative pitch.
            float incline = -Mathf.Atan2(dy, floorDiff.magnitude) * 180 / Mathf.PI;
            // Vector3.Angle is unsigned (0 to 180), so the side is taken from x: a module2 due
            // west gives angle 90, then -90.
            if (position1.x > position2.x)
            {
                angle = -angle;
            }

            mObject.transform.rotation = Quaternion.Euler(new Vector3(0.0f, angle, 0.0f));
			// Only regular tubes are pitched; cables stay level and follow only the yaw.
			if (mConnectionType == ConnectionType.Regular)
			{
				mObject.transform.rotation *= Quaternion.Euler(new Vector3(incline, 0.0f, 0.0f));
			}
            mObject.transform.position = position;

            // Exterior connections are set to -1 and interior ones to 0; loading overwrites this
            // in deserialize.
            mOxygenIndicator.setValue(mLocation == Location.Exterior ? -1 : 0);

            // Trigger module geometry removal/addition
            if (mLocation == Location.Interior)
            {
                // Only interior connections make their modules rotate toward them.
                if (module1.hasFlag(ModuleFlags.AutoRotate))
                {
                    module1.autoRotate(this);
                }

                if (module2.hasFlag(ModuleFlags.AutoRotate))
                {
                    module2.autoRotate(this);
                }
            }

            // Refresh props
            module1.refreshProps();
            module2.refreshProps();

            // Flatten the terrain underneath this module
            // Note that we do this after called refreshProps() because the props should be already placed and the terrain painted
            TerrainGenerator terrainGenerator = Singleton<TerrainGenerator>.getInstance();
            // Flattening runs from points one unit inside each rim over a width of 1.6 times the
            // tube radius, then a circle of half the length around the centre is cleared.
            terrainGenerator.flatten(connectionPosition1 + diff, connectionPosition2 - diff, this.getRadius() * 1.6f, 0.0f);

            terrainGenerator.clearArea(this.getPosition(), this.getLength() * 0.5f);

			// Create navigation nodes
			createNavigationNodes(module1, module2);

            // Runs last so smoothing sees every mesh created above; createNavigationNodes just
            // before it also relies on the final transform for its right and forward vectors.
            mModel.calculateSmoothMeshRecursive();
        }

        /// <summary>
        /// New connections run init then postInit; the placement and built callbacks are not called
        /// here, unlike in the loading overload.
        /// </summary>
        public static Connection create(Module module1, Module module2)
        {
            Connection connection = new Connection(module1, module2);
            connection.init();
            connection.postInit();

            return connection;
        }

        /// <summary>
        /// Loading replaces init with deserialize, which also restores the oxygen value set in the
        /// constructor.
        /// </summary>
        public static Connection create(Module module1, Module module2, XmlNode node)
        {
            Connection connection = new Connection(module1, module2);
            connection.deserialize(node);
            connection.postInit();
            // onPlaced is always called, but onBuilt only for saved built connections, so
            // unfinished ones keep their nodes disabled and add no exterior blockers.
            if (connection.mState == BuildableState.Built)
            {
                connection.onPlaced();
                connection.onBuilt();
            }
            else
            {
                connection.onPlaced();
            }

            return connection;
        }

        /// <summary>
        /// Cables measure only horizontal distance and ignore the height difference, matching the
        /// level orientation set in the constructor.
        /// </summary>
        private void createCable(Vector3 refPosition, Vector3 refDirection, Vector3 pos1, Vector3 pos2)
        {
            Vector3 pos = new Vector3(pos1.x, 0, pos1.z);
            Vector3 target = new Vector3(pos2.x, 0, pos2.z);
            float dist = (pos - target).magnitude;
            float refLength = dist * 0.5f;
            // Cable pieces are rounded to the nearest count rather than up: 7.0 m gives
            // RoundToInt(2.33) = 2 pieces of 3.5 m each.
            int modelCount = Mathf.RoundToInt(dist / ModelLength);
            float modelPieceLength = dist / modelCount;

            GameObject prefabCableJoint = ResourceList.getInstance().PrefabCableJoint;

            CombineInstance[] floorTiles = new CombineInstance[modelCount];
            CombineInstance[] cableJointTiles = new CombineInstance[modelCount + 1];

            Vector3[] localPos = new Vector3[modelCount + 1];
            Vector3[] worldPos = new Vector3[modelCount + 1];

            for (int i = 0; i <= modelCount; i++)
            {
                // Local points run along z from -refLength to +refLength; world points are the
                // same offsets along refDirection from the midpoint.
                localPos[i] = new Vector3(0, 0, -refLength + i * modelPieceLength);
                worldPos[i] = refPosition + refDirection * (-refLength + i * modelPieceLength);
            }

            for (int i = 0; i < modelCount; i++)
            {
                // Each chunk spans two neighbouring points, and below one joint is placed at every
                // point, giving modelCount+1 joints.
                floorTiles[i] = createCableChunk(ResourceList.getInstance().PrefabCable, refPosition, refDirection, localPos[i], localPos[i + 1], worldPos[i], worldPos[i + 1]);
            }
            for (int i = 0; i <= modelCount; i++)
            {
                cableJointTiles[i] = createCableJoint(prefabCableJoint, refPosition, refDirection, localPos[i], worldPos[i]);
            }

            Material cableFloorMaterial = ResourceList.getInstance().Materials.Cable;
            mObjectFloor = createCorridorObject(floorTiles, cableFloorMaterial, "DomeFloor", mModel, "Cable", Layers.Constructions);
            // The box collider is added without explicit size, so Unity fits it to the combined
            // cable mesh bounds.
            mObjectFloor.AddComponent<BoxCollider>();
            
            Material cableBaseMaterial = ResourceList.getInstance().Materials.Cable;
            mObjectBase = createCorridorObject(cableJointTiles, cableBaseMaterial, "DomeBase", mModel, "CableJoints", Layers.Constructions);
        }

        /// <summary>
        /// Joints are placed at the local point flattened to y = 0, without rotation or scale.
        /// </summary>
        private CombineInstance createCableJoint(GameObject prefab, Vector3 refPosition, Vector3 refDirection, Vector3 pos, Vector3 worldPos)
        {
            pos.y = 0;
            return createCorridorTile(prefab, pos);
        }

        /// <summary>
        /// The chunk is centred between its points, aimed from pos1 to pos2, and stretched by the
        /// world distance over ModelLength, e.g. 3.5 / 3 ≈ 1.17.
        /// </summary>
        private CombineInstance createCableChunk(GameObject prefab, Vector3 refPosition, Vector3 refDirection, Vector3 pos1, Vector3 pos2, Vector3 worldPos1, Vector3 worldPos2)
        {
            float dist = (worldPos1 - worldPos2).magnitude;

            pos1.y = 0;
            pos2.y = 0;

            Vector3 chunkRotation = Quaternion.LookRotation(pos2 - pos1).eulerAngles;

            return createCorridorTile(prefab, (pos1 + pos2) * 0.5f, chunkRotation, new Vector3(1, 1, dist / ModelLength));
        }

        /// <summary>
        /// Requires the constructor to have set mModel, since physics on the generated geometry is
        /// disabled here.
        /// </summary>
        protected override void postInit()
        {
            base.postInit();

            // Interior connections are always named Corridor, even cables; exterior ones are named
            // Path or Cable by type.
            string moduleType = "Corridor";
            if (mLocation == Location.Exterior)
            {
				if (mConnectionType == ConnectionType.Regular)
				{
					moduleType = "Path";
				}
				else
				{
					moduleType = "Cable";
				}
            }

            mObject.name = "Connection " + mId + " (" + moduleType + ")";

            // Tinting follows naming and physics setup so it applies to the finished hierarchy.
            mModel.disablePhysics();
            updateTint();
        }

        // Create an object, name it, assign it a tag, a parent and create the tiles necessary to draw the mesh
        private GameObject createCorridorObject(CombineInstance[] tiles, Material material, string tag, GameObject parent, string name, int layer)
        {
            GameObject corridor = new GameObject();
            if (tag != null)
            {
                corridor.tag = tag;
            }
            corridor.transform.parent = parent.transform;
            corridor.name = name;
            corridor.layer = layer;

            // With null tiles the object is left as an empty, named node with no mesh or renderer.
            if (tiles != null)
            {
                MeshFilter meshFilter = corridor.AddComponent<MeshFilter>();
                meshFilter.mesh = new Mesh();
                // CombineMeshes bakes each tile's TRS matrix into the new mesh, so tiles end up in
                // this object's local space.
                meshFilter.mesh.CombineMeshes(tiles);

                MeshRenderer meshRenderer = corridor.AddComponent<MeshRenderer>();
                meshRenderer.material = material;
            }

            return corridor;
        }

        /// <summary>
        /// A zero vector passed as scale means "keep the prefab's own scale" in the full overload.
        /// </summary>
        private GameObject createCorridorObject(GameObject prefab, GameObject parent, string tag, Vector3 localPosition)
        {
            return createCorridorObject(prefab, parent, tag, localPosition, Vector3.zero, new Vector3());
        }

        private GameObject createCorridorObject(GameObject prefab, GameObject parent, string tag, Vector3 localPosition, Vector3 localRotation)
        {
            return createCorridorObject(prefab, parent, tag, localPosition, localRotation, new Vector3());
        }
        
        // Create an object, parent it, make its positions and rotation local and rename it
        private GameObject createCorridorObject(GameObject prefab, GameObject parent, string tag, Vector3 localPosition, Vector3 localRotation, Vector3 localScale)
        {
            // The instance keeps the prefab's scale unless a non-zero localScale is given, and its
            // name drops the "Prefab" text.
            GameObject corridor = Object.Instantiate(prefab);
            corridor.transform.parent = parent.transform;
            corridor.transform.localPosition = localPosition;
            corridor.transform.localRotation = Quaternion.Euler(localRotation);
            corridor.layer = Layers.Constructions;
            if (localScale != new Vector3())
            {
                corridor.transform.localScale = localScale;
            }
            corridor.name = prefab.name.Replace("Prefab", string.Empty);
            if (tag != null)
            {
                corridor.tag = tag;
            }

            return corridor;
        }
        
        // Create a meshfilter instance to be used when combining meshes to create a single mesh of a model
        private CombineInstance createCorridorTile(GameObject prefab, Vector3 position)
        {
            return createCorridorTile(prefab, position, Vector3.zero, new Vector3());
        }

        private CombineInstance createCorridorTile(GameObject prefab, Vector3 position, Vector3 rotation)
        {
            return createCorridorTile(prefab, position, rotation, new Vector3());
        }

        /// <summary>
        /// Builds a combine entry from the prefab's shared mesh plus a TRS matrix; the mesh is
        /// merged later by createCorridorObject.
        /// </summary>
        private CombineInstance createCorridorTile(GameObject prefab, Vector3 position, Vector3 rotation, Vector3 scale)
        {
            CombineInstance instance = new CombineInstance();
            // A zero scale is treated as unit scale so callers can omit it.
            if (scale == new Vector3())
            {
                scale = new Vector3(1, 1, 1);
            }
            instance.transform = Matrix4x4.TRS(position, Quaternion.Euler(rotation), scale);
            instance.mesh = prefab.GetComponent<MeshFilter>().sharedMesh;

            return instance;
        }

        // A connection can be either regular or cable depending on the modules it connects
        private ConnectionType calculateConnectionType(Module module1, Module module2)
        {
            ConnectionType connectionType = ConnectionType.Regular;

            // A cable is used when the modules have different locations and neither is
            // ExteriorOnly; an interior module linked to an ExteriorOnly one gets a regular
            // connection, which becomes an exterior path.
            if (module1.getLocation() != module2.getLocation() && (!module1.hasFlag(ModuleFlags.ExteriorOnly) && !module2.hasFlag(ModuleFlags.ExteriorOnly)))
            {
                connectionType = ConnectionType.Cable;
            }

            // Two cable modules are always joined by a cable
            if (module1.hasFlag(ModuleFlags.ModuleCable) && module2.hasFlag(ModuleFlags.ModuleCable))
            {
                connectionType = ConnectionType.Cable;
            }

            return connectionType;
        }

		// Create NavigationNodes where appropriate
		private void createNavigationNodes(Module module1, Module module2)
		{
			// We only generate interior navigation nodes for interior connections
			if (getLocation() == Location.Interior)
			{
				// Nodes are raised by FloorHeight and spread 0.4 m either side of the centre line,
				// one unit inside each end and three units inside.
				Vector3 connectionPosition = getPosition() + Vector3.up * FloorHeight;
				Vector3 right = mObject.transform.right * 0.4f;
				Vector3 forward = mObject.transform.forward;

				// Start and end of the tube follow the object's forward, which includes the
				// incline, so nodes follow a sloped corridor.
				Vector3 startPoint = connectionPosition - forward * mLength * 0.5f;
				Vector3 endPoint = connectionPosition + forward * mLength * 0.5f;

				Vector3 startPoint1 = startPoint + forward + right;
				Vector3 endPoint1 = endPoint - forward + right;
				Vector3 startPoint2 = startPoint + forward - right;
				Vector3 endPoint2 = endPoint - forward - right;

				// Each end looks up the module node nearest to each lane; the secondary node can
				// be the same as the primary one.
				NavigationNode module1PrimaryNavigationNode = module1.findClosestNavigationNode(startPoint1);
				NavigationNode module1SecondaryNavigationNode = module1.findClosestNavigationNode(startPoint2);
				NavigationNode module2PrimaryNavigationNode = module2.findClosestNavigationNode(endPoint1);
				NavigationNode module2SecondaryNavigationNode = module2.findClosestNavigationNode(endPoint2);

				// Without a primary node at both ends nothing is created and mNavigationNodes
				// stays empty.
				if (module1PrimaryNavigationNode != null && module2PrimaryNavigationNode != null)
				{
					// Create nodes
					addNode(startPoint1);
					addNode(endPoint1);
					addNode(startPoint + forward * 3 + right);
					addNode(endPoint - forward * 3 + right);
					addNode(startPoint2);
					addNode(endPoint2);
					addNode(startPoint + forward * 3 - right);
					addNode(endPoint - forward * 3 - right);

					// Link
					NavigationNode.link(module1PrimaryNavigationNode, mNavigationNodes[0]);
					NavigationNode.link(module1PrimaryNavigationNode, mNavigationNodes[4]);
					if (module1PrimaryNavigationNode != module1SecondaryNavigationNode && module1SecondaryNavigationNode != null)
					{
						NavigationNode.link(module1SecondaryNavigationNode, mNavigationNodes[0]);
						NavigationNode.link(module1SecondaryNavigationNode, mNavigationNodes[4]);
					}

					// The two first nodes converge to the last ones
					NavigationNode.link(mNavigationNodes[2], mNavigationNodes[6]);
					NavigationNode.link(mNavigationNodes[3], mNavigationNodes[7]);

					// The two first nodes converge to the middle ones
					NavigationNode.link(mNavigationNodes[0], mNavigationNodes[2]);
					NavigationNode.link(mNavigationNodes[1], mNavigationNodes[3]);
					// Only this middle link on the +right lane is one-way, while outer links are
					// two-way.
					NavigationNode.linkOneWay(mNavigationNodes[2], mNavigationNodes[3]);

					// The last nodes are all linked
					NavigationNode.link(mNavigationNodes[4], mNavigationNodes[6]);
					NavigationNode.link(mNavigationNodes[5], mNavigationNodes[7]);
					// This one-way link runs from 7 to 6, the opposite way along the tube to 2→3
					// on the other lane.
					NavigationNode.linkOneWay(mNavigationNodes[7], mNavigationNodes[6]);

					// Link module2 nodes
					NavigationNode.link(mNavigationNodes[1], module2PrimaryNavigationNode);
					NavigationNode.link(mNavigationNodes[5], module2PrimaryNavigationNode);
					if (module2PrimaryNavigationNode != module2SecondaryNavigationNode && module2SecondaryNavigationNode != null)
					{
						NavigationNode.link(mNavigationNodes[1], module2SecondaryNavigationNode);
						NavigationNode.link(mNavigationNodes[5], module2SecondaryNavigationNode);
					}
				}
			}
		}

		// Add node and make it disabled initially.
		private void addNode(Vector3 position)
		{
			// Nodes start disabled and are only enabled in onBuilt; the tag lets the graph
			// attribute them to this connection.
			NavigationNode navigationNode = NavigationGraph.getInterior().addNode(position);
			navigationNode.setEnabled(false);
			navigationNode.setTag(this);
			mNavigationNodes.Add(navigationNode);
		}

		// Calculate the point where the connection should connect with a module
		// given the position of another module
		private static Vector3 calculateConnectionPoint(Module module, Vector3 connectionPosition, float connectionRadius)
		{
			// Calculate closest point to the module
			float moduleRadius = module.getRadius();
			// Distance from the module centre to where a tube of half-width connectionRadius meets
			// the rim: radius 5 and tube radius 3 give sqrt(25 - 9) = 4.
			float dist = Mathf.Sqrt((moduleRadius * moduleRadius) - (connectionRadius * connectionRadius));
			Vector3 diff = connectionPosition - module.getPosition();
			diff.y = 0.0f;
			diff.Normalize();

			return module.getPosition() + diff * dist;
		}

        /// <summary>
        /// A connection is only ready for a builder once both end modules are built.
        /// </summary>
        public override bool isAwaitingBuilder()
        {
            return base.isAwaitingBuilder() && getModule1().isBuilt() && getModule2().isBuilt();
        }

        /// <summary>
        /// High priority when each end module is either already built or itself high priority.
        /// </summary>
        public override bool isHighPriorityConstruction()
        {
            Module module1 = getModule1();
            Module module2 = getModule2();

            return (module1.isHighPriorityConstruction() || module1.isBuilt()) && (module2.isHighPriorityConstruction() || module2.isBuilt());
        }

        /// <summary>
        /// Undoes onBuilt in reverse: nodes are removed from the interior graph, exterior blockers
        /// lifted and floor resources set back to exterior.
        /// </summary>
        public override void destroy()
        {
			if (mLocation == Location.Interior)
			{
				for (int i = 0; i < mNavigationNodes.Count; i++)
				{
					NavigationGraph.getInterior().removeNode(mNavigationNodes[i]);
				}
			}

			// Blockers are only removed when built because onBuilt is the only place that adds
			// them.
			if (mLocation == Location.Interior && isBuilt())
            {
                setExteriorGraphBlocked(false);
            }

            if (mObjectFloor != null && isBuilt() && mLocation == Location.Interior)
            {
                Collider collider = mObjectFloor.GetComponent<Collider>();
                Resource.setResourcesLocation(collider, Location.Exterior);
            }

            base.destroy();
        }
        
        public override void serialize(XmlNode parent, string name)
        {
            base.serialize(parent, name);

            // The base call appends this construction's node to parent, so LastChild is that node;
            // link ids are written in mLinks order, module1 first.
            XmlNode node = parent.LastChild;
            XmlNode linksNode = Serialization.createNode(node, "links");
            foreach (Construction construction in mLinks)
            {
                Serialization.serializeInt(linksNode, "id", construction.getId());
            }
        }

        public override Location getLocation()
        {
            return mLocation;
        }

        public override void deserialize(XmlNode node)
        {
            base.deserialize(node);

            // Restores the saved oxygen value over the constructor's default.
            mOxygenIndicator.setValue(Serialization.deserializeFloat(node["oxygen"]));
        }
        
        public override string getName()
        {
            return StringList.get("connection");
        }

        public override string getSubtitle()
        {
            // The size index is clamped to MaxSizeIndex, so only keys up to size_2 are used.
            return StringList.get("size_" + getSizeIndex());
        }

        public override bool isLinkable()
        {
            return false;
        }

        public override Texture2D getIcon()
        {
            return ResourceList.getInstance().Icons.Connection;
        }

        /// <summary>
        /// Connections only consume, so current generation equals the negative maximum from the
        /// length.
        /// </summary>
        public override int getPowerGeneration()
        {
            return getMaxPowerGeneration();
        }

        public override int getMaxPowerGeneration()
        {
            // Negative value means consumption; see the worked example at
            // PowerConsumptionPerMeter.
            return -PowerConsumptionPerMeter * (int)mLength;
        }

        public float getLength()
        {
            return mLength;
        }

        public override float getLongRadius()
        {
            return mLength * 0.5f;
        }

        /// <summary>
        /// Interior repairs reach half the length plus one unit; exterior ones use only the small
        /// radius.
        /// </summary>
        public override float getRepairRadius()
        {
            return getLocation() == Location.Interior ? getLongRadius() + 1.0f : getRadius();
        }

        public Module getModule1()
        {
            // Returns null when the first link is missing or not a Module.
            if (mLinks.Count >= 1 && mLinks[0] is Module)
            {
                return (Module)mLinks[0];
            }

            return null;
        }

        public Module getModule2()
        {
            if (mLinks.Count >= 2 && mLinks[1] is Module)
            {
                return (Module)mLinks[1];
            }

            return null;
        }


        /// <summary>
        /// Measures to the tube's axis segment, not to its surface.
        /// </summary>
        public override float distanceTo(Vector3 position)
        {
            Vector3 forward = mObject.transform.forward;
            Vector3 connectPosition = mObject.transform.position - mObject.transform.forward * mLength * 0.5f;
            Vector3 endPos = mObject.transform.position + mObject.transform.forward * mLength * 0.5f;
            // Projection on the axis from the start end: for a 10 m tube and a point 3 m to the
            // side of the middle, magn = 5 and the result is 3; beyond either end the nearer end
            // point is used.
            float magn = Vector3.Dot(position - connectPosition, forward);
            if (magn > 0 && magn < mLength)
            {
                Vector3 vec = (connectPosition + forward * magn) - position;
                return vec.magnitude;
            }
            else
            {
                Vector3 vec1 = connectPosition - position;
                return Mathf.Min(vec1.magnitude, (endPos - position).magnitude);
            }
        }

        /// <summary>
        /// Adding and removing must use the same positions and radius, so both directions share
        /// this sampling loop.
        /// </summary>
        private void setExteriorGraphBlocked(bool blocked)
        {
            NavigationGraph exteriorGraph = NavigationGraph.getExterior();
            Vector3 forward = mObject.transform.forward;
            Vector3 start = getPosition() - forward * 0.5f * mLength;
            // Samples stepCount+1 evenly spaced points including both ends: mLength 6.4 gives
            // stepCount 8 and nine points 0.8 m apart.
            int stepCount = 2 + (int)mLength;
            for (int i = 0; i <= stepCount; ++i)
            {
                float t = (float)i / stepCount;
                Vector3 position = start + forward * t * mLength;
                if (blocked)
                {
                    exteriorGraph.addBlocker(position, getRadius() * 1.5f);
                }
                else
                {
                    exteriorGraph.removeBlocker(position, getRadius() * 1.5f);
                }
            }
        }

        /// <summary>
        /// Only interior connections enable their nodes, block the exterior graph and hide module
        /// geometry.
        /// </summary>
        public override void onBuilt()
        {
            base.onBuilt();

            if (mLocation == Location.Interior)
            {
                setExteriorGraphBlocked(true);

                // Enable navigation nodes
				for (int i = 0; i < mNavigationNodes.Count; i++)
				{
					mNavigationNodes[i].setEnabled(true);
				}
				
                // Lock visibility runs after nodes are enabled because it disables the end nodes
                // of locked ends.
                updateLockVisibility();
                getModule1().removeGeometry(this);
                getModule2().removeGeometry(this);
            }

            initPowerDescription(getPowerGeneration());

            // Resources lying on the floor collider become interior; destroy sets them back to
            // exterior.
            if (getLocation() == Location.Interior && mObjectFloor != null)
            {
                Collider collider = mObjectFloor.GetComponent<Collider>();
                Resource.setResourcesLocation(collider, Location.Interior);
            }
        }

        /// <summary>
        /// Exterior connections report a lower height than interior ones of the same radius.
        /// </summary>
        public override float getHeight()
        {
            if (getLocation() == Location.Exterior)
            {
                return getRadius() + 0.5f;
            }

            return getRadius() + 1.5f;
        }

        public override float getVolume()
        {
            if (mLocation == Location.Interior)
            {
                float realRadius = getRadius();
                // Half a cylinder: radius 2 and length 6 give π · 6 · 4 · 0.5 ≈ 37.7.
                return Mathf.PI * mLength * realRadius * realRadius * 0.5f;
            }
            else
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// One metal is always needed; interior connections also need one bioplastic.
        /// </summary>
        public override ResourceAmounts calculateCost()
        {
            ResourceAmounts resourceAmounts = new ResourceAmounts(null);
            
            if (mLocation == Location.Interior)
            {
                resourceAmounts.add(TypeList<ResourceType, ResourceTypeList>.find<Bioplastic>(), 1);
            }
            
            resourceAmounts.add(TypeList<ResourceType, ResourceTypeList>.find<Metal>(), 1);
            
            return resourceAmounts;
        }

        public override void updateLockVisibility()
        {
            if (mLocation == Location.Interior)
            {
                Module module1 = getModule1();
                Module module2 = getModule2();
                // An end counts as locked if the connection or that module is locked; its door and
                // frame are visible when locked, when the module is ExteriorOnly or when mTopAlpha
                // is exactly 1.
                setEndLockVisible(module1, mLocked || module1.isLocked(), mLocked || module1.isLocked() || module1.hasFlag(ModuleFlags.ExteriorOnly) || mTopAlpha == 1.0f);
                setEndLockVisible(module2, mLocked || module2.isLocked(), mLocked || module2.isLocked() || module2.hasFlag(ModuleFlags.ExteriorOnly) || mTopAlpha == 1.0f);
            }
        }

        public void setEndLockVisible(Module module, bool locked, bool visible)
        {
            // Any module other than module1 maps to the far end.
            int index = module == getModule1() ? 0 : 1;
            if (mLocks[index] != null)
            {
                // A door shows only when its end is both visible and locked; the frame follows
                // visibility alone.
                mLocks[index].SetActive(visible && locked);
                mFrames[index].SetActive(visible);
				if (mNavigationNodes[index] != null)
				{
					// index and index+4 are the end nodes of both lanes (0 and 4 near module1, 1
					// and 5 near module2); they are enabled when unlocked regardless of
					// visibility.
					mNavigationNodes[index].setEnabled(!locked);
                    mNavigationNodes[index + 4].setEnabled(!locked);
				}
            }
        }
        
        // Lock or unlocks all doors in this connection
        public override void setLocked(bool locked)
        {
            // The change is measured before the base call updates mLocked.
            bool change = locked != mLocked;

            base.setLocked(locked);

            // Locked state can only change when doors are visible, so trigger update if it actually changed
            if (change)
            {
                updateLockVisibility();
            }
        }

        public override float getRadius()
        {
            return mRadius;
        }

        public override Vector3 getFloorPosition()
        {
            return mObject.transform.position + Vector3.up * FloorHeight;
        }

        public int getSizeIndex()
        {
            // Same clamp as the constructor's size choice, so subtitles and idle rules match the
            // prefab size used.
            return Mathf.Min(Mathf.Min(getModule1().getSizeIndex(), getModule2().getSizeIndex()), MaxSizeIndex);
        }

        public override Vector3 getRandomWalkablePosition()
        {
            // Random points stay on the centre line within 35% of the length either side of the
            // middle.
            float displayFactor = Random.Range(-0.35f, 0.35f);
            return getFloorPosition() + getTransform().forward * mLength * displayFactor;
        }

        public override bool getIdlePosition(out Vector3 position)
        {
            position = getFloorPosition();
            if (getSizeIndex() > 0)
            {
                float displayFactor = Random.Range(-0.35f, 0.35f);
                // Random.Range(0, 2) with ints returns 0 or 1, so the sideways offset is -1.5 or
                // +1.5; size 0 connections return false and only the centre floor position.
                position = getFloorPosition() + getTransform().forward * mLength * displayFactor + getTransform().right * (Random.Range(0, 2) * 3 - 1.5f);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Connections report only the ConnectionLink flag and no module flags.
        /// </summary>
        public override bool hasFlag(int flag)
        {
            if (flag == ModuleFlags.ConnectionLink)
            {
                return true;
            }

            return false;
        }

        public override Vector3 getBuildTarget(Vector3 currentPosition, out Vector3 direction)
        {
            Vector3 position = getPosition();
            Vector3 right = getTransform().right;
            float radius = getRadius();
            // Build targets sit 0.75 beyond the tube's side on either side.
            Vector3 position1 = position + right * (radius + 0.75f);
            Vector3 position2 = position - right * (radius + 0.75f);

            Vector3 diff = position1 - currentPosition;
            // The nearer side wins, and the returned direction points from that spot back toward
            // the centre line.
            if (diff.sqrMagnitude < (position2 - currentPosition).sqrMagnitude)
            {
                direction = -right;
                return position1;
            }
            else
            {
                direction = right;
                return position2;
            }
        }

        public override float getSignYOffset()
        {
            return getHeight() + 0.5f;
        }

        public override float getSignSize()
        {
            return 1.0f;
        }

        public override bool canBeDisabled()
        {
            return false;
        }

        /// <summary>
        /// Unbuilt connections recycle nothing; built ones return their full cost.
        /// </summary>
        public override ResourceAmounts calculateRecycleAmounts()
        {
            if (isBuilt())
            {
                return calculateCost();
            }
            else
            {
                return new ResourceAmounts(null);
            }
        }

        public override string getDescription()
        {
            string description = base.getDescription();
            if (Singleton<DebugManager>.getInstance().showExtraDescriptionInfo())
            {
                description += "Length: " + mLength + "\n";
            }

            return description;
        }

        public static bool canLink(Module m1, Module m2)
        {
            // Destroyed modules can never be linked, before any geometry test.
            if (m1.isDestroyed() || m2.isDestroyed())
            {
                return false;
            }

            Vector3 pos1 = m1.getPosition();
            Vector3 pos2 = m2.getPosition();
            return canLink(m1, m2, pos1, pos2);
        }

        // Check whether modules can be connected
        public static bool canLink(Module m1, Module m2, Vector3 position1, Vector3 position2)
        {
            // Always connect initial module with other modules
            if (m1.getLinkCount() == 0 && m2.getLinkCount() == 0 && mConstructions.Count > 2)
            {
                // Once more than two constructions exist, two modules that both have no links are
                // refused.
                return false;
            }

            // Never link a interior module with a other modules if there isn't any other interior module already linked
            if (getInteriorConstructionCount() > 1)
            {
                // With more than one interior construction, an interior module may not be linked
                // across locations while it has no links of its own.
                if (m1.getLocation() != m2.getLocation())
                {
                    if (m1.getLocation() == Location.Interior && m1.getLinkCount() == 0)
                    {
                        return false;
                    }
                    if (m2.getLocation() == Location.Interior && m2.getLinkCount() == 0)
                    {
                        return false;
                    }
                }
            }
            
            // If module has a single exit, only allow one interior connection
            if (m1.hasFlag(ModuleFlags.SingleExit) && m1.getInteriorLinkCount() >= 1 && !m2.getModuleType().isExterior())
            {
                // A SingleExit module with one interior link already only accepts exterior module
                // types.
                return false;
            }

            if (m2.hasFlag(ModuleFlags.SingleExit) && m2.getInteriorLinkCount() >= 1 && !m1.getModuleType().isExterior())
            {
                return false;
            }

            // Don't link twice
            if (m1.isLinkedTo(m2))
            {
                return false;
            }

            // Check distance
            if (((position1 - position2).magnitude - m1.getRadius() - m2.getRadius()) > MaxLength)
            {
                // Example: centres 30 apart with radii 4 and 5 leave a 21 m gap, which exceeds
                // MaxLength and is rejected.
                return false;
            }

            // Triple check that modules can be linked (sweep test - we do this to make sure, because sometimes we got sort of weird links going throug modules that don't really have space for it)
            if (!checkSweep(m1, m2, position1, position2))
            {
                return false;
            }

            // The sweep is run from both rims, since Unity's sphere casts skip colliders that
            // overlap the starting sphere.
            if (!checkSweep(m2, m1, position2, position1))
            {
                return false;
            }

            return true;
        }

        private static bool checkSweep(Module m1, Module m2, Vector3 pos1, Vector3 pos2)
        {
            // The sweep starts and ends on the module rims, so each module's own collider is
            // mostly outside the cast.
            Vector3 diff = (pos2 - pos1).normalized;
            pos1 += diff * m1.getRadius();
            pos2 -= diff * m2.getRadius();
            float dist = (pos2 - pos1).magnitude;
            // Sweep radius is half the smaller module radius, matching the regular tube radius
            // before the size cap.
            float radius = Mathf.Min(m1.getRadius(), m2.getRadius()) * 0.5f;
            RaycastHit[] raycastHits = Physics.SphereCastAll(pos1, radius, diff, dist, Layer.RaycastMask);
            if (raycastHits != null)
            {
                foreach (RaycastHit raycastHit in raycastHits)
                {
                    // Hits are judged by the root object, so any child collider of either module
                    // is allowed.
                    GameObject gameObject = raycastHit.collider.gameObject.transform.root.gameObject;

                    // Allow connecting with itself and either modules
                    if (gameObject != m1.getGameObject() && gameObject != m2.getGameObject())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Check if there is any connection in the map
        public static bool any()
        {
            // Linear scan over every construction; returns as soon as one connection is found.
            int constructionCount = mConstructions.Count;
            for (int i = 0; i < constructionCount; ++i)
            {
                Construction construction = mConstructions[i];
                if (construction is Connection)
                {
                    return true;
                }
            }

            return false;
        }

        // Check if there is any built connection in the map
        public static bool anyBuilt()
        {
            // Like any, but the connection must also be built.
            int constructionCount = mConstructions.Count;
            for (int i = 0; i < constructionCount; ++i)
            {
                Construction construction = mConstructions[i];
                if (construction is Connection && construction.isBuilt())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
