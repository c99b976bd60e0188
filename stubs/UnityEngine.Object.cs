// Stand-in for the Unity engine's object model (UnityEngine: Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform, coroutines and the serialization attributes).
// Written from what src/ calls; not the engine's code. The frame loop, activation and cloning live
// in EngineHost (UnityEngine.Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>As in the engine, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            // A destroyed object counts as null on either side, so two different destroyed objects
            // compare equal here; in Unity neither is a null reference, so their instance ids are
            // compared and they come out unequal.
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o == null); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>The copy keeps the original's local position under the given parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be copied: any other Object, such as a Material
            // or an AudioClip, fails the cast to Component and throws, while Unity clones it.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = EngineHost.Clone(source, parent);
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.GetComponents<Component>()[source.components.IndexOf((Component)(Object)original)];
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            EngineHost.DestroyLater(obj);
        }

        /// <summary>
        /// Gives the bare name, where Unity's ToString adds the type in brackets, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool activeInHierarchyValue;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        /// <summary>Like the engine, a new object is active. Pass typeof(RectTransform) for a UI object.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true)
        {
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool rect, bool active)
        {
            this.name = name;
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
            activeSelfValue = active;
            activeInHierarchyValue = active;
            EngineHost.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return activeInHierarchyValue; } }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            EngineHost.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = EngineHost.Attach(this, type);
            EngineHost.FillSerialized(c);
            if (activeInHierarchyValue && c is MonoBehaviour mb)
            {
                EngineHost.Wake(mb);
                if (mb.enabled)
                {
                    EngineHost.Enable(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>Only objects active in the hierarchy are found.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.FindWithTag(tag);
        }

        /// <summary>Calls the named method, public or not, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    EngineHost.Send(mb, methodName);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner.transform; } }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchyValue)
                {
                    if (value)
                    {
                        EngineHost.Enable(mb);
                    }
                    else
                    {
                        EngineHost.Disable(mb);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Messages (Awake, OnEnable, Start, Update, ...) are found by name on the runtime type, public or
    /// not, and the most derived one is called.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableCalled, started;

        /// <summary>Runs to the first yield at once. Refused, as in the engine, on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = EngineHost.CallForRoutine(this, methodName);
            return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
        }

        /// <summary>Stops only the coroutines that were started by this name.</summary>
        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this, null);
        }

        /// <summary>Keeps running while the object is inactive, until cancelled or destroyed.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvokes(this);
        }
    }

    /// <summary>A translation-only hierarchy: a child's position is its parent's plus its own.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentValue;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 _euler;

        public Vector3 position
        {
            // The parent's rotation and scale play no part: world position is the sum of local
            // positions up the chain, whereas Unity also rotates and scales each local position by
            // its parents.
            get { return parentValue == null ? localPosition : parentValue.position + localPosition; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }

        public Vector3 eulerAngles
        {
            get { return _euler; }
            set { _euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Quaternion rotation
        {
            // Only the z angle counts; x and y stay in eulerAngles but do not affect rotation, and
            // setting rotation zeroes them, unlike Unity's full 3D rotation.
            get { return Quaternion.AboutZ(_euler.z); }
            set { eulerAngles = new Vector3(0, 0, value.ZDegrees); }
        }

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }

        public Transform parent { get { return parentValue; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Finds a child by name, or by a path such as "a/b".</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
            }
            parentValue = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            // Only position is kept; Unity also changes the local rotation and scale so that world
            // rotation and scale stay the same.
            if (worldPositionStays)
            {
                position = world;
            }
            EngineHost.RefreshActive(gameObject);
        }

        /// <summary>Moves in the object's own space: the offset is turned by its z rotation.</summary>
        public void Translate(Vector3 translation)
        {
            // The offset is turned by this object's own z angle only, not its parents'; Unity's
            // Translate in self space uses the full world rotation.
            float a = _euler.z * Mathf.Deg2Rad;
            float c = Mathf.Cos(a), s = Mathf.Sin(a);
            position += new Vector3(translation.x * c - translation.y * s, translation.x * s + translation.y * c, translation.z);
        }

        internal Vector3 LossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform p = parentValue; p != null; p = p.parentValue)
                {
                    s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
                }
                return s;
            }
        }
    }

    /// <summary>
    /// UI transform. Anchors sit at the parent's centre, so the anchored position is the local
    /// position; under a canvas, positions are in screen pixels.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Waits scaled time, so it does not end while the time scale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int resumeFrame;
        internal double resumeTime;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, as in the tooltip attribute below; Unity's attributes keep it in a
        /// public field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}
