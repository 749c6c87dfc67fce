/*
 * Plays through EffectControllerBase.Play with false, and stops by halting every child
 * ParticleSystem before calling EndWithParticles.
 */
using UnityEngine;

public class ParticleEffectController : EffectControllerBase
{
    public void PlayEffect(OneShotEffectParameters parameters)
    {
        Play(parameters, false);
    }

    public void StopEffect()
    {
        foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>())
        {
            particle.Stop();
        }

        EndWithParticles();
    }
}
