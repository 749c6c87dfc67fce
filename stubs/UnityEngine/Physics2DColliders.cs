// Stand-in for UnityEngine.Collider2D, CircleCollider2D and BoxCollider2D: world-space shapes read by Physics2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        // Every collider ever made; Physics2D skips destroyed, inactive and disabled ones.
        internal static readonly List<Collider2D> s_All = new List<Collider2D>();

        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        protected Collider2D()
        {
            s_All.Add(this);
        }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                Shape2D s = GetShape();
                Vector2 extent = s.IsBox
                    ? new Vector2(s.Half.x * Mathf.Abs(s.U.x) + s.Half.y * Mathf.Abs(s.V.x), s.Half.x * Mathf.Abs(s.U.y) + s.Half.y * Mathf.Abs(s.V.y))
                    : new Vector2(s.Radius, s.Radius);
                return new Bounds(new Vector3(s.Center.x, s.Center.y, transform.position.z), new Vector3(extent.x * 2f, extent.y * 2f, 0f));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return Geometry2D.Contains(GetShape(), point);
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            return Geometry2D.ClosestPoint(GetShape(), position);
        }

        internal abstract Shape2D GetShape();

        internal Vector2 WorldCenter()
        {
            return transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Shape2D GetShape()
        {
            Vector3 scale = transform.lossyScale;
            return Shape2D.Circle(WorldCenter(), m_Radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Shape2D GetShape()
        {
            Vector3 scale = transform.lossyScale;
            Vector2 half = new Vector2(m_Size.x * scale.x, m_Size.y * scale.y) * 0.5f;
            return Shape2D.Box(WorldCenter(), half, transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
        }
    }
}
