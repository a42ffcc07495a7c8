/* Stand-in for the game engine: asset loading (Resources). A file under the Resources folder beside the running
   program (its name without extension = the path) loads as a TextAsset (as a GameObject: a prefab written as text,
   PrefabFile); anything else answers a blank placeholder
   named after the path: a GameObject holding only an empty mesh and a blank material (prefabs, models), a small blank
   Texture2D, a silent AudioClip, an empty Material/Mesh. Loading the same path and type again answers the same object. */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object asset;
			if (!sCache.TryGetValue(key, out asset) || asset == null)
			{
				asset = create(path, type);
				sCache[key] = asset;
			}
			return asset;
		}

		private static Object create(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = findFile(path);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				text.name = name;
				return text;
			}
			if (file != null && type == typeof(GameObject))
			{
				return PrefabFile.load(file, name);
			}
			Object asset = null;
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject model = new GameObject(name, true);
				model.AddComponent<MeshFilter>().sharedMesh = new Mesh();
				model.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
				asset = model;
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture))
			{
				asset = new Texture2D(16, 16);
			}
			else if (type == typeof(AudioClip))
			{
				asset = new AudioClip();
			}
			else if (type == typeof(Material))
			{
				asset = new Material((Shader)null);
			}
			else if (type == typeof(Mesh))
			{
				asset = new Mesh();
			}
			if (asset != null)
			{
				asset.name = name;
			}
			return asset;
		}

		private static string findFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
				{
					return file;
				}
			}
			return null;
		}
	}
}
