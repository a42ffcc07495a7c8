/* Stand-in for the engine's player: starts the game as the engine would from its scene (a GameObject carrying the
   GameManager component), runs frames of 0.02 s, prints the game's log with the frame number and feeds input from a script.
   dotnet run --project stubs/Player -- [--frames N] [--input FILE] [--data DIR]
   Script: one "FRAME COMMAND ARGS" a line, '#' starts a comment. Screen points are pixels with the origin bottom-left
   (as Input.mousePosition); GUI rects are printed with the origin top-left (as GUI code uses them). */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		private const int DragSteps = 5;

		private static Dictionary<int, List<Action>> sScheduled = new Dictionary<int, List<Action>>();

		public static int Main(string[] args)
		{
			int frames = 600;
			string input = null;
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".colonygame");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--frames": frames = int.Parse(args[i + 1]); break;
					case "--input": input = args[i + 1]; break;
					case "--data": data = args[i + 1]; break;
					default: Console.Error.WriteLine("usage: Player [--frames N] [--input FILE] [--data DIR]"); return 2;
				}
			}
			Directory.CreateDirectory(data);
			EngineHost.setScreen(1280, 720);
			EngineHost.setPersistentDataPath(Path.GetFullPath(data));
			EngineHost.logHandler = (kind, message) => Console.WriteLine("[" + EngineHost.frame + "] " + (kind == "Log" ? "" : kind + ": ") + message);

			List<string[]> script = input != null ? readScript(input) : new List<string[]>();

			new GameObject("GameManager").AddComponent<Planetbase.GameManager>();

			for (int frame = 1; frame <= frames; frame++)
			{
				List<Action> after = new List<Action>();
				bool quit = false;
				List<Action> scheduled;
				if (sScheduled.TryGetValue(frame, out scheduled))
				{
					scheduled.ForEach(a => a());
				}
				foreach (string[] command in script)
				{
					if (int.Parse(command[0]) == frame)
					{
						quit |= run(frame, command[1], command[2], after);
					}
				}
				EngineHost.runFrame();
				after.ForEach(a => a());
				if (quit || EngineHost.quitRequested)
				{
					break;
				}
			}
			return 0;
		}

		// Lines as { frame, command, arguments }.
		private static List<string[]> readScript(string path)
		{
			List<string[]> script = new List<string[]>();
			foreach (string raw in File.ReadAllLines(path))
			{
				int hash = raw.IndexOf('#');
				string line = (hash >= 0 ? raw.Substring(0, hash) : raw).Trim();
				if (line.Length == 0)
				{
					continue;
				}
				string[] parts = line.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
				script.Add(new string[] { parts[0], parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2].Trim() : "" });
			}
			return script;
		}

		private static void schedule(int frame, Action action)
		{
			if (!sScheduled.ContainsKey(frame))
			{
				sScheduled[frame] = new List<Action>();
			}
			sScheduled[frame].Add(action);
		}

		private static float[] numbers(string args)
		{
			return Array.ConvertAll(args.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
		}

		// As a hand does: the mouse on the point this frame, the button down the next and up the one after.
		private static void click(int frame, float x, float y, int button)
		{
			EngineHost.setMousePosition(x, y);
			schedule(frame + 1, () => EngineHost.pressMouse(button));
			schedule(frame + 2, () => EngineHost.releaseMouse(button));
		}

		// Applies one command before the frame runs (output commands print after it); returns true for quit.
		private static bool run(int frame, string command, string args, List<Action> after)
		{
			switch (command)
			{
				case "screen":
					after.Add(() => printScreen(frame));
					break;
				case "press":
					EngineHost.GuiControl found = null;
					// The control itself, not the hover tooltip (a label) drawn after it with the same text
					foreach (EngineHost.GuiControl c in EngineHost.guiControls)
					{
						if ((c.text == args || c.tooltip == args || c.image == args) && (found == null || c.kind != "Label"))
						{
							found = c;
						}
					}
					if (found == null)
					{
						Console.WriteLine("[" + frame + "] press: no control drawn with \"" + args + "\"");
						break;
					}
					click(frame, found.rect.x + found.rect.width * 0.5f, Screen.height - (found.rect.y + found.rect.height * 0.5f), 0);
					break;
				case "move":
					EngineHost.setMousePosition(numbers(args)[0], numbers(args)[1]);
					break;
				case "click":
				case "rclick":
					click(frame, numbers(args)[0], numbers(args)[1], command == "click" ? 0 : 1);
					break;
				case "drag":
					float[] p = numbers(args);
					EngineHost.setMousePosition(p[0], p[1]);
					EngineHost.pressMouse(0);
					for (int i = 1; i <= DragSteps; i++)
					{
						float t = (float)i / DragSteps;
						schedule(frame + i, () => EngineHost.setMousePosition(p[0] + (p[2] - p[0]) * t, p[1] + (p[3] - p[1]) * t));
					}
					schedule(frame + DragSteps + 1, () => EngineHost.releaseMouse(0));
					break;
				case "key":
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), args, true);
					EngineHost.pressKey(key);
					schedule(frame + 1, () => EngineHost.releaseKey(key));
					break;
				case "wheel":
					EngineHost.turnWheel(numbers(args)[0]);
					break;
				case "type":
					EngineHost.typeText(args);
					break;
				case "objects":
					after.Add(() => printObjects(frame, args));
					break;
				case "quit":
					return true;
				default:
					Console.WriteLine("[" + frame + "] unknown command: " + command);
					break;
			}
			return false;
		}

		private static void printScreen(int frame)
		{
			foreach (EngineHost.GuiControl c in EngineHost.guiControls)
			{
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0}] screen: {1} ({2:0.#}, {3:0.#}, {4:0.#}, {5:0.#}) \"{6}\"{7}{8}{9}",
					frame, c.kind, c.rect.x, c.rect.y, c.rect.width, c.rect.height, c.text,
					string.IsNullOrEmpty(c.tooltip) ? "" : " tooltip=\"" + c.tooltip + "\"",
					c.image == null ? "" : " image=" + c.image,
					c.enabled ? " enabled" : " disabled"));
			}
		}

		private static void printObjects(int frame, string prefix)
		{
			Camera camera = Camera.main;
			foreach (GameObject o in EngineHost.activeObjects)
			{
				if (o.name.StartsWith(prefix, StringComparison.Ordinal))
				{
					Vector3 world = o.transform.position;
					string screen = camera != null ? " screen " + camera.WorldToScreenPoint(world) : "";
					Console.WriteLine("[" + frame + "] object: " + o.name + " world " + world + screen);
				}
			}
		}
	}
}
