/*
 * Plays a one-shot particle effect. It plays an opening sound, then activates each configured
 * ParticleSystem and schedules a random clip at that system's start delay. After the longest start
 * delay plus lifetime, all systems are switched off and OnEmissionFinished is raised. When
 * playOnEnable is set, this runs every time the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleActivator : NorletraObject {

	[SerializeField] private string openingSoundClip;

	[SerializeField] private List<string> particleSoundClips;
	[SerializeField] private ParticleSystem[] particleObjects;

	[SerializeField] private bool playOnEnable = true;

	public event OnEmissionFinishedEventHandler OnEmissionFinished;
	 
	public delegate void OnEmissionFinishedEventHandler(ParticleActivator sender);

	private void OnEnable() {
		if(this.playOnEnable) {
			StartParticleSystem();
		}
	}

	public void StartParticleSystem() {
		_soundManager.Play(this.openingSoundClip, ResourceManager.AudioType.others, 0.8f);
		StartParticleEmission();
	}

	public void StartParticleEmission() {
		// Cancels any pending finish and switches every system off, so reactivating them restarts
		// the emission from the beginning.
		DeactivateParticleObjects();	
		float maximumEmissionTime = 0.0f;
		foreach(ParticleSystem particleObject in particleObjects) {
			particleObject.gameObject.SetActive(true);
			Invoke("PlayParticleSound", particleObject.startDelay);
			// Example: delays 0 and 0.5 with lifetimes 2 and 1 give ends at 2 and 1.5, so the
			// finish runs after 2 seconds.
			maximumEmissionTime = Mathf.Max(maximumEmissionTime, particleObject.startDelay + particleObject.startLifetime);
		}

		Invoke("FinishEmission", maximumEmissionTime);
	}

	private void DeactivateParticleObjects() {
		CancelInvoke("FinishEmission");
		foreach(ParticleSystem particleObject in particleObjects) {
			particleObject.gameObject.SetActive(false);		
		}
	}

	private void FinishEmission() {
		DeactivateParticleObjects();
		if(this.OnEmissionFinished != null) {
			this.OnEmissionFinished(this);
		}
	}

	private void PlayParticleSound() {
		if(this.particleSoundClips.Count == 0) {
			return;
		}

		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
		// 1.
		_soundManager.Play(this.particleSoundClips[Random.Range(0, this.particleSoundClips.Count)], ResourceManager.AudioType.others, 1.0f);
	}

}
