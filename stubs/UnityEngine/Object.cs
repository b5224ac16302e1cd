// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Lifecycle calls, coroutines and the frame loop live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        /// <summary>
        /// Plain reference identity in this stub, so a destroyed object's Equals(null) is false,
        /// unlike Unity, whose Equals treats a destroyed object as equal to null just as == does.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Only the name here, unlike Unity, which appends the object's type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, true);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, true);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        // There is one scene only, so nothing is ever unloaded.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        // Part of a loaded prefab asset: never live, no lifecycle.
        internal bool isAsset;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_Transform = new Transform();
            m_Transform.gameObject = this;
            components.Add(m_Transform);
            if (!asset)
                Engine.AddRoot(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed || !activeSelfFlag)
                    return false;
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfFlag = value;
            if (wasActive != activeInHierarchy)
                Engine.HierarchyActivated(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component component = AddComponentRaw(componentType);
            if (activeInHierarchy && component is MonoBehaviour behaviour)
                Engine.Awaken(behaviour);
            return component;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeSelfFlag)
                return;
            foreach (Component c in go.components)
                if (c is T t)
                    list.Add(t);
            foreach (Transform child in go.transform.children)
                CollectInChildren(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        // Calls the method on every MonoBehaviour of this object, enabled or not, as Unity does.
        public void SendMessage(string methodName, object value)
        {
            if (!Engine.SendMessage(this, methodName, value))
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Only active objects are found.
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Engine.Roots)
            {
                GameObject found = Find(root, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        static GameObject Find(GameObject go, string name)
        {
            if (!go.activeSelfFlag)
                return null;
            if (go.name == name)
                return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = Find(child.gameObject, name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObject.SendMessage(methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_LocalEuler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        // Read back in [0, 360) as Unity does, so a spin of +30 a frame wraps from 330 to 0.
        public Vector3 localEulerAngles
        {
            get { return m_LocalEuler; }
            // Each axis is wrapped on its own and kept as set, unlike Unity, which reads the
            // angles back from a quaternion, so an x of 200 reads back as (200, 0, 0) here but as
            // (340, 180, 180) in Unity.
            set { m_LocalEuler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(m_LocalEuler); }
            set { localEulerAngles = value.eulerAngles; }
        }

        static float Wrap(float angle)
        {
            angle %= 360f;
            if (angle < 0f)
                angle += 360f;
            return angle >= 360f ? 0f : angle;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Local position, scale and angles are left as they were, unlike Unity, whose parent
        /// setter keeps the world position by changing the local one.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            if (newParent == m_Parent)
                return;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            else
                Engine.RemoveRoot(gameObject);
            m_Parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (!gameObject.isAsset)
                Engine.AddRoot(gameObject);
            if (wasActive != gameObject.activeInHierarchy)
                Engine.HierarchyActivated(gameObject, !wasActive);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Iterates a copy of the children, so reparenting or removing children inside the loop
        /// does not skip any, unlike Unity, whose enumerator walks the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal Action[] magic;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        // The method is looked up through the base classes, whatever its access.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        // Stops the coroutines this behaviour started by that name.
        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal bool atEndOfFrame;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
