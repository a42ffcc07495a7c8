/*
 * XML helpers of the save files. Values are written as child elements holding invariant-culture
 * text, read back from the child node itself; a node may carry the class name of what it saves in
 * its "type" attribute. A save is built in one document between beginSave and endSave, and a load
 * reads one document between beginLoad and endLoad, and the save's screenshot is written beside it.
 * A saved reference to a selectable is its id. Callable both as Serialization.x(node, ...) and as
 * node.x(...).
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public static class Serialization
	{
		private const string TypeAttribute = "type";

		private static XmlDocument mDocument;
		private static string mSavePath;

		public static XmlNode beginSave(string path, string rootName)
		{
			mDocument = new XmlDocument();
			mSavePath = path;
			XmlNode root = mDocument.CreateElement(rootName);
			mDocument.AppendChild(root);
			return root;
		}

		public static void endSave()
		{
			XmlDocument document = mDocument;
			mDocument = null;
			document.Save(mSavePath);
		}

		// The frame goes beside the save, under the save's own name (the temporary extension dropped)
		public static void saveScreenshot()
		{
			Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
			screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			screenshot.Apply();
			File.WriteAllBytes(SaveData.getScreenshotPath(Path.ChangeExtension(mSavePath, null)), screenshot.EncodeToPNG());
		}

		public static XmlNode beginLoad(string file)
		{
			mDocument = new XmlDocument();
			mDocument.Load(file);
			return mDocument.DocumentElement;
		}

		public static void endLoad()
		{
			mDocument = null;
		}

		public static XmlNode createNode(this XmlNode parent, string name, string typeName = null)
		{
			XmlElement node = parent.OwnerDocument.CreateElement(name);
			if (typeName != null)
			{
				node.SetAttribute(TypeAttribute, typeName);
			}
			parent.AppendChild(node);
			return node;
		}

		public static string deserializeType(XmlNode node)
		{
			return node.Attributes[TypeAttribute].Value;
		}

		public static void serializeString(this XmlNode parent, string name, string value)
		{
			createNode(parent, name).InnerText = value;
		}

		public static void serializeInt(this XmlNode parent, string name, int value)
		{
			serializeString(parent, name, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void serializeFloat(this XmlNode parent, string name, float value)
		{
			serializeString(parent, name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void serializeDouble(this XmlNode parent, string name, double value)
		{
			serializeString(parent, name, value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static void serializeBool(this XmlNode parent, string name, bool value)
		{
			serializeString(parent, name, value ? "true" : "false");
		}

		public static void serializeVector3(this XmlNode parent, string name, Vector3 value)
		{
			XmlNode node = createNode(parent, name);
			serializeFloat(node, "x", value.x);
			serializeFloat(node, "y", value.y);
			serializeFloat(node, "z", value.z);
		}

		public static void serializeQuaternion(this XmlNode parent, string name, Quaternion value)
		{
			XmlNode node = createNode(parent, name);
			serializeFloat(node, "x", value.x);
			serializeFloat(node, "y", value.y);
			serializeFloat(node, "z", value.z);
			serializeFloat(node, "w", value.w);
		}

		public static void serializeSelectable(XmlNode parent, string name, Selectable selectable)
		{
			serializeInt(parent, name, selectable != null ? selectable.getId() : IdGenerator.InvalidId);
		}

		public static string deserializeString(this XmlNode node)
		{
			return node.InnerText;
		}

		public static int deserializeInt(this XmlNode node)
		{
			return int.Parse(node.InnerText, CultureInfo.InvariantCulture);
		}

		public static float deserializeFloat(this XmlNode node)
		{
			return float.Parse(node.InnerText, CultureInfo.InvariantCulture);
		}

		public static double deserializeDouble(this XmlNode node)
		{
			return double.Parse(node.InnerText, CultureInfo.InvariantCulture);
		}

		public static bool deserializeBool(this XmlNode node)
		{
			return node.InnerText == "true";
		}

		public static Vector3 deserializeVector3(this XmlNode node)
		{
			return new Vector3(deserializeFloat(node["x"]), deserializeFloat(node["y"]), deserializeFloat(node["z"]));
		}

		public static Quaternion deserializeQuaternion(this XmlNode node)
		{
			return new Quaternion(deserializeFloat(node["x"]), deserializeFloat(node["y"]), deserializeFloat(node["z"]), deserializeFloat(node["w"]));
		}

		// The saved id generator already counts past every saved id.
		public static int deserializeId(this XmlNode node)
		{
			return deserializeInt(node);
		}

		public static List<int> deserializeIntList(XmlNode node, string childName)
		{
			List<int> values = new List<int>();
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.Name == childName)
				{
					values.Add(deserializeInt(child));
				}
			}
			return values;
		}

		// Whatever has the saved id: a character, resource, construction, component or ship
		public static Selectable deserializeSelectable(XmlNode node)
		{
			int id = deserializeInt(node);
			return (Selectable)Character.find(id) ?? (Selectable)Resource.find(id) ?? (Selectable)Construction.find(id) ?? (Selectable)ConstructionComponent.find(id) ?? Ship.find(id);
		}
	}
}
