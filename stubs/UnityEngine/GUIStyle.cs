/* Stand-in for the game engine: immediate-mode GUI look (GUIStyle, GUIStyleState, RectOffset, GUISkin, GUIContent,
   FontStyle, TextAnchor, ScaleMode) as plain holders; text is measured with a fixed character size. */
using System;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3
	}

	public enum TextAnchor
	{
		UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8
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
		public GUIContent(GUIContent src) : this(src.text, src.image, src.tooltip) { }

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

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		internal RectOffset copy() { return new RectOffset(left, right, top, bottom); }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;

		internal GUIStyleState copy()
		{
			GUIStyleState s = new GUIStyleState();
			s.textColor = textColor;
			s.background = background;
			return s;
		}
	}

	public sealed class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();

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
			normal = other.normal.copy();
			hover = other.hover.copy();
			active = other.active.copy();
			padding = other.padding.copy();
			margin = other.margin.copy();
		}

		private float charWidth { get { return (fontSize > 0 ? fontSize : 13) * 0.55f; } }
		private float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.25f; } }

		// Size of the content on one line per text line: a fixed width per character.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			float w = longest * charWidth, h = lines.Length * lineHeight;
			if (content.image != null)
			{
				w += content.image.width;
				h = Math.Max(h, content.image.height);
			}
			return new Vector2(w + padding.horizontal, h + padding.vertical);
		}

		// Height of the content in the given width, wrapping lines when wordWrap is set.
		public float CalcHeight(GUIContent content, float width)
		{
			float inner = Math.Max(width - padding.horizontal, charWidth);
			int count = 0;
			foreach (string line in (content.text ?? "").Split('\n'))
			{
				count += wordWrap ? Math.Max(1, (int)Math.Ceiling(line.Length * charWidth / inner)) : 1;
			}
			float h = count * lineHeight;
			if (content.image != null)
			{
				h = Math.Max(h, content.image.height);
			}
			return h + padding.vertical;
		}
	}
}
