using UnityEngine;

/// <summary>
/// One feedback effect: a prefab played by EffectsManager and an FMOD event. Without a visual
/// effect it is played as a sound only.
/// </summary>
[CreateAssetMenu(fileName = "NewEffectData", menuName = "Blitz/Effect Data", order = 1)]
public class EffectData : ScriptableObject
{
    [SerializeField] private GameObject _visualEffect;
    [SerializeField, FMODUnity.EventRef] private string _soundEffect;

    public GameObject VisualEffect => _visualEffect;
    public string SoundEffect => _soundEffect;
}
