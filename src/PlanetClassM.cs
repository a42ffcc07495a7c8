/*
 * Sets up the class M planet in the same order as the other classes: keyed text and definition
 * prefab first, then hazards, milestones, crew, stock, textures and the other fields, with
 * initStrings last. This class has no atmosphere and high risk of both solar flares and meteors.
 */
namespace Planetbase
{
    public class PlanetClassM : Planet
    {
        public PlanetClassM()
        {
            mName = StringList.get("planet3_name");
            mDifficultyString = StringList.get("planet3_difficulty");
            mDescription = StringList.get("planet3_description");
            mDefinition = ResourceUtil.loadPrefab("Prefabs/Planets/PrefabPlanetDefinition3").GetComponent<PlanetDefinition>();

            mAtmosphereDensity = Quantity.None;
            mLightAmount = Quantity.High;
            mSandstormRisk = Quantity.None;
            mSolarFlareRisk = Quantity.High;
            mMeteorRisk = Quantity.High;

            // Ten milestones, the highest of the three classes.
            mMilestonesToUnlock = 10;

            // Five colonists with no Medic, the smallest starting crew of the three.
            addStartingSpecialization<Worker>(2);
            addStartingSpecialization<Biologist>(1);
            addStartingSpecialization<Engineer>(1);
            addStartingSpecialization<Carrier>(1);

            addStartingResource<Metal>(30);
            addStartingResource<Bioplastic>(25);
            addStartingResource<Meal>(20);
            addStartingResource<Spares>(5);
            addStartingResource<MedicalSupplies>(5);

            mTextures = new string[]
            {
                "Terrain/Planet3/flat1",
                "Terrain/Planet3/flat2",
                "Terrain/Planet3/slope",
                "Terrain/Planet3/foundations"
            };

            mLetter = 'M';

            mIntruderMinPrestige = 0.1f;
            // Track 3, while classes D and F use 0 and 1.
            mInitialMusicTrack = 3;

            // Of the three planet classes, only this one sets mExtraIntruders.
            mExtraIntruders = 1;

            initStrings();
        }
    }
}
