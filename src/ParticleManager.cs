/*
 * Owns instantiated particle effects. create spawns a prefab and tracks it as active, and destroy
 * removes an effect at once. stop detaches an effect and moves it to a stopped list so it can
 * finish playing. update later destroys stopped effects that report finished. onTimeScaleChanged
 * forwards time-scale changes to every active effect. clear, for teardown, logs any still-active
 * effects and destroys all stopped ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
public class ParticleManager : Singleton<ParticleManager>
{
    /// <summary>
    /// Active effects, which are the only ones that receive time-scale changes.
    /// </summary>
    private HashSet<ParticleSystemData> mParticleSystems = new HashSet<ParticleSystemData>();
    /// <summary>
    /// Stopped effects waiting to finish before update destroys them.
    /// </summary>
    private List<ParticleSystemData> mStoppedSystems = new List<ParticleSystemData>();

    public ParticleSystemData create(GameObject prefab)
    {
        GameObject instance = Object.Instantiate(prefab);
        ParticleSystemData particleSystemData = new ParticleSystemData(instance);
        mParticleSystems.Add(particleSystemData);
        return particleSystemData;
    }

    public void update(float timeStep)
    {
        int count = mStoppedSystems.Count;
        // Removes at most one finished effect per call. The break is needed because RemoveAt
        // shifts later items down, and the cached count would otherwise index past the end.
        for (int i = 0; i < count; ++i)
        {
            if (mStoppedSystems[i].isFinished())
            {
                mStoppedSystems[i].destroy();
                mStoppedSystems.RemoveAt(i);
                break;
            }
        }
    }

    public void onTimeScaleChanged(float timeScale, bool paused)
    {
        foreach (ParticleSystemData particle in mParticleSystems)
        {
            particle.onTimeScaleChanged(timeScale, paused);
        }
    }

    public void destroy(ParticleSystemData particleSystemData)
    {
        mParticleSystems.Remove(particleSystemData);
        particleSystemData.destroy();
    }

    public void destroy(IEnumerable<ParticleSystemData> particleSystems)
    {
        foreach (ParticleSystemData particle in particleSystems)
        {
            destroy(particle);
        }
    }

    public void stop(ParticleSystemData particleSystemData)
    {
        GameObject gameObject = particleSystemData.getGameObject();
        if (gameObject != null)
        {
            // Unparenting lets the effect survive the destruction of the object it was attached
            // to. An effect without a game object is simply forgotten.
            gameObject.transform.parent = null;
            mStoppedSystems.Add(particleSystemData);
            particleSystemData.stop();
        }
        mParticleSystems.Remove(particleSystemData);
    }

    public void stop(IEnumerable<ParticleSystemData> particleSystems)
    {
        foreach (ParticleSystemData particle in particleSystems)
        {
            stop(particle);
        }
    }

    public void clear()
    {
        // Active effects are only logged by name here, not destroyed.
        if (mParticleSystems.Count > 0)
        {
            string particleNames = string.Empty;
            foreach (ParticleSystemData particle in mParticleSystems)
            {
                particleNames += particle.getGameObject().name + " ";
            }
            Debug.LogError("Particle manager should be empty, and we still have: " + particleNames);
        }

        for (int i = 0; i < mStoppedSystems.Count; ++i)
        {
            mStoppedSystems[i].destroy();
        }

        mStoppedSystems.Clear();
    }
}
}
