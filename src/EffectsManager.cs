using System.Collections.Generic;
using FMODUnity;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays EffectData: sounds as FMOD one-shots, visual effects from a pool per EffectData (one-shots
/// go back to the pool when they finish, looping ones when stopped or finished), damage texts as
/// pooled popups coloured by the kind of hit.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    private static EffectsManager _instance;

    [Header("Damage Text")]
    [SerializeField] private Color _damageColor = Color.white;
    [SerializeField] private Color _criticalColor = Color.yellow;
    [SerializeField] private Color _strongColor = Color.red;
    [SerializeField] private Color _weakColor = Color.blue;
    [SerializeField] private Color _precisionColor = Color.magenta;

    private Dictionary<EffectData, ObjectPool<EffectControllerBase>> _pools = new Dictionary<EffectData, ObjectPool<EffectControllerBase>>();

    /// <summary>
    /// The scene's manager.
    /// </summary>
    public static EffectsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<EffectsManager>();
            }

            return _instance;
        }
    }

    public void PlayEffect(EffectData data, EffectParameters parameters, EEffectType type = EEffectType.oneShot)
    {
        if (data == null)
        {
            return;
        }

        if (type == EEffectType.sound || data.VisualEffect == null)
        {
            PlaySound(data, parameters.Position);
            return;
        }

        EffectControllerBase effect = Spawn(data, parameters, false);

        if (type == EEffectType.damageText)
        {
            SetDamageText(effect, (DamageTextEffectParameters)parameters);
        }
    }

    public EffectControllerBase PlayLoopingEffect(EffectData data, EffectParameters parameters, EEffectType type)
    {
        if (data == null || data.VisualEffect == null)
        {
            return null;
        }

        return Spawn(data, parameters, true);
    }

    private EffectControllerBase Spawn(EffectData data, EffectParameters parameters, bool looping)
    {
        if (!_pools.TryGetValue(data, out ObjectPool<EffectControllerBase> pool))
        {
            pool = new ObjectPool<EffectControllerBase>(new List<EffectControllerBase>(), () => CreateEffect(data), 1);
            _pools.Add(data, pool);
        }

        EffectControllerBase effect = pool.GetObject();
        effect.Play(parameters, looping);
        PlaySound(data, effect.transform.position);

        return effect;
    }

    private EffectControllerBase CreateEffect(EffectData data)
    {
        GameObject instance = Instantiate(data.VisualEffect, transform);
        EffectControllerBase effect = instance.GetComponent<EffectControllerBase>();

        if (effect == null)
        {
            effect = instance.AddComponent<EffectControllerBase>();
        }

        effect.OnEffectFinish.AddListener(finished => Release(data, effect));
        instance.SetActive(false);

        return effect;
    }

    /// <summary>
    /// Finishing twice, or after the effect was destroyed with its parent, releases nothing.
    /// </summary>
    private void Release(EffectData data, EffectControllerBase effect)
    {
        if (effect == null || !effect.gameObject.activeSelf)
        {
            return;
        }

        effect.gameObject.SetActive(false);
        effect.transform.SetParent(transform, false);
        _pools[data].ReleaseObject(effect);
    }

    private void PlaySound(EffectData data, Vector3 position)
    {
        if (!string.IsNullOrEmpty(data.SoundEffect))
        {
            RuntimeManager.PlayOneShot(data.SoundEffect, position);
        }
    }

    /// <summary>
    /// Without a parent the text stands at Position, as its local offset is relative to the
    /// character's canvas. Critical wins over strong, weak and precision for the colour.
    /// </summary>
    private void SetDamageText(EffectControllerBase effect, DamageTextEffectParameters parameters)
    {
        if (parameters.Parent == null)
        {
            effect.transform.position = parameters.Position;
        }

        TextMeshProUGUI text = effect.GetComponentInChildren<TextMeshProUGUI>();
        text.text = parameters.Text;
        text.fontStyle = parameters.IsCritical ? FontStyles.Bold : FontStyles.Normal;

        if (parameters.IsCritical)
        {
            text.color = _criticalColor;
        }
        else if (parameters.IsStrong)
        {
            text.color = _strongColor;
        }
        else if (parameters.IsWeak)
        {
            text.color = _weakColor;
        }
        else if (parameters.IsPrecision)
        {
            text.color = _precisionColor;
        }
        else
        {
            text.color = _damageColor;
        }
    }
}
