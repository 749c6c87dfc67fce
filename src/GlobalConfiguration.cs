/*
 * Lazily loads a single GlobalConfiguration asset from Resources on first access and exposes its
 * analytics editor flag statically.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Global Configuration", menuName = "Blitz/Global Configuration", order = 1)]
public class GlobalConfiguration : ScriptableObject
{
    [Header("Analyics")]
    [SerializeField] private bool _sendInEditorMode = false;

    private static GlobalConfiguration _globalConfig;
    public static GlobalConfiguration GlobalConfig
    {
        get
        {
            // Unity's null check also reloads the asset after the cached one is destroyed.
            if(_globalConfig == null)
            {
                _globalConfig = Resources.Load<GlobalConfiguration>("Collections/Global Configuration");
            }
            return _globalConfig;
        }
    }

    public static bool SendInEditorMode => GlobalConfig._sendInEditorMode;
}
