// Stand-in for UnityEngine's GameObject (Unity is not available here): components, active state, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag;
        internal bool live;     // activeInHierarchy as last applied to the components (EngineLoop.Refresh)
        private readonly Transform trans;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            activeFlag = active;
            live = active;
            trans = (Transform)Attach(typeof(Transform));
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get { return trans; } }

        // As Unity: an object is its own gameObject.
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get { return activeFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                EngineLoop.Refresh(this);
            }
        }

        // First active object with that name.
        public static GameObject Find(string name)
        {
            // Names are only compared whole here, unlike Unity, which also treats a name
            // containing '/' as a path down the hierarchy.
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        // On an active object the new component's Awake and OnEnable run at once.
        public Component AddComponent(Type componentType)
        {
            // RequireComponent attributes are ignored in this stub, whereas Unity's AddComponent
            // adds the required components as well.
            Component c = Attach(componentType);
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                EngineLoop.UpdateBehaviour(b);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        // This object and its descendants, depth first; inactive ones only if asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            for (int i = 0; i < go.trans.childCount; i++)
            {
                CollectInChildren(go.trans.GetChild(i).gameObject, includeInactive, found);
            }
        }

        public void SendMessage(string methodName)
        {
            EngineLoop.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            EngineLoop.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            EngineLoop.SendMessage(this, methodName, null, options);
        }
    }
}
