// Messages, milestones, techs and hints: what they post, record and open.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class MessagesTests
	{
		/// <summary>
		/// Runs before each test. A fresh, empty directory under the temp path becomes the
		/// persistent data path, characters are removed, and the profile, milestone and planet
		/// managers are dropped, so no milestone is recorded at the start.
		/// </summary>
		public MessagesTests()
		{
			string data = Path.Combine(Path.GetTempPath(), "messages-tests");
			if (Directory.Exists(data))
			{
				Directory.Delete(data, true);
			}
			Directory.CreateDirectory(data);
			EngineHost.setPersistentDataPath(data);
			Character.destroyAll();
			Singleton<Profile>.destroyInstance();
			Singleton<MilestoneManager>.destroyInstance();
			Singleton<PlanetManager>.destroyInstance();
		}

		/// <summary>
		/// Each created worker counts toward the colonist totals the milestones read.
		/// </summary>
		private static void addColonists(int count)
		{
			for (int i = 0; i < count; ++i)
			{
				Character.create(TypeList<Specialization, SpecializationList>.find<Worker>(), Vector3.zero, Location.Exterior);
			}
		}

		[Fact]
		public void milestoneAndTechMessagesShowAndTheirClicksPlayTheCinematicAndOpenTheTechs()
		{
			Play.newGame();
			// Tops the crew up to exactly ten colonists; thirty frames let the milestone be
			// reached and recorded for planet 0.
			addColonists(10 - Character.getCountOfType<Colonist>());
			Play.frames(30);
			Assert.Equal(1, Singleton<Profile>.getInstance().getMilestoneCount(0));

			Transform camera = CameraManager.getInstance().getTransform();
			Vector3 position = camera.position;
			// Pressing the message starts the cinematic, which moves the camera; after frames
			// covering Duration at the current frame time, it has ended and the camera is back
			// where it was.
			Play.press("Milestone reached: 10 colonists");
			Assert.IsType<MilestoneCinemetic>(CameraManager.getInstance().getCinematic());
			Play.frames(100);
			Assert.NotEqual(position, camera.position);
			Play.frames((int)(MilestoneCinemetic.Duration / Time.deltaTime));
			Assert.False(CameraManager.getInstance().isCinematic());
			Assert.Equal(position, camera.position);

			// Acquiring a tech posts a message whose press opens the Technologies window with that
			// tech's entry enabled.
			TechManager.getInstance().acquire(TypeList<Tech, TechList>.find<TechSuperconductors>());
			Play.frames(30);
			Play.press("Technology acquired: Superconductors");
			Assert.Contains("Technologies", Play.controls("Label"));
			Assert.True(EngineHost.guiControls.Single(c => c.text == "Superconductors").enabled);
		}

		[Fact]
		public void eachMilestoneIsReportedOnceWhenReachedAndCountedForTheCurrentPlanet()
		{
			List<object> reached = new List<object>();
			MilestoneManager milestones = Singleton<MilestoneManager>.getInstance();
			// Reached milestones are collected through the callback, with the planet index set to
			// 1.
			milestones.init(reached.Add);
			Singleton<PlanetManager>.getInstance().setCurrentPlanetIndex(1);

			// Nine colonists reach nothing; the tenth reports the 10-colonist milestone once, even
			// over two updates, and it is counted for planet 1 only.
			addColonists(9);
			milestones.update(1.0f);
			Assert.Empty(reached);

			addColonists(1);
			milestones.update(1.0f);
			milestones.update(1.0f);
			Assert.Equal(new object[] { TypeList<Milestone, MilestoneList>.find<MilestoneColonists10>() }, reached);
			Assert.Equal(0, Singleton<Profile>.getInstance().getMilestoneCount(0));
			Assert.Equal(1, Singleton<Profile>.getInstance().getMilestoneCount(1));

			// Thirty colonists in all report a second milestone, "25 colonists".
			addColonists(20);
			milestones.update(1.0f);
			Assert.Equal(2, reached.Count);
			Assert.Equal("25 colonists", ((Milestone)reached[1]).getName());
		}

		[Fact]
		public void theProfileKeepsEachMilestoneOncePerPlanetAcrossRuns()
		{
			Milestone ten = TypeList<Milestone, MilestoneList>.find<MilestoneColonists10>();
			Profile profile = Singleton<Profile>.getInstance();
			profile.setMilestoneCompleted(0, ten);
			// Completing the same milestone twice on planet 0 counts it once.
			profile.setMilestoneCompleted(0, ten);
			profile.setMilestoneCompleted(2, ten);
			profile.setMilestoneCompleted(0, TypeList<Milestone, MilestoneList>.find<MilestoneColonists25>());

			// After the profile is recreated, planet 0 still has two milestones, planet 2 one and
			// planet 1 none, three in all.
			Singleton<Profile>.destroyInstance();
			profile = Singleton<Profile>.getInstance();
			Assert.Equal(2, profile.getMilestoneCount(0));
			Assert.Equal(1, profile.getMilestoneCount(2));
			Assert.Equal(3, profile.getTotalMilestoneCount());
			Assert.True(profile.isMilestoneCompleted(2, ten));
			Assert.False(profile.isMilestoneCompleted(1, ten));
		}

		[Fact]
		public void hintsComeOneAPeriodInOrderAndTheirClickOpensTheirHelp()
		{
			Singleton<MessageLog>.destroyInstance();
			Singleton<GameHintManager>.destroyInstance();
			List<object> opened = new List<object>();
			GameHintManager hints = Singleton<GameHintManager>.getInstance();
			hints.init(opened.Add);

			// Just short of one period, no hint is posted.
			hints.update(GameHintManager.HintPeriod - 1.0f);
			Assert.Empty(Singleton<MessageLog>.getInstance().getMessages());

			// Five further periods post only three hints, each flagged as a hint; clicking the
			// second one opens the "resources" help through the callback.
			for (int i = 0; i < 5; ++i)
			{
				hints.update(GameHintManager.HintPeriod);
			}
			List<Message> messages = Singleton<MessageLog>.getInstance().getMessages();
			Assert.Equal(3, messages.Count);
			Assert.True(messages[0].hasFlag(Message.FlagHint));

			messages[1].onClick(0);
			Assert.Equal(new object[] { "resources" }, opened);
		}

		[Fact]
		public void clickingAMessageWithATargetScrollsTheCameraOntoItAtTheSameHeightAndHeading()
		{
			Transform camera = CameraManager.getInstance().getTransform();
			// The camera sits at height 60, pitched down 45 degrees, and the target lies 50 below
			// that height.
			camera.position = new Vector3(0.0f, 60.0f, 0.0f);
			camera.rotation = Quaternion.Euler(45.0f, 30.0f, 0.0f);
			Quaternion rotation = camera.rotation;
			Vector3 target = new Vector3(100.0f, 10.0f, -40.0f);

			new Message("built", null, null, target).onClick(0);

			Assert.Equal(rotation, camera.rotation);
			Assert.Equal(60.0f, camera.position.y, 3);
			// At 45 degrees a drop of 50 also covers 50 forward, so the point 50·√2 ≈ 70.7 along
			// the camera's forward must be the target, with rotation and height unchanged.
			Vector3 seen = camera.position + camera.forward * 50.0f * Mathf.Sqrt(2.0f);
			Assert.Equal(0.0f, (seen - target).magnitude, 3);
		}
	}
}
