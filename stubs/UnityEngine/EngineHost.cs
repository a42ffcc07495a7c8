/* Stand-in for the game engine: EngineHost is NOT engine API. It is the player's hook into the stand-in
   (stubs/Player): it runs the frame loop and the script lifecycle, feeds input per frame, records the GUI controls
   drawn, routes the log and reports a quit. It also holds the stand-in's scene registries. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// One GUI control drawn during OnGUI, in screen coordinates (origin top-left) after scroll-view offsets;
		// empty text or tooltip is null.
		public class GuiControl
		{
			public string kind;
			public Rect rect;
			public string text;
			public string tooltip;
			public string image;
			public bool enabled;
		}

		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Object> sDestroyQueue = new List<Object>();
		internal static List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		internal static List<Collider> sColliders = new List<Collider>();
		internal static List<Camera> sCameras = new List<Camera>();
		internal static List<Animation> sAnimations = new List<Animation>();
		internal static List<GuiControl> sGuiControls = new List<GuiControl>();

		// Receives every log line: (kind "Log"/"Warning"/"Error"/"Exception", message). Default: the console.
		public static Action<string, string> logHandler = (kind, message) => Console.WriteLine(kind == "Log" ? message : kind + ": " + message);

		// The game never asks to quit (Application.Quit is not part of the stand-in), so this stays false.
		public static bool quitRequested { get { return false; } }
		public static IList<GuiControl> guiControls { get { return sGuiControls.AsReadOnly(); } }
		public static int frame { get { return Time.sFrameCount; } }

		// Active objects of the scene, in creation order.
		public static List<GameObject> activeObjects { get { return sObjects.FindAll(o => o.isInScene && o.activeInHierarchy); } }

		public static void setScreen(int width, int height)
		{
			Screen.sWidth = width;
			Screen.sHeight = height;
		}

		public static void setPersistentDataPath(string path)
		{
			Application.sPersistentDataPath = path;
		}

		// Input for the next frame: mouse in screen pixels (origin bottom-left); button and key presses last until released.
		public static void setMousePosition(float x, float y) { Input.sMousePosition = new Vector3(x, y, 0f); }
		public static void pressMouse(int button) { Input.sMouseDown.Add(button); Input.sMouseHeld.Add(button); Input.sMouseDownPosition[button] = Input.sMousePosition; }
		public static void releaseMouse(int button) { Input.sMouseUp.Add(button); Input.sMouseHeld.Remove(button); }
		public static void pressKey(KeyCode key) { Input.sKeysDown.Add(key); Input.sKeysHeld.Add(key); }
		public static void releaseKey(KeyCode key) { Input.sKeysUp.Add(key); Input.sKeysHeld.Remove(key); }
		public static void turnWheel(float notches) { Input.sWheel += notches; }

		// Text typed into the first text field drawn in the next frame ("" clears it).
		public static void typeText(string text) { GUI.sTypedText = text; }

		// Runs one frame: Awake/Start for new scripts, FixedUpdate, Update, LateUpdate, animations, OnGUI, then destroys.
		public static void runFrame()
		{
			Time.beginFrame();
			Input.beginFrame();
			foreach (MonoBehaviour b in sBehaviours.ToArray())
			{
				awake(b);
			}
			foreach (MonoBehaviour b in sBehaviours.ToArray())
			{
				if (b.mAwoken && !b.mStarted && isRunning(b))
				{
					b.mStarted = true;
					b.send(1);
				}
			}
			sendAll(2);
			sendAll(3);
			sendAll(4);
			foreach (Animation a in sAnimations.ToArray())
			{
				a.advance(Time.deltaTime);
			}
			sGuiControls.Clear();
			GUI.beginFrame();
			sendAll(5);
			GUI.sTypedText = null;
			flushDestroyed();
			Input.endFrame();
		}

		// Destroys every object passed to Object.Destroy so far (the player does this at the end of each frame).
		public static void flushDestroyed()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] queue = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in queue)
				{
					if (!o.mDestroyed)
					{
						o.destroyNow();
					}
				}
			}
			sObjects.RemoveAll(o => o.mDestroyed);
		}

		private static void sendAll(int message)
		{
			foreach (MonoBehaviour b in sBehaviours.ToArray())
			{
				if (b.mStarted && isRunning(b))
				{
					b.send(message);
				}
			}
		}

		private static bool isRunning(MonoBehaviour b)
		{
			return !b.mDestroyed && b.enabled && b.gameObject.isInScene && b.gameObject.activeInHierarchy;
		}

		internal static void awake(MonoBehaviour b)
		{
			if (!b.mAwoken && !b.mDestroyed && b.gameObject.isInScene && b.gameObject.activeInHierarchy)
			{
				b.mAwoken = true;
				b.send(0);
			}
		}

		internal static void register(Component c)
		{
			if (c is MonoBehaviour) sBehaviours.Add((MonoBehaviour)c);
			if (c is Collider) sColliders.Add((Collider)c);
			if (c is Camera) sCameras.Add((Camera)c);
			if (c is Animation) sAnimations.Add((Animation)c);
		}

		internal static void unregister(Component c)
		{
			if (c is MonoBehaviour) sBehaviours.Remove((MonoBehaviour)c);
			if (c is Collider) sColliders.Remove((Collider)c);
			if (c is Camera) sCameras.Remove((Camera)c);
			if (c is Animation) sAnimations.Remove((Animation)c);
		}

		internal static void log(string kind, object message)
		{
			logHandler(kind, message == null ? "Null" : message.ToString());
		}

		internal static void recordControl(string kind, Rect rect, GUIContent content)
		{
			GuiControl c = new GuiControl();
			c.kind = kind;
			c.rect = rect;
			c.text = content != null && !string.IsNullOrEmpty(content.text) ? content.text : null;
			c.tooltip = content != null && !string.IsNullOrEmpty(content.tooltip) ? content.tooltip : null;
			c.image = content != null && content.image != null ? content.image.name : null;
			c.enabled = GUI.enabled;
			sGuiControls.Add(c);
		}
	}
}
