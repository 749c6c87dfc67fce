/*
 * Flashes a shader float on particle system materials by toggling it between 1 and 0 in a
 * coroutine, once or repeatedly. Each Blink call replaces any running blink.
 */
using UnityEngine;

public class ParticleBlinker : MonoBehaviour
{

    private Coroutine _blinkRoutine;

    // Inspector attributes

    [SerializeField] private float _blinkInterval = 0.05f;
    [SerializeField] private ParticleBlinkConfig[] _blinkObjs;

    /// <summary>
    /// Any nonzero looping value makes the blink repeat until it is replaced or the component is
    /// disabled.
    /// </summary>
    public void Blink(int looping)
    {

        if (!isActiveAndEnabled)
        {
            return;
        }

        if (_blinkRoutine != null)
        {
            StopCoroutine(_blinkRoutine);
        }

        _blinkRoutine = StartCoroutine(BlinkRoutine(looping != 0));
    }

    private System.Collections.IEnumerator BlinkRoutine(bool looping)
    {
        foreach (ParticleBlinkConfig config in _blinkObjs)
        {
            config.renderer.materials[config.materialIndex].SetFloat(config.property, 1f);
        }

        // With the default 0.05 interval, one on-off cycle lasts 0.1 seconds.
        yield return new WaitForSeconds(_blinkInterval);

        foreach (ParticleBlinkConfig config in _blinkObjs)
        {
            config.renderer.materials[config.materialIndex].SetFloat(config.property, 0f);
        }

        yield return new WaitForSeconds(_blinkInterval);

        if(looping)
        {
            // Each loop starts a fresh coroutine and stores it, so StopCoroutine in Blink and
            // OnDisable reaches the current one.
            _blinkRoutine = StartCoroutine(BlinkRoutine(true));
        }

        yield break;
    }

    public void SetBlinkColor (int index)
    {
        foreach (ParticleBlinkConfig config in _blinkObjs)
        {
            // Index 0 picks white and any other index picks red.
            config.renderer.materials[config.materialIndex].SetColor("_BlinkColor", index == 0 ? Color.white : Color.red);
        }
    }

    private void OnDisable()
    {
        if (_blinkRoutine != null)
        {
            StopCoroutine(_blinkRoutine);
        }
    }
}

/// <summary>
/// Names one float property on one material slot of a particle renderer.
/// </summary>
[System.Serializable]
public class ParticleBlinkConfig
{
    [SerializeField] public ParticleSystemRenderer renderer;
    [SerializeField] public int materialIndex;
    [SerializeField] public string property;
}
