// Stands in for the Unity engine: its object world -- the registry of objects and components, messages found by
// reflection (cached per type), activity and enabling, Invoke, coroutines, Instantiate cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Runner
    {
        enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, OnGUI, OnDisable, OnDestroy, OnApplicationQuit }

        static readonly string[] msgNames = Enum.GetNames(typeof(Msg));
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static long serialCounter;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Animation> animations = new List<Animation>();
        static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<WWW> requests = new List<WWW>();
        static readonly List<string> events = new List<string>();
        static long invokeCounter;
        static bool building;   // a scene builder is running: Awake waits until it ends
        static bool anyDestroyed;   // the registry lists hold destroyed entries

        static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, Type[]> requiredCache = new Dictionary<Type, Type[]>();

        sealed class PendingInvoke
        {
            public double due;
            public long order;
            public MonoBehaviour target;
            public MethodInfo method;
            public bool cancelled;
        }

        internal static long NextSerial() => ++serialCounter;

        internal static void AddEvent(string text) => events.Add(text);

        // ---------------------------------------------------------------- registry

        internal static void RegisterObject(GameObject go) => objects.Add(go);

        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            for (int i = 0; i < go.transform.childCount; i++)
                MarkAsset(go.transform.GetChild(i).gameObject);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.owner = go;
            go.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour mb) scripts.Add(mb);
            else if (c is Animation anim) animations.Add(anim);
            else if (c is Camera cam) cameras.Add(cam);
        }

        static bool Live(GameObject go) => !go.isAsset && !go.destroyed;

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
                throw new ArgumentException($"AddComponent: cannot add {type?.Name ?? "null"}");
            foreach (Type required in RequiredTypes(type))
                if (go.GetComponent(required) == null)
                    AddComponent(go, required);

            var c = (Component)Activator.CreateInstance(type, true);
            FillStyles(c);
            Attach(go, c);
            if (!building && Live(go) && go.activeSelf)
                Awaken(c);
            return c;
        }

        static Type[] RequiredTypes(Type type)
        {
            if (!requiredCache.TryGetValue(type, out Type[] required))
            {
                required = type.GetCustomAttributes(typeof(RequireComponent), true)
                    .Select(a => ((RequireComponent)a).m_Type0).Where(t => t != null).ToArray();
                requiredCache[type] = required;
            }
            return required;
        }

        // Unity's serializer never leaves a serialized GUIStyle field null.
        static void FillStyles(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
                if (f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null)
                    f.SetValue(c, new GUIStyle());
        }

        internal static Camera[] EnabledCameras()
        {
            var found = new List<Camera>();
            foreach (Camera cam in cameras)
                if (!cam.destroyed && cam.isEnabled && Live(cam.owner) && cam.owner.activeSelf)
                    found.Add(cam);
            return found.ToArray();
        }

        // ---------------------------------------------------------------- messages

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(AnyInstance).FirstOrDefault(m =>
                    m.Name == name && m.GetParameters().Length == 0 && !m.IsAbstract && !m.ContainsGenericParameters);
                if (found != null) break;
            }
            methodCache[(type, name)] = found;
            return found;
        }

        static Action[] Handlers(MonoBehaviour mb)
        {
            if (mb.handlers != null) return mb.handlers;
            Type type = mb.GetType();
            if (!messageCache.TryGetValue(type, out MethodInfo[] methods))
            {
                methods = msgNames.Select(n => FindMethod(type, n)).ToArray();
                messageCache[type] = methods;
            }
            var handlers = new Action[methods.Length];
            for (int i = 0; i < methods.Length; i++)
            {
                MethodInfo m = methods[i];
                if (m == null) continue;
                if (m.ReturnType == typeof(void))
                    handlers[i] = (Action)m.CreateDelegate(typeof(Action), mb);
                else if (m.ReturnType == typeof(IEnumerator))
                {
                    var routine = (Func<IEnumerator>)m.CreateDelegate(typeof(Func<IEnumerator>), mb);
                    handlers[i] = () => mb.StartCoroutine(routine());
                }
                else
                    handlers[i] = () => m.Invoke(mb, null);
            }
            mb.handlers = handlers;
            return handlers;
        }

        static void Call(MonoBehaviour mb, Msg msg)
        {
            Action handler = Handlers(mb)[(int)msg];
            if (handler == null) return;
            try { handler(); }
            catch (Exception e) { LogError(e, mb, msgNames[(int)msg]); }
        }

        static void LogError(Exception e, Object target, string method)
        {
            while (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            // Exceptions from messages, SendMessage, Invoke and coroutines are recorded as a line
            // of text in the events list, and the run goes on. Unity instead writes them to its
            // console log.
            events.Add($"error: {e.GetType().Name} in {target.GetType().Name}.{method}: {e.Message}");
        }

        internal static void SendMessage(GameObject go, string methodName, SendMessageOptions options)
        {
            bool received = false;
            if (go != null && !go.destroyed && go.activeSelf)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    MethodInfo m = FindMethod(mb.GetType(), methodName);
                    if (m == null) continue;
                    received = true;
                    try { m.Invoke(mb, null); }
                    catch (Exception e) { LogError(e, mb, methodName); }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                events.Add($"error: SendMessage {methodName} has no receiver!");
        }

        // ---------------------------------------------------------------- activity and enabling

        static void Awaken(Component c)
        {
            if (c.awake || c.destroyed) return;
            c.awake = true;
            if (!(c is MonoBehaviour mb)) return;
            Call(mb, Msg.Awake);
            if (mb.isEnabled && !mb.destroyed && mb.owner.activeSelf && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, Msg.OnEnable);
            }
        }

        // After a scene build (or when building is off): Awake + OnEnable for every component not yet awake
        // on an active scene object, in creation order.
        static void AwakenPending()
        {
            for (int i = 0; i < components.Count; i++)
            {
                Component c = components[i];
                // Being active here means only the object's own activeSelf flag, and a parent's
                // flag is never checked. Unity awakens and runs a component only when its object
                // is active in the hierarchy, so a child under an inactive parent would wait
                // there.
                if (!c.awake && !c.destroyed && Live(c.owner) && c.owner.activeSelf)
                    Awaken(c);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelf == value) return;
            go.activeSelf = value;
            if (!Live(go)) return;
            if (value)
            {
                Activated(go);
            }
            else
            {
                // Only this object's own behaviours get OnDisable, and only its own coroutines
                // stop; its children are left as they were. In Unity, deactivating a parent also
                // sends OnDisable to the enabled behaviours of every child and stops their
                // coroutines, because they are no longer active in the hierarchy.
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.enableSent)
                    {
                        mb.enableSent = false;
                        Call(mb, Msg.OnDisable);
                    }
                }
                // Deactivating an object stops its coroutines, as in Unity.
                foreach (Coroutine co in coroutines)
                    if (co.owner.owner == go)
                        co.finished = true;
            }
        }

        // Awake (first time) or OnEnable for the components of an object just made active.
        static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeSelf || go.destroyed) break;
                if (!c.awake)
                {
                    if (!building) Awaken(c);   // during a scene build, Awake waits for the build's end
                }
                else if (c is MonoBehaviour mb && mb.isEnabled && !mb.enableSent && !mb.destroyed)
                {
                    mb.enableSent = true;
                    Call(mb, Msg.OnEnable);
                }
            }
        }

        // SetActiveRecursively(true): as in Unity, every flag of the subtree is set before any Awake/OnEnable runs,
        // so an Awake sees its children active (e.g. GetComponentInChildren of a button's caption).
        internal static void SetActiveTree(GameObject root, bool value)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            if (!value)
            {
                foreach (GameObject go in tree)
                    SetActive(go, false);
                return;
            }
            List<GameObject> changed = tree.FindAll(go => !go.activeSelf);
            foreach (GameObject go in changed)
                go.activeSelf = true;
            foreach (GameObject go in changed)
                if (go.activeSelf && Live(go))
                    Activated(go);
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
                CollectTree(go.transform.GetChild(i).gameObject, tree);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.isEnabled == value) return;
            b.isEnabled = value;
            if (!(b is MonoBehaviour mb) || !mb.awake || mb.destroyed || !mb.owner.activeSelf) return;
            if (value && !mb.enableSent)
            {
                mb.enableSent = true;
                Call(mb, Msg.OnEnable);
            }
            else if (!value && mb.enableSent)
            {
                mb.enableSent = false;
                Call(mb, Msg.OnDisable);
            }
        }

        // ---------------------------------------------------------------- Invoke

        internal static void AddInvoke(MonoBehaviour mb, string methodName, float delay)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName);
            if (m == null)
            {
                events.Add($"error: Trying to Invoke method: {mb.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            invokes.Add(new PendingInvoke { due = frameCount * FrameSeconds + delay, order = ++invokeCounter, target = mb, method = m });
        }

        internal static void CancelInvokes(MonoBehaviour mb)
        {
            foreach (PendingInvoke p in invokes)
                if (p.target == (object)mb)
                    p.cancelled = true;
            invokes.RemoveAll(p => p.cancelled);
        }

        static void RunDueInvokes()
        {
            double now = frameCount * FrameSeconds + 1e-5;
            List<PendingInvoke> due = invokes.Where(p => p.due <= now).OrderBy(p => p.due).ThenBy(p => p.order).ToList();
            invokes.RemoveAll(p => p.due <= now);
            foreach (PendingInvoke p in due)
            {
                if (p.cancelled || p.target.destroyed) continue;
                try { p.method.Invoke(p.target, null); }
                catch (Exception e) { LogError(e, p.target, p.method.Name); }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.owner.activeSelf)
            {
                events.Add($"error: Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            Step(co);
            if (!co.finished)
                coroutines.Add(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (co.routine.MoveNext())
                    co.waitingFor = co.routine.Current;
                else
                    co.finished = true;
            }
            catch (Exception e)
            {
                co.finished = true;
                LogError(e, co.owner, "coroutine");
            }
        }

        // Each coroutine waiting at the start of this step goes on once: after `yield return null` at once,
        // after `yield return www` / a Coroutine only when that is done.
        static void ResumeCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.finished) continue;
                if (co.owner.destroyed || !co.owner.owner.activeSelf) { co.finished = true; continue; }
                // Any other yielded value, such as a WaitForSeconds, lets the coroutine go on at
                // the next step. Unity holds it until that wait is over.
                if (co.waitingFor is WWW www && !www.isDone) continue;
                if (co.waitingFor is Coroutine inner && !inner.finished) continue;
                Step(co);
            }
            coroutines.RemoveAll(co => co.finished);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = original is Material m ? new Material(m) : original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneObject(sourceRoot, null, map, pairs);
            root.name = sourceRoot.name + "(Clone)";
            root.transform.CopyLocal(sourceRoot.transform);
            if (sourceRoot.transform.parent != null)
            {
                // The clone is a root: place it where the original is in the world.
                root.transform.position = sourceRoot.transform.position;
                root.transform.rotation = sourceRoot.transform.rotation;
                root.transform.localScale = sourceRoot.transform.lossyScale;
            }

            Func<Object, Object> remap = o => o != null && map.TryGetValue(o, out Object to) ? to : o;
            foreach (var (from, to) in pairs)
            {
                to.CopyFrom(from, remap);
                if (from is MonoBehaviour)
                    CopyFields(from, to, remap, 0);
            }

            if (!building)
                foreach (var (_, to) in pairs)
                    if (to.owner.activeSelf)
                        Awaken(to);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { activeSelf = source.activeSelf };
            go.transform.SetParentRaw(parent);
            go.transform.CopyLocal(source.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            for (int i = 0; i < source.transform.childCount; i++)
                CloneObject(source.transform.GetChild(i).gameObject, go.transform, map, pairs);
            return go;
        }

        // The fields Unity serializes: public ones without [NonSerialized] and [SerializeField] ones, of a
        // serializable type; not static, const, readonly or delegates.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    bool wanted = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (wanted && Serializable(f.FieldType, true))
                        list.Add(f);
                }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool Serializable(Type t, bool allowContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
                return allowContainer && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowContainer && Serializable(t.GetGenericArguments()[0], false);
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false)
                && !t.IsAbstract && !t.IsInterface && !t.IsGenericType;
        }

        static void CopyFields(object from, object to, Func<Object, Object> remap, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), remap, depth));
        }

        static object CopyValue(object value, Func<Object, Object> remap, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return remap(o);
                case string _:
                    return value;
                case Array array:
                {
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(CopyValue(array.GetValue(i), remap, depth), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType:
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(CopyValue(item, remap, depth));
                    return copy;
                }
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == typeof(Object).Assembly))
                return value;
            // A [Serializable] class or struct of the game: a deep copy (Unity stops at 7 levels).
            if (depth >= 7) return null;
            object deep = Activator.CreateInstance(t, true);
            CopyFields(value, deep, remap, depth + 1);
            return deep;
        }

        // ---------------------------------------------------------------- destruction

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add(obj);
        }

        static void RunQueuedDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            anyDestroyed = true;
            switch (obj)
            {
                case GameObject go:
                {
                    var all = new List<GameObject>();
                    Collect(go, all);
                    var scriptsToTell = all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                    foreach (MonoBehaviour mb in scriptsToTell)
                        if (mb.enableSent && !mb.destroyed)
                        {
                            mb.enableSent = false;
                            Call(mb, Msg.OnDisable);
                        }
                    foreach (MonoBehaviour mb in scriptsToTell)
                        if (mb.awake && !mb.destroyed)
                            Call(mb, Msg.OnDestroy);
                    go.transform.SetParentRaw(null);
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components)
                            c.destroyed = true;
                        g.destroyed = true;
                    }
                    break;
                }
                case Transform t:
                    events.Add($"error: Can't destroy Transform component of '{t.name}'. Destroy the GameObject instead.");
                    break;
                case Component c:
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.enableSent)
                        {
                            mb.enableSent = false;
                            Call(mb, Msg.OnDisable);
                        }
                        if (mb.awake)
                            Call(mb, Msg.OnDestroy);
                    }
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                    break;
                }
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            for (int i = 0; i < go.transform.childCount; i++)
                Collect(go.transform.GetChild(i).gameObject, into);
        }

        // Drops what was destroyed from the registry lists.
        static void Compact()
        {
            if (!anyDestroyed) return;
            anyDestroyed = false;
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
            scripts.RemoveAll(c => c.destroyed);
            animations.RemoveAll(c => c.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }
    }
}
