/*
 * Runs new-game setup in two phases on one 3D scene: choosing a planet, then choosing a location
 * on it. load() builds a scene object holding one instantiated planet per PlanetList entry plus a
 * background and sets up the camera and main light; destroy() removes that scene and restores the
 * field of view. mSelectedPlanet drives both update and onGui. At -1 the planets sit in a row, the
 * unlocked one under the mouse is highlighted and spun, and a click selects it. Otherwise the
 * chosen planet slides, grows and turns as mTransition rises, and dragging then sets latitude and
 * longitude, which feed the colony's location and the seed sent to GameManager.
 */
using UnityEngine;

namespace Planetbase
{
	public class GameStateLocationSelection : GameState
	{
		private const float PlanetSelectScale = 0.9f;
		private const float PlanetSelectHighlightedScale = 0.91f;
		private const float PlanetLocationSelectScale = 1.5f;
		/// <summary>
		/// Centre slot of the planet row; the planet at index 1 sits here.
		/// </summary>
		private static readonly Vector3 PlanetPos = new Vector3(0, 0, 5);
		/// <summary>
		/// Where the selected planet ends up during location selection, left of centre to leave
		/// room for the info panel.
		/// </summary>
		private static readonly Vector3 PlanetLocationSelectPos = new Vector3(-0.55f, 0, 5);

		private float mLongitude = Random.Range(-180f, 180f);
		private float mLatitude;
		/// <summary>
		/// Previous frame's mouse position, used to turn drags into angle deltas. It is stored
		/// every location-select frame, even without a drag, so the first drag frame does not jump.
		/// </summary>
		private Vector3 mLastMousePos = Vector2.zero;

		private GameObject[] mPlanets;
		private GameObject mScene;
		private GuiRenderer mGuiRenderer = new GuiRenderer();
		
		/// <summary>
		/// -1 means the planet-select phase. Any other value is the chosen planet's index and
		/// switches update and onGui to location selection.
		/// </summary>
		private int mSelectedPlanet = -1;
		private int mHighlightedPlanet = -1;
		
		private float mPreviousFov;
		/// <summary>
		/// Goes from 0 to 1 while the selected planet moves into place. The location panel is drawn
		/// only once it reaches 1.
		/// </summary>
		private float mTransition;

		public GameStateLocationSelection()
		{
		}

		/// <summary>
		/// Called from load and on every planet-select frame because positions depend on the screen
		/// width. Each renderer's shared material gets a sun position: next to the main light for
		/// unlocked planets, or a fixed offset from the planet itself for locked ones.
		/// </summary>
		private void placePlanets()
		{
			for (int i = 0; i < mPlanets.Length; ++i)
			{
				mPlanets[i].transform.position = getPlanetPosition(i);

				Planet planet = TypeList<Planet, PlanetList>.get()[i];
				Renderer[] renderers = mPlanets[i].GetComponentsInChildren<Renderer>();
				foreach (Renderer renderer in renderers)
				{
					bool planetIsLocked = planet.getMilestonesToUnlock() > Singleton<Profile>.getInstance().getTotalMilestoneCount();

					Vector3 sunPos = mPlanets[i].transform.position + MainLight.getInstance().getGameObject().transform.position;
					if (planetIsLocked)
					{
						sunPos = mPlanets[i].transform.position + new Vector3(25, 25, 50);
					}
						
					renderer.sharedMaterial.SetVector(ShaderProperty.SunPos, sunPos);
				}
			}
		}

