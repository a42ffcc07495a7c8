/* Stand-in for the game engine: immediate-mode GUI controls (GUI). Nothing is drawn: each control is recorded for the
   player (EngineHost.guiControls) and returns what the frame's input makes it return. GUI coordinates have the origin
   top-left. A button is clicked when a mouse button went down and comes up inside it while GUI.enabled; the press and
   the release are then used up (Event.current.type becomes Used), so later controls do not see them. */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		private const float ScrollStep = 40f;

		private static List<Vector2> sOffsets = new List<Vector2>();
		private static List<Rect> sClips = new List<Rect>();
		private static string sTooltip = "";
		private static bool sTextFieldDrawn;
		internal static string sTypedText;

		public static bool enabled = true;
		public static Color color = Color.white;

		public static string tooltip { get { return sTooltip; } set { sTooltip = value; } }

		internal static Vector2 toGui(Vector3 screen)
		{
			return new Vector2(screen.x, Screen.height - screen.y);
		}

		internal static void beginFrame()
		{
			sOffsets.Clear();
			sClips.Clear();
			sTooltip = "";
			sTextFieldDrawn = false;
			enabled = true;
			Event.beginFrame();
		}

		private static Vector2 offset { get { return sOffsets.Count > 0 ? sOffsets[sOffsets.Count - 1] : Vector2.zero; } }
		private static Rect clip { get { return sClips.Count > 0 ? sClips[sClips.Count - 1] : new Rect(0f, 0f, Screen.width, Screen.height); } }

		private static bool inside(Rect screenRect, Vector2 guiPoint)
		{
			return screenRect.Contains(guiPoint) && clip.Contains(guiPoint);
		}

		private static Vector2 mouse { get { return toGui(Input.sMousePosition); } }

		// A control's rectangle in screen coordinates, after the scroll views it lies in.
		private static Rect toScreen(Rect position)
		{
			return new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
		}

		private static Vector2 mouseDown(int button)
		{
			Vector3 p;
			return Input.sMouseDownPosition.TryGetValue(button, out p) ? toGui(p) : new Vector2(-1f, -1f);
		}

		// Records a control and returns its rectangle in screen coordinates.
		private static Rect draw(string kind, Rect position, GUIContent content)
		{
			Rect r = toScreen(position);
			EngineHost.recordControl(kind, r, content);
			if (content != null && !string.IsNullOrEmpty(content.tooltip) && inside(r, mouse))
			{
				sTooltip = content.tooltip;
			}
			return r;
		}

		// A press inside an enabled control is used up by it; true when the held button went down inside it.
		private static bool pressedInside(Rect r)
		{
			Event e = Event.current;
			if (!enabled)
			{
				return false;
			}
			if (e.type == EventType.MouseDown && inside(r, mouse))
			{
				e.Use();
			}
			return Input.GetMouseButton(0) && inside(r, mouseDown(0));
		}

		// A click (any mouse button) is a release inside the control after a press inside it; the release is used up.
		private static bool clicked(Rect r)
		{
			Event e = Event.current;
			if (!enabled)
			{
				return false;
			}
			if (e.type == EventType.MouseDown && inside(r, mouse))
			{
				e.Use();
			}
			else if (e.type == EventType.MouseUp && inside(r, mouse) && inside(r, mouseDown(e.button)))
			{
				e.Use();
				return true;
			}
			return false;
		}

		private static GUIContent content(string text) { return new GUIContent(text); }
		private static GUIContent content(Texture image) { return new GUIContent(image); }

		public static bool Button(Rect position, string text, GUIStyle style) { return clicked(draw("Button", position, content(text))); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return clicked(draw("Button", position, content)); }

		public static void Label(Rect position, string text) { draw("Label", position, content(text)); }
		public static void Label(Rect position, string text, GUIStyle style) { draw("Label", position, content(text)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { draw("Label", position, content); }

		public static void Box(Rect position, string text) { draw("Box", position, content(text)); }

		public static void DrawTexture(Rect position, Texture image) { draw("Texture", position, content(image)); }

		// The first text field drawn in a frame takes the text the player typed that frame.
		public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text, -1, style); }

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			Rect r = toScreen(position);
			pressedInside(r);
			if (!sTextFieldDrawn && sTypedText != null && enabled)
			{
				text = sTypedText;
			}
			sTextFieldDrawn = true;
			if (text != null && maxLength >= 0 && text.Length > maxLength)
			{
				text = text.Substring(0, maxLength);
			}
			draw("TextField", position, content(text));
			return text;
		}

		// The wheel turned over the view scrolls it, ScrollStep pixels a notch (away from the user scrolls up), within
		// the content.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			if (Input.sWheel != 0f && inside(toScreen(position), mouse))
			{
				scrollPosition.y = Math.Max(Math.Min(scrollPosition.y - Input.sWheel * ScrollStep, viewRect.height - position.height), 0f);
			}
			push(position, new Vector2(position.x - scrollPosition.x - viewRect.x, position.y - scrollPosition.y - viewRect.y));
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			pop();
		}

		private static void push(Rect position, Vector2 localOrigin)
		{
			Rect area = toScreen(position);
			Rect c = clip;
			float x0 = Math.Max(area.x, c.x), y0 = Math.Max(area.y, c.y);
			float x1 = Math.Min(area.xMax, c.xMax), y1 = Math.Min(area.yMax, c.yMax);
			sClips.Add(new Rect(x0, y0, Math.Max(x1 - x0, 0f), Math.Max(y1 - y0, 0f)));
			sOffsets.Add(offset + localOrigin);
		}

		private static void pop()
		{
			if (sOffsets.Count > 0)
			{
				sOffsets.RemoveAt(sOffsets.Count - 1);
				sClips.RemoveAt(sClips.Count - 1);
			}
		}
	}
}
