/* Stand-in for the game engine: prefabs written as text, the plainest form of the engine's prefab asset. A file found
   under Resources for a GameObject load describes the object: "[Namespace.Component]" adds a component, then each
   "member = value" sets its public field or property: a number, text or flag, an asset path (loaded as that member's
   type), a Vector3 as "x y z", a Mesh as its vertices, and an array as its items separated by commas. A line
   "/Child/Grandchild" goes on to that descendant (made on first mention); before any "[...]" there, "member = value"
   sets the object's own field or property (tag). '#' starts a comment. */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabFile
	{
		internal static GameObject load(string file, string name)
		{
			GameObject prefab = new GameObject(name, true);
			GameObject target = prefab;
			object component = prefab;
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Split('#')[0].Trim();
				if (line.StartsWith("/"))
				{
					target = prefab;
					foreach (string childName in line.Substring(1).Split('/'))
					{
						target = child(target, childName);
					}
					component = target;
				}
				else if (line.StartsWith("["))
				{
					component = target.AddComponent(findType(line.Trim('[', ']')));
				}
				else if (line.Length > 0)
				{
					int equals = line.IndexOf('=');
					set(component, line.Substring(0, equals).Trim(), line.Substring(equals + 1).Trim());
				}
			}
			return prefab;
		}

		private static GameObject child(GameObject parent, string name)
		{
			foreach (Transform child in parent.transform)
			{
				if (child.name == name)
				{
					return child.gameObject;
				}
			}
			GameObject made = new GameObject(name, true);
			made.transform.SetParent(parent.transform, false);
			return made;
		}

		private static Type findType(string fullName)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type type = assembly.GetType(fullName);
				if (type != null)
				{
					return type;
				}
			}
			throw new ArgumentException("No component type " + fullName);
		}

		private static void set(object component, string member, string value)
		{
			FieldInfo field = component.GetType().GetField(member);
			if (field != null)
			{
				field.SetValue(component, parse(field.FieldType, value));
				return;
			}
			PropertyInfo property = component.GetType().GetProperty(member);
			property.SetValue(component, parse(property.PropertyType, value));
		}

		private static object parse(Type type, string value)
		{
			if (type.IsArray)
			{
				string[] items = value.Length == 0 ? new string[0] : value.Split(',');
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++)
				{
					array.SetValue(parse(type.GetElementType(), items[i].Trim()), i);
				}
				return array;
			}
			if (type == typeof(Vector3))
			{
				string[] n = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				return new Vector3(float.Parse(n[0], CultureInfo.InvariantCulture), float.Parse(n[1], CultureInfo.InvariantCulture), float.Parse(n[2], CultureInfo.InvariantCulture));
			}
			if (type == typeof(Mesh))
			{
				Mesh mesh = new Mesh();
				mesh.vertices = (Vector3[])parse(typeof(Vector3[]), value);
				return mesh;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return Resources.Load(value, type);
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
