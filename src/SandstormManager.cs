/*
 * Runs the random sandstorm cycle: a countdown, optional early warnings, then a storm of random
 * length. The storm's intensity ramps up, holds and ramps down, and scales the emission rate of a
 * particle effect kept in front of the camera. update does anything only when the current planet
 * has some sandstorm risk. It either advances a running storm or counts down and calls
 * triggerSandstorm, whose onStart creates the particles. Only timers and the in-progress flag are
 * saved, so loading mid-storm lets the first update rebuild the particles.
 */
using UnityEngine;
using System.Xml;

namespace Planetbase
{
public class SandstormManager : Singleton<SandstormManager>
{
    /// <summary>
    /// Warning threshold before a storm, not the storm's length.
    /// </summary>
    private const float SandstormTime = 120.0f;

    private GameObject mParticles;
    private ParticleSystem mParticleSystem;
    private float mOriginalEmissionRate;
    private float mIntensity;
    private bool mSandstormInProgress = false;
    private float mTimeToNextSandstorm;
    private float mTime;
    private float mSandstormTime;
    /// <summary>
    /// Lets the first update after construction or loading restore a storm already in progress.
    /// </summary>
    private bool mFirstUpdate = true;

    public SandstormManager()
    {
        decideNextSandstorm();
    }

    public override void destroy()
    {
        base.destroy();
        destroyParticles();
    }

    private void decideNextSandstorm()
    {
        // 40 to 80 minutes between storms, doubled to 80 to 160 minutes on low-risk planets.
        mTimeToNextSandstorm = Random.Range(40.0f * Util.MinuteInSeconds, 80.0f * Util.MinuteInSeconds);
        Planet planet = PlanetManager.getCurrentPlanet();
        if (planet.getSandstormRisk() == Planet.Quantity.Low)
        {
            mTimeToNextSandstorm *= 2.0f;
        }
    }

    public void onTimeScaleChanged(float timeScale, bool paused)
    {
        if (mSandstormInProgress && mParticleSystem != null)
        {
            // Keeps particle playback in step with the reduced time scale.
            mParticleSystem.playbackSpeed = TimeManager.getInstance().getReducedTimeScale();
        }
    }
	
    public void update(float timeStep)
    {
        Planet planet = PlanetManager.getCurrentPlanet();
        if (planet.getSandstormRisk() != Planet.Quantity.None)
        {
            if (mSandstormInProgress)
            {
                MusicManager.getInstance().onTension();

                if (mFirstUpdate)
                {
                    // After loading mid-storm this recreates the particles, but it also resets
                    // game speed and posts the start message again.
                    onStart();
                }
                
                updatePosition();

                mTime += timeStep;
                // Example with a 120 s storm: 15 s gives factor 0.125 and intensity 0.5, 30 to 90
                // s gives 1, and 105 s gives 0.5. On the final step the factor exceeds 1, so
                // intensity clamps to 0.
                float factor = mTime / mSandstormTime;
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

                mParticleSystem.emissionRate = mOriginalEmissionRate * mIntensity;

                if (mTime > mSandstormTime)
                {
                    mSandstormInProgress = false;
                    onEnd();
                }
            }
            else
            {
                // Passes the countdown from before this step's decrement, so updateDetection can
                // see a threshold being crossed during the step.
                updateDetection(mTimeToNextSandstorm, timeStep);
                
                mTimeToNextSandstorm -= timeStep;
                if (mTimeToNextSandstorm < 0.0f)
                {
                    triggerSandstorm();
                    decideNextSandstorm();
                }
            }
        }

        // Cleared even on planets without risk, so a later risk change will not rebuild anything.
        mFirstUpdate = false;
    }

