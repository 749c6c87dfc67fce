// Stand-in for UnityEngine.AI (NavMeshAgent, NavMeshSurface, NavMeshData, NavMesh): straight-line movement on the XY plane, no path finding.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshData : Object
    {
    }

    public static class NavMesh
    {
        // Baked data currently in the world (added by an enabled NavMeshSurface).
        internal static readonly List<NavMeshData> s_Data = new List<NavMeshData>();

        internal static bool HasData
        {
            get
            {
                s_Data.RemoveAll(d => d == null);
                return s_Data.Count > 0;
            }
        }
    }

    /// <summary>Here in UnityEngine.AI as in the project. BuildNavMesh makes one NavMeshData named after the surface.</summary>
    public class NavMeshSurface : MonoBehaviour
    {
        [SerializeField] private NavMeshData m_NavMeshData;

        private NavMeshData _added;

        public NavMeshData navMeshData { get => m_NavMeshData; set => m_NavMeshData = value; }

        public void BuildNavMesh()
        {
            RemoveData();
            m_NavMeshData = new NavMeshData { name = gameObject.name };
            if (isActiveAndEnabled)
            {
                AddData();
            }
        }

        public void AddData()
        {
            if (_added == null && m_NavMeshData != null)
            {
                _added = m_NavMeshData;
                NavMesh.s_Data.Add(_added);
            }
        }

        public void RemoveData()
        {
            if (_added != null)
            {
                NavMesh.s_Data.Remove(_added);
            }
            _added = null;
        }

        private void OnEnable()
        {
            AddData();
        }

        private void OnDisable()
        {
            RemoveData();
        }
    }

    /// <summary>
    /// Moves its transform in a straight line towards the destination at `speed` (XY plane, z kept), stopping within
    /// stoppingDistance. A velocity set from script moves the agent by that velocity on the next update instead.
    /// Only works while a NavMeshSurface has built data (isOnNavMesh), as in Unity.
    /// </summary>
    public sealed class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_Acceleration = 8f;
        [SerializeField] private float m_AngularSpeed = 120f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private bool m_UpdateRotation = true;
        [SerializeField] private bool m_UpdateUpAxis = true;
        [SerializeField] private bool m_UpdatePosition = true;

        private bool _hasPath;
        private Vector3 _destination;
        private bool _isStopped;
        private Vector3 _velocity;
        private bool _velocitySet;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public float acceleration { get => m_Acceleration; set => m_Acceleration = value; }
        public float angularSpeed { get => m_AngularSpeed; set => m_AngularSpeed = value; }
        public float stoppingDistance { get => m_StoppingDistance; set => m_StoppingDistance = value; }
        public bool updateRotation { get => m_UpdateRotation; set => m_UpdateRotation = value; }
        public bool updateUpAxis { get => m_UpdateUpAxis; set => m_UpdateUpAxis = value; }
        public bool updatePosition { get => m_UpdatePosition; set => m_UpdatePosition = value; }

        public bool isOnNavMesh => isActiveAndEnabled && NavMesh.HasData;
        public bool hasPath => _hasPath;
        public Vector3 destination { get => _hasPath ? _destination : transform.position; set => SetDestination(value); }
        public float remainingDistance => _hasPath ? Flat(_destination - transform.position).magnitude : 0f;

        public bool isStopped
        {
            get => _isStopped;
            set => _isStopped = value;
        }

        public Vector3 velocity
        {
            get => _velocity;
            set
            {
                _velocity = value;
                _velocitySet = true;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            _hasPath = true;
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            _velocity = Vector3.zero;
            _hasPath = false;
            return isOnNavMesh;
        }

        private static Vector3 Flat(Vector3 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        private void OnDisable()
        {
            _hasPath = false;
            _velocity = Vector3.zero;
            _velocitySet = false;
        }

        private void Update()
        {
            float dt = Time.deltaTime;
            if (!isOnNavMesh || dt <= 0f)
            {
                return;
            }
            if (_velocitySet)
            {
                // A velocity written by script drives the agent for one update, as Unity's velocity override does.
                _velocitySet = false;
                if (m_UpdatePosition)
                {
                    transform.position += Flat(_velocity) * dt;
                }
                return;
            }
            if (!_hasPath || _isStopped)
            {
                _velocity = Vector3.zero;
                return;
            }
            Vector3 toTarget = Flat(_destination - transform.position);
            float distance = toTarget.magnitude;
            if (distance <= m_StoppingDistance || distance <= 1e-4f)
            {
                _velocity = Vector3.zero;
                return;
            }
            // Straight line, at most up to the stopping radius (the destination itself when it is 0).
            float travel = Mathf.Min(m_Speed * dt, distance - m_StoppingDistance);
            Vector3 step = toTarget / distance * travel;
            _velocity = toTarget / distance * m_Speed;
            if (m_UpdatePosition)
            {
                transform.position += step;
            }
        }
    }
}
