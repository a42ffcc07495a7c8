/*
 * A saved game in the save folder of the data path, with the screenshot taken beside it. Its planet
 * and colony are read from the file; a file that cannot be read is listed as invalid. The list of
 * saves shows the newest first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class SaveData
	{
		private const string Extension = ".sav";
		private const string ScreenshotExtension = ".png";

		private string mPath;
		private bool mValid;
		private int mPlanetIndex;
		private string mColonyName;
		private Texture2D mScreenshot;

		/// <summary>
		/// Reads the planet index and colony name from the file. Any exception, such as an
		/// unreadable file, a missing node or bad number text, marks the save invalid. The
		/// screenshot is still loaded either way.
		/// </summary>
		private SaveData(string path)
		{
			mPath = path;
			try
			{
				XmlDocument document = new XmlDocument();
				document.Load(path);
				XmlNode root = document.DocumentElement;
				mPlanetIndex = Serialization.deserializeInt(root["planet"]["index"]);
				mColonyName = Serialization.deserializeString(root["colony"]["name"]);
				// The index must fall inside the planet list. For example, with four planets only
				// indices 0 to 3 are accepted.
				mValid = mPlanetIndex >= 0 && mPlanetIndex < TypeList<Planet, PlanetList>.getCount();
			}
			catch (Exception)
			{
				mValid = false;
			}

			string screenshotPath = getScreenshotPath(path);
			if (File.Exists(screenshotPath))
			{
				// LoadImage resizes this 1x1 placeholder to the size of the stored image.
				mScreenshot = new Texture2D(1, 1);
				mScreenshot.LoadImage(File.ReadAllBytes(screenshotPath));
			}
		}

		public static List<SaveData> loadAll()
		{
			List<SaveData> saves = new List<SaveData>();
			string[] paths = Directory.GetFiles(getSaveFolder(), "*" + Extension);
			// The comparer puts b before a, so later write times sort first.
			Array.Sort(paths, (a, b) => File.GetLastWriteTime(b).CompareTo(File.GetLastWriteTime(a)));
			foreach (string path in paths)
			{
				saves.Add(new SaveData(path));
			}
			return saves;
		}

		public static string getSavePath()
		{
			// The name is stamped to the second, so two saves made in the same second get the same
			// path.
			return Path.Combine(getSaveFolder(), "save-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + Extension);
		}

		public static string getQuicksavePath()
		{
			return Path.Combine(getSaveFolder(), "quicksave" + Extension);
		}

		public static string getAutosavePath()
		{
			return Path.Combine(getSaveFolder(), "autosave" + Extension);
		}

		private static string getSaveFolder()
		{
			string folder = Path.Combine(Application.persistentDataPath, "Saves");
			// CreateDirectory does nothing when the folder already exists, so each path getter
			// makes the folder on demand.
			Directory.CreateDirectory(folder);
			return folder;
		}

		public static string getScreenshotPath(string path)
		{
			// Only the extension changes, so "autosave.sav" pairs with "autosave.png".
			return Path.ChangeExtension(path, ScreenshotExtension);
		}

		public string getPath()
		{
			return mPath;
		}

		public string getName()
		{
			return Path.GetFileName(mPath);
		}

		public int getPlanetIndex()
		{
			return mPlanetIndex;
		}

		public bool isValid()
		{
			return mValid;
		}

		public string getDescription()
		{
			string date = File.GetLastWriteTime(mPath).ToString("yyyy-MM-dd HH:mm");
			if (!mValid)
			{
				return Path.GetFileNameWithoutExtension(mPath) + "\n" + date;
			}
			// The planet list is indexed only once the save is valid, which proves the index is in
			// range.
			return mColonyName + ", " + TypeList<Planet, PlanetList>.get()[mPlanetIndex].getName() + "\n" + date;
		}

		public Texture2D getScreenshot()
		{
			return mScreenshot;
		}

		public void delete()
		{
			File.Delete(mPath);
			// File.Delete does not throw for a missing file, so a save without a screenshot still
			// deletes cleanly.
			File.Delete(getScreenshotPath(mPath));
		}
	}
}
