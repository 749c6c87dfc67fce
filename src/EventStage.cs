/*
 * A serializable UnityEvent passing StageData, so the inspector can wire it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class EventStage : UnityEvent<StageData>
{
}
