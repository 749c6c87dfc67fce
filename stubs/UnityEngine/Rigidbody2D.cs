// Stand-in for UnityEngine.Rigidbody2D: a velocity that Physics2D.Simulate applies to the transform; no forces between bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public sealed class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> s_All = new List<Rigidbody2D>();

        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_GravityScale = 1f;

        private Vector2 _velocity;
        private bool _hasMoveTarget;
        private Vector2 _moveTarget;

        public Rigidbody2D()
        {
            s_All.Add(this);
        }

        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public Vector2 linearVelocity { get => _velocity; set => _velocity = value; }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public RigidbodyType2D bodyType { get => m_BodyType; set => m_BodyType = value; }
        public bool isKinematic
        {
            get => m_BodyType == RigidbodyType2D.Kinematic;
            set => m_BodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(0.0001f, value); }
        public float drag { get => m_LinearDrag; set => m_LinearDrag = Mathf.Max(0f, value); }
        /// <summary>Kept for the inspector; the stand-in applies no gravity.</summary>
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }

        public Vector2 position
        {
            get => (Vector2)transform.position;
            // Writes the transform at once. In Unity, a new Rigidbody2D.position is applied to the
            // Transform only after the next physics simulation step.
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void MovePosition(Vector2 target)
        {
            _hasMoveTarget = true;
            _moveTarget = target;
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            Vector2 dv = force / m_Mass;
            _velocity += mode == ForceMode2D.Impulse ? dv : dv * Time.fixedDeltaTime;
        }

        internal void Step(float step)
        {
            if (!m_Simulated || m_BodyType == RigidbodyType2D.Static || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (_hasMoveTarget)
            {
                _hasMoveTarget = false;
                position = _moveTarget;
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic && m_LinearDrag > 0f)
            {
                _velocity *= 1f / (1f + step * m_LinearDrag);
            }
            if (_velocity != Vector2.zero)
            {
                position += _velocity * step;
            }
        }
    }
}
