// Stand-in for the Unity engine's player loop, for hosts (example/ and tests/). Not an engine type:
// EngineHost.Frame runs one frame, EngineHost.Reset clears the world. It also holds the engine's
// internals that the object model uses: activation, messages, coroutines, invokes, cloning and
// deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each frame takes one variable step: physics advances once by the frame's delta, and no
    /// FixedUpdate message is ever sent. Unity instead runs physics and FixedUpdate on a fixed
    /// timestep, zero or more times per frame.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>Exceptions thrown by game code; each is logged and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static int frameCount;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        /// <summary>
        /// One frame of deltaSeconds real time: pending Starts, physics, Update, invokes and
        /// coroutines, tweens and animators, LateUpdate, then deferred destroys.
        /// </summary>
        public static void Frame(float deltaSeconds)
        {
            frameCount++;
            Time.Advance(deltaSeconds);
            Input.NextFrame();
            RunStarts();
            if (Time.deltaTime > 0)
            {
                Physics2D.Step(Time.deltaTime);
            }
            SendToAll("Update");
            RunInvokes();
            RunCoroutines();
            DG.Tweening.DOTween.Step(Time.deltaTime);
            Animator.StepAll(Time.deltaTime);
            SendToAll("LateUpdate");
            FlushDestroys();
        }

        /// <summary>Removes every object, pool, tween, coroutine and input, and restarts time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            colliders.Clear();
            bodies.Clear();
            animators.Clear();
            cameras.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            Errors.Clear();
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Application.Reset();
            DG.Tweening.DOTween.Reset();
            ObjectPoolExtensions.Reset();
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D body) bodies.Add(body);
            if (c is Animator anim) animators.Add(anim);
            if (c is Camera cam) cameras.Add(cam);
            return c;
        }

        // ---- activation and messages ----

        internal static void RefreshActive(GameObject go)
        {
            Transform parent = go.transform.parent;
            bool now = !go.destroyed && go.activeSelfValue && (parent == null || parent.gameObject.activeInHierarchyValue);
            if (now == go.activeInHierarchyValue)
            {
                return;
            }
            go.activeInHierarchyValue = now;
            foreach (Component c in go.components.ToArray())
            {
                if (go.activeInHierarchyValue != now)
                {
                    break;
                }
                if (c is MonoBehaviour mb)
                {
                    if (now)
                    {
                        Wake(mb);
                        if (mb.enabled)
                        {
                            Enable(mb);
                        }
                    }
                    else
                    {
                        Disable(mb);
                    }
                }
            }
            if (!now)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopCoroutines(mb, null);
                    }
                    else if (c is Collider2D col)
                    {
                        Physics2D.Forget(col);
                    }
                    else if (c is Animator anim)
                    {
                        anim.Rebind();
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshActive(child.gameObject);
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (!mb.enableCalled)
            {
                mb.enableCalled = true;
                if (!mb.started && !pendingStarts.Contains(mb))
                {
                    pendingStarts.Add(mb);
                }
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enableCalled && mb.gameObject.activeInHierarchyValue;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (methods.TryGetValue((type, name, argc), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Members))
                {
                    if (m.Name == name && m.GetParameters().Length == argc)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[(type, name, argc)] = found;
            return found;
        }

        /// <summary>Calls a message if the behaviour has it; an exception is reported, not thrown.</summary>
        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(mb, args);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        static void SendToAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Live(mb))
                {
                    Send(mb, name);
                }
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    if (!mb.started && Live(mb))
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
                }
            }
        }

        // ---- coroutines and invokes ----

        internal static IEnumerator CallForRoutine(MonoBehaviour mb, string methodName)
        {
            if (!mb.gameObject.activeInHierarchyValue)
            {
                return null;
            }
            return Send(mb, methodName) as IEnumerator;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (!mb.gameObject.activeInHierarchyValue)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            co.resumeFrame = frameCount + 1;
            // Only WaitForSeconds delays a routine here. Any other yielded value resumes on the
            // next frame, including null, a nested Coroutine or WaitForEndOfFrame. Unity resumes a
            // routine that yields a Coroutine only after that coroutine has ended, and one that
            // yields WaitForEndOfFrame later in the same frame.
            co.resumeTime = co.routine.Current is WaitForSeconds wait ? Time.exactTime + wait.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && frameCount >= co.resumeFrame && Time.exactTime + 1e-6 >= co.resumeTime
                    && !co.owner.destroyed && co.owner.gameObject.activeInHierarchyValue)
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>A null name stops all of the behaviour's coroutines.</summary>
        internal static void StopCoroutines(MonoBehaviour mb, string methodName)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)mb && (methodName == null || co.methodName == methodName))
                {
                    co.done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new Invocation { owner = mb, method = method, next = Time.exactTime + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour mb)
        {
            invokes.RemoveAll(i => i.owner == (object)mb);
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                while (invokes.Contains(inv) && !inv.owner.destroyed && Time.exactTime + 1e-6 >= inv.next)
                {
                    if (inv.rate > 0)
                    {
                        inv.next += inv.rate;
                    }
                    else
                    {
                        invokes.Remove(inv);
                    }
                    Send(inv.owner, inv.method);
                }
            }
            invokes.RemoveAll(i => i.owner.destroyed);
        }

        // ---- queries, destroy ----

        internal static GameObject[] FindWithTag(string tag)
        {
            // Any tag string is accepted, and a tag no object carries gives an empty array. Unity
            // throws for a tag that is not defined in its tag list.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in objects)
            {
                if (go.activeInHierarchyValue && go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        static void FlushDestroys()
        {
            foreach (Object obj in pendingDestroys.ToArray())
            {
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !c.destroyed)
                {
                    if (c is MonoBehaviour mb)
                    {
                        // A removed behaviour gets OnDisable but no OnDestroy message, unlike
                        // Unity, which sends OnDestroy to a destroyed behaviour that has woken.
                        Disable(mb);
                        StopCoroutines(mb, null);
                    }
                    c.gameObject.components.Remove(c);
                    Unregister(c);
                }
            }
            pendingDestroys.Clear();
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            // Destroying sends OnDisable through SetActive but never sends OnDestroy to the
            // object's behaviours or its children's. Unity calls OnDestroy on each woken behaviour
            // it destroys.
            go.SetActive(false);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                Unregister(c);
            }
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
            if (c is Collider2D col) colliders.Remove(col);
            if (c is Rigidbody2D body) bodies.Remove(body);
            if (c is Animator anim) animators.Remove(anim);
            if (c is Camera cam) cameras.Remove(cam);
        }

        // ---- the serializer: Instantiate's copy and AddComponent's defaults ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Members))
                {
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        yield return f;
                    }
                }
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>Lists, arrays, events and [Serializable] classes are never left null by the serializer.</summary>
        internal static void FillSerialized(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                {
                    continue;
                }
                Type t = f.FieldType;
                if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)
                    || typeof(Events.UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (IsSerializableClass(t))
                {
                    object value = Activator.CreateInstance(t);
                    FillSerialized(value);
                    f.SetValue(target, value);
                }
            }
        }

        /// <summary>
        /// Copies a hierarchy: new components (field initialisers run), serialized fields copied,
        /// references inside the copy pointed at the copy's own parts. The copy wakes if it is active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, bool inactive = false)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(original, map, pairs);
            root.name = original.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                foreach (FieldInfo f in SerializedFields(from.GetType()))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (parent != null)
            {
                root.transform.parentValue = parent;
                parent.children.Add(root.transform);
            }
            else
            {
                root.transform.localPosition = original.transform.position;
            }
            if (inactive)
            {
                root.activeSelfValue = false;
            }
            root.activeInHierarchyValue = false;
            RefreshActive(root);
            return root;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform from = original.transform;
            GameObject copy = new GameObject(original.name, from is RectTransform, false);
            copy.activeSelfValue = original.activeSelfValue;
            copy.tag = original.tag;
            copy.layer = original.layer;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.eulerAngles = from.eulerAngles;
            // Of a RectTransform, only sizeDelta is copied beyond position, scale and rotation.
            // Unity's Instantiate copies the whole RectTransform, anchors and pivot included.
            if (from is RectTransform rect)
            {
                ((RectTransform)to).sizeDelta = rect.sizeDelta;
            }
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = Attach(copy, c.GetType());
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, pairs);
                childCopy.transform.parentValue = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            if (value is Events.UnityEventBase ev)
            {
                return ev.Copy();
            }
            if (IsSerializableClass(t))
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in SerializedFields(t))
                {
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
