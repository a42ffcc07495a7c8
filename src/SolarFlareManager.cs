/*
 * Runs the random solar flare cycle like the sandstorm timer, but without any visual effect: a
 * countdown, optional warnings, then a flare of random length. The flare's intensity ramps up,
 * holds and ramps down, and other code reads it through getIntensity. Work happens only on planets
 * with some solar flare risk. When the countdown runs out, update waits to start a flare until the
 * time of day is below 0.25 and no sandstorm is in progress. Saved timers are restored only on
 * planets with flare risk.
 */
using UnityEngine;
using System.Xml;

namespace Planetbase
{
public class SolarFlareManager : Singleton<SolarFlareManager>
{
    /// <summary>
    /// Warning threshold before a flare, not the flare's length.
    /// </summary>
    private const float FlareTime = 120.0f;

    private float mIntensity;
    private bool mSolarFlareInProgress = false;
    private float mTimeToNextSolarFlare;
    private float mTime;
    private float mSolarFlareTime;
    /// <summary>
    /// Makes the first update after loading a mid-flare save call onStart, which resets game speed
    /// and posts the start message again.
    /// </summary>
    private bool mFirstUpdate = true;

    public SolarFlareManager()
    {
        decideNextSolarFlare();
    }

    public override void destroy()
    {
        base.destroy();
    }

    private void decideNextSolarFlare()
    {
        // 60 to 120 minutes between flares, doubled to 120 to 240 minutes on low-risk planets.
        mTimeToNextSolarFlare = Random.Range(60.0f * Util.MinuteInSeconds, 120.0f * Util.MinuteInSeconds);
        Planet planet = PlanetManager.getCurrentPlanet();
        if (planet.getSolarFlareRisk() == Planet.Quantity.Low)
        {
            mTimeToNextSolarFlare *= 2.0f;
        }
    }

    public void update(float timeStep)
    {
        Planet planet = PlanetManager.getCurrentPlanet();
        if (planet.getSolarFlareRisk() != Planet.Quantity.None)
        {
            if (mSolarFlareInProgress)
            {
                MusicManager.getInstance().onTension();

                if (mFirstUpdate)
                {
                    onStart();
                }
                
                mTime += timeStep;
                // Same ramp as sandstorms: with a 100 s flare, 10 s gives 0.4, 25 to 75 s gives 1,
                // and 90 s gives 0.4. The final step clamps intensity to 0.
                float factor = mTime / mSolarFlareTime;
                if (factor < 0.25f)
                {
                    mIntensity = Mathf.Clamp01(4.0f * factor);
                }
                else if (factor > 0.75f)
                {
                    mIntensity = Mathf.Clamp01(4.0f * (1.0f - factor));
                }
                else
                {
                    mIntensity = 1.0f;
                }

                if (mTime > mSolarFlareTime)
                {
                    mSolarFlareInProgress = false;
                    onEnd();
                }
            }
            else
            {
                // Passes the pre-decrement countdown, so threshold crossings during the step are
                // seen.
                updateDetection(mTimeToNextSolarFlare, timeStep);
                
                mTimeToNextSolarFlare -= timeStep;
                
                // Don't immediately go into the solar flares
                if (mTimeToNextSolarFlare < 0.0f && EnvironmentManager.getInstance().getTimeOfDay() < 0.25f && !SandstormManager.getInstance().isSandstormInprogress())
                {
                    // Until these conditions hold, the countdown keeps falling below zero. The
                    // warning thresholds are already behind by then, so no more warnings fire.
                    // decideNextSolarFlare runs only once a flare actually starts.
                    triggerSolarFlare();
                    decideNextSolarFlare();
                }
            }
        }

        mFirstUpdate = false;
    }

    /// <summary>
    /// Rolls separately for the 5-minute and FlareTime warnings, each only on the step that crosses
    /// its threshold.
    /// </summary>
    private void updateDetection(float timeLeft, float timeStep)
    {
        if (timeLeft > 5.0f * Util.MinuteInSeconds && timeLeft - timeStep <= 5.0f * Util.MinuteInSeconds && Random.value <= Colony.getInstance().getDisasterInterceptionChance())
        {
            MessageLog.getInstance().addMessage(new Message(StringList.get("message_solar_flare_detected"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant));
        }
        if (timeLeft > FlareTime && timeLeft - timeStep <= FlareTime && Random.value <= Colony.getInstance().getDisasterInterceptionChance())
        {
            MessageLog.getInstance().addMessage(new Message(StringList.get("message_solar_flare_soon"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant));
        }
    }

    public bool isSolarFlareInprogress()
    {
        return mSolarFlareInProgress;
    }

    public float getIntensity()
    {
        return mIntensity;
    }
	
    private void onStart()
    {
        TimeManager.getInstance().setNormalSpeed();

        MessageLog.getInstance().addMessage(new Message(StringList.get("message_solar_flare_now"), ResourceList.StaticIcons.MessageAlert, Message.FlagWarning));

        EnvironmentManager.getInstance().refreshAmbientSound();
    }
	
    private void onEnd()
    {
        EnvironmentManager.getInstance().refreshAmbientSound();
    }
    
    public void triggerSolarFlare()
    {
        mTime = 0.0f;
        // Flares last 1.5 to 3 minutes.
        mSolarFlareTime = Random.Range(1.5f * Util.MinuteInSeconds, 3.0f * Util.MinuteInSeconds);
        mSolarFlareInProgress = true;
        onStart();
    }

    public void serialize(XmlNode rootNode, string name)
    {
        XmlNode node = Serialization.createNode(rootNode, name);
        Serialization.serializeBool(node, "solar-flare-in-progress", mSolarFlareInProgress);
        Serialization.serializeFloat(node, "time-to-next-solar-flare", mTimeToNextSolarFlare);
        Serialization.serializeFloat(node, "time", mTime);
        Serialization.serializeFloat(node, "solar-flare-time", mSolarFlareTime);
    }

    public void deserialize(XmlNode node)
    {
        // On planets without flare risk, or with a missing node, the saved values are ignored and
        // the constructor's countdown stays.
        if (PlanetManager.getCurrentPlanet().getSolarFlareRisk() != Planet.Quantity.None && node != null)
        {
            mSolarFlareInProgress = Serialization.deserializeBool(node["solar-flare-in-progress"]);
            mTimeToNextSolarFlare = Serialization.deserializeFloat(node["time-to-next-solar-flare"]);
            mTime = Serialization.deserializeFloat(node["time"]);
            mSolarFlareTime = Serialization.deserializeFloat(node["solar-flare-time"]);
        }
    }
}
}
