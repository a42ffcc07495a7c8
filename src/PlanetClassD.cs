/*
 * Sets up the class D planet. Name, difficulty and description come from string keys, and the
 * definition comes from a prefab. Hazard levels, starting colonists and resources, terrain
 * textures, letter, mIntruderMinPrestige and the music track are then assigned, and initStrings is
 * called only after all of these. Unlike the other two classes, no mMilestonesToUnlock is assigned
 * here.
 */
namespace Planetbase
{
    public class PlanetClassD : Planet
    {
        public PlanetClassD()
        {
            mName = StringList.get("planet1_name");
            mDifficultyString = StringList.get("planet1_difficulty");
            mDescription = StringList.get("planet1_description");
            mDefinition = ResourceUtil.loadPrefab("Prefabs/Planets/PrefabPlanetDefinition1").GetComponent<PlanetDefinition>();

            mAtmosphereDensity = Quantity.High;
            mLightAmount = Quantity.High;
            mSandstormRisk = Quantity.High;
            mSolarFlareRisk = Quantity.None;
            mMeteorRisk = Quantity.Low;

            // Nine starting colonists, the largest crew of the three classes and the only one with
            // a Constructor.
            addStartingSpecialization<Worker>(3);
            addStartingSpecialization<Biologist>(2);
            addStartingSpecialization<Engineer>(1);
            addStartingSpecialization<Medic>(1);
            addStartingSpecialization<Carrier>(1);
            addStartingSpecialization<Constructor>(1);

            // Each resource gets the highest, or tied-highest, starting amount among the three
            // classes.
            addStartingResource<Metal>(35);
            addStartingResource<Bioplastic>(30);
            addStartingResource<Meal>(25);
            addStartingResource<Spares>(10);
            addStartingResource<MedicalSupplies>(10);

            // The order is two flat textures, then slope, then foundations, the same order the
            // other planet classes use.
            mTextures = new string[]
            {
                "Terrain/Planet1/flat1",
                "Terrain/Planet1/flat2",
                "Terrain/Planet1/slope",
                "Terrain/Planet1/foundations"
            };

            mLetter = 'D';

            mIntruderMinPrestige = 0.15f;
            mInitialMusicTrack = 0;

            initStrings();
        }
    }
}
