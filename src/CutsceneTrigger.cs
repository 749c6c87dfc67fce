using Fungus;
using UnityEngine;

/// <summary>
/// Plays a cutscene block of a flowchart. Trigger tells the moment it belongs to.
/// </summary>
public class CutsceneTrigger : MonoBehaviour
{
    [SerializeField] private ECutsceneTriggerType _trigger;
    [SerializeField] private Flowchart _flowchart;
    [SerializeField] private string _blockName;

    public ECutsceneTriggerType Trigger => _trigger;

    /// <summary>
    /// Returns the flowchart, whose OnCustsceneEnd is raised when the block ends.
    /// </summary>
    public Flowchart PlayCutscene()
    {
        _flowchart.ExecuteBlock(_blockName);
        return _flowchart;
    }
}
