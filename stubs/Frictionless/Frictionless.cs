// Stand-in for Frictionless: a per-type service locator and a synchronous, exact-type message router.
using System;
using System.Collections.Generic;

namespace Frictionless
{
    public class ServiceFactory
    {
        private static ServiceFactory _instance;
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public static ServiceFactory Instance => _instance ?? (_instance = new ServiceFactory());

        /// <summary>Registers T (made now); Resolve also makes one on first use when nothing registered it.</summary>
        public void RegisterSingleton<T>() where T : class, new()
        {
            if (!_singletons.ContainsKey(typeof(T)))
            {
                _singletons[typeof(T)] = new T();
            }
        }

        public void RegisterSingleton<T>(T instance) where T : class
        {
            _singletons[typeof(T)] = instance;
        }

        public T Resolve<T>() where T : class
        {
            if (!_singletons.TryGetValue(typeof(T), out object service))
            {
                service = Activator.CreateInstance(typeof(T), true);
                _singletons[typeof(T)] = service;
            }
            return (T)service;
        }

        /// <summary>Stand-in's own: forget every service.</summary>
        public void Reset()
        {
            _singletons.Clear();
        }
    }

    public class MessageRouter
    {
        private sealed class Handler
        {
            public Delegate Original;
            public Action<object> Call;
        }

        private readonly Dictionary<Type, List<Handler>> _handlers = new Dictionary<Type, List<Handler>>();

        public void AddHandler<T>(Action<T> handler)
        {
            if (handler == null)
            {
                return;
            }
            if (!_handlers.TryGetValue(typeof(T), out List<Handler> list))
            {
                list = new List<Handler>();
                _handlers[typeof(T)] = list;
            }
            list.Add(new Handler { Original = handler, Call = msg => handler((T)msg) });
        }

        public void RemoveHandler<T>(Action<T> handler)
        {
            if (handler != null && _handlers.TryGetValue(typeof(T), out List<Handler> list))
            {
                int i = list.FindIndex(h => h.Original.Equals(handler));
                if (i >= 0)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>Calls, at once and in order, the handlers added for exactly the message's type.</summary>
        public void RaiseMessage(object msg)
        {
            if (msg == null || !_handlers.TryGetValue(msg.GetType(), out List<Handler> list))
            {
                return;
            }
            foreach (Handler h in list.ToArray())
            {
                h.Call(msg);
            }
        }

        /// <summary>Stand-in's own: drop every handler of this router.</summary>
        public void Clear()
        {
            _handlers.Clear();
        }

        /// <summary>Stand-in's own: drop every handler of the shared router (called on scene load).</summary>
        public static void ClearHandlers()
        {
            ServiceFactory.Instance.Resolve<MessageRouter>().Clear();
        }
    }
}