		/// <summary>
		/// Spaces planets by the world x of the point 20% across the screen at the planets' depth,
		/// with index 1 centred on PlanetPos. Example: if that point is at world x = -1.2, index 0
		/// lands at x = -1.2 and index 2 at x = 1.2.
		/// </summary>
		private Vector3 getPlanetPosition(int i)
		{
			Vector3 offsetPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.2f, 0, PlanetPos.z));
			return PlanetPos - (i - 1) * new Vector3(offsetPos.x, 0, 0);
		}

		private GameObject createPlanet(Planet planet, int index)
		{
			GameObject go = GameObject.Instantiate(planet.getPrefab());
			go.name = "Planet (" + planet.GetType().Name + ")";
			go.transform.localScale = new Vector3(PlanetSelectScale, PlanetSelectScale, PlanetSelectScale);
			// Parenting with worldPositionStays false keeps the prefab's local values; the world
			// position is then set explicitly on the next line.
			go.transform.SetParent(mScene.transform, false);
			go.transform.position = getPlanetPosition(index);

			return go;
		}

		public override bool load()
		{
			GameObject mainLight = MainLight.getInstance().getGameObject();
			mainLight.transform.rotation = Quaternion.Euler(0, 0, 0);
			mainLight.transform.position = new Vector3(5, 5, -10);

			// Exact same transform as in game so transition is smooth
			SimpleTransform transform = new SimpleTransform(Vector3.zero, Quaternion.Euler(0, 0, 0));
			CameraManager.getInstance().transition(transform, 0);
			Camera.main.backgroundColor = new Color(0, 0, 0);
			// Saved so destroy can restore the camera's field of view after this screen's fixed 30
			// degrees.
			mPreviousFov = Camera.main.fieldOfView;
			Camera.main.fieldOfView = 30;

			mScene = new GameObject();
			mScene.name = "Scene";
			mPlanets = new GameObject[TypeList<Planet, PlanetList>.get().Count];
			for (int i = 0; i < mPlanets.Length; ++i)
			{
				mPlanets[i] = createPlanet(TypeList<Planet, PlanetList>.get()[i], i);
			}

			GameObject background = GameObject.Instantiate(ResourceList.getInstance().PrefabPlanetSelectionScene);
			background.name = "background";
			background.transform.SetParent(mScene.transform, false);

			// Gives the new planets their first sun positions before any update runs.
			placePlanets();
			
			return true;
		}

		public override void onGui()
		{
			if (mSelectedPlanet >= 0)
			{
				onLocationSelectGui();
			}
			else
			{
				onPlanetSelectGui();
			}
		}
		
		/// <summary>
		/// Draws the title, the back button and, for each planet, its name and difficulty plus
		/// either the milestones needed to unlock it or its milestone gauge. The unlock test
		/// matches the one used in placePlanets and updatePlanetSelect.
		/// </summary>
		private void onPlanetSelectGui()
		{
			float centerX = Screen.width * 0.5f;
			float centerY = Screen.height * 0.5f;
			float bottomMargin = Screen.height * 0.1f;
			
			Vector2 menuButtonSize = GuiRenderer.getMenuButtonSize(FontSize.VeryLarge);

			renderTitle(StringList.get("select_planet"));

			Rect buttonRect = new Rect(centerX - menuButtonSize.x * 0.5f, Screen.height - bottomMargin - menuButtonSize.y, menuButtonSize.x, menuButtonSize.y);
			
			if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("back"), FontSize.VeryLarge))
			{
				GameManager.getInstance().setGameStateTitle();
			}
		
			// Display planet info
			GUIStyle textStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
			GUIStyle difficultyStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.MiddleCenter, FontType.Title));
			float planetNameWidth = Screen.width * 0.2f;
			float planetNameHeight = Screen.height * 0.1f;

			for (int i = 0; i < mPlanets.Length; ++i)
			{
				Planet planet = TypeList<Planet, PlanetList>.get()[i];
				bool planetIsLocked = planet.getMilestonesToUnlock() > Singleton<Profile>.getInstance().getTotalMilestoneCount();

				// Columns are 30.5% of the screen width apart with index 1 centred. Example at
				// width 1920: index 0 sits at 960 - 585.6 = 374.4.
				float x = centerX + (i - 1) * Screen.width * 0.305f;
				GUI.Label(new Rect(x - planetNameWidth * 0.5f, centerY - Screen.height * 0.32f, planetNameWidth, planetNameHeight), planet.getName(), textStyle);
				GUI.Label(new Rect(x - planetNameWidth * 0.5f, centerY - Screen.height * 0.28f, planetNameWidth, planetNameHeight), planet.getDifficultyString(), difficultyStyle);

				if (planetIsLocked)
				{
					GUI.Label(new Rect(x - planetNameWidth * 0.5f, centerY + Screen.height * 0.175f, planetNameWidth, Screen.height * 0.1f), StringList.get("need_milestones", planet.getMilestonesToUnlock().ToString()), textStyle);
				}
				else
				{
					renderMilestoneGauge(i, x, centerY + Screen.height * 0.25f);
				}
			}
			
			// Shows the tooltip set by the milestone gauge labels.
			mGuiRenderer.renderTooltip();
		}
	
		private void onLocationSelectGui()
		{
			float centerX = Screen.width * 0.5f;
			float centerY = Screen.height * 0.5f;
			float bottomMargin = Screen.height * 0.1f;
			
			Vector2 menuButtonSize = GuiRenderer.getMenuButtonSize(FontSize.VeryLarge);

			// Nothing is drawn until the move-in animation has finished.
			if (mTransition >= 1)
			{
				Planet planet = TypeList<Planet, PlanetList>.get()[mSelectedPlanet];
				
				renderTitle(StringList.get("select_location"));
				
				float spacing = Screen.height * 0.05f;
				float panelWidth = spacing * 5;
				float panelRight = Screen.width - bottomMargin - panelWidth * 2.5f;
				GUIStyle labelStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Large, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Title));
				GUIStyle textFieldStyle = new GUIStyle(mGuiRenderer.getTextFieldStyle(FontSize.Large, FontStyle.Bold));
				GUIStyle descriptionStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Normal, FontStyle.Bold, TextAnchor.UpperLeft, FontType.Normal));
				float lineHeight = menuButtonSize.y * 0.75f;
				
				Rect textRect = new Rect(panelRight, centerY - Screen.height * 0.30f, menuButtonSize.x * 2.5f, menuButtonSize.y);
				GUI.Label(textRect, planet.getName(), labelStyle);
				textRect.y += lineHeight;
				GUI.Label(textRect, planet.getDescription(), descriptionStyle);
				textRect.y += lineHeight * 2;
				
				GUI.Label(textRect, StringList.get("characteristics"), labelStyle);
				textRect.y += lineHeight;
				GUI.Label(textRect, planet.getCharacteristicsString(), descriptionStyle);
				textRect.y += lineHeight * 3.5f;

				GUI.Label(textRect, StringList.get("base_name"), labelStyle);
				textRect.y += lineHeight;
				Colony colony = Singleton<Colony>.getInstance();
				// TextField returns the edited text every frame, so the colony's name, latitude
				// and longitude are rewritten on each GUI pass while the panel is shown.
				colony.setName(GUI.TextField(new Rect(textRect.x, textRect.y, Screen.height * 0.25f, lineHeight * 0.75f), Singleton<Colony>.getInstance().getName(), textFieldStyle));
				colony.setLatitude(getLatitudeInt());
				colony.setLongitude(getLongitudeInt());
				
				textRect.y += lineHeight * 2;
				GUI.Label(textRect, StringList.get("location"), labelStyle);
				textRect.y += lineHeight;
				GUI.Label(textRect, getLocationString(), labelStyle);
				
				Rect buttonRect = new Rect(centerX - menuButtonSize.x * 0.5f - bottomMargin, Screen.height - bottomMargin - spacing, menuButtonSize.x, menuButtonSize.y);
				if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("back"), FontSize.VeryLarge))
				{
					onLocationSelectCancelled();
				}
				
				// The start button is placed to the right of the back button with half a margin
				// between them.
				buttonRect.x += menuButtonSize.x + bottomMargin * 0.5f;
				if (planet.isAvailable())
				{
					// Start stays disabled until the colony name is valid. Planets that are not
					// available get a permanently disabled button instead.
					GUI.enabled = Singleton<Colony>.getInstance().isValidName();
					if (mGuiRenderer.renderTitleButton(buttonRect, StringList.get("start_game"), FontSize.VeryLarge))
					{
						Debug.Log("Selected location: lat: " + getLatitudeInt() + ", lon: " + getLongitudeInt());
						GameManager.getInstance().setGameStateGameNew(getSeed(), mSelectedPlanet);
					}
				}
				else
				{
					GUI.enabled = false;
					mGuiRenderer.renderTitleButton(buttonRect, "Unimplemented", FontSize.VeryLarge);
				}
				GUI.enabled = true;

				// Render crosshair over the selected planet
				Vector3 crosshairPos = Camera.main.WorldToScreenPoint(PlanetLocationSelectPos);
				float crosshairSize = Screen.height * 0.25f;
				GUI.DrawTexture(new Rect(crosshairPos.x - crosshairSize * 0.5f, crosshairPos.y - crosshairSize * 0.5f, crosshairSize, crosshairSize), ResourceList.getInstance().TextureCrosshair);
			}		
		}
		
		private string getLocationString()
		{
			return Util.getLocationString(getLatitudeInt(), getLongitudeInt());
		}
		
		private void renderTitle(string text)
		{
			float titleWidth = Screen.width * 0.4f;
			float titleHeight = Screen.height * 0.1f;
			float centerX = Screen.width * 0.5f;
			float centerY = Screen.height * 0.5f;
			
			GUIStyle titleStyle = new GUIStyle(mGuiRenderer.getLabelStyle(FontSize.Huge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title));
			GUI.Label(new Rect(centerX - titleWidth * 0.5f, centerY - Screen.height * 0.40f, titleWidth, titleHeight), text, titleStyle);
		}
		
		/// <summary>
		/// Draws one icon per milestone, centred on x and spaced at 0.75 icon sizes, filled when
		/// that planet has completed the milestone, then the "done/total" count below. Each icon
		/// carries a tooltip label for renderTooltip.
		/// </summary>
		public void renderMilestoneGauge(int planetIndex, float x, float y)
		{
			GUIStyle numberStyle = mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Normal);
			GUIStyle completedStyle = mGuiRenderer.getLabelStyle(FontSize.VeryLarge, FontStyle.Bold, TextAnchor.UpperCenter, FontType.Title);
			
			float gaugeSize = GuiStyles.getIconSizeMedium();
			int gaugeCount = TypeList<Milestone, MilestoneList>.get().Count;
			for (int i = 0; i < gaugeCount; ++i)
			{
				Milestone milestone = null;
				if (i < TypeList<Milestone, MilestoneList>.get().Count)
				{
					milestone = TypeList<Milestone, MilestoneList>.get()[i];
				}
				
				bool completed = false;
				if (milestone != null)
				{
					completed = Singleton<Profile>.getInstance().isMilestoneCompleted(planetIndex, milestone);
				}
				Texture2D texture = completed ? ResourceList.getInstance().TextureMilestoneGaugeCompleted : ResourceList.getInstance().TextureMilestoneGauge;
				
				float offset = gaugeSize * 0.75f;
				// Centres the row on x. Example: with 4 milestones the indices are -1.5, -0.5, 0.5
				// and 1.5; with 5 they are -2 to 2.
				float gaugeIndex = i - gaugeCount * 0.5f + 0.5f;
				Rect gaugeRect = new Rect(x + gaugeIndex * offset - gaugeSize * 0.5f, y - gaugeSize, gaugeSize, gaugeSize);

				// Create tooltip
				GUIContent content = new GUIContent();
				content.tooltip = milestone.getName();
				
				GUI.DrawTexture(gaugeRect, texture);
				GUI.Label(gaugeRect, content, numberStyle);
			}
			
			// Render gauge number
			float numberWidth = Screen.width * 0.1f;
			string number = Singleton<Profile>.getInstance().getMilestoneCount(planetIndex) + "/" + gaugeCount;
			GUI.Label(new Rect(x - numberWidth * 0.5f, y + gaugeSize * 0.5f, numberWidth, Screen.height * 0.1f), number, completedStyle);
		}

		public override void update(float timeStep)
		{
			if (mSelectedPlanet >= 0)
			{
				updateLocationSelect(timeStep);
			}
			else
			{
				updatePlanetSelect(timeStep);
			}
		}

		/// <summary>
		/// During the transition, position, scale and rotation are interpolated, so the planet
		/// reaches its target in about half a second (2 per second). The rotation applies the
		/// latitude pitch first, then the longitude yaw.
		/// </summary>
		private void updateLocationSelect(float timeStep)
		{
			if (mTransition < 1)
			{
				mTransition = Mathf.Clamp01(mTransition + timeStep * 2);
				GameObject planet = mPlanets[mSelectedPlanet];
				planet.transform.position = Vector3.Lerp(getPlanetPosition(mSelectedPlanet), PlanetLocationSelectPos, mTransition);
				float scale = Mathf.Lerp(PlanetSelectScale, PlanetLocationSelectScale, mTransition);
				planet.transform.localScale = new Vector3(scale, scale, scale);

				Transform transform = mPlanets[mSelectedPlanet].transform;
				transform.rotation = Quaternion.Euler(mLatitude * mTransition, 0, 0);
				transform.rotation *= Quaternion.Euler(0, mLongitude * mTransition, 0);
			}
			else
			{
				Transform transform = mPlanets[mSelectedPlanet].transform;
				transform.rotation = Quaternion.Euler(mLatitude, 0, 0);
				transform.rotation *= Quaternion.Euler(0, mLongitude, 0);
			}
			
			float longitudeDelta = 0;
			float latitudeDelta = 0;
			// A drag moves the angles by pixel delta × deltaTime × scale. Example with a
			// 1000-pixel-high screen: a 10-pixel horizontal move at 0.016 s gives 10 × 0.016 × 5 =
			// 0.8 degrees of longitude.
			float longitudeScale = 5000f / Screen.height;
			float latitudeScale = 10000f / Screen.height;
			if (Input.GetMouseButton(0))
			{
				longitudeDelta = (mLastMousePos.x - Input.mousePosition.x) * Time.deltaTime * longitudeScale;
				latitudeDelta = (Input.mousePosition.y - mLastMousePos.y) * Time.deltaTime * latitudeScale;
			}

			// Only the larger of the two deltas is applied each frame, so a drag turns the planet
			// along one axis at a time.
			if (Mathf.Abs(longitudeDelta) > Mathf.Abs(latitudeDelta))
			{
				mLongitude += longitudeDelta;
			}
			else
			{
				mLatitude += latitudeDelta;
			}
			// Latitude is clamped to ±60, and longitude is wrapped by one step of 360 back toward
			// -180..180.
			mLatitude = Mathf.Clamp(mLatitude, -60, 60);
			if (mLongitude > 180)
			{
				mLongitude -= 360;
			}
			if (mLongitude < -180)
			{
				mLongitude += 360;
			}

			mLastMousePos = Input.mousePosition;
		}

		private void updatePlanetSelect(float timeStep)
		{
			placePlanets();

			mHighlightedPlanet = -1;
			for (int i = 0; i < mPlanets.Length; ++i)
			{
				// When several unlocked planets are within 10% of the screen width of the mouse,
				// the last index wins. Locked planets are never highlighted.
				Vector3 planetPos = Camera.main.WorldToScreenPoint(mPlanets[i].transform.position);
				Vector2 planetPos2d = new Vector2(planetPos.x, Screen.height - planetPos.y);
				if ((planetPos2d - new Vector2(Input.mousePosition.x, Input.mousePosition.y)).magnitude < Screen.width * 0.1f
					&& TypeList<Planet, PlanetList>.get()[i].getMilestonesToUnlock() <= Singleton<Profile>.getInstance().getTotalMilestoneCount())
				{
					mHighlightedPlanet = i;
				}

				float scale = mHighlightedPlanet == i ? PlanetSelectHighlightedScale : PlanetSelectScale;
				mPlanets[i].transform.localScale = new Vector3(scale, scale, scale);
			}

			if (mHighlightedPlanet != -1)
			{
				Vector3 euler = mPlanets[mHighlightedPlanet].transform.rotation.eulerAngles;
				// Spins the highlighted planet at 20 degrees per second around y, dropping any x
				// or z rotation.
				mPlanets[mHighlightedPlanet].transform.rotation = Quaternion.Euler(0, euler.y + timeStep * 20, 0);
			}

			// Selection happens when the mouse button is released, not when it is pressed.
			if (Input.GetMouseButtonUp(0) && mHighlightedPlanet != -1)
			{
				onPlanetSelected(mHighlightedPlanet);
			}
		}

		/// <summary>
		/// Records the planet in PlanetManager, hides the other planets, starts the transition from
		/// 0, and resets latitude to 0 with a random longitude. The colony gets a default name: the
		/// localised "base" word, the planet letter and a number from 1 to 99.
		/// </summary>
		private void onPlanetSelected(int index)
		{
			Singleton<PlanetManager>.getInstance().setCurrentPlanetIndex(index);
			mSelectedPlanet = index;
			mHighlightedPlanet = -1;
			mTransition = 0;
			mLatitude = 0;
			mLongitude = Random.Range(-180f, 180f);
			for (int i = 0; i < mPlanets.Length; ++i)
			{
				GameObject planet = mPlanets[i];
				if (i != index)
				{
					planet.SetActive(false);
				}
			}
		
			Colony colony = Singleton<Colony>.getInstance();
			colony.setName(StringList.get("base") + " " + PlanetManager.getCurrentPlanet().getLetter() + Random.Range(1, 100));
			colony.setLatitude(getLatitudeInt());
			colony.setLongitude(getLongitudeInt());
		}
		
		/// <summary>
		/// Returns to planet selection. The chosen planet's rotation is reset here, and its
		/// position is restored by placePlanets on the next planet-select update.
		/// </summary>
		private void onLocationSelectCancelled()
		{
			mTransition = 0;
			mPlanets[mSelectedPlanet].transform.rotation = Quaternion.Euler(0, 0, 0);
			mSelectedPlanet = -1;
			mHighlightedPlanet = -1;
			foreach (GameObject planet in mPlanets)
			{
				planet.SetActive(true);
				planet.transform.localScale = new Vector3(PlanetSelectScale, PlanetSelectScale, PlanetSelectScale);
			}
		}

		/// <summary>
		/// Destroying mScene removes every planet and the background, because they are all parented
		/// to it.
		/// </summary>
		public override void destroy()
		{
			GameObject.Destroy(mScene);
			mScene = null;

			Camera.main.fieldOfView = mPreviousFov;
		}

		public override bool isCameraFixed()
		{
			return true;
		}

		/// <summary>
		/// Example: longitude -37.6 and latitude 12.3 floor to -38 and 12, giving -38 × 1000 + 12 =
		/// -37988. Since latitude stays within -60..60, each floored pair gives a distinct seed.
		/// </summary>
		private int getSeed()
		{
			return getLongitudeInt() * 1000 + getLatitudeInt();
		}

		public override bool shouldFadeIn()
		{
			return true;
		}

		/// <summary>
		/// FloorToInt rounds toward negative infinity, so -0.5 becomes -1, not 0.
		/// </summary>
		private int getLatitudeInt()
		{
			return Mathf.FloorToInt(mLatitude);
		}

		private int getLongitudeInt()
		{
			return Mathf.FloorToInt(mLongitude);
		}
	}
}
