/*
 * Inspects and controls effects on a component's GameObject. GetEffectSet finds an effect set
 * through one of three component types. Stop switches off emission for particles, lights, trails,
 * sounds and flares across the object's hierarchy. The IsAlive family reports whether any emitter,
 * particle system, audio source, decal, camera shake or trail on the object or its children is
 * still active, so callers can wait for it to finish.
 */
using UnityEngine;

using Domain;

public static class EffectUtils
{
	/// <summary>
	/// Tries Controller, then EffectSetProxy, then CombatApplicant on the same GameObject, and
	/// returns the first match's set. Returns null when none is present.
	/// </summary>
	public static EffectSet GetEffectSet<T>(this T a_component) where T : Component
	{
		Controller controller = a_component.GetComponent<Controller>();
		if (controller != null)
		{
			return controller.EffectSet;
		}

		EffectSetProxy effectSetProxy = a_component.GetComponent<EffectSetProxy>();
		if (effectSetProxy != null)
		{
			return effectSetProxy.EffectSet;
		}

		CombatApplicant combatApplicant = a_component.GetComponent<CombatApplicant>();
		if (combatApplicant != null)
		{
			return combatApplicant.EffectSet;
		}

		return null;
	}
	
	/// <summary>
	/// Turns emission off without destroying anything, so IsAlive can still be true afterwards
	/// while existing particles remain.
	/// </summary>
	public static void Stop<T>(T a_effect) where T : Component
	{
		Emit<T>(a_effect, false);
	}

	/// <summary>
	/// Checks legacy ParticleEmitters before ParticleSystems, each on the object first and then
	/// across its hierarchy, and returns true at the first live one. GetComponentsInChildren also
	/// returns the object's own component and skips inactive children by default.
	/// </summary>
	public static bool IsAlive<T>(T a_effect) where T : Component
	{
		// Default.
		ParticleEmitter particleEmitter = a_effect.GetComponent<ParticleEmitter>();

		if (particleEmitter != null && IsAlive(particleEmitter) == true)
		{
			return true;
		}

		ParticleEmitter[] particleEmitters = a_effect.transform.GetComponentsInChildren<ParticleEmitter>();
		foreach (var pe in particleEmitters)
		{
			if (IsAlive(pe) == true)
			{
				return true;
			}
		}

		// New.
		ParticleSystem particleSystem = a_effect.GetComponent<ParticleSystem>();

		if (particleSystem != null && IsAlive(particleSystem) == true)
		{
			return true;
		}

		ParticleSystem[] particleSystems = a_effect.transform.GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in particleSystems)
		{
			if (IsAlive(ps) == true)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsAudioAlive<T>(T a_effect) where T : Component
	{
		// Audio is not part of IsAlive and must be queried separately. This returns true while any
		// AudioSource in the hierarchy is playing.
		AudioSource[] audioSources = a_effect.GetComponentsInChildren<AudioSource>();
		foreach (var audioSource in audioSources)
		{
			if (audioSource != null && IsAudioAlive(audioSource) == true)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsDecalAlive<T>(T a_effect) where T : Component
	{
		// Decals count as alive while visible, checked on the object and then on its children.
		Decal decal = a_effect.GetComponent<Decal>();
		if (decal != null && IsAlive(decal) == true)
		{
			return true;
		}

		Decal[] decals = a_effect.transform.GetComponentsInChildren<Decal>();
		foreach (var d in decals)
		{
			if (IsAlive(d) == true)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsCameraShakeAlive<T>(T a_effect) where T : Component
	{
		// Camera shakes count as alive while active, on the object or any child.
		CameraShake cameraShake = a_effect.GetComponent<CameraShake>();
		if (cameraShake != null && IsAlive(cameraShake) == true)
		{
			return true;
		}

		CameraShake[] cameraShakes = a_effect.transform.GetComponentsInChildren<CameraShake>();
		foreach (var cs in cameraShakes)
		{
			if (IsAlive(cs) == true)
			{
				return true;
			}
		}

		return false;
	}

	public static bool IsTrailAlive<T>(T a_effect) where T : Component
	{
		// Trails count as alive while their proxy reports active, on the object or any child.
		TrailWorldProxy trail = a_effect.GetComponent<TrailWorldProxy>();
		if (trail != null && IsAlive(trail) == true)
		{
			return true;
		}

		TrailWorldProxy[] trails = a_effect.transform.GetComponentsInChildren<TrailWorldProxy>();
		foreach (var t in trails)
		{
			if (IsAlive(t) == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Applies the same on/off flag to every emitter-like component in the hierarchy, lights
	/// included.
	/// </summary>
	private static void Emit<T>(T a_effect, bool a_start) where T : Component
	{
		// Legacy
		ParticleEmitter[] particleEmitters = a_effect.GetComponentsInChildren<ParticleEmitter>();
		foreach (var pe in particleEmitters)
		{
			pe.emit = a_start;
		}

		// New
		ParticleSystem[] particleSystems = a_effect.GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in particleSystems)
		{
			ps.enableEmission = a_start;
		}

		// Lights
		Light[] lights = a_effect.GetComponentsInChildren<Light>();
		foreach (var l in lights)
		{
			l.enabled = a_start;
		}

		// Trails
		TrailWorldProxy[] trails = a_effect.GetComponentsInChildren<TrailWorldProxy>();
		foreach (var t in trails)
		{
			t.emit = a_start;
		}

		// Audio
		SoundEffectController[] soundEffects = a_effect.GetComponentsInChildren<SoundEffectController>();
		foreach (var s in soundEffects)
		{
			s.emit = a_start;
		}

		// Flares
		FlareEffectController[] flareEffects = a_effect.GetComponentsInChildren<FlareEffectController>();
		foreach (var f in flareEffects)
		{
			f.emit = a_start;
		}
	}

	private static bool IsAlive(ParticleEmitter a_particleEmitter)
	{
		// A legacy emitter counts as alive only while it still holds particles.
		if (a_particleEmitter.particleCount > 0)
		{
			return true;
		}

		return false;
	}

	private static bool IsAlive(ParticleSystem a_particleSystem)
	{
		// A system that is not stopped is alive while it has particles or still has emission
		// enabled.
		if (a_particleSystem.isStopped == false)
		{
			if (a_particleSystem.particleCount > 0)
			{
				return true;
			}
			else if (a_particleSystem.enableEmission == true)
			{
				return true;
			}
		}

		// Starts true so that a system with no child systems reports finished. Only direct child
		// transforms are visited, each recursing further. For example, a stopped parent with one
		// child still holding particles is alive.
		bool isFinished = true;
		foreach (Transform t in a_particleSystem.transform)
		{
			ParticleSystem ps = t.GetComponent<ParticleSystem>();
			if (ps != null)
			{
				isFinished &= !IsAlive(ps);
			}
		}
		return !isFinished;
	}

	private static bool IsAudioAlive(AudioSource a_audioSource)
	{
		return a_audioSource.isPlaying;
	}

	private static bool IsAlive(Decal a_decal)
	{
		return a_decal.IsVisible;
	}

	private static bool IsAlive(CameraShake a_cameraShake)
	{
		return a_cameraShake.IsActive;
	}

	private static bool IsAlive(TrailWorldProxy a_trail)
	{
		return a_trail.IsActive;
	}
}
