/*
 * Plays a one-shot burst of the listed particle systems. All of them are activated together, a
 * random clip plays as each system's start delay elapses, and all are deactivated once the longest
 * delay plus lifetime has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIParticleActivator : NorletraObject
{
    public ParticleSystem[] particleObjects;
    public List<string> particleSoundClips;

    public void StartParticleEmission()
    {
        // Also cancels an earlier pending deactivation so it can't cut a restarted burst short.
        DeactivateParticleObjects();

        float totalAnimationTime = 0;
        foreach (var particleObject in particleObjects)
        {
            particleObject.gameObject.SetActive(true);
            Invoke("PlayParticleSound", particleObject.startDelay);
            // Delays 0 and 0.5 with lifetimes 1 and 0.8 give 1.3 s.
            totalAnimationTime = Mathf.Max (totalAnimationTime, particleObject.startDelay + particleObject.startLifetime);
        }

        Invoke("DeactivateParticleObjects", totalAnimationTime);
    }

    void DeactivateParticleObjects()
    {
        CancelInvoke("DeactivateParticleObjects");
        foreach (var particleObject in particleObjects)
        {
            particleObject.gameObject.SetActive(false);
        }
	}

    void PlayParticleSound()
    {
        if (particleSoundClips.Count == 0)
            return;

        _soundManager.Play(particleSoundClips[Random.Range(0, particleSoundClips.Count)], ResourceManager.AudioType.others, 1f, true);
    }
}
