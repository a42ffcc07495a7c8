/*
 * The game's text, looked up by key in the string table (Resources/Strings.txt, one "key=text" a
 * line), loaded on first use. "{0}", "{1}"... in a text stand for the arguments of get(key, args).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public static class StringList
	{
		private static Dictionary<string, string> mStrings;

		private static Dictionary<string, string> getStrings()
		{
			if (mStrings == null)
			{
				mStrings = new Dictionary<string, string>();
				TextAsset table = Resources.Load<TextAsset>("Strings");
				foreach (string line in table.text.Split('\n'))
				{
					int separator = line.IndexOf('=');
					if (separator > 0)
					{
						mStrings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
					}
				}
			}
			return mStrings;
		}

		public static string get(string key)
		{
			return getStrings()[key];
		}

		public static string get(string key, params object[] args)
		{
			return string.Format(get(key), args);
		}

		public static bool exists(string key)
		{
			return getStrings().ContainsKey(key);
		}
	}
}
