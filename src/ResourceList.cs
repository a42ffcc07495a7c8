/*
 * The asset registry: icons, materials, particle effects, prefabs and textures, each loaded by its
 * field name (textures from Textures/, materials from Materials/, prefabs from Prefabs/, arrays
 * one prefab per size with the size number appended). The icons are shared statically and
 * recoloured once, on first use.
 */
using System.Reflection;
using UnityEngine;

namespace Planetbase
{
	public class ResourceList : Singleton<ResourceList>
	{
		public class MaterialList
		{
			public Material Path;
			public Material CorridorOpaque;
			public Material CorridorBase;
			public Material CorridorTranslucent;
			public Material Cable;
			public Material ComponentUnderConstruction;
			public Material Laser;
			public Material Terrain;
		}

		public class ParticleList
		{
			public GameObject Sparks;
			public GameObject SparksSmall;
			public GameObject Sandstorm;
			public GameObject Engine;
		}

		private const int SizeCount = 3;

		public static IconContainer StaticIcons;

		public IconContainer Icons = StaticIcons;
		public MaterialList Materials = new MaterialList();
		public ParticleList Particles = new ParticleList();
		public TitleTextures Title = new TitleTextures();

		public GameObject[] PrefabPathFloor;
		public GameObject[] PrefabCorridorBase;
		public GameObject[] PrefabCorridorFloor;
		public GameObject[] PrefabCorridorTranslucent;
		public GameObject[] PrefabCorridorJoint;
		public GameObject[] PrefabCorridorJointBase;
		public GameObject[] PrefabCorridorFrame;
		public GameObject[] PrefabCorridorFrameBase;
		public GameObject PrefabCorridorDoor;
		public GameObject PrefabCableJoint;
		public GameObject PrefabCable;
		public GameObject PrefabPlanetSelectionScene;
		public GameObject PrefabSignpostTextScene;

		public Texture2D TextureCrosshair;
		public Texture2D TextureMilestoneGauge;
		public Texture2D TextureMilestoneGaugeCompleted;

		static ResourceList()
		{
			StaticIcons = new IconContainer();
			load(StaticIcons, "Icons/");
			StaticIcons.process();
		}

		public ResourceList()
		{
			load(this, string.Empty);
			load(Materials, string.Empty);
			load(Particles, "Particles/");
			load(Title, "Title/");
		}

		public static Texture2D loadTexture(string path)
		{
			return Resources.Load<Texture2D>(path);
		}

		// Fills each asset field of the holder from the folder of its kind
		private static void load(object holder, string folder)
		{
			foreach (FieldInfo field in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.FieldType == typeof(Texture2D))
				{
					field.SetValue(holder, loadTexture("Textures/" + folder + field.Name));
				}
				else if (field.FieldType == typeof(Material))
				{
					field.SetValue(holder, Resources.Load<Material>("Materials/" + folder + field.Name));
				}
				else if (field.FieldType == typeof(GameObject))
				{
					field.SetValue(holder, Resources.Load<GameObject>("Prefabs/" + folder + field.Name));
				}
				else if (field.FieldType == typeof(GameObject[]))
				{
					GameObject[] prefabs = new GameObject[SizeCount];
					for (int i = 0; i < SizeCount; ++i)
					{
						prefabs[i] = Resources.Load<GameObject>("Prefabs/" + folder + field.Name + (i + 1));
					}
					field.SetValue(holder, prefabs);
				}
			}
		}
	}
}
