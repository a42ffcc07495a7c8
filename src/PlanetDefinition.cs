/*
 * The assets of one planet, set on its definition prefab: the backdrop mountains, the grass and
 * detail meshes, the rocks, and how the terrain heights and craters are shaped.
 */
using UnityEngine;

namespace Planetbase
{
	public class PlanetDefinition : MonoBehaviour
	{
		public GameObject[] Backdrops;
		public GameObject[] DetailMeshes;
		public GameObject[] CentralRocks;
		public GameObject[] SideRocks;
		public float TerrainHeightOffset;
		public float TerrainHeightMultiplier = 1.0f;
		public float CraterDensity;
	}
}
