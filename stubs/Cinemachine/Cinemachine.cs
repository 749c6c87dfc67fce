// Stand-in for Cinemachine 2.x: virtual camera and its noise settings as state only, no camera driven.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>A pipeline stage of a virtual camera.</summary>
    [Serializable]
    public abstract class CinemachineComponentBase
    {
    }

    /// <summary>Camera shake settings: amplitude and frequency multipliers of the noise profile.</summary>
    [Serializable]
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    /// <summary>The lens a virtual camera asks of the Unity camera.</summary>
    [Serializable]
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };

        private readonly List<CinemachineComponentBase> _components = new List<CinemachineComponentBase>();

        /// <summary>The stage of type T; made on first request (the stand-in's cameras carry every stage).</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase, new()
        {
            foreach (CinemachineComponentBase c in _components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            T made = new T();
            _components.Add(made);
            return made;
        }
    }
}
