/*
 * Sets up the class F planet in the same order as the other classes. Text and the definition
 * prefab are loaded by key, then hazard levels, unlock milestones, starting crew and stock,
 * terrain textures, letter, mIntruderMinPrestige and music track are assigned, and initStrings is
 * called last. This class has low light and no sandstorms.
 */
namespace Planetbase
{
    public class PlanetClassF : Planet
    {
        public PlanetClassF()
        {
            mName = StringList.get("planet2_name");
            mDifficultyString = StringList.get("planet2_difficulty");
            mDescription = StringList.get("planet2_description");
            mDefinition = ResourceUtil.loadPrefab("Prefabs/Planets/PrefabPlanetDefinition2").GetComponent<PlanetDefinition>();

            mAtmosphereDensity = Quantity.High;
            mLightAmount = Quantity.Low;
            mSandstormRisk = Quantity.None;
            mSolarFlareRisk = Quantity.Low;
            mMeteorRisk = Quantity.Low;

            // Five milestones, half of the ten that class M sets.
            mMilestonesToUnlock = 5;

            // Eight colonists, including two Engineers and no Constructor.
            addStartingSpecialization<Worker>(2);
            addStartingSpecialization<Biologist>(2);
            addStartingSpecialization<Engineer>(2);
            addStartingSpecialization<Medic>(1);
            addStartingSpecialization<Carrier>(1);

            addStartingResource<Metal>(30);
            addStartingResource<Bioplastic>(25);
            addStartingResource<Meal>(20);
            addStartingResource<Spares>(10);
            addStartingResource<MedicalSupplies>(5);

            mTextures = new string[]
            {
                "Terrain/Planet2/flat1",
                "Terrain/Planet2/flat2",
                "Terrain/Planet2/slope",
                "Terrain/Planet2/foundations"
            };

            mLetter = 'F';

            // This value sits between class D (0.15) and class M (0.1).
            mIntruderMinPrestige = 0.125f;
            mInitialMusicTrack = 1;

            initStrings();
        }
    }
}
