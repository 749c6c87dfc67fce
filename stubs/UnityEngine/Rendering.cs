// Stand-in for UnityEngine renderers, materials, sprites, particle systems and SortingGroup: they keep their values, draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static Material s_Default;

        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source._floats) _floats[p.Key] = p.Value;
            foreach (var p in source._colors) _colors[p.Key] = p.Value;
        }

        /// <summary>The one material every new renderer starts with (Unity's Sprites-Default).</summary>
        internal static Material Default
        {
            get
            {
                if (s_Default == null)
                {
                    s_Default = new Material { name = "Sprites-Default" };
                }
                return s_Default;
            }
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        /// <summary>
        /// Reports only names set on this material or copied from its source. Unity's HasProperty
        /// instead checks the properties declared by the material's shader, so a name the shader
        /// defines counts there even before any value is set.
        /// </summary>
        public bool HasProperty(string name) { return _floats.ContainsKey(name) || _colors.ContainsKey(name); }
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) { return _floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { return _colors.TryGetValue(name, out Color v) ? v : Color.white; }
    }

    public class Sprite : Object
    {
        [SerializeField] private float m_PixelsPerUnit = 100f;
        [SerializeField] private Vector2 m_Size = new Vector2(100f, 100f);

        public float pixelsPerUnit => m_PixelsPerUnit;
        public Rect rect => new Rect(0f, 0f, m_Size.x, m_Size.y);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Size.x / m_PixelsPerUnit, m_Size.y / m_PixelsPerUnit, 0f));
    }

    public class AudioClip : Object
    {
        [SerializeField] private float m_Length;

        public float length => m_Length;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = { Material.Default };
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        // True once this renderer's materials are its own copies (Unity instantiates them on first .materials use).
        private bool _ownsMaterials;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// True whenever the renderer is enabled and its GameObject is active in the hierarchy.
        /// Unity's isVisible is true only while some camera actually renders the object, so an
        /// enabled, active renderer outside every view reports false there.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                _ownsMaterials = false;
            }
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set => sharedMaterials = ReplaceFirst(m_Materials, value);
        }

        public Material[] materials
        {
            get
            {
                if (!_ownsMaterials)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null)
                        {
                            m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
                        }
                    }
                    _ownsMaterials = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                _ownsMaterials = true;
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
            set => materials = ReplaceFirst(m_Materials, value);
        }

        private static Material[] ReplaceFirst(Material[] source, Material first)
        {
            Material[] result = source.Length > 0 ? (Material[])source.Clone() : new Material[1];
            result[0] = first;
            return result;
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        [SerializeField] private bool m_FlipY;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        [SerializeField] private bool m_UseWorldSpace = true;
        [SerializeField] private float m_StartWidth = 1f;
        [SerializeField] private float m_EndWidth = 1f;
        [SerializeField] private float m_WidthMultiplier = 1f;

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, Mathf.Max(0, value));
        }

        public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }
        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
        public float widthMultiplier { get => m_WidthMultiplier; set => m_WidthMultiplier = value; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length)
            {
                m_Positions[index] = position;
            }
        }

        public Vector3 GetPosition(int index)
        {
            return index >= 0 && index < m_Positions.Length ? m_Positions[index] : Vector3.zero;
        }

        /// <summary>As in Unity: fills at most positionCount points; it does not change positionCount.</summary>
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++)
            {
                m_Positions[i] = positions[i];
            }
        }

    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// Particles are not simulated: the system emits while playing (duration/loop) and counts as alive
    /// until startLifetime has passed after emission ended. A Behaviour here (a Component in Unity) so it gets OnEnable/Update.
    /// </summary>
    public class ParticleSystem : Behaviour
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SimulationSpeed = 1f;

        private bool _playing;
        private bool _emitting;
        private float _time;
        private float _particlesLeft;

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float duration { get => _system.m_Duration; set => _system.m_Duration = value; }
            public bool loop { get => _system.m_Looping; set => _system.m_Looping = value; }
            public float startLifetime { get => _system.m_StartLifetime; set => _system.m_StartLifetime = value; }
            public bool playOnAwake { get => _system.m_PlayOnAwake; set => _system.m_PlayOnAwake = value; }
            public float simulationSpeed { get => _system.m_SimulationSpeed; set => _system.m_SimulationSpeed = value; }
        }

        public MainModule main => new MainModule(this);
        public bool isPlaying => _playing;
        public bool isEmitting => _emitting;
        public bool isStopped => !_playing && _particlesLeft <= 0f;
        public float time => _time;

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps._playing)
                {
                    ps._playing = true;
                    ps._emitting = true;
                    ps._time = 0f;
                }
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps._emitting)
                {
                    // Whatever is still alive is given one full startLifetime, counted from the
                    // moment of the stop. In Unity, each particle keeps its own remaining life,
                    // counted from when it was emitted, so a system there can finish sooner.
                    ps._particlesLeft = ps.m_StartLifetime;
                }
                ps._playing = false;
                ps._emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                {
                    ps._particlesLeft = 0f;
                }
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps._particlesLeft = 0f;
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps._playing || ps._particlesLeft > 0f)
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
            {
                Play(false);
            }
        }

        private void OnDisable()
        {
            _playing = false;
            _emitting = false;
            _particlesLeft = 0f;
        }

        private void Update()
        {
            float dt = Time.deltaTime * m_SimulationSpeed;
            if (_playing)
            {
                _time += dt;
                if (!m_Looping && _time >= m_Duration)
                {
                    _emitting = false;
                }
                if (_emitting)
                {
                    _particlesLeft = m_StartLifetime;
                    return;
                }
            }
            _particlesLeft -= dt;
            if (_particlesLeft <= 0f)
            {
                _particlesLeft = 0f;
                _playing = false;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only stores the sorting values. Unity sorts all renderers below a SortingGroup together as
    /// one unit using these values, and nothing here changes how child renderers are ordered.
    /// </summary>
    public sealed class SortingGroup : Behaviour
    {
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
    }
}
