// Saving a game and loading it back through the load game screen, the save list and deleting saves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	// One new game for the class, in its own data folder, with a small base: a built airlock and
	// storage linked by a corridor, a unit stored, and a placed tank holding a delivered material
	// that a worker builds
	public class SaveGame
	{
		/// <summary>
		/// The fixture and the tests use this folder as the persistent data path, so saves land
		/// here.
		/// </summary>
		public readonly string Data = Path.Combine(Path.GetTempPath(), "save-load-tests");

		public SaveGame()
		{
			// A recursive delete clears saves left by earlier runs, so the load list holds only
			// this run's files.
			if (Directory.Exists(Data))
			{
				Directory.Delete(Data, true);
			}
			EngineHost.setPersistentDataPath(Data);
			Play.newGame();
			// The site lies 40 from the centre on the side away from the ship: if the ship is at
			// the centre minus (10, 0, 0), away is (10, 0, 0) and the site is the centre plus (40,
			// 0, 0).
			Vector3 centre = TerrainGenerator.getInstance().getCenter();
			Vector3 away = centre - Ship.getFirstOfType<ColonyShip>().getPosition();
			away.y = 0.0f;
			Vector3 site = centre + away.normalized * 40.0f;
			// The cross product with up gives the ground-plane perpendicular; for away (1, 0, 0)
			// it is (0, 0, -1), so storage and tank sit 20 either side of the airlock.
			Vector3 right = Vector3.Cross(Vector3.up, away.normalized);
			Module airlock = build(Module.create(site, 0, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeAirlock>()));
			Module storage = build(Module.create(site + right * 20.0f, 1, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStorage>()));
			Module.linkModules(airlock, storage, true);
			build((Buildable)airlock.getLink(0));
			// The tank is only placed, not built, so the save holds a construction in progress.
			Module tank = Module.create(site - right * 20.0f, 0, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeWaterTank>());
			tank.onUserPlaced();

			// One metal unit goes into a storage slot, so the saved stock includes stored
			// material.
			storage.findStorageSlot(storage.getPosition()).addResource(Resource.create(ResourceTypeList.MetalInstance, storage.getPosition(), Location.Interior));
			Resource material = Resource.create(ResourceTypeList.MetalInstance, tank.getPosition(), Location.Exterior);
			material.setState(Resource.State.Busy);
			// The metal is marked busy and added to the tank as delivered construction material
			// for the worker to use.
			tank.addConstructionMaterial(material);
			Interaction.create<InteractionBuild>(Character.find(1), tank);
			// Runs frames so character 1 starts building the tank before any test saves.
			Play.frames(50);
		}

		private static T build<T>(T buildable) where T : Buildable
		{
			buildable.onUserPlaced();
			buildable.startBuilding();
			// Each call adds 10 to the build until updateBuild reports it finished.
			while (!buildable.updateBuild(10.0f))
			{
			}
			return buildable;
		}
	}

	public class SaveLoadTests : IClassFixture<SaveGame>
	{
		private readonly SaveGame mGame;

		public SaveLoadTests(SaveGame game)
		{
			mGame = game;
			// Other test classes change the persistent data path, so each test sets it back to
			// this fixture's folder.
			EngineHost.setPersistentDataPath(game.Data);
		}

		[Fact]
		public void quickSaveThenLoadFromTheListGivesBackTheSameColony()
		{
			((GameStateGame)GameManager.getInstance().getGameState()).onQuickSave(null);
			Play.frames(1);
			// The snapshot is taken one frame after the quick save was requested.
			List<string> saved = colony();
			string name = Colony.getInstance().getName();
			Play.frames(1);
			Assert.Contains("Saving game...: quicksave", Play.controls("Label"));

			GameManager.getInstance().setGameStateTitle();
			Play.frames(2);
			Play.press("Load Game");
			// Waits while the list slides in, so the rows are in place before one is pressed.
			Play.frames(100);
			// Single throws unless exactly one row starts with the colony's name, so the folder
			// must hold one readable save of this colony.
			Play.press(EngineHost.guiControls.Single(c => c.text != null && c.text.StartsWith(name + ", Class D Planet")).text);
			// Waits up to 100 frames for the loaded game to have characters before taking the
			// second snapshot.
			for (int i = 0; i < 100 && Character.getCountOfType<Character>() == 0; ++i)
			{
				Play.frames(1);
			}
			// Line-by-line equality, with floats in round-trip form, means every value came back
			// exactly.
			Assert.Equal(saved, colony());
		}

		[Fact]
		public void aFailedWriteShowsTheErrorAndKeepsTheOldSave()
		{
			string path = Path.Combine(mGame.Data, "kept.sav");
			File.WriteAllText(path, "old");
			GameStateGame game = (GameStateGame)GameManager.getInstance().getGameState();
			// Holding the temporary save path open with no sharing keeps saveGame from writing
			// there; the stream also creates that file.
			using (new FileStream(Util.getTempSavePath(path), FileMode.Create, FileAccess.Write, FileShare.None))
			{
				game.saveGame(path);
			}
			Play.frames(60);
			Assert.Contains(Play.controls("Label"), text => text.StartsWith("Could not save the file: "));
			Assert.Equal("old", File.ReadAllText(path));
			// Because this test's stream created the temporary file, it has to be gone once the
			// failed save is over, while the old save keeps its text.
			Assert.False(File.Exists(Util.getTempSavePath(path)));
		}

		// Every selectable by id with its pose, needs and state, the colony, its stock, and the terrain heights
		private static List<string> colony()
		{
			List<string> lines = new List<string>();
			// Only ids 0 to 999 are looked at; anything with a higher id is left out of the
			// comparison.
			for (int id = 0; id < 1000; ++id)
			{
				// The first lookup that finds the id wins, in the order character, resource,
				// construction, ship.
				Selectable selectable = (Selectable)Character.find(id) ?? (Selectable)Resource.find(id) ?? (Selectable)Construction.find(id) ?? Ship.find(id);
				if (selectable != null)
				{
					// A null buildable state, resource state or interaction adds nothing between
					// its spaces, so each line keeps the same shape whatever the kind.
					string line = id + " " + selectable.GetType().Name + " " + selectable.getName() + " " + text(selectable.getPosition()) + " " + text(selectable.getTransform().rotation.eulerAngles) + " " + selectable.getLocation() + " " + (selectable as Buildable)?.getState() + " " + (selectable as Resource)?.getState() + " " + selectable.getFirstInteraction()?.GetType().Name;
					// Selectables with no indicators add no values instead of failing.
					foreach (Indicator indicator in selectable.getIndicators() ?? new Indicator[0])
					{
						line += " " + indicator.getValue().ToString("R", CultureInfo.InvariantCulture);
					}
					lines.Add(line);
				}
			}
			lines.Add(Colony.getInstance().getName() + " " + Colony.getInstance().getGameTime() + " " + EnvironmentManager.getInstance().getTimeOfDay());
			lines.AddRange(Resource.getTotalAmounts().Select(amount => amount.getResourceType().getName() + " " + amount.getAmount()));
			Vector3 centre = TerrainGenerator.getInstance().getCenter();
			// Samples the same 21 points as the terrain helper in the new game tests, at offsets
			// (15i, 0, 7i), with the whole floor point kept.
			for (int i = -10; i <= 10; ++i)
			{
				Vector3 floor;
				PhysicsUtil.findFloor(centre + new Vector3(i * 15.0f, 0.0f, i * 7.0f), out floor, 1 << 8);
				lines.Add(text(floor));
			}
			return lines;
		}

		private static string text(Vector3 v)
		{
			// Round-trip format in the invariant culture gives the same string for the same float
			// on any machine, for example "1,2.5,-3".
			return string.Join(",", new float[] { v.x, v.y, v.z }.Select(f => f.ToString("R", CultureInfo.InvariantCulture)));
		}
	}

	// The load game screen over saves written into a data folder of its own
	public class SaveListTests : IDisposable
	{
		/// <summary>
		/// The persistent data path is set to this folder's parent, and the saves are written into
		/// this folder.
		/// </summary>
		private readonly string mSaves = Path.Combine(Path.GetTempPath(), "save-list-tests", "Saves");

		public SaveListTests()
		{
			if (Directory.Exists(mSaves))
			{
				Directory.Delete(mSaves, true);
			}
			Directory.CreateDirectory(mSaves);
			// Older and newer are one day apart, broken is the newest file, and unknown-planet is
			// the oldest, which fixes the expected order.
			save("older", "<save-game><planet><index>0</index></planet><colony><name>Alpha</name></colony></save-game>", new DateTime(2030, 1, 1));
			save("newer", "<save-game><planet><index>0</index></planet><colony><name>Beta</name></colony></save-game>", new DateTime(2030, 1, 2));
			// Truncated XML cannot be read, so this save should be listed but disabled.
			save("broken", "<save-game><planet>", new DateTime(2030, 1, 3));
			save("unknown-planet", "<save-game><planet><index>7</index></planet><colony><name>Gamma</name></colony></save-game>", new DateTime(2029, 1, 1));
			// Only the save named older gets a screenshot, which the delete test then expects to
			// be removed with it.
			File.WriteAllBytes(Path.Combine(mSaves, "older.png"), new Texture2D(2, 2).EncodeToPNG());
			EngineHost.setPersistentDataPath(Path.GetDirectoryName(mSaves));
			Play.start();
			Play.press("Load Game");
			// The list slides in
			Play.frames(100);
		}

		public void Dispose()
		{
			// Goes back to the title after each test, so the next one opens the load screen again.
			GameManager.getInstance().setGameStateTitle();
			Play.frames(2);
		}

		private void save(string name, string xml, DateTime time)
		{
			string path = Path.Combine(mSaves, name + ".sav");
			File.WriteAllText(path, xml);
			// Writing the file sets its time to now, so the chosen time is applied after the
			// write.
			File.SetLastWriteTime(path, time);
		}

		// Each save's text and whether it can be clicked
		private static string[] rows()
		{
			// A save row is a button whose text has a newline; the first line is kept and a marker
			// is added when the button is disabled.
			return EngineHost.guiControls.Where(c => c.kind == "Button" && c.text != null && c.text.Contains("\n")).Select(c => c.text.Split('\n')[0] + (c.enabled ? "" : " (disabled)")).ToArray();
		}

		[Fact]
		public void theListShowsEachSaveNewestFirstAndDisablesTheUnreadableOnes()
		{
			// Rows run newest first by file time; readable saves show the colony name and planet
			// class, unreadable ones show the file name and are disabled.
			Assert.Equal(new[] { "broken (disabled)", "Beta, Class D Planet", "Alpha, Class D Planet", "unknown-planet (disabled)" }, rows());
			// The line under the name is the file's write time in year-month-day, hour and minute
			// form.
			Assert.Contains("Beta, Class D Planet\n2030-01-02 00:00", EngineHost.guiControls.Select(c => c.text));
			Assert.Single(EngineHost.guiControls, c => c.kind == "Texture" && c.rect.height > 0 && c.image == "");

			// A disabled save does nothing when clicked
			Play.press("broken\n" + File.GetLastWriteTime(Path.Combine(mSaves, "broken.sav")).ToString("yyyy-MM-dd HH:mm"));
			Assert.IsType<GameStateLoadGame>(GameManager.getInstance().getGameState());
		}

		[Fact]
		public void deletingASaveAsksFirstAndTakesItsScreenshotToo()
		{
			// The delete buttons come in row order, so index 2 is the third row, Alpha, read from
			// older.sav.
			EngineHost.GuiControl[] deletes = EngineHost.guiControls.Where(c => c.image == "Cancel").ToArray();
			// The third row: Alpha
			Play.click(deletes[2].rect.center.x, Screen.height - deletes[2].rect.center.y);
			// The question names the save by its file name, not by its colony.
			Assert.Contains("Delete the save older?", Play.controls("Label"));
			Play.press("No");
			Assert.Equal(4, rows().Length);
			// Answering No keeps all four rows and the file.
			Assert.True(File.Exists(Path.Combine(mSaves, "older.sav")));

			Play.click(deletes[2].rect.center.x, Screen.height - deletes[2].rect.center.y);
			Play.press("Yes");
			Assert.Equal(new[] { "broken (disabled)", "Beta, Class D Planet", "unknown-planet (disabled)" }, rows());
			Assert.False(File.Exists(Path.Combine(mSaves, "older.sav")));
			// Confirming removes the row, the save file and its screenshot.
			Assert.False(File.Exists(Path.Combine(mSaves, "older.png")));
		}
	}
}
