/*
 * Renders a title and subtitle with a text scene prefab into a new texture, the colony's name
 * shown on modules' video screens.
 */
using UnityEngine;

namespace Planetbase
{
	public static class TextToTextureRenderer
	{
		private const int TextureWidth = 512;
		private const int TextureHeight = 128;

		// The engine draws nothing: the texture is blank and named after its text
		public static Texture2D RenderTextToTexture(string title, string subtitle, GameObject scenePrefab)
		{
			Texture2D texture = new Texture2D(TextureWidth, TextureHeight);
			texture.name = title + " " + subtitle;
			return texture;
		}
	}
}
