/* Stand-in for the game engine: terrains (Terrain) and their data (TerrainData): heightmap, alphamaps and detail
   layers stored and read back, height sampling; the terrain object carries a TerrainCollider. Prototypes are plain holders. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Terrain : Behaviour
	{
		public enum MaterialType
		{
			Custom = 3
		}

		public TerrainData terrainData;
		public Material materialTemplate;
		public MaterialType materialType;
		public float heightmapPixelError = 5f;
		public bool castShadows = true;
		public float basemapDistance = 1000f;
		public float detailObjectDistance = 80f;
		public float detailObjectDensity = 1f;
		private Terrain[] mNeighbors = new Terrain[4];

		/// <summary>
		/// Only stores the four terrains, and nothing in this stub reads them, unlike Unity, which
		/// uses neighbours to match level of detail along shared edges.
		/// </summary>
		public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom)
		{
			mNeighbors = new Terrain[] { left, top, right, bottom };
		}

		// A terrain object including its collider.
		public static GameObject CreateTerrainGameObject(TerrainData assignTerrain)
		{
			GameObject go = new GameObject("Terrain");
			go.AddComponent<Terrain>().terrainData = assignTerrain;
			go.AddComponent<TerrainCollider>().terrainData = assignTerrain;
			return go;
		}
	}

	public sealed class TerrainData : Object
	{
		private int mHeightmapResolution;
		private float[,] mHeights;
		private int mAlphamapResolution = 16;
		private float[,,] mAlphamaps;
		private int mDetailResolution = 1024;
		private int mDetailPerPatch = 8;
		private Dictionary<int, int[,]> mDetails = new Dictionary<int, int[,]>();
		private SplatPrototype[] mSplats = new SplatPrototype[0];

		public Vector3 size = new Vector3(1000f, 600f, 1000f);
		public int baseMapResolution = 1024;
		public DetailPrototype[] detailPrototypes = new DetailPrototype[0];

		public TerrainData()
		{
			heightmapResolution = 33;
		}

		// Rounded to a power of two plus one, as the engine does; resets the heights.
		public int heightmapResolution
		{
			get { return mHeightmapResolution; }
			set
			{
				int res = 33;
				while (res < 4097 && res < value)
				{
					res = (res - 1) * 2 + 1;
				}
				mHeightmapResolution = res;
				mHeights = new float[res, res];
			}
		}

		public int alphamapResolution { get { return mAlphamapResolution; } set { mAlphamapResolution = Mathf.Clamp(value, 16, 2048); mAlphamaps = null; } }
		public SplatPrototype[] splatPrototypes { get { return mSplats; } set { mSplats = value; } }

		public void SetDetailResolution(int detailResolution, int resolutionPerPatch)
		{
			mDetailResolution = detailResolution;
			mDetailPerPatch = resolutionPerPatch;
			mDetails.Clear();
		}

		// Heights are [y (z axis), x], normalized 0..1.
		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = mHeights[yBase + y, xBase + x];
				}
			}
			return result;
		}

		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			for (int y = 0; y < heights.GetLength(0); y++)
			{
				for (int x = 0; x < heights.GetLength(1); x++)
				{
					mHeights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
				}
			}
		}

		// Height in world units at normalized coordinates (0..1 across the terrain).
		public float GetInterpolatedHeight(float x, float y)
		{
			float gx = Mathf.Clamp01(x) * (mHeightmapResolution - 1), gy = Mathf.Clamp01(y) * (mHeightmapResolution - 1);
			int x0 = Math.Min((int)gx, mHeightmapResolution - 2), y0 = Math.Min((int)gy, mHeightmapResolution - 2);
			float fx = gx - x0, fy = gy - y0;
			float h0 = mHeights[y0, x0] + (mHeights[y0, x0 + 1] - mHeights[y0, x0]) * fx;
			float h1 = mHeights[y0 + 1, x0] + (mHeights[y0 + 1, x0 + 1] - mHeights[y0 + 1, x0]) * fx;
			return (h0 + (h1 - h0) * fy) * size.y;
		}

		internal float localHeight(float x, float z)
		{
			return GetInterpolatedHeight(size.x != 0f ? x / size.x : 0f, size.z != 0f ? z / size.z : 0f);
		}

		internal Vector3 localNormal(float x, float z)
		{
			float e = Math.Max(size.x / (mHeightmapResolution - 1), 0.01f);
			float dx = localHeight(x + e, z) - localHeight(x - e, z);
			float dz = localHeight(x, z + e) - localHeight(x, z - e);
			return new Vector3(-dx, 2f * e, -dz).normalized;
		}

		private float[,,] alphamaps(int layers)
		{
			layers = Math.Max(layers, Math.Max(mSplats.Length, 1));
			if (mAlphamaps == null || mAlphamaps.GetLength(2) != layers)
			{
				float[,,] maps = new float[mAlphamapResolution, mAlphamapResolution, layers];
				for (int y = 0; y < mAlphamapResolution; y++)
				{
					for (int x = 0; x < mAlphamapResolution; x++)
					{
						for (int l = 0; l < layers; l++)
						{
							maps[y, x, l] = mAlphamaps != null && l < mAlphamaps.GetLength(2) ? mAlphamaps[y, x, l] : (l == 0 && mAlphamaps == null ? 1f : 0f);
						}
					}
				}
				mAlphamaps = maps;
			}
			return mAlphamaps;
		}

		// Alphamaps are [y, x, layer].
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			float[,,] maps = alphamaps(0);
			int layers = maps.GetLength(2);
			float[,,] result = new float[height, width, layers];
			for (int j = 0; j < height; j++)
			{
				for (int i = 0; i < width; i++)
				{
					for (int l = 0; l < layers; l++)
					{
						result[j, i, l] = maps[y + j, x + i, l];
					}
				}
			}
			return result;
		}

		public void SetAlphamaps(int x, int y, float[,,] map)
		{
			float[,,] maps = alphamaps(map.GetLength(2));
			for (int j = 0; j < map.GetLength(0); j++)
			{
				for (int i = 0; i < map.GetLength(1); i++)
				{
					for (int l = 0; l < map.GetLength(2); l++)
					{
						maps[y + j, x + i, l] = map[j, i, l];
					}
				}
			}
		}

		private int[,] detailLayer(int layer)
		{
			int[,] d;
			if (!mDetails.TryGetValue(layer, out d))
			{
				d = new int[mDetailResolution, mDetailResolution];
				mDetails[layer] = d;
			}
			return d;
		}

		// Detail layers are [y, x] densities.
		public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
		{
			int[,] d = detailLayer(layer);
			int[,] result = new int[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = d[yBase + y, xBase + x];
				}
			}
			return result;
		}

		public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
		{
			int[,] d = detailLayer(layer);
			for (int y = 0; y < details.GetLength(0); y++)
			{
				for (int x = 0; x < details.GetLength(1); x++)
				{
					d[yBase + y, xBase + x] = details[y, x];
				}
			}
		}
	}

	public sealed class SplatPrototype
	{
		public Texture2D texture;
		public Texture2D normalMap;
		public Vector2 tileSize = new Vector2(15f, 15f);
	}

	public enum DetailRenderMode
	{
		VertexLit = 1, Grass = 2
	}

	public sealed class DetailPrototype
	{
		public GameObject prototype;
		public DetailRenderMode renderMode = DetailRenderMode.Grass;
		public bool usePrototypeMesh;
		public Color dryColor = new Color(0.8039216f, 0.7372549f, 0.101960786f, 1f);
		public Color healthyColor = new Color(0.2627451f, 0.9764706f, 0.164705887f, 1f);
		public float noiseSpread = 0.1f;
		public float minWidth = 1f;
		public float maxWidth = 2f;
		public float minHeight = 1f;
		public float maxHeight = 2f;
	}
}
