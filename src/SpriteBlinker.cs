/*
 * Flashes a shader float on renderers by toggling it between 1 and 0 in a coroutine, once or
 * repeatedly, with a per-index tint. Start first gives each renderer its own material copies.
 * OnDisable stops a blink and writes the property back to 0.
 */
using System.Collections;
using UnityEngine;

public class SpriteBlinker : MonoBehaviour
{

    private Coroutine _blinkRoutine;

    // Inspector attributes

    [SerializeField] private float _blinkInterval = 0.05f;
    [SerializeField] private BlinkConfig[] _blinkObjs;

    private void Start()
    {
        // Create unique materials for each element in the object

        foreach (BlinkConfig config in _blinkObjs)
        {
            // Each material is copied into a new Material, and the copies are assigned as the
            // renderer's sharedMaterials. This keeps property changes on this object's renderers.
            Material[] sharedMaterials = new Material[config.renderer.materials.Length];

            for (int i = 0; i<sharedMaterials.Length; i++)
            {
                sharedMaterials[i] = new Material(config.renderer.materials[i]);
            }

            config.renderer.sharedMaterials = sharedMaterials;
        }

    }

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

        // A nonzero looping value repeats the flash. A running blink is stopped first, so two
        // routines never toggle the same property.
        _blinkRoutine = StartCoroutine(BlinkRoutine(looping != 0));
    }

    private IEnumerator BlinkRoutine(bool looping)
    {
        foreach (BlinkConfig config in _blinkObjs)
        {
            config.renderer.materials[config.materialIndex].SetFloat(config.property, 1f);
        }

        yield return new WaitForSeconds(_blinkInterval);

        foreach (BlinkConfig config in _blinkObjs)
        {
            config.renderer.materials[config.materialIndex].SetFloat(config.property, 0f);
        }

        yield return new WaitForSeconds(_blinkInterval);

        if(looping)
        {
            // Storing the new coroutine keeps Blink and OnDisable pointed at the one that is
            // running.
            _blinkRoutine = StartCoroutine(BlinkRoutine(true));
        }

        yield break;
    }

    public void SetBlinkColor (int index)
    {
        foreach (BlinkConfig config in _blinkObjs)
        {
            config.renderer.materials[config.materialIndex].SetColor("_BlinkColor", index == 0 ? Color.white : Color.red);
        }
    }

    private void OnDisable()
    {
        if (_blinkRoutine != null)
        {
            StopCoroutine(_blinkRoutine);
            // _blinkRoutine is never cleared, so this reset runs whenever any blink has started,
            // leaving the property at 0 even mid-flash.
            foreach (BlinkConfig config in _blinkObjs)
            {
                config.renderer.materials[config.materialIndex].SetFloat(config.property, 0f);
            }
        }
    }
}

[System.Serializable]
public class BlinkConfig
{
    [SerializeField] public Renderer renderer;
    [SerializeField] public int materialIndex;
    [SerializeField] public string property;
}
