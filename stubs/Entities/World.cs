// Stand-in for Unity.Entities.World: finds every ComponentSystem once and runs them each frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Unity.Entities
{
    public class World
    {
        private static readonly List<ComponentSystem> _systems = new List<ComponentSystem>();
        private static readonly HashSet<Assembly> _scanned = new HashSet<Assembly>();

        /// <summary>Stand-in's own: the systems made so far.</summary>
        public static IReadOnlyList<ComponentSystem> Systems => _systems;

        /// <summary>
        /// Called once a frame by the engine loop: makes one instance of every non-abstract ComponentSystem
        /// subclass in the loaded assemblies (assemblies loaded later are picked up too), then runs each OnUpdate.
        /// </summary>
        public static void UpdateSystems()
        {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (_scanned.Add(asm))
                {
                    CreateSystems(asm);
                }
            }
            foreach (ComponentSystem system in _systems.ToArray())
            {
                try
                {
                    system.Update();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        private static void CreateSystems(Assembly asm)
        {
            Type[] types;
            try
            {
                types = asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type t in types)
            {
                if (t != null && !t.IsAbstract && typeof(ComponentSystem).IsAssignableFrom(t))
                {
                    var system = (ComponentSystem)Activator.CreateInstance(t, true);
                    _systems.Add(system);
                    system.Create();
                }
            }
        }
    }
}
