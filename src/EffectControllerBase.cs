using UnityEngine;

/// <summary>
/// Sits on an effect prefab and raises OnEffectFinish when the effect is over: a one-shot after
/// its lifetime (the call's, else _duration), else once its particles die; a looping effect once
/// its particles have been stopped and died. OnEffectFinish may also be raised from outside.
/// </summary>
public class EffectControllerBase : MonoBehaviour
{
    public UnityEventGameObject OnEffectFinish = new UnityEventGameObject();

    [SerializeField] private float _duration;

    private ParticleSystem[] _particles;
    private float _endTime;
    private bool _playing;
    private bool _waitForParticles;

    /// <summary>
    /// Places the effect as the parameters say, shows it and starts its particles.
    /// </summary>
    public void Play(EffectParameters parameters, bool looping)
    {
        Transform effectTransform = transform;
        effectTransform.SetParent(parameters.Parent, false);

        if (parameters.Parent != null)
        {
            effectTransform.localPosition = parameters.LocalPosition;
        }
        else
        {
            effectTransform.position = parameters.LocalPosition;
        }

        effectTransform.rotation = parameters.Rotation;
        gameObject.SetActive(true);

        _particles = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem particle in _particles)
        {
            particle.Play();
        }

        float time = parameters.Lifetime > 0f ? parameters.Lifetime : _duration;
        _endTime = !looping && time > 0f ? Time.time + time : float.MaxValue;
        _waitForParticles = looping ? _particles.Length > 0 : time <= 0f;
        _playing = true;
    }

    /// <summary>
    /// The effect ends once the stopped particles have died, at once when it has none.
    /// </summary>
    protected void EndWithParticles()
    {
        _waitForParticles = true;
        _endTime = float.MaxValue;
    }

    private bool ParticlesAlive()
    {
        foreach (ParticleSystem particle in _particles)
        {
            if (particle != null && particle.IsAlive())
            {
                return true;
            }
        }

        return false;
    }

    private void Update()
    {
        if (!_playing)
        {
            return;
        }

        if (Time.time >= _endTime || (_waitForParticles && !ParticlesAlive()))
        {
            _playing = false;
            OnEffectFinish.Invoke(gameObject);
        }
    }

    private void OnDisable()
    {
        _playing = false;
    }
}
