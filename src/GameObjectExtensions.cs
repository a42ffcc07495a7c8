/*
 * The game's helpers on an object hierarchy: finding descendants by tag or name, and setting
 * layers, visibility, materials and colours on the object and everything below it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public static class GameObjectExtensions
	{
		// Takes the rigid bodies out of the hierarchy, so that nothing in it moves by physics; the
		// colliders stay for the game's queries
		public static void disablePhysics(this GameObject gameObject)
		{
			foreach (Rigidbody rigidbody in gameObject.GetComponentsInChildren<Rigidbody>())
			{
				Object.Destroy(rigidbody);
			}
		}

		// Every descendant with the tag, in hierarchy order
		public static List<GameObject> findTaggedObjects(this GameObject gameObject, string tag)
		{
			List<GameObject> taggedObjects = new List<GameObject>();
			foreach (Transform child in gameObject.transform)
			{
				if (child.gameObject.CompareTag(tag))
				{
					taggedObjects.Add(child.gameObject);
				}
				taggedObjects.AddRange(child.gameObject.findTaggedObjects(tag));
			}
			return taggedObjects;
		}

		// The first descendant with the tag, or null
		public static GameObject findTaggedObject(this GameObject gameObject, string tag)
		{
			List<GameObject> taggedObjects = gameObject.findTaggedObjects(tag);
			return taggedObjects.Count > 0 ? taggedObjects[0] : null;
		}

		// The first descendant with the name, or null
		public static GameObject findNamedObject(this GameObject gameObject, string name)
		{
			foreach (Transform child in gameObject.transform)
			{
				if (child.name == name)
				{
					return child.gameObject;
				}
				GameObject namedObject = child.gameObject.findNamedObject(name);
				if (namedObject != null)
				{
					return namedObject;
				}
			}
			return null;
		}

		// The material of the first renderer found, or null
		public static Material getFirstMaterial(this GameObject gameObject)
		{
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			return renderers.Length > 0 ? renderers[0].material : null;
		}

		public static bool hasProperty(this GameObject gameObject, string property)
		{
			Material material = gameObject.getFirstMaterial();
			return material != null && material.HasProperty(property);
		}

		public static void setMaterialRecursive(this GameObject gameObject, Material material, bool shared)
		{
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			{
				if (shared)
				{
					renderer.sharedMaterial = material;
				}
				else
				{
					renderer.material = material;
				}
			}
		}

		public static void setColorRecursive(this GameObject gameObject, Color color)
		{
			gameObject.setColorRecursive(color, -1);
		}

		// Only the renderers on the layers of the mask (-1 for all)
		public static void setColorRecursive(this GameObject gameObject, Color color, int layerMask)
		{
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			{
				if ((layerMask & (1 << renderer.gameObject.layer)) != 0)
				{
					renderer.material.color = color;
				}
			}
		}

		public static void setColorPropertyRecursive(this GameObject gameObject, string property, Color color)
		{
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			{
				renderer.material.SetColor(property, color);
			}
		}

		public static void setLayerRecursive(this GameObject gameObject, int layer)
		{
			gameObject.layer = layer;
			foreach (Transform child in gameObject.transform)
			{
				child.gameObject.setLayerRecursive(layer);
			}
		}

		public static void setVisibleRecursive(this GameObject gameObject, bool visible)
		{
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>())
			{
				renderer.enabled = visible;
			}
		}

		// Recomputes the normals of every mesh in the hierarchy from its faces
		public static void calculateSmoothMeshRecursive(this GameObject gameObject)
		{
			foreach (MeshFilter meshFilter in gameObject.GetComponentsInChildren<MeshFilter>())
			{
				meshFilter.mesh.RecalculateNormals();
			}
		}

		// Undoes the selection outline on the materials, hidden parts included
		public static void restoreMaterialRecursive(this GameObject gameObject)
		{
			foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
			{
				renderer.material.SetFloat(ShaderProperty.Outline, 0.0f);
			}
		}

		// Undoes the extruded selection outline on the meshes: their bounds, grown to hold the
		// outline, fit their vertices again
		public static void restoreMeshRecursive(this GameObject gameObject)
		{
			foreach (MeshFilter meshFilter in gameObject.GetComponentsInChildren<MeshFilter>(true))
			{
				meshFilter.mesh.RecalculateBounds();
			}
		}
	}
}
