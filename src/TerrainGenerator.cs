/*
 * Builds a seeded 2000 by 2000 unit terrain as a 4 by 4 grid of Unity Terrain patches, then edits
 * those patches at runtime. startGeneration queues the stages in a Loader, and each generate()
 * call runs the next one. The stages share fields: they fill one 1025 by 1025 height array by
 * midpoint subdivision, apply planet offsets and craters, derive splat weights, foliage densities
 * and rocks, then clamp and smooth. generateAssets slices the arrays into patches and drops the
 * height and alpha arrays, and backdrops are placed last. After that, flattening, foliage and rock
 * clearing, and decal painting work on the live TerrainData of each patch a circle overlaps, while
 * update() shows or hides the outer ring of patches by camera view.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

using Planetbase;

namespace Planetbase
{
	public class TerrainGenerator : Singleton<TerrainGenerator>
	{
		// Terrain and its alpha maps should be square and sizes should be a power of 2
		private const int HeightmapSize = 1025;
		/// <summary>
		/// Also used as the last index (1024) of the 1025-wide heightmap.
		/// </summary>
		private const int AlphamapSize = 1024;
		private const int AlphaLayers = 4;
		/// <summary>
		/// calculateDetails samples heights every second cell, so 512 * 2 = 1024 covers the
		/// heightmap.
		/// </summary>
		private const int DetailSize = 512;
		private const int DetailLayers = 3;

		/// <summary>
		/// 4 patches of 500 units per side give TotalSize 2000.
		/// </summary>
		private const int PatchCountX = 4;
		/// <summary>
		/// Scaled by the quality level's LayerDistanceFactor when patches are built.
		/// </summary>
		private const float DetailDistance = 250f;
		private const float BaseMapDistance = 4000f;

		private const float TotalSize = 2000f;
		/// <summary>
		/// Vertical size of each TerrainData, so a normalized height of 1 is 150 units;
		/// calculateTextures also uses it to turn height differences into units.
		/// </summary>
		private const float Height = 150f;

		// Patch size:
		// One patch covers this many alphas: [AlphamapSize/PatchCountX]^2
		// Height map covers this many height values: [HeightmapSize/PatchCountX]^2
		private const int PatchHeightmapSize = 257;
		/// <summary>
		/// 257 = 1024/4 + 1, so patch i reads heights from i*256 and its last row is the next
		/// patch's first row, which keeps seams closed.
		/// </summary>
		private const int PatchAlphamapSize = 256;
		/// <summary>
		/// 512 / 4 detail cells per patch.
		/// </summary>
		private const int PatchDetailSize = 128;
		private const float PatchSize = 500f;

		/// <summary>
		/// Layer l holds 7 + l backdrops, so 7, 8 and 9 across the three rings.
		/// </summary>
		private const int BackdropLayers = 3;
		private const int BackdropsPerLayer = 7;
		private const float BackdropMinScale = 600f;
		private const float BackdropMaxScale = 1000f;
		private const float BackdropCloseDistance = 1420f;
		private const float BackdropFarDistance = 2500f;

		/// <summary>
		/// These indices match the alpha layers: calculateTextures writes layers 0 to 2, and layer
		/// 3 is only painted by decals.
		/// </summary>
		public const int TextureFlat1 = 0;
		public const int TextureFlat2 = 1;
		public const int TextureSlope = 2;
		public const int TextureFoundations = 3;

		/// <summary>
		/// Sentinel for unfilled heightmap cells, so iterateGeneration writes each cell once and
		/// shared edges keep their first value.
		/// </summary>
		private const float InvalidHeight = float.MaxValue;

		static PerformanceTimer mFlattenTimer = new PerformanceTimer("Terrain flattening", 0);
		static PerformanceTimer mDecalTimer = new PerformanceTimer("Terrain adding decals", 0);

		private int mSeed;

		/// <summary>
		/// Indexed [x, y] during generation; null once generateAssets has copied it into the
		/// patches.
		/// </summary>
		private float[,] mHeights;
		private float[,,] mAlphas;
		/// <summary>
		/// Indexed [x, y, layer]; densities for the three foliage layers.
		/// </summary>
		private int[,,] mDetails;

		private GameObject mTerrains;
		private GameObject mRocks;

		private Vector3 mLastCameraPosition = Vector3.zero;
		/// <summary>
		/// Vector2.one converts to (1, 1, 0). Together with the position field, this holds the
		/// camera pose of the last visibility pass.
		/// </summary>
		private Vector3 mLastCameraDirection = Vector2.one;

		private List<Bounds> mRockBounds = new List<Bounds>();

		/// <summary>
		/// Indexed [i, j], with i along world x and j along world z; patch (i, j) sits at (500i, 0,
		/// 500j).
		/// </summary>
		private Terrain[,] mTerrainGrid;
		
		/// <summary>
		/// One material instance shared by every backdrop.
		/// </summary>
		private Material mBackdropMaterial;

		/// <summary>
		/// Random displacement amplitude per recursion depth: none at depths 0 to 3, then 0.2
		/// halving down to depth 7, and getFactor gives 0 beyond the array.
		/// </summary>
		private static readonly float[] RandomFactors = new[] { 0f, 0f, 0f, 0f, 0.2f,  0.1f,  0.05f,  0.025f };
		/// <summary>
		/// Adds 0.25 only at depth 3, and only for squares far from the center.
		/// </summary>
		private static readonly float[] DistantRandomFactors = new[] { 0f, 0f, 0f, 0.25f };

		private Loader mLoader;

		/// <summary>
		/// Must be set before the initGeneration stage runs, since that stage seeds Random with it.
		/// </summary>
		public void setSeed( int seed )
		{
			mSeed = seed;
		}

		public Vector3 getCenter()
		{
			// (1000, 0, 1000), the middle of the 4 by 4 patch grid.
			return new Vector3( TotalSize*0.5f, 0f, TotalSize*0.5f );
		}

		/// <summary>
		/// Clears mTerrains, so hasTerrain returns false afterwards.
		/// </summary>
		public override void destroy()
		{
			base.destroy();

			var terrain = GameObject.Find( "Terrains" );
			if( null != terrain )
			{
				terrain.SetActive( false );
				Destroy( mTerrains );
			}

			mTerrains = null;
		}

		public void update()
		{
			var position = CameraManager.getInstance().getPosition();
			var direction = CameraManager.getInstance().getDirection();
			// Re-evaluates only when the camera has moved more than 10 units (squared distance
			// against 100) or turned by more than about 10 degrees (dot below 0.984).
			if( (mLastCameraPosition - position).sqrMagnitude > 10f*10f || Vector3.Dot( direction, mLastCameraDirection ) < 0.984f )
			{
				var camera = CameraManager.getInstance().getCamera().GetComponent< UnityEngine.Camera >();
				for( var i = 0; i < PatchCountX; ++i )
				{
					for( var j = 0; j < PatchCountX; ++j )
					{
						var terrain = mTerrainGrid[ i, j ];

						// Only the outer ring of patches (index 0 or 3) is toggled, so the four
						// central patches stay active.
						var shouldHide = i == 0 || j == 0 || i == 3 || j == 3;
						if( isTerrainVisible( terrain, camera ) )
						{
							if( shouldHide && !terrain.gameObject.activeSelf )
							{
								terrain.gameObject.SetActive( true );
							}
						}
						else
						{
							if( shouldHide && terrain.gameObject.activeSelf )
							{
								terrain.gameObject.SetActive( false );
							}
						}
					}
				}

				// Stored only after a pass, so small drifts add up until they cross a threshold.
				mLastCameraPosition = position;
				mLastCameraDirection = direction;
			}
		}

		/// <summary>
		/// Rough test: true if the camera is above the patch footprint, or if any footprint corner
		/// lies within 60 degrees of the camera's forward axis (dot above 0.5). A patch seen only
		/// through its interior, with every corner outside that cone, counts as hidden.
		/// </summary>
		private bool isTerrainVisible( Terrain terrain, Camera camera )
		{
			var terrainCorner = terrain.transform.position;
			var cameraDirection = camera.transform.forward;
			var cameraPosition = camera.transform.position;
			var patchCorners = new[]
			{
				terrainCorner,
				new Vector3( terrainCorner.x, 0, terrainCorner.z + PatchSize ),
				new Vector3( terrainCorner.x + PatchSize, 0, terrainCorner.z ),
				new Vector3( terrainCorner.x + PatchSize, 0, terrainCorner.z + PatchSize ),
			};

			var cameraOffset = cameraPosition - terrain.transform.position;
			if( cameraOffset.x >= 0f && cameraOffset.x <= PatchSize && cameraOffset.z >= 0f && cameraOffset.z <= PatchSize )
			{
				return true;
			}

			for( var i = 0; i < 4; i++ )
			{
				var normalizedDirectionToCorner = ( patchCorners[ i ] - cameraPosition ).normalized;
				var dot = Vector3.Dot( normalizedDirectionToCorner, cameraDirection );
				if( dot > 0.5f )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Order matters: each stage reads arrays that earlier stages fill. generateRocks creates
		/// mRocks, which generateAssets parents, and generateBackdrops parents under the mTerrains
		/// object that generateAssets creates.
		/// </summary>
		public void startGeneration()
		{
			mLoader = new Loader();

			mLoader.addStage( new Loader.Stage( initGeneration ) );
			mLoader.addStage( new Loader.Stage( mainGeneration ) );
			mLoader.addStage( new Loader.Stage( modifyHeights ) );
			mLoader.addStage( new Loader.Stage( generateCraters ) );
			mLoader.addStage( new Loader.Stage( calculateTextures ) );
			mLoader.addStage( new Loader.Stage( calculateDetails ) );
			mLoader.addStage( new Loader.Stage( generateRocks ) );
			mLoader.addStage( new Loader.Stage( clampTerrain ) );
			mLoader.addStage( new Loader.Stage( smooth ) );
			mLoader.addStage( new Loader.Stage( generateAssets ) );
			mLoader.addStage( new Loader.Stage( generateBackdrops ) );
			mLoader.addStage( new Loader.Stage( generationEnd ) );
		}

		/// <summary>
		/// Runs the next queued stage and passes back the Loader's result; the caller keeps calling
		/// it through generation.
		/// </summary>
		public bool generate()
		{
			return mLoader.runStage();
		}
		public bool generationEnd()
		{
			// Reseeds from the clock so random calls after generation no longer follow the terrain
			// seed.
			Random.seed = DateTime.Now.Millisecond;
			return true;
		}
		/// <summary>
		/// Needs mTerrains from generateAssets. Places rings of backdrop prefabs around the map
		/// center, facing inward.
		/// </summary>
		public bool generateBackdrops()
		{
			var backdropPrefabs = PlanetManager.getCurrentPlanet().getBackdrops();
			var backdrops = new GameObject();
			backdrops.transform.parent = mTerrains.transform;
			backdrops.name = "Backdrops";

			var terrainCenter = getCenter();

			if( null != backdrops )
			{
				for( var layerIndex = 0; layerIndex < BackdropLayers; ++layerIndex )
				{
					// layerIndex/2 gives 0, 0.5 and 1, so the rings sit at 1420, 1960 and 2500
					// units.
					var backdropDistance = Mathf.Lerp( BackdropCloseDistance, BackdropFarDistance, layerIndex/2f );
					var startingAngle = Random.Range( 0f, Mathf.PI*2f );

					var backdropCount = BackdropsPerLayer + layerIndex;
					for( var i = 0; i < backdropCount; ++i )
					{
						// Even spacing from a random start angle, plus up to 45 degrees of jitter;
						// the 7-piece inner ring is spaced about 51.4 degrees apart.
						var angle = startingAngle + Mathf.PI*2f*i/backdropCount + Random.Range( 0, Mathf.PI/4f );
						var x = backdropDistance*Mathf.Cos( angle );
						var y = backdropDistance*Mathf.Sin( angle );
						var backdrop = Instantiate( backdropPrefabs[ Random.Range( 0, backdropPrefabs.Length ) ] ) as GameObject;
						backdrop.transform.parent = backdrops.transform;
						backdrop.transform.position = terrainCenter + new Vector3( x, 0, y );
						// Each axis is scaled on its own between 600 and 1000, so shapes stretch
						// unevenly.
						backdrop.transform.localScale = new Vector3( Random.Range( BackdropMinScale, BackdropMaxScale ), Random.Range( BackdropMinScale, BackdropMaxScale ), Random.Range( BackdropMinScale, BackdropMaxScale ) );
						// Points the backdrop toward the terrain center, then adds a yaw of up to
						// ±10 degrees.
						backdrop.transform.forward = -new Vector3( x, 0, y ).normalized;
						backdrop.transform.rotation *= Quaternion.Euler( 0, Random.Range( -10f, 10f ), 0 );
						backdrop.name = "Backdrop" + layerIndex + "_" + i;

						var renderer = backdrop.GetComponent< Renderer >();
						// The first backdrop's material is cloned once, and every later backdrop
						// renderer is switched to that clone, whatever prefab it came from.
						if( null == mBackdropMaterial )
						{
							mBackdropMaterial = GameObject.Instantiate( renderer.sharedMaterial );
						}

						renderer.sharedMaterial = mBackdropMaterial;

						// The nearest ring is shrunk to 75%.
						if( 0 == layerIndex )
						{
							backdrop.transform.localScale *= 0.75f;
						}
					}
				}
			}

			return true;
		}
		/// <summary>
		/// Needs mHeights, mAlphas and mDetails filled and mRocks created by the earlier stages.
		/// Builds one TerrainData and Terrain per patch, then links the neighbours.
		/// </summary>
		public bool generateAssets()
		{
			var terrainSize = PatchCountX;

			mTerrains = new GameObject();
			mTerrains.name = "Terrains";
			mRocks.transform.parent = mTerrains.transform;
			mTerrainGrid = new Terrain[ terrainSize, terrainSize ];

			// Done before slicing so alpha weights agree on both sides of each patch border.
			fuseAlphas();

			// Splatmaps
			var terrainPlanet = PlanetManager.getCurrentPlanet();
			var splatMaps = new SplatPrototype[ AlphaLayers ];
			for( var i = 0; i < AlphaLayers; i++ )
			{
				splatMaps[ i ] = new SplatPrototype();
				splatMaps[ i ].texture = terrainPlanet.loadTexture( (Planet.TerrainTexture)i );
				splatMaps[ i ].normalMap = terrainPlanet.loadNormalMap( (Planet.TerrainTexture)i );

				var terrainTileSize = Singleton< EnvironmentManager >.getInstance().getTerrainTileSize();
				splatMaps[ i ].tileSize = new Vector2( terrainTileSize, terrainTileSize );
			}

			// Foliage
			var detailMeshes = PlanetManager.getCurrentPlanet().getDefinition().DetailMeshes;
			var detailMap = new DetailPrototype[ DetailLayers ];
			// Bounded by both counts, so if the planet has fewer than three meshes the remaining
			// prototype entries stay null.
			for( var i = 0; i < DetailLayers && i < detailMeshes.Length; i++ )
			{
				var color = detailMeshes[ i ].getFirstMaterial().color;

				var detail = new DetailPrototype();
				detail.prototype = detailMeshes[ i ];
				detail.renderMode = DetailRenderMode.VertexLit;
				detail.usePrototypeMesh = true;
				detail.dryColor = color;
				detail.healthyColor = color;
				detail.noiseSpread = 1.0f;
				detailMap[ i ] = detail;
				detail.minWidth = 1.0f;
				detail.maxWidth = 2.5f;
				detail.minHeight = 1.0f;
				detail.maxHeight = 2.5f;
			}

			var settings = ExtraQualitySettings.getQualityLevelSettings();

			var material = GameObject.Instantiate( ResourceList.getInstance().Materials.Terrain );
			for( var i = 0; i < terrainSize; i++ )
			{
				for( var j = 0; j < terrainSize; j++ )
				{
					var terrainData = new TerrainData();
					terrainData.heightmapResolution = PatchHeightmapSize;
					terrainData.alphamapResolution = PatchAlphamapSize;
					terrainData.baseMapResolution = PatchAlphamapSize;
					terrainData.SetDetailResolution( PatchDetailSize, 8 );
					terrainData.splatPrototypes = splatMaps;
					terrainData.detailPrototypes = detailMap;
					terrainData.size = new Vector3( PatchSize, Height, PatchSize );
					// For patch (1, 2) this reads mHeights from x 256 and y 512, 257 samples each
					// way, with the block transposed into the row-by-z layout that TerrainData
					// takes.
					terrainData.SetHeights( 0, 0, getHeights( i*PatchAlphamapSize, j*PatchAlphamapSize, PatchHeightmapSize ) );
					terrainData.SetAlphamaps( 0, 0, getAlphas( i*PatchAlphamapSize, j*PatchAlphamapSize, PatchAlphamapSize, AlphaLayers ) );
					for( var layer = 0; layer < DetailLayers; layer++ )
					{
						terrainData.SetDetailLayer( 0, 0, layer, getDetails( i*PatchDetailSize, j*PatchDetailSize, PatchDetailSize, layer ) );
					}

					terrainData.name = "Terrain Data (" + i + "," + j + ")";

					var terrainObject = Terrain.CreateTerrainGameObject( terrainData );
					// Terrain patches go on layer 8.
					terrainObject.layer = 8;
					terrainObject.transform.parent = mTerrains.transform;
					terrainObject.isStatic = false;
					var terrain = terrainObject.GetComponent< Terrain >();
					terrain.transform.position = new Vector3( PatchSize*i, 0, PatchSize*j );
					terrain.name = "Terrain (" + i + ", " + j + ")";
					terrain.castShadows = false;
					terrain.basemapDistance = BaseMapDistance;
					terrain.detailObjectDistance = DetailDistance*settings.LayerDistanceFactor;
					terrain.detailObjectDensity = 0.75f;
					terrain.heightmapPixelError = 2.0f;
					terrain.materialType = Terrain.MaterialType.Custom;
					terrain.materialTemplate = material;
					// Overrides the fixed 2.0 set above with the quality level's value.
					terrain.heightmapPixelError = settings.TerrainPixelError;
					mTerrainGrid[ i, j ] = terrain;
				}
			}

			// Left and right run along i (world x), bottom and top along j (world z), so Unity can
			// match detail levels across seams.
			for( var i = 0; i < terrainSize; i++ )
			{
				for( var j = 0; j < terrainSize; j++ )
				{
					var left = ( i > 0 ) ? mTerrainGrid[ i - 1, j ] : null;
					var right = ( i < terrainSize - 1 ) ? mTerrainGrid[ i + 1, j ] : null;
					var bottom = ( j > 0 ) ? mTerrainGrid[ i, j - 1 ] : null;
					var top = ( j < terrainSize - 1 ) ? mTerrainGrid[ i, j + 1 ] : null;

					mTerrainGrid[ i, j ].SetNeighbors( left, top, right, bottom );
				}
			}

			// Later edits go through each patch's TerrainData; mDetails is kept.
			mHeights = null;
			mAlphas = null;

			return true;
		}

		/// <summary>
		/// At each inner patch border (256, 512, 768), copies the border line's weights to the
		/// lines on both sides. Patch 0 ends at column 255 and patch 1 starts at 256, so making 255
		/// and 257 equal to 256 gives matching colours across the seam. The first loop works along
		/// the second index and the second loop along the first.
		/// </summary>
		private void fuseAlphas()
		{
			for( var x = PatchAlphamapSize; x < AlphamapSize; x += PatchAlphamapSize )
			{
				for( var y = 0; y < AlphamapSize; y++ )
				{
					for( var layer = 0; layer < AlphaLayers; layer++ )
					{
						var alpha = mAlphas[ y, x, layer ];
						mAlphas[ y, x - 1, layer ] = alpha;
						mAlphas[ y, x + 1, layer ] = alpha;
					}
				}
			}

			for( var y = PatchAlphamapSize; y < AlphamapSize; y += PatchAlphamapSize )
			{
				for( var x = 0; x < AlphamapSize; x++ )
				{
					for( var layer = 0; layer < AlphaLayers; layer++ )
					{
						var alpha = mAlphas[ y, x, layer ];
						mAlphas[ y - 1, x, layer ] = alpha;
						mAlphas[ y + 1, x, layer ] = alpha;
					}
				}
			}
		}

		/// <summary>
		/// Copies a size by size block starting at (x, y), transposed so the result is [y offset, x
		/// offset].
		/// </summary>
		private float[,] getHeights( int x, int y, int size )
		{
			var heights = new float[ size, size ];

			for( var i = 0; i < size; i++ )
			{
				for( var j = 0; j < size; j++ )
				{
					heights[ i, j ] = mHeights[ x + j, y + i ];
				}
			}

			return heights;
		}

		/// <summary>
		/// Same transposed slicing as getHeights, carried over every alpha layer.
		/// </summary>
		private float[,,] getAlphas( int x, int y, int size, int layers )
		{
			var alphas = new float[ size, size, layers ];

			for( var i = 0; i < size; i++ )
			{
				for( var j = 0; j < size; j++ )
				{
					for( var layer = 0; layer < layers; layer++ )
					{
						alphas[ i, j, layer ] = mAlphas[ x + j, y + i, layer ];
					}
				}
			}

			return alphas;
		}

		/// <summary>
		/// Same transposed slicing for one foliage layer.
		/// </summary>
		private int[,] getDetails( int x, int y, int size, int layer )
		{
			var details = new int[ size, size ];

			for( var i = 0; i < size; i++ )
			{
				for( var j = 0; j < size; j++ )
				{
					details[ i, j ] = mDetails[ x + j, y + i, layer ];
				}
			}

			return details;
		}

		private bool initGeneration()
		{
			// Ensure that the landing spot will be the same (terrain center)
			Random.seed = mSeed;
			mHeights = new float[ HeightmapSize, HeightmapSize ];
			for( var i = 0; i < HeightmapSize; i++ )
			{
				for( var j = 0; j < HeightmapSize; j++ )
				{
					// Every cell starts unfilled, so subdivision writes each cell only once.
					mHeights[ j, i ] = InvalidHeight;
				}
			}

			// The four corners are set to 0 and are the only starting values for subdivision;
			// index 1024 is the last of 1025.
			mHeights[ 0, 0 ] = 0;
			mHeights[ 0, AlphamapSize ] = 0;
			mHeights[ AlphamapSize, 0 ] = 0;
			mHeights[ AlphamapSize, AlphamapSize ] = 0;

			return true;
		}
		/// <summary>
		/// Limits heights to the 0 to 1 range TerrainData accepts, so negative valleys become flat
		/// at 0. Textures, foliage and rocks were already derived from the unclamped values.
		/// </summary>
		private bool clampTerrain()
		{
			for( var x = 0; x < HeightmapSize; x++ )
			{
				for( var y = 0; y < HeightmapSize; y++ )
				{
					mHeights[ x, y ] = Mathf.Clamp01( mHeights[ x, y ] );
				}
			}

			return true;
		}

		/// <summary>
		/// Separable blur with weights 0.25, 0.5, 0.25, along the first index and then the second;
		/// for example 0, 1, 0 becomes 0.5 in the middle. Border cells on each axis keep their
		/// values.
		/// </summary>
		private bool smooth()
		{
			var newHeights = (float[,])mHeights.Clone();
			var length = HeightmapSize;
			for( var x = 0; x < length; x++ )
			{
				for( var y = 1; y < length - 1; y++ )
				{
					newHeights[ y, x ] = 0.25f*mHeights[ y - 1, x ] + 0.5f*mHeights[ y, x ] + 0.25f*mHeights[ y + 1, x ];
				}
			}
			// The second pass reads the first pass's result while writing into the other array.
			mHeights = (float[,])newHeights.Clone();
			for( var y = 0; y < length; y++ )
			{
				for( var x = 1; x < length - 1; x++ )
				{
					newHeights[ y, x ] = 0.25f*mHeights[ y, x - 1 ] + 0.5f*mHeights[ y, x ] + 0.25f*mHeights[ y, x + 1 ];
				}
			}

			mHeights = newHeights;

			return true;
		}

		public void updateNavigation()
		{
			// Every rock child is registered, active or not, with radius bounds.extents.x.
			var count = mRocks.transform.childCount;
			for( var i = 0; i < count; i++ )
			{
				var child = mRocks.transform.GetChild( i ).gameObject;

				var bounds = getRockBounds( child );
				var navigationGraph = NavigationGraph.getExterior();
				navigationGraph.addBlocker( bounds.center, bounds.extents.x );
			}
		}

		private bool mainGeneration()
		{
			// Starts from the whole 1025-wide square at depth 0.
			iterateGeneration( 0, 0, HeightmapSize, 0 );

			return true;
		}

		/// <summary>
		/// Midpoint displacement. Each square of odd size 2^k+1 fills its four edge midpoints and
		/// its center from corner averages, plus noise of ±factor and gradientFactor, then recurses
		/// into four quadrants that share edges. Sizes go 1025, 513, 257 down to 3 and then 2,
		/// where there is no midpoint and the recursion stops.
		/// </summary>
		private void iterateGeneration( int x, int y, int size, int depth )
		{
			if( size > 2 )
			{
				// With an even size, halfLength would not be a true midpoint.
				if( size%2 != 1 )
				{
					Debug.LogWarning( "Size should be an odd number but it is:" + size );
				}

				// Use a factor which decreases as we reach lower levels
				var factor = getFactor( depth, RandomFactors );

				// Distance factor will make terrain less chaotic the further you get from the landing spot
				// It should create a bowl shape around the center like a mountain top
				var terrainSize = HeightmapSize;
				var center = terrainSize*0.5f;
				var sizeCenter = size*0.5f;
				// Distance from the square's center to the map center, divided by 512.5, minus
				// 0.5, clamped to 0..1. It is 0 within about 256 cells of the center; a square
				// centered 400 cells out gets about 0.28.
				var distanceFactor = Mathf.Clamp01( ( new Vector3( x + sizeCenter, 0, y + sizeCenter ) - new Vector3( center, 0, center ) ).magnitude/center - 0.5f );
				var gradientFactor = 0f;
				var length = size;
				// Only depths 3 and 4 get this upward bias of up to 0.2, which rises with distance
				// and raises the outer ground into a bowl.
				if( depth >= 3 && depth <= 4 )
				{
					gradientFactor = Mathf.Clamp01( distanceFactor )*0.2f;
				}

				if( distanceFactor > 0.25f )
				{
					factor += getFactor( depth, DistantRandomFactors );
				}

				var endX = x + size - 1;
				var endY = y + size - 1;
				var v1 = mHeights[ x, y ];
				var v2 = mHeights[ x, endY ];
				var v3 = mHeights[ endX, y ];
				var v4 = mHeights[ endX, endY ];

				// Integer halving: for size 1025, newLength is 512, newSize is 513, and endX is x
				// + 1024.
				var newLength = length/2;
				var newSize = newLength + 1;
				var halfLength = newLength;

				// A midpoint already set by a neighbouring square is kept, so shared edges stay
				// continuous.
				if( mHeights[ x, y + halfLength ] == InvalidHeight )
				{
					mHeights[ x, y + halfLength ] = ( v1 + v2 )*0.5f + Random.Range( -factor, factor ) + gradientFactor;
				}

				if( mHeights[ endX, y + halfLength ] == InvalidHeight )
				{
					mHeights[ endX, y + halfLength ] = ( v3 + v4 )*0.5f + Random.Range( -factor, factor ) + gradientFactor;
				}

				if( mHeights[ x + halfLength, y ] == InvalidHeight )
				{
					mHeights[ x + halfLength, y ] = ( v1 + v3 )*0.5f + Random.Range( -factor, factor ) + gradientFactor;
				}

				if( mHeights[ x + halfLength, endY ] == InvalidHeight )
				{
					mHeights[ x + halfLength, endY ] = ( v2 + v4 )*0.5f + Random.Range( -factor, factor ) + gradientFactor;
				}

				if( mHeights[ x + halfLength, y + halfLength ] == InvalidHeight )
				{
					// The center uses the mean of all four corners.
					mHeights[ x + halfLength, y + halfLength ] = ( v1 + v3 + v2 + v4 )*0.25f + Random.Range( -factor, factor ) + gradientFactor;
				}

				// The recursion order sets the order of Random calls, so reordering these calls
				// changes the terrain produced by a given seed.
				iterateGeneration( x, y, newSize, depth + 1 );
				iterateGeneration( x, y + halfLength, newSize, depth + 1 );
				iterateGeneration( x + halfLength, y, newSize, depth + 1 );
				iterateGeneration( x + halfLength, y + halfLength, newSize, depth + 1 );
			}
		}

		/// <summary>
		/// flattenRadius limits the height change, while radius limits foliage and rock clearing
		/// and the decal.
		/// </summary>
		public void addFoundations( Vector3 position, float radius, float flattenRadius, float height )
		{
			flatten( position, flattenRadius, height );
			clearDetails( position, radius );
			clearRocks( position, radius );
			addDecalTexture( position, radius, TextureFoundations );
		}

		public void clearArea( Vector3 position, float radius )
		{
			clearDetails( position, radius );
			clearRocks( position, radius );
		}

		/// <summary>
		/// Height is in normalized TerrainData units, 0 to 1 of Height. Flattens a circle on every
		/// patch it overlaps, then re-snaps navigation nodes.
		/// </summary>
		public void flatten( Vector3 position, float radius, float height )
		{
			mFlattenTimer.start();

			// Determine how many pieces will be affected
			var xpos = ( int )( ( position.x - radius )/PatchSize );
			var ypos = ( int )( ( position.z - radius )/PatchSize );
			var xpos2 = ( int )( ( position.x + radius )/PatchSize );
			var ypos2 = ( int )( ( position.z + radius )/PatchSize );

			// Flatten in every affected terrain
			var terrain1 = mTerrainGrid[ xpos, ypos ];
			flattenSurface( terrain1, position, radius, height );

			if( xpos != xpos2 )
			{
				var terrain2 = mTerrainGrid[ xpos2, ypos ];
				flattenSurface( terrain2, position, radius, height );
			}

			if( ypos != ypos2 )
			{
				var terrain3 = mTerrainGrid[ xpos, ypos2 ];
				flattenSurface( terrain3, position, radius, height );
			}

			if( ( xpos != xpos2 ) && ( ypos != ypos2 ) )
			{
				var terrain4 = mTerrainGrid[ xpos2, ypos2 ];
				flattenSurface( terrain4, position, radius, height );
			}

			NavigationGraph.getExterior().snapNodesToFloor( position, radius );
			mFlattenTimer.check( "Terrain flattening surface at pos: " + position + ", radius: " + radius, 4 );
		}

		/// <summary>
		/// Stamps circles every 0.75 * radius so they overlap. With length 10 and radius 4, stamps
		/// fall at 0, 3, 6 and 9, and position2 itself is not stamped. Radius must be positive or
		/// the loop never advances.
		/// </summary>
		public void flatten( Vector3 position, Vector3 position2, float radius, float height )
		{
			mFlattenTimer.start();

			var length = ( position2 - position ).magnitude;
			var path = ( position2 - position ).normalized;
			for( var i = 0.0f; i < length; i += radius*0.75f )
			{
				flatten( position + path*i, radius, height );
			}

			mFlattenTimer.check( "Terrain flattening line, radius: " + radius, 4 );
		}

		public void addDecalTexture( Vector3 position, float radius, int texture )
		{
			mDecalTimer.start();

			// Does nothing before generateAssets has built the grid.
			if( null != mTerrainGrid )
			{
				var xpos = ( int )( ( position.x - radius )/PatchSize );
				var ypos = ( int )( ( position.z - radius )/PatchSize );
				var xpos2 = ( int )( ( position.x + radius )/PatchSize );
				var ypos2 = ( int )( ( position.z + radius )/PatchSize );

				var terrain1 = mTerrainGrid[ xpos, ypos ];
				addTexture( terrain1, position, radius, texture );

				if( xpos != xpos2 )
				{
					var terrain2 = mTerrainGrid[ xpos2, ypos ];
					addTexture( terrain2, position, radius, texture );
				}

				if( ypos != ypos2 )
				{
					var terrain3 = mTerrainGrid[ xpos, ypos2 ];
					addTexture( terrain3, position, radius, texture );
				}

				if( ( xpos != xpos2 ) && ( ypos != ypos2 ) )
				{
					var terrain4 = mTerrainGrid[ xpos2, ypos2 ];
					addTexture( terrain4, position, radius, texture );
				}
			}

			mDecalTimer.check( "Adding terrain decals", 3 );
		}

		/// <summary>
		/// Deactivates each active rock whose center is closer than radius + extents.x + 2, and
		/// removes its navigation blocker. The squared limit is the expanded (radius +
		/// maxRadiusSize)^2: radius 10 with extents.x 3 gives 225.
		/// </summary>
		private void clearRocks( Vector3 position, float radius )
		{
			for( int count = mRocks.transform.childCount, i = 0; i < count; i++ )
			{
				var child = mRocks.transform.GetChild( i ).gameObject;

				var bounds = getRockBounds( child );
				var maxRadiusSize = bounds.extents.x + 2f;
				var sqrCollisionDistance = radius*radius + maxRadiusSize*maxRadiusSize + 2*maxRadiusSize*radius;
				if( child.activeSelf )
				{
					var offset = child.transform.position - position;
					if( offset.sqrMagnitude < sqrCollisionDistance )
					{
						child.SetActive( false );

						var navigationGraph = NavigationGraph.getExterior();
						navigationGraph.removeBlocker( bounds.center, bounds.extents.x );
					}
				}
			}
		}

		/// <summary>
		/// Scales the mesh extents by the object's scale, then sets both horizontal extents to the
		/// larger one times √2, giving a square footprint that holds the rock at any yaw.
		/// </summary>
		public Bounds getRockBounds( GameObject gameObject )
		{
			var center = gameObject.transform.position;
			var extents = Vector3.Scale( gameObject.GetComponent<MeshFilter>().mesh.bounds.extents, gameObject.transform.localScale );
			extents.z = extents.x = Mathf.Max( extents.x, extents.z )*Mathf.Sqrt( 2f );
			var bounds = new Bounds();
			bounds.center = center;
			bounds.extents = extents;

			return bounds;
		}

		/// <summary>
		/// Same patch selection as flatten; skipped while the grid does not exist.
		/// </summary>
		private void clearDetails( Vector3 position, float radius )
		{
			mDecalTimer.start();

			if( null != mTerrainGrid )
			{
				var xpos = ( int )( ( position.x - radius )/PatchSize );
				var ypos = ( int )( ( position.z - radius )/PatchSize );
				var xpos2 = ( int )( ( position.x + radius )/PatchSize );
				var ypos2 = ( int )( ( position.z + radius )/PatchSize );

				var terrain1 = mTerrainGrid[ xpos, ypos ];
				clearDetails( terrain1, position, radius );
				if( xpos != xpos2 )
				{
					var terrain2 = mTerrainGrid[ xpos2, ypos ];
					clearDetails( terrain2, position, radius );
				}

				if( ypos != ypos2 )
				{
					var terrain3 = mTerrainGrid[ xpos, ypos2 ];
					clearDetails( terrain3, position, radius );
				}

				if( ( xpos != xpos2 ) && ( ypos != ypos2 ) )
				{
					var terrain4 = mTerrainGrid[ xpos2, ypos2 ];
					clearDetails( terrain4, position, radius );
				}
			}

			mDecalTimer.check( "Clear details", 3 );
		}

		/// <summary>
		/// Works in patch-local units. The sampled window spans ±2 * radius; with radius 10 that is
		/// about ±10.3 samples at 500/256 ≈ 1.95 units each, and the distance test limits writes to
		/// the circle.
		/// </summary>
		private void flattenSurface( Terrain terrain, Vector3 position, float radius, float height )
		{
			var terrainData = terrain.terrainData;
			position -= terrain.transform.position;

			// Get heights affected by circle around that position
			var alphaRadius = PatchHeightmapSize*2*radius/PatchSize;
			var alphaDiameter = Mathf.RoundToInt( alphaRadius*2 );
			var xbase = Mathf.RoundToInt( PatchHeightmapSize*position.x/PatchSize - alphaRadius );
			var ybase = Mathf.RoundToInt( PatchHeightmapSize*position.z/PatchSize - alphaRadius );
			var terrainSizeDivAlpha = PatchSize/( PatchHeightmapSize - 1 );

			// clamp on alphas
			var xend = Mathf.Clamp( xbase + alphaDiameter, 0, PatchHeightmapSize );
			var yend = Mathf.Clamp( ybase + alphaDiameter, 0, PatchHeightmapSize );
			xbase = Mathf.Clamp( xbase, 0, PatchAlphamapSize );
			ybase = Mathf.Clamp( ybase, 0, PatchAlphamapSize );

			var width = xend - xbase;
			var depth = yend - ybase;

			var modifiedTerrain = false;
			if( width > 0 && depth > 0 )
			{
				// The returned array is indexed [z, x], so i runs along z and j along x.
				var heights = terrainData.GetHeights( xbase, ybase, width, depth );
				var statCoord = new Vector3( position.x, 0, position.z );
				var coord = Vector3.zero;
				var invRadius = 1.0f/radius;
				for( var i = 0; i < depth; i++ )
				{
					for( var j = 0; j < width; j++ )
					{
						coord.x = ( j + xbase )*terrainSizeDivAlpha;
						coord.z = ( i + ybase )*terrainSizeDivAlpha;
						var distance = ( coord - statCoord ).magnitude*invRadius;

						// Only samples strictly inside the circle that differ by more than 0.0001
						// are written, so an already flat area issues no SetHeights.
						if( distance < 1.0f && Mathf.Abs( heights[ i, j ] - height ) > 0.0001f )
						{
							heights[ i, j ] = height;
							modifiedTerrain = true;
						}
					}
				}

				if( modifiedTerrain )
				{
					terrainData.SetHeights( xbase, ybase, heights );
				}
			}
		}

		/// <summary>
		/// Position is in detail cells (500/128 ≈ 3.9 units), but the window radius uses 256, so it
		/// spans about ±2 * radius; the distance test clears only the circle. Every layer is
		/// written back, whether or not it changed.
		/// </summary>
		private void clearDetails( Terrain terrain, Vector3 position, float radius )
		{
			var terrainData = terrain.terrainData;
			position -= terrain.transform.position;

			// Get heights affected by circle around that position
			var alphaRadius = PatchAlphamapSize*radius/PatchSize;
			var alphaDiameter = Mathf.RoundToInt( alphaRadius*2 );
			var xbase = Mathf.RoundToInt( PatchDetailSize*position.x/PatchSize - alphaRadius );
			var ybase = Mathf.RoundToInt( PatchDetailSize*position.z/PatchSize - alphaRadius );
			var terrainSizeDivAlpha = PatchSize/( PatchDetailSize - 1 );

			// clamp on alphas
			var xend = Mathf.Clamp( xbase + alphaDiameter, 0, PatchDetailSize );
			var yend = Mathf.Clamp( ybase + alphaDiameter, 0, PatchDetailSize );
			xbase = Mathf.Clamp( xbase, 0, PatchDetailSize - 1 );
			ybase = Mathf.Clamp( ybase, 0, PatchDetailSize - 1 );

			var width = xend - xbase;
			var depth = yend - ybase;

			if( width > 0 && depth > 0 )
			{
				for( var layer = 0; layer < DetailLayers; layer++ )
				{
					var details = terrainData.GetDetailLayer( xbase, ybase, width, depth, layer );
					var statCoord = new Vector3( position.x, 0, position.z );
					var coord = Vector3.zero;
					var invRadius = 1.0f/radius;
					for( var i = 0; i < depth; i++ )
					{
						for( var j = 0; j < width; j++ )
						{
							coord.x = ( j + xbase )*terrainSizeDivAlpha;
							coord.z = ( i + ybase )*terrainSizeDivAlpha;
							var distance = ( coord - statCoord ).magnitude*invRadius;

							if( distance < 1.0f )
							{
								details[ i, j ] = 0;
							}
						}
					}

					terrainData.SetDetailLayer( xbase, ybase, layer, details );
				}
			}
		}

		/// <summary>
		/// Window of ±radius in alpha cells (256 * radius / 500), with cells about 1.96 units
		/// apart.
		/// </summary>
		private void addTexture( Terrain terrain, Vector3 position, float radius, int textureIndex )
		{
			var terrainData = terrain.terrainData;

			position -= terrain.transform.position;

			// Get alphas affected by circle around that position
			var alphaRadius = PatchAlphamapSize*radius/PatchSize;
			var alphaDiameter = Mathf.RoundToInt( alphaRadius*2 );
			var alphaXBase = Mathf.RoundToInt( PatchAlphamapSize*position.x/PatchSize - alphaRadius );
			var alphaYBase = Mathf.RoundToInt( PatchAlphamapSize*position.z/PatchSize - alphaRadius );

			// Get alpha in local coords
			var size = terrainData.size;
			var terrainSizeDivAlpha = size.x/( PatchAlphamapSize - 1 );

			// clamp on alphas
			var alphaXEnd = Mathf.Clamp( alphaXBase + alphaDiameter, 0, PatchAlphamapSize );
			var alphaYEnd = Mathf.Clamp( alphaYBase + alphaDiameter, 0, PatchAlphamapSize );
			alphaXBase = Mathf.Clamp( alphaXBase, 0, PatchAlphamapSize - 1 );
			alphaYBase = Mathf.Clamp( alphaYBase, 0, PatchAlphamapSize - 1 );

			var width = alphaXEnd - alphaXBase;
			var depth = alphaYEnd - alphaYBase;

			if( width > 0 && depth > 0 )
			{
				var alphas = terrainData.GetAlphamaps( alphaXBase, alphaYBase, width, depth );
				var statCoord = new Vector3( position.x, 0, position.z );
				var coord = Vector3.zero;
				var invRadius = 1.0f/radius;
				for( var i = 0; i < depth; i++ )
				{
					for( var j = 0; j < width; j++ )
					{
						coord.x = ( j + alphaXBase )*terrainSizeDivAlpha;
						coord.z = ( i + alphaYBase )*terrainSizeDivAlpha;
						var distance = ( coord - statCoord ).magnitude*invRadius;
						// Full strength inside half the radius, then falling linearly to 0 at the
						// rim; a relative distance of 0.75 gives factor 0.5.
						distance = Mathf.Max( distance - 0.5f, 0 )*2; // Just use border from 50% of the diameter (full strength)
						var factor = Mathf.Clamp01( 1.0f - distance );

						increaseCellTexture( alphas, i, j, factor, textureIndex );
					}
				}

				terrainData.SetAlphamaps( alphaXBase, alphaYBase, alphas );
			}
		}

		/// <summary>
		/// Only raises a layer's weight, and scales layers 0 to 2 by 1 − (target − origin). With
		/// weights summing to 1 and a layer 3 origin of 0, target 0.5 halves the others, and the
		/// sum stays 1.
		/// </summary>
		private void increaseCellTexture( float[,,] alphas, int i, int j, float newValue, int textureIndex )
		{
			var origin = alphas[ i, j, textureIndex ];
			var target = newValue;
			if( target > origin )
			{
				// reduce other values accordingly
				var decreaseRatio = 1.0f - ( target - origin );
				alphas[ i, j, 0 ] *= decreaseRatio;
				alphas[ i, j, 1 ] *= decreaseRatio;
				alphas[ i, j, 2 ] *= decreaseRatio;
				alphas[ i, j, textureIndex ] = target;
			}
		}

		private bool modifyHeights()
		{
			var planetDefinition = PlanetManager.getCurrentPlanet().getDefinition();
			// Runs only for a negative offset or a multiplier other than 1; the offset is added
			// first, then the result multiplied, so 0.05 with offset −0.1 and multiplier 2 becomes
			// −0.1.
			if( planetDefinition.TerrainHeightOffset < 0f || planetDefinition.TerrainHeightMultiplier != 1f )
			{
				for( var i = 0; i < HeightmapSize; i++ )
				{
					for( var j = 0; j < HeightmapSize; j++ )
					{
						mHeights[ i, j ] += planetDefinition.TerrainHeightOffset;
						mHeights[ i, j ] *= planetDefinition.TerrainHeightMultiplier;
					}
				}
			}

			return true;
		}

		private bool generateCraters()
		{
			var planetDefinition = PlanetManager.getCurrentPlanet().getDefinition();
			if( planetDefinition.CraterDensity > 0f )
			{
				// Density 0.25 gives 25 craters, each 20 to 80 units in radius and 0.05 to 0.07
				// deep in normalized height.
				var craterCount = ( int )( planetDefinition.CraterDensity*100f );
				for( var i = 0; i < craterCount; i++ )
				{
					generateCrater( new Vector2( Random.Range( 0, TotalSize ), Random.Range( 0, TotalSize ) ), Random.Range( 20, 80f ), Random.Range( 0.05f, 0.07f ) );
				}
			}

			return true;
		}

		/// <summary>
		/// Converts world units to cells at 1024/2000 ≈ 0.512 and clips cells outside the
		/// heightmap. The profile is 0 on the inner floor, rises along a sine wall to 1 at
		/// wallRelativeEnd, then falls back to 0 at the rim, forming a raised ring.
		/// </summary>
		private void generateCrater( Vector2 position, float craterRadius, float craterHeight )
		{
			var x = Mathf.RoundToInt( position.x*AlphamapSize/TotalSize );
			var y = Mathf.RoundToInt( position.y*AlphamapSize/TotalSize );
			var radius = Mathf.RoundToInt( craterRadius*AlphamapSize/TotalSize ) + 1;
			var wallRelativeBegin = Random.Range( 0.2f, 0.3f );
			var wallRelativeEnd = Random.Range( 0.7f, 0.8f );
			var wallSize = wallRelativeEnd - wallRelativeBegin;
			var edgeSize = 1 - wallRelativeEnd;

			for( var i = -radius; i <= radius; i++ )
			{
				for( var j = -radius; j <= radius; j++ )
				{
					var ex = x + i;
					var ey = y + j;
					if( ex >= 0 && ex < HeightmapSize && ey >= 0 && ey < HeightmapSize )
					{
						var coord = new Vector2( i, j );
						var relRadius = coord.magnitude/radius;

						var val = 0.0f;
						if( relRadius < wallRelativeBegin )
						{
							val = 0;
						}
						else if( relRadius < wallRelativeEnd )
						{
							var relVal = ( relRadius - wallRelativeBegin )/wallSize;
							val = ( Mathf.Sin( ( relVal - 0.5f )*Mathf.PI ) + 1 )*0.5f; // In sine range 0..1 (Wall)
						}
						else if( relRadius < 1 )
						{
							var relVal = ( relRadius - wallRelativeEnd )/edgeSize;
							val = ( Mathf.Sin( ( relVal + 0.5f )*Mathf.PI ) + 1 )*0.5f; // In sine range 0..1 (Edge)
						}
						else
						{
							val = 0.0f;
						}

						val *= craterHeight;
						if( val > 0 )
						{
							val += Random.Range( -0.01f, 0.01f );
						}

						var value = mHeights[ ex, ey ];
						// Cells at or below 0 are replaced, so the floor's 0 lifts negative ground
						// to 0; positive cells get the profile added.
						if( value <= 0 )
						{
							mHeights[ ex, ey ] = val;
						}
						else
						{
							mHeights[ ex, ey ] += val;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// For each cell, layer 2 takes a slope weight, layer 1 takes (1 − slope) * sunny, and
		/// layer 0 takes the rest. Layer 1 can never exceed 1 − slope, so the three sum to 1; layer
		/// 3 stays 0.
		/// </summary>
		private bool calculateTextures()
		{
			mAlphas = new float[ AlphamapSize, AlphamapSize, AlphaLayers ];
			var scale = 1;
			var xScale = scale;
			var yScale = scale;
			for( var y = 0; y < AlphamapSize; y++ )
			{
				for( var x = 0; x < AlphamapSize; x++ )
				{
					var trueX = x*xScale;
					var trueY = y*yScale;
					var height = mHeights[ trueX, trueY ];
					var shadow = Mathf.Clamp01( height );
					var normal = 0f;
					// Slope is taken only on raised cells, from the height differences to the +x
					// and +y neighbours. A total difference of 0.01 gives 1.5 units, then (1.5 −
					// 0.1) * 0.4 = 0.56; index 1024 stays within 1025.
					if( height > 0 )
					{
						var a = Mathf.Abs( shadow - Mathf.Clamp01( mHeights[ trueX + 1, trueY ] ) );
						var b = Mathf.Abs( shadow - Mathf.Clamp01( mHeights[ trueX, trueY + 1 ] ) );

						normal = a + b;
						normal = normal*Height;
						normal = Mathf.Clamp01( ( normal - 0.1f )*0.4f );
					}

					// Height 0.1 gives 0.75 − 0.25 = 0.5.
					var sunny = Mathf.Clamp01( Mathf.Abs( height*7.5f ) - 0.25f );

					var stone = Mathf.Clamp01( 1.0f - normal );
					var snow = Mathf.Clamp01( stone*sunny );

					mAlphas[ x, y, 2 ] = normal;
					mAlphas[ x, y, 1 ] = snow;
					mAlphas[ x, y, 0 ] = Mathf.Clamp01( 1.0f - snow - normal );

					var alphaSum = mAlphas[ x, y, 2 ] + mAlphas[ x, y, 1 ] + mAlphas[ x, y, 0 ];
					if( Mathf.Abs( alphaSum - 1f ) > 0.01f )
					{
						Debug.LogWarning( "Cell has non 1 sun weights" );
					}
				}
			}

			return true;
		}

		private bool calculateDetails()
		{
			var scale = 2;
			var xScale = scale;
			var yScale = scale;

			mDetails = new int[ DetailSize, DetailSize, DetailLayers ];
			for( var y = 0; y < DetailSize; y++ )
			{
				for( var x = 0; x < DetailSize; x++ )
				{
					var trueX = x*xScale;
					var trueY = y*yScale;
					var height = mHeights[ trueX, trueY ];
					// Foliage grows only on near-flat ground between −0.015 and 0.005. Each layer
					// has a 1 in 3 chance of a density from 1 to 4 (the integer upper bound is
					// exclusive).
					if( height > -0.015f && height < 0.005f )
					{
						for( var layer = 0; layer < DetailLayers; layer++ )
						{
							var rand = Random.Range( 0, 3 );
							mDetails[ x, y, layer ] = rand == 0 ? Random.Range( 1, 5 ) : 0;
						}
					}
				}
			}

			return true;
		}
		/// <summary>
		/// Scans cells 128 to 896 in steps of 2, so rocks stay off the outer band, and uses heights
		/// from before clamping. No rocks are placed when the planet has no central rocks.
		/// </summary>
		private bool generateRocks()
		{
			mRocks = new GameObject();
			mRocks.name = "Rocks";

			var count = 0;

			var planetDefinition = PlanetManager.getCurrentPlanet().getDefinition();
			var centerRockPrefabs = planetDefinition.CentralRocks;
			var rockPrefabs = planetDefinition.SideRocks;

			var xBegin = PatchDetailSize;
			var yBegin = xBegin;
			var xEnd = HeightmapSize - xBegin;
			var yEnd = xEnd;

			for( var y = yBegin; y < yEnd; y += 2 )
			{
				for( var x = xBegin; x < xEnd; x += 2 )
				{
					var height = mHeights[ x, y ];

					GameObject newRock = null;
					if( centerRockPrefabs.Length > 0 )
					{
						if( height < -0.15f )
						{
							// Below −0.2 a central rock appears 1 time in 15, between −0.2 and
							// −0.15 1 time in 40; flat ground from 0 to 0.01 gets a side rock 1
							// time in 35.
							var odds = height < -0.2f ? 15 : 40;
							if( Random.Range( 0, odds ) == 0 )
							{
								newRock = ( GameObject )Instantiate( centerRockPrefabs[ Random.Range( 0, centerRockPrefabs.Length ) ] );
							}
						}
						else if( height >= 0 && height <= 0.01f )
						{
							if( Random.Range( 0, 35 ) == 0 )
							{
								newRock = ( GameObject )Instantiate( rockPrefabs[ Random.Range( 0, rockPrefabs.Length ) ] );
							}
						}
					}

					if( null != newRock )
					{
						// Converts cells to world units with 2000/1025.
						var rockX = TotalSize*x/HeightmapSize;
						var rockY = TotalSize*y/HeightmapSize;

						newRock.layer = 19;
						newRock.transform.position = new Vector3( rockX, 0.0f, rockY );
						newRock.transform.parent = mRocks.transform;

						newRock.transform.rotation = Quaternion.Euler( 0.0f, Random.Range( 0.0f, 360.0f ), 0.0f );
						newRock.name = "Rock " + count;
						newRock.setLayerRecursive( 19 );
						var scale = Random.Range( 0.75f, 1.5f );
						newRock.transform.localScale = new Vector3( scale, scale, scale );

						mRockBounds.Add( getRockBounds( newRock ) );

						count++;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Divides each layer by the cell's total weight; a zero total gives NaN weights.
		/// </summary>
		private static void normalizeCell( float[,,] alphas, int x, int y, int layers )
		{
			var sum = 0f;

			for( var layer = 0; layer < layers; layer++ )
			{
				sum += alphas[ x, y, layer ];
			}

			for( var layer = 0; layer < layers; layer++ )
			{
				alphas[ x, y, layer ] /= sum;
			}
		}

		/// <summary>
		/// Only the seed is saved, so the terrain is rebuilt from it; edits made through flatten or
		/// the decals are not written here.
		/// </summary>
		public void serialize( XmlNode parent, string name )
		{
			var surfaceNode = Serialization.createNode( parent, name, null );
			Serialization.serializeInt( surfaceNode, "seed", mSeed );
		}

		public void deserialize( XmlNode node )
		{
			mSeed = Serialization.deserializeInt( node[ "seed" ] );
		}

		/// <summary>
		/// An index past the end of the array gives 0, so deeper levels add no noise.
		/// </summary>
		public float getFactor( int index, float[] factors )
		{
			if( index < factors.Length )
			{
				return factors[ index ];
			}

			return 0f;
		}

		public bool hasTerrain()
		{
			return null != mTerrains;
		}

		/// <summary>
		/// Needs the grid; every patch shares this one material instance.
		/// </summary>
		public Material getTerrainMaterial()
		{
			return mTerrainGrid[ 0, 0 ].materialTemplate;
		}

		public Material getBackdropMaterial()
		{
			return mBackdropMaterial;
		}
	}
}
