/*
 * General helpers: time and number formats, rich-text highlighting of words in messages, tinted and
 * rescaled copies of icons, lines drawn between points, temporary save paths, and playing a sound
 * on an object's own audio source.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Planetbase
{
	public static class Util
	{
		public const float MinuteInSeconds = 60.0f;

		public static char[] Separators = { ' ', ',', '.', ';', ':', '!', '?', '\n', '(', ')' };

		private const string HighlightColorHex = "#f0c040";
		private static readonly Color UiColor = new Color(0.75f, 0.9f, 1.0f, 1.0f);
		private const int LinePointCount = 5;

		public static string getTempSavePath(string path)
		{
			return path + ".tmp";
		}

		public static string getLocationString(int latitude, int longitude)
		{
			return Mathf.Abs(latitude) + "°" + (latitude >= 0 ? "N" : "S") + " " + Mathf.Abs(longitude) + "°" + (longitude >= 0 ? "E" : "W");
		}

		// Grid amounts are kept in thousandths.
		public static string gridResourceToString(int amount)
		{
			return (amount / 1000.0f).ToString("0.#", CultureInfo.InvariantCulture);
		}

		public static string powerToString(int amount)
		{
			return gridResourceToString(amount) + " kW";
		}

		public static string highlightText(string text, string word)
		{
			return highlightText(text, word, HighlightColorHex);
		}

		public static string highlightText(string text, string word, string colorHex)
		{
			return text.Replace(word, "<color=" + colorHex + ">" + word + "</color>");
		}

		// Highlights the phrase where its words stand together in the text, in any case.
		public static void smartHighlight(ref string text, string[] words, string phrase)
		{
			string[] phraseWords = phrase.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
			if (phraseWords.Length > 0 && containsSequence(words, phraseWords))
			{
				text = Regex.Replace(text, @"\b" + Regex.Escape(phrase) + @"\b", match => highlightText(match.Value, match.Value), RegexOptions.IgnoreCase);
			}
		}

		private static bool containsSequence(string[] words, string[] sequence)
		{
			for (int i = 0; i + sequence.Length <= words.Length; i++)
			{
				int j = 0;
				while (j < sequence.Length && string.Equals(words[i + j], sequence[j], StringComparison.OrdinalIgnoreCase))
				{
					j++;
				}
				if (j == sequence.Length)
				{
					return true;
				}
			}
			return false;
		}

		public static Texture2D applyColor(Texture2D texture)
		{
			return applyColor(texture, UiColor);
		}

		// A copy of the texture with every pixel multiplied by the colour.
		public static Texture2D applyColor(Texture2D texture, Color color)
		{
			Color[] pixels = texture.GetPixels();
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = pixels[i] * color;
			}
			Texture2D result = new Texture2D(texture.width, texture.height);
			result.name = texture.name;
			result.SetPixels(pixels);
			result.Apply();
			return result;
		}

		public static Texture2D createRescaled(Texture2D texture, int width, int height)
		{
			Color[] pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					pixels[y * width + x] = texture.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
				}
			}
			Texture2D result = new Texture2D(width, height);
			result.name = texture.name;
			result.SetPixels(pixels);
			result.Apply();
			return result;
		}

		// A child of the parent with a straight line of evenly spaced points; a null material keeps
		// the default one.
		public static GameObject createLine(Vector3 from, Vector3 to, GameObject parent, float width, Material material)
		{
			GameObject line = new GameObject("Line");
			line.transform.SetParent(parent.transform, false);
			LineRenderer lineRenderer = line.AddComponent<LineRenderer>();
			lineRenderer.SetVertexCount(LinePointCount);
			lineRenderer.SetWidth(width, width);
			for (int i = 0; i < LinePointCount; i++)
			{
				lineRenderer.SetPosition(i, Vector3.Lerp(from, to, i / (LinePointCount - 1.0f)));
			}
			if (material != null)
			{
				lineRenderer.material = material;
			}
			return line;
		}

		public static void play(this AudioSource audioSource, SoundDefinition sound, bool loop, float volume)
		{
			audioSource.clip = sound.Clip;
			audioSource.loop = loop;
			audioSource.volume = sound.Volume * volume;
			audioSource.Play();
		}
	}
}
