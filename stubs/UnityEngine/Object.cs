// Stand-in for UnityEngine's Object (Unity is not available here): name, Unity's null test, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        // As Unity: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null))
            {
                return !Alive(a);
            }
            if (ReferenceEquals(a, null))
            {
                return !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !Alive(this);
            }
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Gives the bare name, unlike Unity, whose ToString adds the object's type in
            // parentheses after the name.
            return name;
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        // Takes effect at the end of the frame (EngineLoop.RunFrame).
        public static void Destroy(Object obj)
        {
            EngineLoop.DestroyLater(obj);
        }

        // Scenes are never reloaded here (Application.Unload destroys every object), so nothing to record.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // Copies the GameObject of original (or original itself if it is not in a scene) and returns the copy
        // that matches original. The copy sits at the scene root and comes alive if its activeSelf is set.
        private static Object Clone(Object original, bool posed, Vector3 position, Quaternion rotation)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : original as GameObject;
            if (ReferenceEquals(source, null))
            {
                // A null original ends here in a NullReferenceException, unlike Unity, which
                // throws an ArgumentException when the object to instantiate is null.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = posed ? position : source.transform.position;
            root.transform.localRotation = posed ? rotation : source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.SetActive(source.activeSelf);
            return component != null ? map[component] : root;
        }

        // New, still inactive objects and components mirroring source's hierarchy.
        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            Transform from = source.transform, to = copy.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (parent != null)
            {
                copy.activeFlag = source.activeSelf;
                to.Attach(parent);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component added = copy.Attach(c.GetType());
                map[c] = added;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)added).enabledFlag = b.enabledFlag;
                }
            }
            for (int i = 0; i < from.childCount; i++)
            {
                CopyTree(from.GetChild(i).gameObject, to, map);
            }
            return copy;
        }

        // All fields declared by stand-in types, public fields declared by the project's scripts.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool standIn = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    // Unity copies fields through serialization, but this stub does not: it also
                    // copies public fields marked [NonSerialized] or of types Unity does not
                    // serialize, it skips private [SerializeField] fields, and it shares instances
                    // of plain classes instead of copying them.
                    if (standIn || (f.IsPublic && !f.IsInitOnly))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        // References into the copied hierarchy point at their copies; lists and arrays are new.
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
