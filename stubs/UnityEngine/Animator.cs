// Stand-in for UnityEngine.Animator, animator controller assets and animation clips: keeps parameters and the state last played; plays only a clip that keys a serialized int field.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
    }

    /// <summary>Stand-in's own: the clip of a controller's default state, as the scene gives it: sets a serialized int
    /// field of a component on the animator's object to each key's value from the key's time on.</summary>
    [System.Serializable]
    public class AnimationClip
    {
        public string component;
        public string field;
        public Keyframe[] keys;
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private float m_Speed = 1f;
        [SerializeField] private bool m_ApplyRootMotion;
        /// <summary>Stand-in's own: the clip played from the first frame (none: nothing plays).</summary>
        [SerializeField] private AnimationClip m_Clip;
        private float _clipTime;

        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly List<string> _history = new List<string>();

        /// <summary>Stand-in's own: the state name given to the last Play (null after a controller change).</summary>
        public string CurrentState { get; private set; }
        /// <summary>Stand-in's own: layer and normalized time of the last Play.</summary>
        public int CurrentStateLayer { get; private set; }
        public float CurrentStateTime { get; private set; }
        /// <summary>Stand-in's own: every state played since the controller was set, oldest first.</summary>
        public IReadOnlyList<string> PlayedStates => _history;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_Controller;
            set
            {
                if (!ReferenceEquals(m_Controller, value))
                {
                    // Unity rebinds: parameters go back to their defaults and the state machine restarts.
                    m_Controller = value;
                    _floats.Clear();
                    _ints.Clear();
                    _bools.Clear();
                    _triggers.Clear();
                    _history.Clear();
                    CurrentState = null;
                }
            }
        }

        public float speed { get => m_Speed; set => m_Speed = value; }
        public bool applyRootMotion { get => m_ApplyRootMotion; set => m_ApplyRootMotion = value; }

        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { return _ints.TryGetValue(name, out int v) ? v : 0; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { return _bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { _triggers.Add(name); }
        public void ResetTrigger(string name) { _triggers.Remove(name); }

        /// <summary>Stand-in's own: whether SetTrigger was called and not reset since (nothing consumes triggers).</summary>
        public bool IsTriggerSet(string name)
        {
            return _triggers.Contains(name);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentState = stateName;
            CurrentStateLayer = layer < 0 ? 0 : layer;
            CurrentStateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            _history.Add(stateName);
        }

        // Animations are applied after Update, as Unity does.
        private void LateUpdate()
        {
            if (m_Clip == null || m_Clip.keys == null || m_Clip.keys.Length == 0) return;
            _clipTime += Time.deltaTime * m_Speed;
            Component target = GetComponent(Engine.FindType(m_Clip.component));
            var field = (System.Reflection.FieldInfo)SerialRules.FindMember(target.GetType(), m_Clip.field);
            foreach (Keyframe key in m_Clip.keys)
                if (key.time <= _clipTime) field.SetValue(target, (int)key.value);
        }

        public void Rebind()
        {
            _floats.Clear();
            _ints.Clear();
            _bools.Clear();
            _triggers.Clear();
            CurrentState = null;
        }
    }
}