    /// <summary>
    /// Each warning fires only on the step where the countdown crosses its threshold (first 5
    /// minutes, then SandstormTime). Each also needs its own roll against the colony's interception
    /// chance, so a storm may get both warnings, one, or none.
    /// </summary>
    private void updateDetection(float timeLeft, float timeStep)
    {
        if (timeLeft > 5.0f * Util.MinuteInSeconds && timeLeft - timeStep <= 5.0f * Util.MinuteInSeconds && Random.value <= Colony.getInstance().getDisasterInterceptionChance())
        {
            MessageLog.getInstance().addMessage(new Message(StringList.get("message_sandstorm_detected"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant));
        }
        if (timeLeft > SandstormTime && timeLeft - timeStep <= SandstormTime && Random.value <= Colony.getInstance().getDisasterInterceptionChance())
        {
            MessageLog.getInstance().addMessage(new Message(StringList.get("message_sandstorm_soon"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant));
        }
    }

    public bool isSandstormInprogress()
    {
        return mSandstormInProgress;
    }

    public float getIntensity()
    {
        return mIntensity;
    }
	
    private void onStart()
    {
        TimeManager.getInstance().setNormalSpeed();

        // The only place the particles are created. The prefab's emission rate is kept as the
        // full-intensity value that update scales.
        mParticles = Object.Instantiate(ResourceList.getInstance().Particles.Sandstorm);
        mParticleSystem = mParticles.GetComponent<ParticleSystem>();
        mParticleSystem.playbackSpeed = TimeManager.getInstance().getReducedTimeScale();
        mOriginalEmissionRate = mParticleSystem.emissionRate;

        updatePosition();

        MessageLog.getInstance().addMessage(new Message(StringList.get("message_sandstorm_now"), ResourceList.StaticIcons.MessageAlert, Message.FlagWarning));

        EnvironmentManager.getInstance().refreshAmbientSound();
    }
	
    private void onEnd()
    {
        EnvironmentManager.getInstance().refreshAmbientSound();
        destroyParticles();
    }

    private void destroyParticles()
    {
        if (mParticles != null)
        {
            Object.Destroy(mParticles);
            mParticles = null;
            mParticleSystem = null;
        }
    }

    /// <summary>
    /// Places the effect 30 units ahead of the camera at a fixed height of 10, then pulls it back
    /// 100 units along its own forward axis. It needs mParticles to exist.
    /// </summary>
    private void updatePosition()
    {
        Transform cameraTransform = CameraManager.getInstance().getTransform();
        Vector3 particlesPosition = cameraTransform.position + cameraTransform.forward * 30.0f;
        particlesPosition.y = 250.0f/25.0f;
        mParticles.transform.position = particlesPosition;
        mParticles.transform.position -= mParticles.transform.forward * 100.0f;
    }
    
    public void triggerSandstorm()
    {
        mTime = 0.0f;
        // Storms last 1.5 to 3 minutes.
        mSandstormTime = Random.Range(1.5f * Util.MinuteInSeconds, 3.0f * Util.MinuteInSeconds);
        mSandstormInProgress = true;
        onStart();
    }

    public void serialize(XmlNode rootNode, string name)
    {
        XmlNode node = Serialization.createNode(rootNode, name);
        Serialization.serializeBool(node, "sandstorm-in-progress", mSandstormInProgress);
        Serialization.serializeFloat(node, "time-to-next-sandstorm", mTimeToNextSandstorm);
        Serialization.serializeFloat(node, "time", mTime);
        Serialization.serializeFloat(node, "sandstorm-time", mSandstormTime);
    }

    /// <summary>
    /// A missing node keeps the constructor's fresh countdown.
    /// </summary>
    public void deserialize(XmlNode node)
    {
        if (node != null)
        {
            mSandstormInProgress = Serialization.deserializeBool(node["sandstorm-in-progress"]);
            mTimeToNextSandstorm = Serialization.deserializeFloat(node["time-to-next-sandstorm"]);
            mTime = Serialization.deserializeFloat(node["time"]);
            mSandstormTime = Serialization.deserializeFloat(node["sandstorm-time"]);
        }
    }
}
}
