// Drives the game as the player does: starts GameManager on the engine stand-in, runs frames and
// clicks the controls drawn.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Planetbase.Tests
{
	public static class Play
	{
		public static void start()
		{
			if (GameManager.getInstance() != null && GameManager.getInstance().getGameState() != null)
			{
				GameManager.getInstance().getGameState().destroy();
			}
			foreach (GameObject o in EngineHost.activeObjects)
			{
				Object.Destroy(o);
			}
			EngineHost.flushDestroyed();
			// The scene's camera and sun went with its objects
			Singleton<CameraManager>.destroyInstance();
			Singleton<MainLight>.destroyInstance();
			new GameObject("GameManager").AddComponent<GameManager>();
			frames(2);
		}

		public static void frames(int count)
		{
			for (int i = 0; i < count; ++i)
			{
				EngineHost.runFrame();
			}
		}

		public static string[] controls(string kind)
		{
			return EngineHost.guiControls.Where(c => c.kind == kind).Select(c => c.text ?? c.tooltip ?? c.image).ToArray();
		}

		// Empties the world the characters live in, outside a game
		public static void clearWorld()
		{
			Character.destroyAll();
			Interaction.destroyAll();
			Resource.destroyAll();
			Ship.destroyAll();
			Construction.destroyAll();
			Grid.clear();
			Singleton<IdGenerator>.destroyInstance();
			NavigationGraph.getInterior().clear();
			NavigationGraph.getExterior().clear();
			Singleton<MessageLog>.destroyInstance();
			Random.InitState(1);
		}

		// Runs the characters' world as GameStateGame's fixed update does, until the condition holds
		public static void runWorld(System.Func<bool> done, float maxSeconds)
		{
			const float timeStep = 0.02f;
			for (int frame = 0; frame * timeStep < maxSeconds && !done(); ++frame)
			{
				NavigationGraph.update();
				Character.updateAll(timeStep, frame);
				Resource.updateAll(timeStep, frame);
				Interaction.updateAll(timeStep);
			}
			Assert.True(done());
		}

		// Runs the colony: the characters' world, with the colony's time and the constructions and
		// their components
		public static void runColony(System.Func<bool> done, float maxSeconds)
		{
			int frame = 0;
			runWorld(() =>
			{
				Singleton<Colony>.getInstance().update(0.02f, 0.02f);
				Construction.updateAll(0.02f, frame++ & 63);
				return done();
			}, maxSeconds);
		}

		// Placed and built as InteractionBuild builds it, with nothing delivered
		public static T build<T>(T buildable) where T : Buildable
		{
			buildable.onUserPlaced();
			buildable.startBuilding();
			while (!buildable.updateBuild(10.0f))
			{
			}
			return buildable;
		}

		// A built, powered and aired module of the type at the position
		public static Module module<T>(Vector3 position) where T : ModuleType
		{
			Module module = build(Module.create(position, 1, TypeList<ModuleType, ModuleTypeList>.find<T>()));
			module.setPower(true);
			module.getOxygenIndicator().setValue(1.0f);
			return module;
		}

		// A built component of the type, placed in the module the offset from its centre
		public static ConstructionComponent component<T>(Module module, Vector3 offset) where T : ComponentType
		{
			ConstructionComponent component = ConstructionComponent.create(module, TypeList<ComponentType, ComponentTypeList>.find<T>());
			component.setPosition(module.getPosition() + offset);
			module.addComponent(component);
			return build(component);
		}

		// A colonist of the specialization in the middle of the module
		public static Colonist colonist<T>(Module module) where T : Specialization
		{
			return new Colonist(specialization<T>(), module.getPosition(), Location.Interior);
		}

		public static Specialization specialization<T>() where T : Specialization
		{
			return TypeList<Specialization, SpecializationList>.find<T>();
		}

		// A flat grid of nodes 2 apart in the graph, each linked to its neighbours
		public static void grid(NavigationGraph graph, int size)
		{
			NavigationNode[,] nodes = new NavigationNode[size, size];
			for (int x = 0; x < size; ++x)
			{
				for (int z = 0; z < size; ++z)
				{
					nodes[x, z] = graph.addNode(new Vector3(x * 2.0f, 0.0f, z * 2.0f));
					if (x > 0)
					{
						NavigationNode.link(nodes[x, z], nodes[x - 1, z]);
					}
					if (z > 0)
					{
						NavigationNode.link(nodes[x, z], nodes[x, z - 1]);
					}
				}
			}
		}

		public static void press(string name)
		{
			EngineHost.GuiControl control = EngineHost.guiControls.Last(c => c.text == name || c.tooltip == name || c.image == name);
			click(control.rect.center.x, Screen.height - control.rect.center.y);
		}

		// A left click at the screen point (origin bottom-left)
		public static void click(float x, float y)
		{
			EngineHost.setMousePosition(x, y);
			EngineHost.pressMouse(0);
			frames(1);
			EngineHost.releaseMouse(0);
			frames(2);
		}

		// A left click on the screen point where the camera sees the world position
		public static void clickAt(Vector3 position)
		{
			Vector3 point = Camera.main.WorldToScreenPoint(position);
			click(point.x, point.y);
		}

		// A key down this frame, up the next
		public static void key(KeyCode key)
		{
			EngineHost.pressKey(key);
			frames(1);
			EngineHost.releaseKey(key);
			frames(2);
		}

		// On the location screen, clicks the globe of the planet class (D, F or M), and waits while an
		// open one turns to its location
		public static void clickPlanet(char letter)
		{
			clickAt(GameObject.Find("Planet (PlanetClass" + letter + ")").transform.position);
			frames(30);
		}

		// From the title to a new game on the class D planet, run until the colony ship has landed
		public static void newGame()
		{
			// No characters left by a test outside a game
			clearWorld();
			start();
			press("New Game");
			clickPlanet('D');
			press("Start");
			land();
		}

		// Runs the loading and the landing: the terrain generator reseeds from the clock, so the
		// landing and the rest of a test run on a fixed seed
		public static void land()
		{
			for (int i = 0; i < 2000 && Ship.getFirstOfType<ColonyShip>() == null; ++i)
			{
				frames(1);
			}
			Random.seed = 0;
			for (int i = 0; i < 2000 && Character.getCountOfType<Character>() == 0; ++i)
			{
				frames(1);
			}
		}
	}
}
