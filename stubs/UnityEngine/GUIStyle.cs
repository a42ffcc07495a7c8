/* Stand-in for the game engine: immediate-mode GUI look (GUIStyle, RectOffset, GUIContent, FontStyle, TextAnchor) as
   plain holders. */
namespace UnityEngine
{
	public enum FontStyle
	{
		/// <summary>
		/// Only Normal and Bold exist in this stub; Unity's FontStyle also has Italic and
		/// BoldAndItalic.
		/// </summary>
		Normal = 0, Bold = 1
	}

	public enum TextAnchor
	{
		/// <summary>
		/// Only four of Unity's nine anchors exist here, each with the value Unity gives it.
		/// </summary>
		UpperLeft = 0, UpperCenter = 1, MiddleLeft = 3, MiddleCenter = 4
	}

	public class GUIContent
	{
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }

		public GUIContent() : this("", null, "") { }
		public GUIContent(string text) : this(text, null, "") { }
		public GUIContent(Texture image) : this("", image, "") { }
		public GUIContent(string text, Texture image) : this(text, image, "") { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this("", image, tooltip) { }

		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text;
			this.image = image;
			this.tooltip = tooltip;
		}
	}

	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		internal RectOffset copy() { return new RectOffset(left, right, top, bottom); }
	}

	public sealed class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public RectOffset padding = new RectOffset();

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			padding = other.padding.copy();
		}
	}
}
