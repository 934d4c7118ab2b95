// Stand-in for StrangeIoC: event dispatchers, views and mediators, and a context that binds models
// as singletons and gives each registered view its mediator. Only what the project calls.
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

/// <summary>Marks a mediator property that the context fills when the mediator is created.</summary>
[AttributeUsage(AttributeTargets.Property)]
public class InjectAttribute : Attribute {
}

namespace strange.extensions.dispatcher.eventdispatcher.api {
    public interface IEvent {
        object type { get; set; }
        object data { get; set; }
    }

    public delegate void EventCallback(IEvent payload);

    public delegate void EmptyCallback();

    public interface IEventDispatcher {
        void AddListener(object evt, EventCallback callback);
        void AddListener(object evt, EmptyCallback callback);
        void RemoveListener(object evt, EventCallback callback);
        void RemoveListener(object evt, EmptyCallback callback);
        void Dispatch(object eventType, object data = null);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl {
    public class TmEvent : IEvent {
        public object type { get; set; }
        /// <summary>
        /// Payloads here carry no target, unlike StrangeIoC's IEvent, which also has one.
        /// </summary>
        public object data { get; set; }
    }

    public class EventDispatcher : IEventDispatcher {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();

        public void AddListener(object evt, EventCallback callback) { Add(evt, callback); }
        public void AddListener(object evt, EmptyCallback callback) { Add(evt, callback); }
        public void RemoveListener(object evt, EventCallback callback) { Remove(evt, callback); }
        public void RemoveListener(object evt, EmptyCallback callback) { Remove(evt, callback); }

        /// <summary>Calls the event's listeners in the order they were added.</summary>
        public void Dispatch(object eventType, object data = null) {
            List<Delegate> listeners;
            if (!_listeners.TryGetValue(eventType, out listeners))
                return;
            var payload = new TmEvent { type = eventType, data = data };
            foreach (var listener in listeners.ToArray()) {
                var callback = listener as EventCallback;
                if (callback != null)
                    callback(payload);
                else
                    ((EmptyCallback)listener)();
            }
        }

        private void Add(object evt, Delegate callback) {
            List<Delegate> listeners;
            if (!_listeners.TryGetValue(evt, out listeners))
                _listeners[evt] = listeners = new List<Delegate>();
            listeners.Add(callback);
        }

        private void Remove(object evt, Delegate callback) {
            List<Delegate> listeners;
            if (_listeners.TryGetValue(evt, out listeners))
                listeners.Remove(callback);
        }
    }
}

namespace strange.extensions.mediation.impl {
    /// <summary>A view with its own dispatcher, registered with the context while it lives.</summary>
    public class EventView : MonoBehaviour {
        public IEventDispatcher dispatcher { get; set; } = new EventDispatcher();

        protected virtual void Awake() {
            if (MVCSContext.current != null)
                MVCSContext.current.AddView(this);
        }

        protected virtual void Start() {
        }

        protected virtual void OnDestroy() {
            if (MVCSContext.current != null)
                MVCSContext.current.RemoveView(this);
        }
    }

    public class EventMediator : MonoBehaviour {
        /// <summary>The context's dispatcher.</summary>
        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public virtual void OnRegister() {
        }

        public virtual void OnRemove() {
        }
    }
}

namespace strange.extensions.context.impl {
    public class ContextView : MonoBehaviour {
        public MVCSContext context;
    }

    public class Binding {
        internal Type type;
        internal bool singleton;
        internal object instance;

        public Binding To<T>() { type = typeof(T); return this; }
        public Binding ToSingleton() { singleton = true; return this; }
    }

    public class Binder {
        internal readonly Dictionary<Type, Binding> bindings = new Dictionary<Type, Binding>();

        public Binding Bind<T>() { return bindings[typeof(T)] = new Binding(); }
    }

    public class InjectionBinder : Binder {
        public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }

        internal object GetInstance(Type key) {
            var binding = bindings[key];
            if (!binding.singleton)
                return Activator.CreateInstance(binding.type);
            return binding.instance ?? (binding.instance = Activator.CreateInstance(binding.type));
        }
    }

    /// <summary>
    /// The context that views created after it register with. mapBindings runs in the constructor.
    /// </summary>
    public class MVCSContext {
        internal static MVCSContext current;

        public IEventDispatcher dispatcher { get; } = new EventDispatcher();
        public InjectionBinder injectionBinder { get; } = new InjectionBinder();
        public Binder mediationBinder { get; } = new Binder();

        public MVCSContext(MonoBehaviour view) {
            current = this;
            // This stub sends no ContextEvent.START, unlike StrangeIoC's MVCSContext, which
            // dispatches it at launch.
            mapBindings();
        }

        protected virtual void mapBindings() {
        }

        /// <summary>
        /// Adds the view's bound mediator to its GameObject, fills the mediator's [Inject]
        /// properties with the view, the context dispatcher or a bound model, and registers it.
        /// </summary>
        internal void AddView(MonoBehaviour view) {
            Binding binding;
            if (!mediationBinder.bindings.TryGetValue(view.GetType(), out binding))
                return;
            var mediator = (EventMediator)view.gameObject.AddComponent(binding.type);
            foreach (var property in binding.type.GetProperties()) {
                if (!property.IsDefined(typeof(InjectAttribute), true))
                    continue;
                var type = property.PropertyType;
                property.SetValue(mediator, type.IsInstanceOfType(view) ? view
                    : type == typeof(IEventDispatcher) ? dispatcher : injectionBinder.GetInstance(type));
            }
            mediator.OnRegister();
        }

        internal void RemoveView(MonoBehaviour view) {
            var mediator = view.GetComponent<EventMediator>();
            if (mediator != null)
                mediator.OnRemove();
        }
    }
}
