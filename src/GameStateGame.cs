/*
 * Runs one play session: a constructor queues loading stages for either a new game or a save file,
 * and the caller drives them through load(). After loading, fixedUpdate advances the simulation
 * singletons and object lists at the time-scaled step, while update and onGui read input and draw
 * the interface. Player interaction is a small state machine in mMode, and the placement, editing
 * and selection paths share mActiveModule, mPlacedComponent and mCost. A save is requested by
 * setting mSavePath and written later in onEndOfFrame. destroy tears down the singletons and
 * object lists the session used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class GameStateGame : GameState
	{
		/// <summary>
		/// Interaction mode. Idle and EditingModule accept selection clicks, and PlacingModule and
		/// PlacingComponent send clicks to placement. CloseCamera is entered only from Idle, and it
		/// is left through Escape or when the followed object can no longer be viewed up close.
		/// </summary>
		private enum Mode
		{
			Idle,
			PlacingModule,
			EditingModule,
			PlacingComponent,
			CloseCamera
		}
		private GuiMenuSystem mMenuSystem	= new GuiMenuSystem();
		private GuiToast mToast;
		private GuiToast mTutorialToast;
		private GuiGeneralPanel mGeneralPanel;
		private GuiResourcePanel mGuiResourcePanel;
		private GameGui mGameGui;
		private GuiInfoPanel mInfoPanel;
		private GuiRenderer mGuiRenderer							= new GuiRenderer();
		private GuiAlertRenderer mGuiAlertRenderer					= new GuiAlertRenderer();
		/// <summary>
		/// Cost shown next to the cursor while something is being placed. Null hides the cost
		/// display, and each path that ends a placement or an edit clears it.
		/// </summary>
		private ResourceAmounts mCost;
		/// <summary>
		/// Size index of the module being placed, used to index Module.ValidSizes. It is reset to
		/// the type's default when placement starts, and the resize keys keep it between the type's
		/// min and max sizes.
		/// </summary>
		private int mCurrentModuleSize								= 1;
		private ModuleType mPlacedModuleType;
		/// <summary>
		/// Holds the module being placed in PlacingModule and the module being edited in
		/// EditingModule and PlacingComponent. Component placement needs it to be non-null.
		/// </summary>
		private Module mActiveModule;
		private ComponentType mPlacedComponentType;
		/// <summary>
		/// Preview component that tryPlaceComponent creates on the first ray hit. It stays null
		/// until then, so a click before any hit is treated as an invalid placement.
		/// </summary>
		private ConstructionComponent mPlacedComponent;
		private GameStateGame.Mode mMode;
		/// <summary>
		/// Seconds during which updateUi ignores clicks. It is set to 0.25 after actions triggered
		/// by a click, so that the same mouse release is not also read as a world selection.
		/// </summary>
		private float mSelectionCooldown							= 0.25f;
		private TutorialManager mTutorialManager;
		private string mLoadGameFile;
		/// <summary>
		/// Pending save destination. Non-null means a save is queued: isEndOfFramePending reports
		/// it, and checkSaveGame writes it and clears it.
		/// </summary>
		private string mSavePath;
		/// <summary>
		/// Root of the save document, opened in stageLoadGameStart. Every later load stage reads
		/// its own section from here, so that stage must run first.
		/// </summary>
		private XmlNode mRootNode;
		/// <summary>
		/// Set once when the colony dies out. It blocks saving and keeps the game-over check from
		/// firing again.
		/// </summary>
		private bool mGameOver;
		/// <summary>
		/// Unscaled seconds counted toward the next autosave. It only counts while saving is
		/// allowed, no window is open and time is not paused.
		/// </summary>
		private float mTimeSinceAutosave;
		private Loader mLoader;
		/// <summary>
		/// Whether construction roofs are drawn. The player toggles it, and it is passed to new
		/// modules, links and cinematics.
		/// </summary>
		private bool mRenderTops = true;
		/// <summary>
		/// Link icon, fetched and possibly upscaled on first use, then reused on every GUI pass.
		/// </summary>
		private UnityEngine.Texture2D mLinkButtonIcon;

		private static PerformanceTimer mGuiRenderUpdateTimer	= new PerformanceTimer("GUI Render Update", 0);
		private static PerformanceTimer mResourcePanelTimer		= new PerformanceTimer("GUI Resource Panel", 1);
		private static PerformanceTimer mGuiMenuTimer			= new PerformanceTimer("GUI Main Menu", 1);
		private static PerformanceTimer mFixedUpdateTimer		= new PerformanceTimer("FixedUpdate", 0);
		private static PerformanceTimer mEnvironmentTimer		= new PerformanceTimer("Environment Manager", 0);
		private static PerformanceTimer mCharacterUpdateTimer	= new PerformanceTimer("Character Update All", 0);
		private static PerformanceTimer mConstructionUpdateTimer= new PerformanceTimer("Construction Update All", 0);
		private static PerformanceTimer mInteractionUpdateTimer	= new PerformanceTimer("Interaction Update", 0);

		/// <summary>
		/// Prepares a new game. A tutorial manager is created only in this constructor, so
		/// inTutorial is true only for new tutorial games. The stages run initialization, terrain
		/// generation, colony setup and the final hookup, in that order.
		/// </summary>
		public GameStateGame(int seed, int planetIndex, bool tutorial)
		{
			Singleton<TerrainGenerator>.getInstance().setSeed(seed);

			if (tutorial)
			{
				mTutorialManager = new TutorialManager();
			}

			Singleton<PlanetManager>.getInstance().setCurrentPlanetIndex(planetIndex);
			
			// Set the stage.
			mLoader = new Loader();
			mLoader.addStage(new Loader.Stage(stageInitStart));
			mLoader.addStage(new Loader.Stage(stageTerrainGenerationStart));
			mLoader.addStage(new Loader.Stage(stageTerrainGeneration));
			mLoader.addStage(new Loader.Stage(stageInitNewGame));
			mLoader.addStage(new Loader.Stage(stageInitEnd));
		}

		/// <summary>
		/// Prepares loading a save; no tutorial manager is created on this path. The save's planet
		/// and terrain sections are read before terrain generation starts. Navigation, the static
		/// managers and the constructions are restored next, then ships, characters and
		/// interactions, before the shared final stage runs.
		/// </summary>
		public GameStateGame(string file, int planetIndex)
		{
			mLoadGameFile = file;
			Singleton<PlanetManager>.getInstance().setCurrentPlanetIndex(planetIndex);

			// Set the stage.
			mLoader = new Loader();
			mLoader.addStage(new Loader.Stage(stageInitStart));
			mLoader.addStage(new Loader.Stage(stageLoadGameStart));
			mLoader.addStage(new Loader.Stage(stageTerrainGenerationStart));
			mLoader.addStage(new Loader.Stage(stageTerrainGeneration));
			mLoader.addStage(new Loader.Stage(stageLoadGame1));
			mLoader.addStage(new Loader.Stage(stageLoadGame2));
			mLoader.addStage(new Loader.Stage(stageLoadGame3));
			mLoader.addStage(new Loader.Stage(stageLoadGameConstructionsStart));
			mLoader.addStage(new Loader.Stage(stageLoadGameConstructions));
			mLoader.addStage(new Loader.Stage(stageLoadGameEnd));
			mLoader.addStage(new Loader.Stage(stageInitEnd));
		}

		/// <summary>
		/// Samples a 15 by 15 grid around the terrain center, with points 20 units apart from -140
		/// to 140 on each axis. It returns the point with the lowest averaged floor height, with y
		/// set to that height. The center is the starting best, and a sample replaces it only when
		/// strictly lower. A sample where any ray misses scores +infinity, so it is never chosen
		/// over a scored one.
		/// </summary>
		private Vector3 findStartPosition()
		{
			Vector3 center	= Singleton<TerrainGenerator>.getInstance().getCenter();
			Vector3 best	= center;
			best.y			= getStartPosHeight(best);
			
			for(int offsetX = -140; offsetX <= 140; offsetX += 20)
			{
				for(int offsetZ = -140; offsetZ <= 140; offsetZ += 20)
				{
					Vector3 test	= center + new Vector3(offsetX, 0, offsetZ);
					float height	= getStartPosHeight(test);
					
					if(height < best.y)
					{
						best = new Vector3(test.x, height, test.z);
					}
				}
			}
			
			return best;
		}
		
		/// <summary>
		/// Averages the floor found under the point and under four diagonal corners 20 units out,
		/// each search starting 50 units above. For floor heights 10, 12, 8, 10 and 10 the result
		/// is 50 * 0.2 = 10. If any of the five searches fails, it returns +infinity, which
		/// findStartPosition treats as the worst possible site.
		/// </summary>
		private float getStartPosHeight(Vector3 thisPos)
		{
			Vector3 floorBase, floorLeft, floorBack, floorRight, floorFront;
			
			float checkOffset			= 20.0f;
			Vector3 checkOffsetBase		= new Vector3(0,						50.0f, 0);
			Vector3 checkOffsetSideLeft	= new Vector3(-checkOffset,				50.0f, -checkOffset);
			Vector3 checkOffsetSideBack	= new Vector3(-checkOffset,				50.0f, checkOffset);
			Vector3 checkOffsetSideRight= new Vector3(checkOffset,				50.0f, checkOffset);
			Vector3 checkOffsetSideFront= new Vector3(checkOffset,				50.0f, -checkOffset);
			
			if(PhysicsUtil.findFloor(thisPos + checkOffsetBase, out floorBase, 256) &&
			   PhysicsUtil.findFloor(thisPos + checkOffsetSideLeft, out floorLeft, 256) &&
			   PhysicsUtil.findFloor(thisPos + checkOffsetSideBack, out floorBack, 256) &&
			   PhysicsUtil.findFloor(thisPos + checkOffsetSideRight, out floorRight, 256) &&
			   PhysicsUtil.findFloor(thisPos + checkOffsetSideFront, out floorFront, 256))
			{
				return ((floorBase + floorLeft + floorBack + floorRight + floorFront) * 0.2f).y;
			}
			
			Debug.LogWarning("Not hit while trying to find pos to spawn: " + thisPos);
			return float.PositiveInfinity;
		}

		/// <summary>
		/// Forwards runStage's result to the caller; the stage methods below are what runStage
		/// works through.
		/// </summary>
		public override bool load()
		{
			return mLoader.runStage();
		}

		/// <summary>
		/// Shared first stage. It registers onConstructionBuilt as the construction-built callback
		/// and creates the game GUI with onWindowCancel as its cancel handler.
		/// </summary>
		bool stageInitStart()
		{
			// Init sounds.
			SoundList.getInstance();

			Construction.setOnBuiltCallback(onConstructionBuilt);

			// GUI
			mGameGui = new GameGui(onWindowCancel);

			return true;
		}

		/// <summary>
		/// Sets up a fresh colony after terrain generation. It builds the navigation graph around
		/// the terrain center, hooks up the tutorial if there is one, then lands the colony ship at
		/// the lowest nearby site.
		/// </summary>
		bool stageInitNewGame()
		{
			Singleton<EnvironmentManager>.getInstance().setTimeOfDay(0.075f);
			initNavGraph(Singleton<TerrainGenerator>.getInstance().getCenter());
			Singleton<TerrainGenerator>.getInstance().updateNavigation();
			CameraManager.getInstance().onNewGame();

			if(mTutorialManager != null)
			{
				mTutorialManager.init(mMenuSystem, onTutorialMessage, onTutorialAction);
			}

			// Initial objects - spawn colony ship.
			Vector3 startPosition		= findStartPosition();
			
			if(startPosition == Vector3.zero)
			{
				Debug.LogWarning("Could not find position to spawn");
			}
			
			NavigationNode nearestNode	= NavigationGraph.getExterior().findNearestNode(startPosition, 1, null);
			
			if(nearestNode != null)
			{
				Vector3 nodePosition	= nearestNode.getPosition();
				// Only x and z take the node's position; y keeps the averaged terrain height from
				// findStartPosition.
				startPosition.x			= nodePosition.x;
				startPosition.z			= nearestNode.getPosition().z;
			}
			else
			{
				Debug.LogWarning("Could not find node to spawn colony ship near pos: " + startPosition);
			}
			
			// Shifts the landing point one unit toward negative z.
			startPosition		-= Vector3.forward * 1.0f;
			
			Planet planet			= PlanetManager.getCurrentPlanet();
			ResourceAmounts startingResources = planet.getStartingResources();

			// Tutorial games get 10 extra bioplastic, metal and meals on top of the planet's
			// starting amounts, added to the object the planet returned.
			if (inTutorial())
			{
				startingResources.add(new ResourceAmount(ResourceTypeList.BioplasticInstance, 10));
				startingResources.add(new ResourceAmount(ResourceTypeList.MetalInstance, 10));
				startingResources.add(new ResourceAmount(ResourceTypeList.MealInstance, 10));
			}

			// The ship is created 100 units straight above its landing point.
			ColonyShip.create(startPosition + Vector3.up * 100.0f, startPosition, startingResources);
			
			Singleton<MusicManager>.getInstance().onGameNewGame(PlanetManager.getCurrentPlanet().getInitialMusicTrack());
			
			return true;
		}

		/// <summary>
		/// Last stage on both paths. It connects the manager callbacks to this state's message
		/// handlers, starts the camera, builds the menus and registers LeftAlt to cycle the mini
		/// panels.
		/// </summary>
		bool stageInitEnd()
		{
			Singleton<VisitorEventManager>.getInstance().init(onTransmissionMessageClick);
			Singleton<MilestoneManager>.getInstance().init(onMilestone);
			Singleton<TechManager>.getInstance().init(onTech);
			Singleton<GameHintManager>.getInstance().init(onHelp);

			CameraManager.getInstance().onGameStart();

			mMenuSystem.init(this);

			Singleton<ShortcutManager>.getInstance().addShortcut(KeyCode.LeftAlt, onCycleMiniPanel);
			// Creates the mini panels that match the GUI's current panel visibility. Without this
			// call both panel fields stay null.
			updateMiniPanelVisibility();

			return true;
		}

		/// <summary>
		/// Opens the save file and restores the planet and terrain sections, which in the load
		/// order come before the terrain-generation stages.
		/// </summary>
		public bool stageLoadGameStart()
		{
			// Start loading procedure.
			mRootNode = Serialization.beginLoad(mLoadGameFile);

			// Load planet.
			Singleton<PlanetManager>.getInstance().deserialize(mRootNode["planet"]);

			// Load terrain.
			Singleton<TerrainGenerator>.getInstance().deserialize(mRootNode["terrain"]);
			
			return true;
		}

		public bool stageTerrainGenerationStart()
		{
			Singleton<TerrainGenerator>.getInstance().startGeneration();

			return true;
		}

		/// <summary>
		/// Unlike most stages, this one reports whatever generate returns rather than a constant
		/// true.
		/// </summary>
		public bool stageTerrainGeneration()
		{
			return Singleton<TerrainGenerator>.getInstance().generate();
		}

		/// <summary>
		/// Builds navigation over the regenerated terrain, the same way the new-game path does.
		/// </summary>
		public bool stageLoadGame1()
		{
			Singleton<MusicManager>.getInstance().onGameLoadGame();
			initNavGraph(Singleton<TerrainGenerator>.getInstance().getCenter());
			Singleton<TerrainGenerator>.getInstance().updateNavigation();

			return true;
		}

		/// <summary>
		/// Restores the managers from their named sections. Each section name must match the one
		/// saveGame writes for that manager.
		/// </summary>
		public bool stageLoadGame2()
		{
			// Load static data.
			Singleton<IdGenerator>.getInstance().deserialize(mRootNode["id-generator"]);
			Singleton<MilestoneManager>.getInstance().deserialize(mRootNode["milestones"]);
			Singleton<TechManager>.getInstance().deserialize(mRootNode["techs"]);
			Singleton<EnvironmentManager>.getInstance().deserialize(mRootNode["environment"]);
			Singleton<SandstormManager>.getInstance().deserialize(mRootNode["sandstorm"]);
			Singleton<SolarFlareManager>.getInstance().deserialize(mRootNode["solar-flare"]);
			Singleton<Colony>.getInstance().deserialize(mRootNode["colony"]);
			CameraManager.getInstance().deserialize(mRootNode["camera"]);
			Singleton<LandingShipManager>.getInstance().deserialize(mRootNode["ship-manager"]);
			Singleton<ManufactureLimits>.getInstance().deserialize(mRootNode["manufacture-limits"]);
			Singleton<StatsCollector>.getInstance().deserialize(mRootNode["stats"]);
			Singleton<VisitorEventManager>.getInstance().deserialize(mRootNode["visitor-events"]);

			// Load resources.
			Resource.deserializeAll(mRootNode["resources"]);
			
			return true;
		}

		public bool stageLoadGame3()
		{
			Singleton<GameHintManager>.getInstance().deserialize(mRootNode["game-hints"]);
			Singleton<MeteorManager>.getInstance().deserialize(mRootNode["meteor-manager"]);

			return true;
		}

		/// <summary>
		/// Hands the constructions section over once. The next stage calls deserialize and reports
		/// its result, the same pattern the terrain stages use.
		/// </summary>
		public bool stageLoadGameConstructionsStart()
		{
			Construction.startDeserializing(mRootNode["constructions"]);

			return true;
		}

		public bool stageLoadGameConstructions()
		{
			return Construction.deserialize();
		}

		/// <summary>
		/// Runs after the construction stages. It restores ships, then characters, then
		/// interactions, runs the post-load hooks for components before constructions, and closes
		/// the load with endLoad.
		/// </summary>
		public bool stageLoadGameEnd()
		{
			Ship.deserializeAll(mRootNode["ships"]);

			Character.deserializeAll(mRootNode["characters"]);

			Interaction.deserializeAll(mRootNode["interactions"]);

			ConstructionComponent.onPostLoad();
			Construction.onPostLoad();

			Serialization.endLoad();

			return true;
		}

		public override void onStartUpdating()
		{
			Singleton<EnvironmentManager>.getInstance().refreshAmbientSound();
		}

		/// <summary>
		/// Writes the whole session to a temporary file first and replaces the target only after
		/// every section has been written. A failed save therefore leaves any earlier file at path
		/// in place. Only IOException is caught: the temp file is deleted and an error toast is
		/// shown. The section names written here are the keys the load stages read back.
		/// </summary>
		public void saveGame(string path)
		{
			string tempPath = Util.getTempSavePath(path);
			bool saved = false;

			try
			{
				XmlNode rootNode = Serialization.beginSave(tempPath, "save-game");
				
				Singleton<IdGenerator>.getInstance().serialize(rootNode, "id-generator");
				Singleton<PlanetManager>.getInstance().serialize(rootNode, "planet");
				Singleton<MilestoneManager>.getInstance().serialize(rootNode, "milestones");
				Singleton<TechManager>.getInstance().serialize(rootNode, "techs");
				Singleton<EnvironmentManager>.getInstance().serialize(rootNode, "environment");
				Singleton<TerrainGenerator>.getInstance().serialize(rootNode, "terrain");

				CameraManager.getInstance().serialize(rootNode, "camera");
				Singleton<SandstormManager>.getInstance().serialize(rootNode, "sandstorm");
				Singleton<SolarFlareManager>.getInstance().serialize(rootNode, "solar-flare");
				Singleton<Colony>.getInstance().serialize(rootNode, "colony");
				Singleton<LandingShipManager>.getInstance().serialize(rootNode, "ship-manager");
				Singleton<StatsCollector>.getInstance().serialize(rootNode, "stats");
				Singleton<VisitorEventManager>.getInstance().serialize(rootNode, "visitor-events");
				Singleton<GameHintManager>.getInstance().serialize(rootNode, "game-hints");
				Singleton<MeteorManager>.getInstance().serialize(rootNode, "meteor-manager");

				// Constructions.
				Singleton<ManufactureLimits>.getInstance().serialize(rootNode, "manufacture-limits");
				Construction.serializeAll(rootNode, "constructions");

				// Objects.
				Character.serializeAll(rootNode, "characters");
				Resource.serializeAll(rootNode, "resources");
				Ship.serializeAll(rootNode, "ships");

				// Interactions.
				Interaction.serializeAll(rootNode, "interactions");

				Serialization.saveScreenshot();

				Serialization.endSave();
				saved = true;
			}
			catch(System.IO.IOException exception)
			{
				addToast(StringList.get("error_could_not_save_file") + ": " + exception.Message);
				System.IO.File.Delete(tempPath);
			}

			// The old file is deleted before Move, because File.Move does not overwrite an
			// existing destination.
			if(saved)
			{
				addToast(StringList.get("saving_game") + ": " + System.IO.Path.GetFileNameWithoutExtension(path));

				System.IO.File.Delete(path);
				System.IO.File.Move(tempPath, path);
			}
		}

		/// <summary>
		/// Empties the interior graph and rebuilds the exterior grid around the given point.
		/// </summary>
		private void initNavGraph(UnityEngine.Vector3 startPosition)
		{
			NavigationGraph.getInterior().clear();
			NavigationGraph.getExterior().createGrid(startPosition);
		}

		/// <summary>
		/// Tears down what the session created, in this order: selection and component state,
		/// manager singletons, per-type object lists, then session audio and particles. Music,
		/// audio and particles are notified or cleared rather than destroyed.
		/// </summary>
		public override void destroy()
		{
			// Clear selection.
			Selection.clear();
			ConstructionComponent.clear();

			// Destroy all singletons.
			Singleton<LandingShipManager>.destroyInstance();
			Singleton<ShortcutManager>.destroyInstance();
			Singleton<MessageLog>.destroyInstance();
			Singleton<MilestoneManager>.destroyInstance();
			Singleton<TimeManager>.destroyInstance();
			Singleton<Colony>.destroyInstance();
			Singleton<StatsCollector>.destroyInstance();
			Singleton<SandstormManager>.destroyInstance();
			Singleton<SolarFlareManager>.destroyInstance();
			Singleton<EnvironmentManager>.destroyInstance();
			Singleton<SecurityManager>.destroyInstance();
			Singleton<IdGenerator>.destroyInstance();
			Grid.clear();
			Singleton<TerrainGenerator>.destroyInstance();
			Singleton<VisitorEventManager>.destroyInstance();
			Singleton<MeteorManager>.destroyInstance();
			Singleton<GameHintManager>.destroyInstance();
			Singleton<TechManager>.destroyInstance();
			Singleton<HelpManager>.destroyInstance();
			Singleton<AchievementManager>.destroyInstance();
			Singleton<ManufactureLimits>.destroyInstance();
			
			// Destroy all objects.
			Character.destroyAll();
			Interaction.destroyAll();
			Construction.destroyAll();
			SpriteManager.destroyAll();
			Resource.destroyAll();
			Ship.destroyAll();
			
			// Final volume adjustments.
			Singleton<MusicManager>.getInstance().onGameEnd();
			Singleton<AudioPlayer>.getInstance().stopLoopingSounds();

			// Reset remaining static members.
			Singleton<ParticleManager>.getInstance().clear();
		}

		/// <summary>
		/// Advances the session by one fixed step. The simulation uses timeStep multiplied by the
		/// time scale. The unscaled step drives autosave, music, tutorial, shortcuts, message log,
		/// grids and GUI panels, so these keep their real pace at any speed. For a 0.02 step at
		/// time scale 3, the simulation gets 0.06.
		/// </summary>
		public override void fixedUpdate(float timeStep, int frameIndex)
		{
			mFixedUpdateTimer.start();

			float unscaledTimeStep = timeStep;
			timeStep *= Singleton<TimeManager>.getInstance().getTimeScale();

			updateAutoSave(unscaledTimeStep);

			Singleton<MusicManager>.getInstance().update(unscaledTimeStep);

			if(mTutorialManager != null)
			{
				mTutorialManager.update(unscaledTimeStep);
			}

			Singleton<ShortcutManager>.getInstance().update(unscaledTimeStep);
			
			// At a time scale of zero the whole simulation block is skipped. Terrain, GUI, the
			// game-over check and the close-camera check below still run.
			if(Singleton<TimeManager>.getInstance().getTimeScale() > 0.0f)
			{
				Singleton<LandingShipManager>.getInstance().update(timeStep);
				Singleton<MessageLog>.getInstance().update(unscaledTimeStep);
				Singleton<Colony>.getInstance().update(timeStep, unscaledTimeStep);
				Singleton<StatsCollector>.getInstance().update(timeStep);

				Grid.updateAll(unscaledTimeStep);
				NavigationGraph.update();

				// Hints run only on the first planet. In the tutorial, hints, milestones,
				// visitors, meteors, sandstorms and solar flares are all held back.
				if(!inTutorial())
				{
					if(Singleton<PlanetManager>.getInstance().getCurrentPlanetIndex() == 0)
					{
						Singleton<GameHintManager>.getInstance().update(timeStep);
					}

					Singleton<MilestoneManager>.getInstance().update(unscaledTimeStep);
					Singleton<VisitorEventManager>.getInstance().update(timeStep);
					Singleton<MeteorManager>.getInstance().update(timeStep);
					Singleton<SandstormManager>.getInstance().update(timeStep);
					Singleton<SolarFlareManager>.getInstance().update(timeStep);
				}
				
				mConstructionUpdateTimer.start();
				
				// Constructions receive the frame index masked to 0 to 63, so frame 130 becomes 2.
				// Characters, ships and resources get the raw index.
				Construction.updateAll(timeStep, frameIndex & 63);
				
				mConstructionUpdateTimer.stop();
				
				mCharacterUpdateTimer.start();
				
				Character.updateAll(timeStep, frameIndex);
				
				mCharacterUpdateTimer.stop();

				Ship.updateAll(timeStep, frameIndex);

				Resource.updateAll(timeStep, frameIndex);
				
				mInteractionUpdateTimer.start();

				Interaction.updateAll(timeStep);
				
				mInteractionUpdateTimer.stop();

				mEnvironmentTimer.start();
				Singleton<EnvironmentManager>.getInstance().update(timeStep, false);
				// The tutorial pins the time of day at 0.1 right after each environment update, so
				// every step ends at 0.1.
				if(inTutorial())
				{
					Singleton<EnvironmentManager>.getInstance().setTimeOfDay(0.1f);
				}
				mEnvironmentTimer.stop();
			}

			Singleton<TerrainGenerator>.getInstance().update();

			mGameGui.update(frameIndex);

			if(mGuiResourcePanel != null)
			{
				mGuiResourcePanel.update();
			}

			if(mGeneralPanel != null)
			{
				mGeneralPanel.update(unscaledTimeStep);
			}

			// Game over triggers once the colony has no colonists and more than 60 seconds of game
			// time have passed.
			if(!mGameOver && Singleton<Colony>.getInstance().getColonistCount() == 0 && Singleton<Colony>.getInstance().getGameTime() > 60.0d)
			{
				onGameOver();
			}

			// Leaves close camera once the followed object reports that it can no longer be viewed
			// that way. A cinematic of any other type is ignored here.
			if(mMode == GameStateGame.Mode.CloseCamera)
			{
				CloseCameraCinematic c = CameraManager.getInstance().getCinematic() as CloseCameraCinematic;

				if(c != null)
				{
					Selectable selected = c.getSelectable();

					if(!selected.isCloseCameraAvailable())
					{
						endCloseCamera();
					}
				}
			}

			mGuiAlertRenderer.update(Singleton<SecurityManager>.getInstance().getAlertState(), unscaledTimeStep);

			mFixedUpdateTimer.stop();
		}

		/// <summary>
		/// Per-frame input. Outside cinematics it runs selection and placement through updateUi
		/// unless a window is open, expires toasts, shows link highlights during module placement
		/// and handles Escape. During a cinematic only Escape is read, and only to leave close
		/// camera.
		/// </summary>
		public override void update(float timeStep)
		{
			if(!CameraManager.getInstance().isCinematic())
			{
				if(!mGameGui.isWindowVisible())
				{
					// UI update.
					updateUi();
				}

				if (mToast != null)
				{
					if(mToast.update(timeStep))
					{
						mToast = null;
					}
				}

				if(mActiveModule != null && mMode == GameStateGame.Mode.PlacingModule)
				{
					mActiveModule.showLinkableModules();
				}

				// Escape undoes the innermost state first: open window, component placement,
				// module placement, module editing, submenu back, selection. Only when none of
				// these applies does it open the game menu.
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					GuiMenu menu = mMenuSystem.getCurrentMenu();

					if(mGameGui.isWindowVisible())
					{
						mGameGui.setWindow(null);
					}
					else if(mMode == GameStateGame.Mode.PlacingComponent)
					{
						cancelComponentPlacement();
					}
					else if(mMode == GameStateGame.Mode.PlacingModule)
					{
						cancelModulePlacement();
					}
					else if(mMode == GameStateGame.Mode.EditingModule)
					{
						endEditingModule();
					}
					else if(menu != null && mMenuSystem.getCurrentMenu().getBackItem() != null)
					{
						Singleton<AudioPlayer>.getInstance().play(SoundListMenu.getInstance().ButtonClickMenuSwitch);
						mMenuSystem.getCurrentMenu().getBackItem().invokeCallback();
					}
					else if(Selection.getSelected() != null)
					{
						clearSelection();
					}
					else
					{
						Singleton<AudioPlayer>.getInstance().play(SoundListMenu.getInstance().ButtonClick);
						onGameMenu(null);
					}
				}
			}
			else
			{
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					if(mMode == GameStateGame.Mode.CloseCamera)
					{
						endCloseCamera();
					}
				}
			}
		}

		/// <summary>
		/// Asks for an end-of-frame call while a save is queued or module video screens are
		/// pending.
		/// </summary>
		public override bool isEndOfFramePending()
		{
			return mSavePath != null || Module.anyVideoScreensPending();
		}

		public override void onEndOfFrame()
		{
			checkSaveGame();
			Module.checkPendingVideoScreens();
		}

		public override bool isCameraFixed()
		{
			return false;
		}

		/// <summary>
		/// Draws the cinematic overlay first, so it still shows when the rest of the UI is hidden
		/// with Space. The mini panels are hidden only by a fully exclusive window. Menus, cost,
		/// message log, info panel and toasts need either no window or a non-exclusive one.
		/// </summary>
		public override void onGui()
		{
			renderCinematicUi();

			// Hide UI for screenshot.
			if (Input.GetKey(KeyCode.Space))
			{
				return;
			}

			mGuiRenderUpdateTimer.start();

			if(!CameraManager.getInstance().isCinematic())
			{
				// Pressed pause/play.
				bool toggleSpeed = false;

				if(Selection.isLinkable())
				{
					renderLinkButton();
				}

				// GUI.
				mGameGui.render(mGuiRenderer, onHelp);

				GuiWindow window			= mGameGui.getWindow();
				bool inputExclusivity		= window != null && window.getExclusivity() != GuiWindow.Exclusivity.NonExclusive;

				// When the shortcut manager consumes the event, the rest of the UI is skipped for
				// this event.
				if(Singleton<ShortcutManager>.getInstance().onGuiEvent(Event.current, inputExclusivity))
				{
					return;
				}

				// Don't render mini panels if exclusive window is open.
				if(window == null || window.getExclusivity() != GuiWindow.Exclusivity.Exclusive)
				{
					if(mGeneralPanel != null)
					{
						mGuiRenderer.renderGeneralPanel(mGeneralPanel, onCycleMiniPanel);
					}
					mResourcePanelTimer.start();
					

					if(mGuiResourcePanel != null)
					{
						mGuiRenderer.renderResourcePanel(mGuiResourcePanel, onCycleMiniPanel);
					}

					mResourcePanelTimer.stop();
				}
				
				if(window == null || window.getExclusivity() == GuiWindow.Exclusivity.NonExclusive)
				{
					if(mCost != null && !mGameGui.isWindowVisible())
					{
						renderCostUi();
					}

					mGuiMenuTimer.start();

					GuiMenu menu = mMenuSystem.getCurrentMenu();

					if(menu != null)
					{
						mGuiRenderer.renderMenu(menu);
					}

					mGuiMenuTimer.stop();

					float screenHeight = Screen.height;
					mGuiRenderer.renderMessageLog(Singleton<MessageLog>.getInstance(), screenHeight);

					if(mInfoPanel != null)
					{
						mGuiRenderer.renderInfoPanel(mInfoPanel, onHelp, onCloseCamera, onPanelCallback, screenHeight);
					}

					// A regular toast takes precedence; the tutorial toast shows only while there
					// is no regular toast.
					if(mToast != null)
					{
						mGuiRenderer.renderToast(mToast);
					}
					else if(mTutorialToast != null)
					{
						mGuiRenderer.renderToast(mTutorialToast);
					}
				}

				if(toggleSpeed)
				{
					mSelectionCooldown	= 0.25f;
				}

				// Alert level.
				mGuiAlertRenderer.render(Singleton<SecurityManager>.getInstance().getAlertState());

				// Reset cooldown when the GUI has consumed the current event.
				if((Event.current != null) && (Event.current.type == EventType.Used))
				{
					mSelectionCooldown = 0.25f;
				}

				mGuiRenderer.renderTooltip();
			}

			mGuiRenderUpdateTimer.stop();
		}

		/// <summary>
		/// Draws the cinematic's black bars, plus a fade overlay when its fade is above zero.
		/// </summary>
		private void renderCinematicUi()
		{
			Cinematic cinematic = CameraManager.getInstance().getCinematic();

			if(cinematic != null)
			{
				mGuiRenderer.renderBlackBars(cinematic.getBlackBars(), CameraManager.getInstance().getCinematic());

				float fade = cinematic.getFade();
				
				if(fade > 0.0f)
				{
					mGuiRenderer.renderFade(fade);
				}
			}
		}

		/// <summary>
		/// Closing a window adds a quarter second to the click cooldown, so the closing click is
		/// not read as a selection.
		/// </summary>
		private void onWindowCancel(object parameter)
		{
			mSelectionCooldown += 0.25f;
			mGameGui.setWindow(null);
		}

		/// <summary>
		/// In Idle mode only, places a link button halfway between the facing edges of the selected
		/// construction and its link target. Each center is moved along the flat direction between
		/// the two by its own radius, projected to screen, and flipped in y for GUI coordinates.
		/// With centers 20 units apart and radii 6 and 4, the edges are 10 units apart and the
		/// button sits 5 units from each.
		/// </summary>
		private void renderLinkButton()
		{
			if (mMode == GameStateGame.Mode.Idle)
			{
				{
					Vector3 selectedPos = Selection.getSelected().getPosition();
					Vector3 linkablePos = Selection.getLinkTarget().getPosition();

					// Subtract radiuses.
					Vector3 direction = linkablePos - selectedPos;
					direction.y = 0.0f;
					direction.Normalize();

					selectedPos += direction * Selection.getSelected().getRadius();
					linkablePos -= direction * Selection.getLinkTarget().getRadius();

					selectedPos = UnityEngine.Camera.main.WorldToScreenPoint(selectedPos);
					selectedPos.y = Screen.height - selectedPos.y;

					linkablePos = UnityEngine.Camera.main.WorldToScreenPoint(linkablePos);
					linkablePos.y = Screen.height - linkablePos.y;

					Vector3 midPos = (selectedPos + linkablePos) * 0.5f;

					// Loads the icon once and upscales it to the GUI icon size when it is smaller.
					// A larger icon is kept as it is.
					if(mLinkButtonIcon == null)
					{
						mLinkButtonIcon = ResourceList.StaticIcons.Connection;
						int iconSize = GuiStyles.getIconSize();

						if(mLinkButtonIcon.width < iconSize)
						{
							mLinkButtonIcon = Util.createRescaled(mLinkButtonIcon, iconSize, iconSize);
						}
					}

					int buttonSize = GuiStyles.getIconSize();
					Rect buttonRect = new Rect(midPos.x - buttonSize * 0.5f, midPos.y - buttonSize * 0.5f, buttonSize, buttonSize);

					GUIContent content = new GUIContent();
					content.image = mLinkButtonIcon;
					content.tooltip = StringList.get("tooltip_link");
					if(mGuiRenderer.renderButton(buttonRect, content))
					{
						onButtonLink(null);
						mSelectionCooldown = 0.25f;
					}
				}
			}
		}

		/// <summary>
		/// Draws the pending cost just right of the cursor in GUI coordinates, with y flipped. The
		/// offset is 5% of screen height, so 54 pixels on a 1080-pixel screen.
		/// </summary>
		private void renderCostUi()
		{
			if(mCost != null && mCost.getCount() > 0)
			{
				float x = Input.mousePosition.x + Screen.height * 0.05f;
				float y = Screen.height - Input.mousePosition.y;

				mGuiRenderer.renderResourceAmounts(mCost, x, y, int.MaxValue);
			}
		}

		private void setRenderTops(bool renderTops)
		{
			Construction.setRenderTops(renderTops, false);
		}

		/// <summary>
		/// Counts the click cooldown down by frame time, then acts according to the mode once the
		/// cooldown reaches zero.
		/// </summary>
		private void updateUi()
		{
			if(mSelectionCooldown > 0.0f)
			{
				mSelectionCooldown -= Time.deltaTime;
			}

			float zoomChange = Input.GetAxisRaw("Zoom");

			if(mSelectionCooldown <= 0.0f)
			{
				if(mMode == GameStateGame.Mode.Idle || mMode == GameStateGame.Mode.EditingModule)
				{
					if(mSelectionCooldown <= 0.0f && Input.GetMouseButtonUp(0))
					{
						// A click inside the info panel or the current menu counts as UI and does
						// not change the selection. Both rectangles are tested in GUI coordinates,
						// with y flipped from the mouse position.
						bool pointerInUi	= false;

						if(mInfoPanel != null)
						{
							Rect infoPanelRect = mInfoPanel.getRect(Screen.height);

							if(infoPanelRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
							{
								pointerInUi = true;
							}
						}

						// Check menu clicks too
						{
							GuiMenu menu = mMenuSystem.getCurrentMenu();

							if(menu != null)
							{
								Rect menuRect = menu.getRect();

								if(menuRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
								{
									pointerInUi = true;
								}
							}
						}

						if(!pointerInUi)
						{
							updateSelection();
						}
					}
				}
				else if(mMode == GameStateGame.Mode.PlacingModule)
				{
					tryPlaceModule();

					if(UnityEngine.Input.GetMouseButtonUp(0))
					{
						placeModule();
					}
					else if(zoomChange <= -0.1f || UnityEngine.Input.GetKeyUp(KeyCode.F))
					{
						if(mCurrentModuleSize > mPlacedModuleType.getMinSize())
						{
							--mCurrentModuleSize;
						}
					}
					else if(zoomChange >= 0.1f || UnityEngine.Input.GetKeyUp(KeyCode.R))
					{
						if(mCurrentModuleSize < mPlacedModuleType.getMaxSize())
						{
							++mCurrentModuleSize;
						}
					}

					if(UnityEngine.Input.GetMouseButtonUp(1))
					{
						cancelModulePlacement();
					}
				}
				else if(mMode == GameStateGame.Mode.PlacingComponent)
				{
					tryPlaceComponent();

					if(UnityEngine.Input.GetMouseButtonUp(0))
					{
						// An invalid position, or a click before any preview exists, cancels
						// placement with an error sound and a toast.
						if(mPlacedComponent != null && mPlacedComponent.isValidPosition())
						{
							placeComponent();
						}
						else
						{
							Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().ButtonClickWrong);
							cancelComponentPlacement();
							addToast(StringList.get("hint_placement_invalid"));
						}
					}
					else if(UnityEngine.Input.GetMouseButtonUp(1))
					{
						cancelComponentPlacement();
					}
				}
			}
		}

		/// <summary>
		/// Enters module placement. It locks zoom, clears the selection, closes the menu and shows
		/// a persistent toast made of the hints that apply to this type. The interior/exterior hint
		/// is left out while there are no constructions yet.
		/// </summary>
		private void startPlacingModule(ModuleType type)
		{
			// Lock zoom to not allow changing view radius.
			CameraManager.getInstance().lockZoom();

			// Just in case.
			Selection.clear();

			// Set mode.
			mMode = GameStateGame.Mode.PlacingModule;
			mPlacedModuleType = type;
			mSelectionCooldown = 0.25f;
			
			// Set default size.
			mCurrentModuleSize = type.getDefaultSize();

			// Close menu.
			mMenuSystem.setMenuNone();

			// Show hint stuff...
			string hintText = string.Empty;

				// ...for size.
			if(mPlacedModuleType.getMaxSize() != mPlacedModuleType.getMinSize())
			{
				hintText += StringList.get("hint_placement_size") + "\n";
			}

				// ...for exterior/interior requirement.
			if(Construction.getCount() > 0)
			{
				if(mPlacedModuleType.isExterior())
				{
					hintText += StringList.get("hint_placement_exterior") + "\n";
				}
				else
				{
					hintText += StringList.get("hint_placement_interior") + "\n";
				}
			}
		
				// ...for mine requirement.
			if(mPlacedModuleType.hasFlag(Construction.Flag.Mining))
			{
				hintText += StringList.get("hint_placement_mine") + "\n";
			}
		
				// Actually show toast.
			if(hintText.Length > 0)
			{
				// float.MaxValue keeps the hint up until removeToast or a new toast replaces it.
				addToast(hintText.Trim(), float.MaxValue);
			}

			if(inTutorial())
			{
				mTutorialManager.onPlacingModuleStart(type);
			}
		}

		/// <summary>
		/// Commits the previewed module if its position is valid and otherwise destroys the
		/// preview. Both paths end placement and return to the build menu.
		/// </summary>
		void placeModule()
		{
			if(mActiveModule != null)
			{
				if(mActiveModule.isValidPosition())
				{
					mActiveModule.onUserPlaced();
					mActiveModule.playSound(SoundList.getInstance().ConstructionPlace);
					mCost = null;

					onModulePlacementEnd();
				}
				else
				{
					Singleton<AudioPlayer>.getInstance().play(SoundList.getInstance().ButtonClickWrong);
					mActiveModule.destroy();
					onModulePlacementEnd();
					addToast(StringList.get("hint_placement_invalid"));
				}
			}
		}

		private void cancelModulePlacement()
		{
			if(mActiveModule != null)
			{
				// Destroy construction.
				mActiveModule.destroy();
			}

			onModulePlacementEnd();
		}

		/// <summary>
		/// Common exit for module placement. It drops the preview reference without destroying it,
		/// since callers destroy it when needed. It then unlocks zoom, clears cost and toast, and
		/// returns to Idle with the build menu.
		/// </summary>
		private void onModulePlacementEnd()
		{
			// Unlock zoom.
			CameraManager.getInstance().unlockZoom();

			// Clear construction pointer.
			mActiveModule = null;

			// Reset.
			mMode = GameStateGame.Mode.Idle;
			mCost = null;

			// Set menu to normal.
			mMenuSystem.setBuildMenu();
			
			// Remove any toast.
			removeToast();

			if(inTutorial())
			{
				mTutorialManager.onPlacingModuleEnd();
			}
		}

		/// <summary>
		/// Enters editing only when the selection is a module. It focuses the camera at the
		/// construction's radius plus 10 and hides the construction's roof.
		/// </summary>
		private void startEditingModule()
		{
			mActiveModule = Selection.getSelected() as Module;

			if(mActiveModule != null)
			{
				mMenuSystem.setEditMenu(mActiveModule);
				mMode = GameStateGame.Mode.EditingModule;

				// Focus camera on selection
				Construction selectedConstruction = Selection.getSelectedConstruction();
				CameraManager.getInstance().focusOnPosition(selectedConstruction.getPosition(), selectedConstruction.getRadius() + 10.0f);
				selectedConstruction.setRenderTop(false);
			}
		}

		/// <summary>
		/// Discards any component being placed first. onComponentPlacementEnd sets the mode to
		/// EditingModule, which this method then overwrites with Idle. It also restores the roof
		/// setting, unfocuses the camera and clears mActiveModule.
		/// </summary>
		private void endEditingModule()
		{
			cancelComponentPlacement();
			mActiveModule.setRenderTop(mRenderTops);

			CameraManager.getInstance().unfocus();
			mMenuSystem.setActionMenu();
			mMode = GameStateGame.Mode.Idle;
			mCost = null;

			mActiveModule = null;
		}

		/// <summary>
		/// Starts placing a component type, destroying any unfinished preview first. The new
		/// preview is created later by tryPlaceComponent.
		/// </summary>
		private void startPlacingComponent(ComponentType componentType)
		{
			if(mPlacedComponent != null)
			{
				cancelComponentPlacement();
			}

			mMode = GameStateGame.Mode.PlacingComponent;
			mPlacedComponentType = componentType;
			mPlacedComponent = null;
			
			// Show toast.
			if(inTutorial())
			{
				addToast(StringList.get("hint_component_placement_tutorial"), float.MaxValue);
			}
			else
			{
				addToast(StringList.get("hint_component_placement"), float.MaxValue);
			}
		}

		/// <summary>
		/// Adds the preview to the active module and commits it. Holding either Shift key outside
		/// the tutorial starts another placement of the same type at once. The type is read before
		/// onComponentPlacementEnd clears the component fields.
		/// </summary>
		private void placeComponent()
		{
			mActiveModule.addComponent(mPlacedComponent);
			mPlacedComponent.onUserPlaced();
			mPlacedComponent.playSound(SoundList.getInstance().ComponentPlace);

			bool shiftModifiedClick = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift);
			ComponentType componentTypeToSpawn = null;
			if (shiftModifiedClick && mPlacedComponent != null && !inTutorial())
			{
				componentTypeToSpawn = mPlacedComponent.getComponentType();
			}

			onComponentPlacementEnd();

			if (componentTypeToSpawn != null)
			{
				startPlacingComponent(componentTypeToSpawn);
			}
		}

		private void cancelComponentPlacement()
		{
			if(mPlacedComponent != null)
			{
				mPlacedComponent.destroy();
			}

			onComponentPlacementEnd();
		}

		/// <summary>
		/// Returns to EditingModule, not Idle, because components are only placed while a module is
		/// being edited.
		/// </summary>
		private void onComponentPlacementEnd()
		{
			mCost = null;

			mMode = GameStateGame.Mode.EditingModule;

			mPlacedComponent = null;
			mPlacedComponentType = null;
			
			removeToast();
		}

		/// <summary>
		/// Picks the nearest thing under the cursor. Outside editing it gathers a character, a
		/// component and, from one physics raycast, a ship, a construction or a resource. While
		/// editing, only components of the active module count. The candidate with the smallest
		/// distance wins. On a tie the earlier entry wins because the comparison is strict, in the
		/// order characters, components, ships, constructions, resources. An empty list clears the
		/// selection.
		/// </summary>
		private void updateSelection()
		{
			PerformanceTimer timer = new PerformanceTimer();
			timer.start();

			List<SelectionInfo> selectionInfos = new List<SelectionInfo>();

			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
			
			if(mMode != GameStateGame.Mode.EditingModule)
			{
				float castDistance;

				// Selecting characters - populate selectionInfos.
				Character c = Character.selectionCast(ray, out castDistance);

				if(c != null)
				{
					selectionInfos.Add(new SelectionInfo(c, castDistance));
				}
				
				// Selecting components - populate selectionInfos.
				ConstructionComponent constructionComponent = ConstructionComponent.selectionCastAll(ray, out castDistance);

				if(constructionComponent != null)
				{
					selectionInfos.Add(new SelectionInfo(constructionComponent, castDistance));
				}
				
				// Selecting constructions/ships/resources - populate selectionInfos.
				RaycastHit hit;

				// The layer mask is passed as given. Ships and constructions are looked up by the
				// hit object's root, resources by its direct parent.
				if(Physics.Raycast(ray, out hit, float.PositiveInfinity, 4267008))
				{
					if (hit.collider != null)
					{
						GameObject hitObject = hit.collider.gameObject;
						GameObject hitObjectRoot = hitObject.transform.root.gameObject;
						if (hitObjectRoot != null)
						{
							Ship s = Ship.find(hitObjectRoot);
							if(s != null)
							{
								selectionInfos.Add(new SelectionInfo(s, hit.distance));
							}

							Construction constr = Construction.find(hitObjectRoot);
							if(constr != null)
							{
								selectionInfos.Add(new SelectionInfo(constr, hit.distance));
							}

							if (hitObject.transform.parent != null)
							{
								Resource r = Resource.find(hitObject.transform.parent.gameObject);
								if (r != null)
								{
									selectionInfos.Add(new SelectionInfo(r, hit.distance));
								}
							}
						}
					}
				}
			}
			else
			{
				float distance;
				ConstructionComponent constructionComponent = mActiveModule.componentSelectionCast(ray, out distance);
				
				if(constructionComponent != null)
				{
					selectionInfos.Add(new SelectionInfo(constructionComponent, distance));
				}
			}

			if(selectionInfos.Count == 0)
			{
				Selection.clear();
			}
			else
			{
				// Find the closest item.
				int itemCount = selectionInfos.Count;
				float closestDistance = float.PositiveInfinity;
				Selectable selectable = null;
				
				for(int i = 0; i < itemCount; i++)
				{
					float distance = selectionInfos[i].getDistance();
					
					if(distance < closestDistance)
					{
						selectable = selectionInfos[i].getSelectable();
						closestDistance = distance;
					}
				}
				
				// Select closest item.
				if(selectable != null)
				{
					// A target that is already selected is cleared and then selected again.
					if(selectable.isSelected())
					{
						Selection.clear();
					}

					selectable.setSelected(true);
					selectable.playSound(SoundList.getInstance().ConstructionSelect);
				}
			}

			// Open trade window for merchant ships.
			MerchantShip ship = Selection.getSelected() as MerchantShip;
			if(ship != null && ship.canTrade())
			{
				mGameGui.setWindow(new GuiMerchantWindow(ship));
			}


			// Setup UI.
			if (Selection.getSelected() == null)
			{
				// Nothing selected - bring back main menu and hide info panel.
				if(mMode == GameStateGame.Mode.EditingModule)
				{
					mMenuSystem.setEditMenu(mActiveModule);
				}
				else
				{
					mMenuSystem.setMainMenu();
				}

				mInfoPanel = null;
			}
			else
			{
				// Something selected - show's its info panel and show actions.
				mInfoPanel = new GuiInfoPanel(Selection.getSelected());
				mMenuSystem.setActionMenu();
			}

			if(inTutorial())
			{
				mTutorialManager.onSelectionUpdated();
			}

			timer.check("Updating selection", 2);
		}

		/// <summary>
		/// Moves a preview module to follow the cursor, up to 150 units along the camera ray. The
		/// preview is created on the first hit and resized when the size index changes, and either
		/// event marks it invalid.
		/// </summary>
		private void tryPlaceModule()
		{
			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;
			int layers = 256;

			if(Physics.Raycast(ray, out hit, 150.0f, layers))
			{
				float testRadius = Module.ValidSizes[mCurrentModuleSize];

				// Create active module.
				if(mActiveModule == null)
				{
					mActiveModule = Module.create(hit.point, mCurrentModuleSize, mPlacedModuleType);
					mActiveModule.setRenderTop(mRenderTops);
					mActiveModule.setValidPosition(false); // Start invalid!
					mCost = mActiveModule.calculateCost();
				}

				if(mCurrentModuleSize != mActiveModule.getSizeIndex())
				{
					mActiveModule.changeSize(mCurrentModuleSize);
					mCost = mActiveModule.calculateCost();
					mActiveModule.setValidPosition(false);
				}

				bool newValidPosition = mActiveModule.canPlaceModule(hit.point, hit.normal, testRadius);

				if(inTutorial())
				{
					snapToTutorialPosition(ref hit, ref newValidPosition);
				}

				Vector3 ray2Dpos = hit.point;
				ray2Dpos.y = 0.0f;

				// The preview moves only if it is currently invalid, the new spot is valid, or
				// ray2Dpos is more than 5 units from the module's position. A valid preview
				// therefore stays put for small moves onto invalid ground. For a valid preview at
				// (10, 0, 10), an invalid hit at x = 12 leaves it in place, while one at x = 16
				// moves it and marks it invalid.
				if(!mActiveModule.isValidPosition() || newValidPosition || (ray2Dpos - mActiveModule.getPosition()).magnitude > 5.0f)
				{
					mActiveModule.setValidPosition(newValidPosition);
					mActiveModule.setPosition(ray2Dpos);
				}
			}
		}

		/// <summary>
		/// For module types the tutorial presets, a spot counts as valid only at the preset size
		/// and within 1 unit horizontally of the preset point; the hit point then snaps exactly
		/// onto that point. The tutorial is told the module's stored validity, which tryPlaceModule
		/// updates only after this returns.
		/// </summary>
		private void snapToTutorialPosition(ref RaycastHit hit, ref bool validPosition)
		{
			int moduleSize = mCurrentModuleSize;
			Vector3 moduleRaycastPosition;
			if(mTutorialManager.isModuleTypePreset(mActiveModule.getModuleType(), out moduleSize, out moduleRaycastPosition))
			{
				Vector3 directionToTarget	= moduleRaycastPosition - hit.point;
				directionToTarget.y			= 0.0f;

				// Should we snap to the preset-module's position?
				if(mCurrentModuleSize != moduleSize || directionToTarget.sqrMagnitude > 1.0f)
				{
					validPosition = false;
				}
				else
				{
					hit.point = moduleRaycastPosition;
				}
			}
			
			mTutorialManager.onPlacingModuleUpdate(mActiveModule.isValidPosition());
		}

		/// <summary>
		/// Moves the component preview to the cursor hit within 100 units, creating it on the first
		/// hit with the module's rotation and its cost. The module rechecks validity on every move.
		/// Without a hit, the preview keeps its last position and validity.
		/// </summary>
		private void tryPlaceComponent()
		{
			Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			int layers = 4096;
			
			if(Physics.Raycast(ray, out hit, 100.0f, layers))
			{
				Module module = mActiveModule;
				
				// Create active construction.
				if(mPlacedComponent == null)
				{
					mPlacedComponent = ConstructionComponent.create(module, mPlacedComponentType);
					mPlacedComponent.setRotation(module.getTransform().localRotation.y);
					mCost = mPlacedComponent.calculateCost();
				}

				// Update position.
				mPlacedComponent.setPosition(hit.point);
				mPlacedComponent.setValidPosition(module.canPlaceComponent(mPlacedComponent));
			}
		}

		public bool shouldRenderTops()
		{
			return mRenderTops;
		}

		// UI menu callbacks.
		public void onButtonBuildModule(object parameter)
		{
			startPlacingModule(parameter as ModuleType);
		}

		public void onButtonEdit(object parameter)
		{
			startEditingModule();
		}

		public void onButtonPlaceComponent(object parameter)
		{
			startPlacingComponent(parameter as ComponentType);
		}

		public void onButtonCancelEdit(object parameter)
		{
			endEditingModule();
		}

		/// <summary>
		/// Links only in Idle with a linkable selection. When isLinkable is true, both the
		/// selection and the link target must be modules for the casts. The sound plays on the
		/// selection before clearSelection drops it.
		/// </summary>
		public void onButtonLink(object parameter)
		{
			if (mMode == GameStateGame.Mode.Idle && Selection.isLinkable() == true)
			{
				Module.linkModules((Module)Selection.getSelected(), (Module)Selection.getLinkTarget(), mRenderTops);
				mMenuSystem.setMainMenu();
				Selection.getSelected().playSound(SoundList.getInstance().ConnectionPlace);
				clearSelection();
			}
		}

		private void clearSelection()
		{
			Selection.clear();
			mInfoPanel = null;
			mMenuSystem.setMainMenu();
		}

		public void onButtonRecycle(object parameter)
		{
			bool imminentWarning;
			if(Selection.isDeleteable(out imminentWarning))
			{
				if(imminentWarning)
				{
					Selectable deletedSelectable = Selection.getSelected();

					if(deletedSelectable != null)
					{
						ResourceAmounts amounts = Selection.getSelected().calculateRecycleAmounts();

						// When recycling returns something, a confirmation window lists the
						// amounts; when it returns nothing, recycling happens at once.
						if(amounts != null && amounts.getCount() > 0)
						{
							mGameGui.setWindow(new GuiConfirmWindow(StringList.get("confirm_recycle"), onRecycle, null, amounts, 1));
						}
						else
						{
							onRecycle(null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Roof toggling is ignored while the game is paused.
		/// </summary>
		public void onButtonRenderTops(object parameter)
		{
			if(!Singleton<TimeManager>.getInstance().isPaused())
			{
				mRenderTops = !mRenderTops;
				setRenderTops(mRenderTops);
				Singleton<AudioPlayer>.getInstance().play(mRenderTops ? SoundList.getInstance().RoofsOn : SoundList.getInstance().RoofsOff);
			}

		}

		/// <summary>
		/// Only one toast exists at a time. A new one replaces the previous one, with a default
		/// life of 3 seconds.
		/// </summary>
		private void addToast(string text, float timeLeft = 3.0f)
		{
			mToast = new GuiToast(text, timeLeft);
		}

		private void removeToast()
		{
			mToast = null;
		}

		private void increaseSpeed()
		{
			Singleton<TimeManager>.getInstance().increaseSpeed();
			if(mTutorialManager != null)
			{
				mTutorialManager.onIncreaseSpeed();
			}

			// The toast shows the new scale after the speed_set text, for example x2.
			addToast(StringList.get("speed_set") + " x" + Singleton<TimeManager>.getInstance().getTimeScale());
		}

		private void decreaseSpeed()
		{
			Singleton<TimeManager>.getInstance().decreaseSpeed();
			addToast(StringList.get("speed_set") + " x" + Singleton<TimeManager>.getInstance().getTimeScale());
		}

		public void onButtonFaster(object parameter)
		{
			increaseSpeed();
		}

		public void onButtonSlower(object parameter)
		{
			decreaseSpeed();
		}

		/// <summary>
		/// Runs at the end of the frame. It performs the queued save, closes any window and clears
		/// the request, so each request is written once.
		/// </summary>
		private void checkSaveGame()
		{
			if(mSavePath != null)
			{
				saveGame(mSavePath);

				mGameGui.setWindow(null);

				mSavePath = null;
			}
		}

		/// <summary>
		/// Plays the recycle sound before deleteSelected removes the object. It then restores the
		/// menu for the current mode and closes the info panel and window.
		/// </summary>
		public void onRecycle(object parameter)
		{
			Selectable selectable = Selection.getSelected();

			if(selectable != null)
			{
				selectable.playSound(SoundList.getInstance().ConstructionRecycle);
			}

			Selection.deleteSelected();

			if(mMode == GameStateGame.Mode.EditingModule)
			{
				mMenuSystem.setEditMenu(mActiveModule);
			}
			else
			{
				mMenuSystem.setMainMenu();
			}

			mInfoPanel = null;

			mGameGui.setWindow(null);
		}

		/// <summary>
		/// Save requests only record a path; the write happens in onEndOfFrame.
		/// </summary>
		public void onQuickSave(object parameter)
		{
			if(isSaveAllowed())
			{
				mSavePath = SaveData.getQuicksavePath();
			}
		}

		public void onSaveGame(object parameter)
		{
			// Close menu.
			if(isSaveAllowed())
			{
				mGameGui.setWindow(null);
				mSavePath = SaveData.getSavePath();
			}
		}

		private void onExitGamePrompt(object parameter)
		{
			mGameGui.setWindow(null);
			mGameGui.setWindow(new GuiConfirmExitGameWindow(onExitGameForReal));
		}

		private void onExitGameForReal(object parameter)
		{
			GameManager.getInstance().setGameStateTitle();
		}

		private void onReturnToGame(object parameter)
		{
			mGameGui.setWindow(null);
		}

		private void onCycleMiniPanel(object parameter)
		{
			Singleton<AudioPlayer>.getInstance().play(SoundListMenu.getInstance().ButtonClickMenuSwitch);
			mGameGui.cyclePanels();
			updateMiniPanelVisibility();
		}

		/// <summary>
		/// When panel 1 is visible, the general panel is kept, created only once. If panel 2 is
		/// also visible, a resource panel built with 5 and the icon size goes with it. When only
		/// panel 2 is visible, the general panel is dropped and a resource panel built with 7 and 0
		/// is used instead.
		/// </summary>
		private void updateMiniPanelVisibility()
		{
			if(mGameGui.isMiniPanelVisible(1))
			{
				if(mGeneralPanel == null)
				{
					mGeneralPanel = new GuiGeneralPanel();
				}

				if(mGameGui.isMiniPanelVisible(2))
				{
					mGuiResourcePanel = new GuiResourcePanel(5, GuiStyles.getIconSize());
				}
				else
				{
					mGuiResourcePanel = null;
				}
			}
			else if(mGameGui.isMiniPanelVisible(2))
			{
				mGeneralPanel = null;
				mGuiResourcePanel = new GuiResourcePanel(7, 0.0f);
			}
		}

		/// <summary>
		/// Toggles the game menu. The Save button is enabled according to isSaveAllowed at the
		/// moment the menu opens.
		/// </summary>
		public void onGameMenu(object parameter)
		{
			if(mGameGui.getWindow() as GuiGameMenu != null)
			{
				mGameGui.setWindow(null);
			}
			else
			{
				GuiGameMenu menu = new GuiGameMenu();
				
				menu.addButton("save_game", onSaveGame, isSaveAllowed());
				menu.addButton("exit_game", onExitGamePrompt, true);
				menu.addButton("return_to_game", onReturnToGame, true);
				
				mGameGui.setWindow(menu);
			}
		}

		/// <summary>
		/// Saving needs a game that is not over, not a tutorial and not in a cinematic, with either
		/// no window or the game menu open. The game-menu case lets the menu's own Save button
		/// work.
		/// </summary>
		public bool isSaveAllowed()
		{
			return 	!mGameOver && 
					!inTutorial() && 
					(!mGameGui.isWindowVisible() || mGameGui.getWindow() as GuiGameMenu != null) &&
					!CameraManager.getInstance().isCinematic();
		}

		private void onDebugMenu(object parameter)
		{
			Singleton<DebugManager>.getInstance().toggle();
		}

		private void onConsole(object parameter)
		{
		}

		/// <summary>
		/// A null parameter means the generic help item and acts as a toggle, closing help if it is
		/// already open. Otherwise the window opens on the requested item. When it replaces another
		/// help window, it is given that window's item id.
		/// </summary>
		public void onHelp(object parameter)
		{
			string helpItemId = parameter != null ? parameter as string : "help";
			GuiWindow currentWindow = mGameGui.getWindow();

			if (currentWindow as GuiHelpWindow != null && parameter == null)
			{
				mGameGui.setWindow(null);
				return;
			}

			string originalHelpItemSubject = null;
			if (currentWindow != null && currentWindow as GuiHelpWindow != null)
			{
				originalHelpItemSubject = ((GuiHelpWindow) currentWindow).getHelpItemId();
			}

			mGameGui.setWindow(new GuiHelpWindow(Singleton<HelpManager>.getInstance().findItem(helpItemId), onHelp, originalHelpItemSubject));
		}

		/// <summary>
		/// Close camera starts only from Idle and resets time to normal speed.
		/// </summary>
		public void onCloseCamera(object parameter)
		{
			if(mMode == GameStateGame.Mode.Idle)
			{
				mMode = GameStateGame.Mode.CloseCamera;
				CameraManager.getInstance().setCinematic(new CloseCameraCinematic((Selectable)parameter, mRenderTops));
				Singleton<TimeManager>.getInstance().setNormalSpeed();
			}
		}

		/// <summary>
		/// Precondition: the current cinematic is the close-camera one started in onCloseCamera.
		/// </summary>
		public void endCloseCamera()
		{
			mMode = GameStateGame.Mode.Idle;
			((CloseCameraCinematic) CameraManager.getInstance().getCinematic()).finish();
			clearSelection();
		}

		/// <summary>
		/// Posts a message log entry whose click handler receives the same milestone object.
		/// </summary>
		private void onMilestone(object parameter)
		{
			Milestone milestone = (Milestone) parameter;
			string messageContents = StringList.get("milestone_x_reached", milestone.getName());
			Singleton<MessageLog>.getInstance().addMessage(new Message(messageContents, ResourceList.StaticIcons.Milestone, onMilestoneMessageClick, parameter));
		}

		private void onTech(object parameter)
		{
			Tech tech = (Tech) parameter;
			string messageContents = StringList.get("tech_x_acquired", tech.getName());
			Singleton<MessageLog>.getInstance().addMessage(new Message(messageContents, ResourceList.StaticIcons.Tech, onTechMessageClick, parameter));
		}

		/// <summary>
		/// Milestone cinematics play only from Idle.
		/// </summary>
		private void onMilestoneMessageClick(object parameter)
		{
			if(mMode == GameStateGame.Mode.Idle)
			{
				Milestone milestone = (Milestone)parameter;
				CameraManager.getInstance().setCinematic(new MilestoneCinemetic(milestone, mRenderTops));
			}
		}

		private void onTechMessageClick(object parameter)
		{
			mGameGui.setWindow(new GuiTechsWindow());
		}

		void onTransmissionMessageClick(object parameter)
		{
			VisitorEvent ve = (VisitorEvent) parameter;
			mGameGui.setWindow(new GuiTransmissionWindow(ve, onEventAccepted, parameter));
		}

		void onEventAccepted(object parameter)
		{
			Singleton<VisitorEventManager>.getInstance().onEventAccepted((VisitorEvent)parameter);
			mGameGui.setWindow(null);
		}

		void onGridsControls(object parameter)
		{
			toggleWindow<GuiGridWindow>();
		}
		
		public void toggleWindow<T>(object parameter = null) where T: GuiWindow, new()
		{
			mGameGui.toggleWindow<T>(parameter);
		}

		public void onPanelCallback(object window)
		{
			mGameGui.toggleWindow( (GuiWindow)window );
		}

		public override bool shouldShowLoadingScreen()
		{
			return true;
		}

		public override float getLoadingWaitTime()
		{
			return 1.1f;
		}

		/// <summary>
		/// Shows the tutorial's current message window and drops the tutorial toast. It also
		/// returns to the main menu and leaves module editing if it is active.
		/// </summary>
		public void onTutorialMessage(object message)
		{
			mGameGui.setWindow(new GuiTutorialMessage(mTutorialManager.getTitle(), mTutorialManager.getMessage(), mTutorialManager.getIcon(), onTutorialMessageClicked));
			mTutorialToast = null;

			// Back to menu.
			mMenuSystem.setMainMenu();

			if(mMode == GameStateGame.Mode.EditingModule)
			{
				endEditingModule();
			}
		}

		public void onTutorialAction(object message)
		{
			mTutorialToast = new GuiToast((string) message, float.MaxValue);
		}

		public void onTutorialMessageClicked(object message)
		{
			mGameGui.setWindow(null);
			mTutorialManager.onMessageClicked(null);
		}

		/// <summary>
		/// Also disables saving in the menus and shows a game-over window that closes through
		/// onWindowCancel.
		/// </summary>
		private void onGameOver()
		{
			mGameOver = true;

			mMenuSystem.setSetSaveGameAllowed(false);

			mGameGui.setWindow(new GuiGameOverWindow(onWindowCancel));
		}

		public bool inTutorial()
		{
			return mTutorialManager != null;
		}

		/// <summary>
		/// Queues an autosave once more than 900 unscaled seconds have built up while the
		/// conditions hold. At 0.02 per step that takes about 45000 steps. While the conditions
		/// fail, the count pauses rather than resets.
		/// </summary>
		private void updateAutoSave(float unscaledTimeStep)
		{
			if(isSaveAllowed() && mGameGui.getWindow() == null && !Singleton<TimeManager>.getInstance().isPaused())
			{
				mTimeSinceAutosave += unscaledTimeStep;

				if(mTimeSinceAutosave > 900.0f)
				{
					mSavePath = SaveData.getAutosavePath();
					mTimeSinceAutosave = 0.0f;
				}
			}
		}

		/// <summary>
		/// When a construction finishes, refreshes the action menu if that construction or any of
		/// its links is selected.
		/// </summary>
		public void onConstructionBuilt(object parameter)
		{
			Construction construction = (Construction)parameter;
			int linkCount = construction.getLinkCount();

			if(construction.isSelected())
			{
				mMenuSystem.setActionMenu();
				return;
			}

			for(int i=0; i < linkCount; i++)
			{
				if(construction.getLink(i).isSelected())
				{
					mMenuSystem.setActionMenu();
					break;
				}
			}
		}
	}
}
