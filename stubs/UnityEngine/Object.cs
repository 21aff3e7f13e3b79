// Stand-in for the Unity engine's object model: GameObjects, components and transforms. It runs the
// scripts as the engine would (see EngineHost); it draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var copies = new Dictionary<Component, Component>();
            var clone = source.Clone(copies);
            EngineHost.Activate(clone);
            return component != null ? (Object)copies[component] : clone;
        }

        public static void Destroy(Object obj)
        {
            EngineHost.Destroyed.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.Objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    var found = go.GetComponent(typeof(T));
                    if (found != null)
                    {
                        return (T)(Object)found;
                    }
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            EngineHost.Objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                EngineHost.Activate(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                EngineHost.Deactivate(this);
            }
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in Components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            var behaviour = component as Behaviour;
            if (behaviour != null)
            {
                EngineHost.Wake(behaviour);
            }
            return component;
        }

        public void SendMessage(string methodName)
        {
            foreach (var component in Components.ToArray())
            {
                if (component is MonoBehaviour)
                {
                    EngineHost.Send(component, methodName, null);
                }
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        // Copies the public fields of every component and the whole subtree, without waking anything.
        internal GameObject Clone(Dictionary<Component, Component> copies)
        {
            var clone = new GameObject(name + "(Clone)");
            clone.tag = tag;
            clone._activeSelf = _activeSelf;
            clone.transform.localPosition = transform.localPosition;
            copies[transform] = clone.transform;
            foreach (var component in Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(component.GetType());
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(copy, field.GetValue(component));
                    }
                }
                if (component is Behaviour)
                {
                    ((Behaviour)copy).SetEnabled(((Behaviour)component).enabled);
                }
                clone.Attach(copy);
                copies[component] = copy;
            }
            foreach (Transform child in transform)
            {
                var childClone = child.gameObject.Clone(copies);
                childClone.transform.SetParent(clone.transform);
                childClone.transform.localPosition = child.localPosition;
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            var all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform tr, bool includeInactive, List<T> found) where T : Component
        {
            if (!includeInactive && !tr.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var component in tr.gameObject.Components)
            {
                if (component is T)
                {
                    found.Add((T)component);
                }
            }
            foreach (Transform child in tr)
            {
                Collect(child, includeInactive, found);
            }
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool Awoken;
        internal bool Started;
        internal bool Live;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                bool was = _enabled;
                _enabled = value;
                if (value && !was && Awoken && gameObject.activeInHierarchy)
                {
                    EngineHost.Send(this, "OnEnable", null);
                }
            }
        }

        internal void SetEnabled(bool value)
        {
            _enabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            EngineHost.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            EngineHost.Coroutines.RemoveAll(c => c.Routine == routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.Invokes.Add(new EngineHost.Invocation(this, methodName, EngineHost.ScaledTime + time));
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal bool AtEndOfFrame;
        internal int Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal void Step()
        {
            Frame = EngineHost.FrameCount;
            if (!Routine.MoveNext())
            {
                EngineHost.Coroutines.Remove(this);
                return;
            }
            AtEndOfFrame = Routine.Current is WaitForEndOfFrame;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        internal void SetParent(Transform value)
        {
            var world = position;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = value;
            if (value != null)
            {
                value._children.Add(this);
            }
            position = world;
        }

        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                current = current._children.Find(c => c.gameObject.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }
    }
}
