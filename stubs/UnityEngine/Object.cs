// Stands in for the Unity engine: Object (Unity null, Instantiate, Destroy), GameObject, and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;
        internal long serial = Runner.NextSerial();

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        // Unity null: a destroyed object equals null and converts to false.
        static bool Same(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (b is null) return aNull;
            if (a is null) return bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !Same(o, null);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return Same(this, other as Object);
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().FullName})";

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.serial = Runner.NextSerial();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original) => Runner.Instantiate(original);

        public static void Destroy(Object obj) => Runner.QueueDestroy(obj);

        public static void DestroyImmediate(Object obj) => Runner.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool isAsset;
        internal bool keep;
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Runner.RegisterObject(this);
            Runner.Attach(this, m_Transform);
        }

        public Transform transform => m_Transform;
        public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));

        // Unity 3: each object has its own flag; setting it touches only this object.
        public bool active
        {
            get => activeSelf;
            set => Runner.SetActive(this, value);
        }

        public void SetActiveRecursively(bool state) => Runner.SetActiveTree(this, state);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Runner.AddComponent(this, componentType);

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponentInChildren(Type type) => m_Transform.FindInChildren(type);

        public void SendMessage(string methodName, SendMessageOptions options) =>
            Runner.SendMessage(this, methodName, options);
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object waitingFor;
        internal bool finished;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Unity's RequireComponent also has m_Type1 and m_Type2 and constructors for two or three
        /// types; this stub holds only one.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
