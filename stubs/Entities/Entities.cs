// Stand-in for the legacy hybrid Unity.Entities API: ComponentSystem, GetEntities<T>, GameObjectEntity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Unity.Entities
{
    /// <summary>Marks a GameObject as an entity: its components are what GetEntities matches against.</summary>
    [DisallowMultipleComponent]
    public class GameObjectEntity : MonoBehaviour
    {
    }

    /// <summary>One T per matching entity, each field of T holding that entity's component.</summary>
    public struct ComponentGroupArray<T> : IEnumerable<T> where T : struct
    {
        private readonly T[] _items;

        internal ComponentGroupArray(T[] items)
        {
            _items = items;
        }

        public int Length => _items?.Length ?? 0;

        public T this[int index] => _items[index];

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)(_items ?? Array.Empty<T>())).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract class ComponentSystem
    {
        internal void Create()
        {
            OnCreateManager();
        }

        internal void Update()
        {
            OnUpdate();
        }

        protected virtual void OnCreateManager()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Every live, active GameObject with an enabled GameObjectEntity and a component for each field of T
        /// (fields typed as Component subclasses), in the order the objects are found.
        /// </summary>
        protected ComponentGroupArray<T> GetEntities<T>() where T : struct
        {
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var result = new List<T>();
            foreach (GameObjectEntity entity in UnityEngine.Object.FindObjectsOfType<GameObjectEntity>())
            {
                if (entity == null || !entity.isActiveAndEnabled)
                {
                    continue;
                }
                object item = default(T);
                bool complete = true;
                foreach (FieldInfo f in fields)
                {
                    Component c = entity.GetComponent(f.FieldType);
                    if (c == null)
                    {
                        complete = false;
                        break;
                    }
                    f.SetValue(item, c);
                }
                if (complete)
                {
                    result.Add((T)item);
                }
            }
            return new ComponentGroupArray<T>(result.ToArray());
        }
    }
}
