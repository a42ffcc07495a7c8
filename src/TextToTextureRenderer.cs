/*
 * Renders a title and subtitle with a text scene prefab into a new texture, the colony's name
 * shown on modules' video screens.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public static class TextToTextureRenderer
	{
		public static Texture2D RenderTextToTexture(string title, string subtitle, GameObject scenePrefab)
		{
			throw new NotImplementedException("building");
		}
	}
}
