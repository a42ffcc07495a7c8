// Selection, the info panel, the action menu and the game controls, driven by clicks and keys in a new game.
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class SelectionTests
	{
		// A new game, with a built solar panel 20 ahead of the first worker in the camera's view, made as a
		// loaded game makes it
		private static Module newGameWithModule()
		{
			Play.newGame();
			Vector3 position = lookAt("Colonist (Worker 1)").transform.position + Vector3.forward * 20.0f;
			CameraManager.getInstance().scrollToPosition(position);
			Module module = Module.create(position, 1, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>());
			module.onPlaced();
			module.onBuilt();
			return module;
		}

		private static GameObject lookAt(string name)
		{
			GameObject gameObject = GameObject.Find(name);
			CameraManager.getInstance().scrollToPosition(gameObject.transform.position);
			return gameObject;
		}

		[Fact]
		public void clickingAColonistShowsItsPanelAndEscapeDropsItThenOpensTheGameMenu()
		{
			Play.newGame();
			GameObject colonist = lookAt("Colonist (Worker 1)");
			Play.clickAt(colonist.transform.position + Vector3.up);

			Character selected = Selection.getSelected() as Character;
			Assert.Same(colonist, selected.getGameObject());
			Assert.Contains(selected.getName(), Play.controls("Label"));
			Assert.Contains(Play.controls("Label"), label => label.EndsWith("%"));
			Assert.Contains("Help", Play.controls("Button"));

			Play.key(KeyCode.Escape);
			Assert.Null(Selection.getSelected());
			Assert.DoesNotContain(selected.getName(), Play.controls("Label"));

			Play.key(KeyCode.Escape);
			Assert.Contains("Exit game", Play.controls("Button"));
		}

		[Fact]
		public void theNearestThingUnderTheClickIsSelected()
		{
			Module module = newGameWithModule();
			Character colonist = Character.create(TypeList<Specialization, SpecializationList>.find<Worker>(), module.getPosition(), Location.Exterior);

			// The colonist stands on the module's floor: it is nearer
			Play.clickAt(colonist.getPosition() + Vector3.up);
			Assert.Same(colonist, Selection.getSelected());
			// People are not recycled, a module is
			Assert.DoesNotContain("Recycle", Play.controls("Button"));
			Play.clickAt(module.getPosition() + module.getTransform().right * module.getRadius() * 0.8f);
			Assert.Same(module, Selection.getSelected());
			Assert.Contains("Recycle", Play.controls("Button"));

			GameObject resource = lookAt("Resource (Metal)");
			Play.clickAt(resource.transform.position + Vector3.up * 0.25f);
			Assert.IsType<Resource>(Selection.getSelected());

			// Nothing under the click drops the selection and its panel
			Play.click(Screen.width * 0.5f, Screen.height - 5.0f);
			Assert.Null(Selection.getSelected());
			Assert.DoesNotContain("Recycle", Play.controls("Button"));
		}

		[Fact]
		public void aBuiltModuleOffersCloseCameraAndPriorityAndAsksBeforeGivingBackFourFifthsOfItsCost()
		{
			Module module = newGameWithModule();
			Vector3 position = module.getPosition();
			Transform camera = CameraManager.getInstance().getTransform();
			Vector3 start = camera.position;
			Play.clickAt(position);

			Play.press("Close camera");
			Assert.Equal(module.getModuleCamera().transform.position, camera.position);
			Assert.False(module.isTopOn());
			Assert.Empty(Play.controls("Button"));
			Play.key(KeyCode.Escape);
			Assert.False(CameraManager.getInstance().isCinematic());
			Assert.Equal(start, camera.position);
			Assert.Null(Selection.getSelected());
			Assert.Contains("Build", Play.controls("Button"));

			// Clicks in the world wait a moment after a click in the interface
			Play.frames(15);
			ResourceAmounts before = Resource.getTotalAmounts();
			Play.clickAt(position);
			Play.press("High priority");
			Assert.True(module.isHighPriority());
			Assert.Contains("Normal priority", Play.controls("Button"));

			Play.press("Recycle");
			Assert.Contains("Recycle this? You get back:", Play.controls("Label"));
			Play.press("No");
			Assert.False(module.isDestroyed());
			Assert.DoesNotContain("Yes", Play.controls("Button"));

			Play.press("Recycle");
			Play.press("Yes");
			Assert.True(module.isDestroyed());
			Assert.Null(Selection.getSelected());
			ResourceAmounts after = Resource.getTotalAmounts();
			foreach (ResourceAmount cost in module.calculateCost())
			{
				int given = after.getAmount(cost.getResourceType()) - before.getAmount(cost.getResourceType());
				Assert.Equal(Mathf.CeilToInt(cost.getAmount() * 0.8f), given);
			}

			// An unbuilt one goes at once, for nothing
			position += Vector3.right * 20.0f;
			CameraManager.getInstance().scrollToPosition(position);
			module = Module.create(position, 1, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeSolarPanel>());
			module.onPlaced();
			Character builder = Character.create(TypeList<Specialization, SpecializationList>.find<Worker>(), position + Vector3.forward * 20.0f, Location.Exterior);
			builder.startWalking(module);
			Play.frames(15);
			Play.clickAt(position);
			Play.press("Recycle");
			Assert.True(module.isDestroyed());
			// Who walked to it stops
			Assert.NotSame(module, builder.getTarget()?.getSelectable());
			Assert.Equal(after.getAmount(ResourceTypeList.MetalInstance), Resource.getTotalAmounts().getAmount(ResourceTypeList.MetalInstance));
		}

		[Fact]
		public void speedRoofPanelHelpAndEscapeControls()
		{
			Play.newGame();
			GameStateGame game = (GameStateGame)GameManager.getInstance().getGameState();

			// Roofs stay as they are while paused
			Play.press("Slower");
			Assert.Contains("Speed set to x0", Play.controls("Label"));
			Play.press("Roofs on/off");
			Assert.True(game.shouldRenderTops());
			Play.press("Faster");
			Assert.Contains("Speed set to x1", Play.controls("Label"));
			Play.press("Roofs on/off");
			Assert.False(game.shouldRenderTops());

			// The general and resource panels, then the general one alone, then the resource one alone
			string name = Singleton<Colony>.getInstance().getName();
			Assert.Contains(name, Play.controls("Button"));
			Assert.Contains("Switch panels", Play.controls("Button"));
			Play.key(KeyCode.LeftAlt);
			Assert.Contains(name, Play.controls("Button"));
			Assert.DoesNotContain("Switch panels", Play.controls("Button"));
			// A held key does not repeat at once
			Play.key(KeyCode.LeftAlt);
			Assert.Contains(name, Play.controls("Button"));
			Play.frames(10);
			Play.key(KeyCode.LeftAlt);
			Assert.DoesNotContain(name, Play.controls("Button"));
			Assert.Contains("Switch panels", Play.controls("Button"));

			Play.press("Help");
			Assert.Contains("Help", Play.controls("Label"));
			Play.press("Close");
			Assert.DoesNotContain("Close", Play.controls("Button"));

			// Escape backs out of placing a module, then out of the build menu, then opens the game menu,
			// then closes it
			Play.press("Build");
			Play.press("Solar Panel");
			Assert.DoesNotContain("Build", Play.controls("Button"));
			Play.key(KeyCode.Escape);
			Assert.Contains("Solar Panel", Play.controls("Button"));
			Play.key(KeyCode.Escape);
			Assert.Contains("Build", Play.controls("Button"));
			Play.key(KeyCode.Escape);
			Assert.Contains("Exit game", Play.controls("Button"));
			Play.key(KeyCode.Escape);
			Assert.DoesNotContain("Exit game", Play.controls("Button"));
		}
	}
}
