// Stands in for the Unity engine: the components (Component, Behaviour, MonoBehaviour, Transform, renderers, materials,
// camera, audio, animation, particles, GUI elements). Nothing is drawn or heard; their state is kept and simulated.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awake;        // Awake has run (or was due, for engine components)
        internal bool enableSent;   // OnEnable was sent and OnDisable not yet

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;

        public override string name
        {
            get => owner != null ? owner.name : base.name;
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        public Renderer renderer => GetComponent<Renderer>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Animation animation => GetComponent<Animation>();
        public GUITexture guiTexture => GetComponent<GUITexture>();

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() where T : Component => (T)owner.GetComponent(typeof(T));
        public T GetComponentInChildren<T>() where T : Component => (T)transform.FindInChildren(typeof(T));

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<Component>();
            transform.FindAllInChildren(typeof(T), found);
            return found.ConvertAll(c => (T)c).ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) =>
            Runner.SendMessage(owner, methodName, options);

        // Instantiate: copies the engine's own state from the original (scripts copy their fields by reflection).
        internal virtual void CopyFrom(Component source, Func<Object, Object> remap) { }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set => Runner.SetEnabled(this, value);
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap) =>
            isEnabled = ((Behaviour)source).isEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        internal Action[] handlers;   // the message methods of this instance, made on first use
        internal bool started;

        public bool useGUILayout { get; set; } = true;

        public void Invoke(string methodName, float time) => Runner.AddInvoke(this, methodName, time);

        public void CancelInvoke() => Runner.CancelInvokes(this);

        public Coroutine StartCoroutine(IEnumerator routine) => Runner.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;
        Transform m_Parent;
        readonly List<Transform> m_Children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        internal Vector3 lossyScale =>
            m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent == null
                ? m_LocalPosition
                : m_Parent.position + Quaternion.Rotate(m_Parent.rotation, Vector3.Scale(m_Parent.lossyScale, m_LocalPosition));
            set => m_LocalPosition = m_Parent == null
                ? value
                : Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(m_Parent.rotation), value - m_Parent.position), m_Parent.lossyScale);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.ToEuler();
            set => rotation = Quaternion.Euler(value);
        }

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get => m_Parent;
            set
            {
                if (value == m_Parent) return;
                for (Transform t = value; t != null; t = t.m_Parent)
                    if (t == this) return;
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                SetParentRaw(value);
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = value == null ? worldScale : Vector3.Divide(worldScale, value.lossyScale);
                if (value != null && value.owner.isAsset)
                    Runner.MarkAsset(owner);
            }
        }

        internal void SetParentRaw(Transform newParent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = newParent;
            newParent?.m_Children.Add(this);
        }

        internal void CopyLocal(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }

        internal Transform root => m_Parent == null ? this : m_Parent.root;

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void Translate(Vector3 translation) => position += Quaternion.Rotate(rotation, translation);

        public void Rotate(Vector3 axis, float angle) =>
            m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);

        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        // Unity's search for the InChildren calls: this object first, then the children depth-first,
        // active objects only.
        internal Component FindInChildren(Type type)
        {
            if (owner.activeSelf)
            {
                Component c = owner.GetComponent(type);
                if (c != null) return c;
            }
            foreach (Transform child in m_Children)
            {
                Component c = child.FindInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        internal void FindAllInChildren(Type type, List<Component> found)
        {
            if (owner.activeSelf)
                foreach (Component c in owner.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            foreach (Transform child in m_Children)
                child.FindAllInChildren(type, found);
        }
    }

    public class Texture : Object
    {
        public Texture() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.m_Offsets) m_Offsets[pair.Key] = pair.Value;
            foreach (var pair in source.m_Scales) m_Scales[pair.Key] = pair.Value;
        }

        public Color color { get; set; } = Color.white;

        public void SetTextureOffset(string propertyName, Vector2 offset) => m_Offsets[propertyName] = offset;
        public void SetTextureScale(string propertyName, Vector2 scale) => m_Scales[propertyName] = scale;
        public Vector2 GetTextureOffset(string propertyName) =>
            m_Offsets.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(0f, 0f);
        public Vector2 GetTextureScale(string propertyName) =>
            m_Scales.TryGetValue(propertyName, out Vector2 v) ? v : new Vector2(1f, 1f);
    }

    public class Renderer : Component
    {
        Material m_Material;
        bool m_OwnCopy;   // m_Material is this renderer's own (made by .material or set through it)

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Material;
            set { m_Material = value; m_OwnCopy = false; }
        }

        public Material material
        {
            get
            {
                if (!m_OwnCopy && m_Material != null)
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                m_OwnCopy = true;
                return m_Material;
            }
            set { m_Material = value; m_OwnCopy = true; }
        }

        /// <summary>
        /// This stub keeps a single material slot, so materials has at most one entry, and reading
        /// it makes an instance of that slot just as .material does. Unity returns one entry for
        /// each material on the renderer.
        /// </summary>
        public Material[] materials => m_Material == null ? new Material[0] : new[] { material };

        // A unit quad/mesh: centred at the world position, sized by the world scale.
        public Bounds bounds => new Bounds(transform.position, Vector3.Abs(transform.lossyScale));

        internal Material currentMaterial => m_Material;

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            var other = (Renderer)source;
            enabled = other.enabled;
            m_Material = other.m_Material;
        }
    }

    public class MeshRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        internal override void CopyFrom(Component source, Func<Object, Object> remap) => text = ((TextMesh)source).text;
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public int emittedCount { get; private set; }

        /// <summary>
        /// Nothing is spawned here: Emit only adds the requested count to emittedCount, and a
        /// negative count adds zero. Unity's legacy emitter creates that many particles.
        /// </summary>
        public void Emit(int count) => emittedCount += Math.Max(0, count);

        internal override void CopyFrom(Component source, Func<Object, Object> remap) => emit = ((ParticleEmitter)source).emit;
    }

    public class Camera : Behaviour
    {
        const float HalfHeight = Screen.Height / 2f;
        const float HalfWidth = Screen.Width / 2f;

        public float orthographicSize { get; set; } = 5f;

        float PixelsPerUnit => HalfHeight / orthographicSize;

        /// <summary>
        /// Projection is always orthographic here, scaled by the fixed screen size and
        /// orthographicSize, and ScreenToWorldPoint and ScreenPointToRay work the same way. Unity
        /// uses the camera's own projection, which may be perspective.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
            return new Vector3(HalfWidth + local.x * PixelsPerUnit, HalfHeight + local.y * PixelsPerUnit, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - HalfWidth) / PixelsPerUnit, (position.y - HalfHeight) / PixelsPerUnit, position.z);
            return transform.position + Quaternion.Rotate(transform.rotation, local);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Quaternion.Rotate(transform.rotation, Vector3.forward));

        /// <summary>
        /// This stub gives a fixed full-screen rect. Unity's pixelRect follows the camera's
        /// viewport rect.
        /// </summary>
        public Rect pixelRect => new Rect(0f, 0f, Screen.Width, Screen.Height);

        public static Camera[] allCameras => Runner.EnabledCameras();

        /// <summary>
        /// This stub returns the first enabled camera whatever its tag. In Unity this gives the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera mainCamera
        {
            get
            {
                Camera[] cameras = Runner.EnabledCameras();
                return cameras.Length > 0 ? cameras[0] : null;
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            orthographicSize = ((Camera)source).orthographicSize;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>
        /// Play sets this and only Stop clears it, since nothing is heard. In Unity it turns false
        /// by itself when a non-looping clip reaches its end.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null) return;
            isPlaying = true;
            Runner.AddEvent($"play: {clip.name} on {name}");
        }

        public void Stop()
        {
            if (!isPlaying) return;
            isPlaying = false;
            Runner.AddEvent($"stop: {name}");
        }

        /// <summary>
        /// This stub only records a "sound:" event. Unity creates a temporary object with an
        /// AudioSource at the position, plays the clip there and destroys the object when the clip
        /// ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null)
                Runner.AddEvent($"sound: {clip.name}");
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            var other = (AudioSource)source;
            clip = other.clip;
            volume = other.volume;
            pitch = other.pitch;
            loop = other.loop;
        }
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent() { }
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip() { }

        /// <summary>
        /// Settable in this stub. Unity's AnimationClip.length is read-only and comes from the
        /// clip's own data.
        /// </summary>
        public float length { get; set; }

        public void AddEvent(AnimationEvent evt) =>
            events.Add(new AnimationEvent { time = evt.time, functionName = evt.functionName });
    }

    public sealed class AnimationState
    {
        internal readonly string name;
        internal int plays;   // counts Play calls, so an event handler's replay is not cut off

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }
        public float length => clip.length;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public bool enabled { get; set; }
    }

    public class Animation : Behaviour
    {
        internal readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
        }

        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Runner.AddEvent($"error: The animation state {animation} could not be played because it couldn't be found!");
                return false;
            }
            // There are no layers here, so playing a state switches off every other state. Unity
            // by default stops only the states in the same layer.
            foreach (AnimationState other in states)
                other.enabled = false;
            state.enabled = true;
            state.plays++;
            return true;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        // Stops every state and rewinds it, as Unity does.
        public void Stop()
        {
            foreach (AnimationState state in states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        // Plays on from the current time; events the play crosses (the end point included) are sent as messages.
        internal void Advance(float deltaTime)
        {
            foreach (AnimationState state in states.ToArray())
            {
                if (!state.enabled) continue;
                float from = state.time;
                float to = from + state.speed * deltaTime;
                // There is no wrap mode: every state runs once and stops at its end, or at 0 when
                // its speed is negative. Unity can loop, ping-pong or clamp a state according to
                // its wrapMode.
                bool end = false;
                if (state.speed >= 0f && to >= state.length) { to = state.length; end = true; }
                if (state.speed < 0f && to <= 0f) { to = 0f; end = true; }
                state.time = to;
                int plays = state.plays;

                var crossed = state.clip.events.FindAll(e => to >= from ? from < e.time && e.time <= to : to <= e.time && e.time < from);
                crossed.Sort((a, b) => to >= from ? a.time.CompareTo(b.time) : b.time.CompareTo(a.time));
                foreach (AnimationEvent e in crossed)
                {
                    if (destroyed || owner.destroyed) return;
                    Runner.SendMessage(owner, e.functionName, SendMessageOptions.RequireReceiver);
                }
                if (end && state.plays == plays && state.enabled)
                    state.enabled = false;
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            foreach (AnimationState s in ((Animation)source).states)
                AddClip(s.clip, s.name);
        }
    }

    public class GUIElement : Behaviour
    {
        internal virtual Rect ScreenRect => new Rect(0f, 0f, 0f, 0f);
    }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }

        // Position in viewport units, scale in screen fractions, plus the pixel inset.
        internal override Rect ScreenRect
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 s = transform.localScale;
                return new Rect(p.x * Screen.Width + pixelInset.x, p.y * Screen.Height + pixelInset.y,
                    s.x * Screen.Width + pixelInset.width, s.y * Screen.Height + pixelInset.height);
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            pixelInset = ((GUITexture)source).pixelInset;
        }
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";

        // Anchored at its viewport position, growing right and down, with GUIStyle.CalcSize's character size.
        internal override Rect ScreenRect
        {
            get
            {
                Vector3 p = transform.position;
                Vector2 size = new GUIStyle().CalcSize(new GUIContent(text));
                return new Rect(p.x * Screen.Width, p.y * Screen.Height - size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Component source, Func<Object, Object> remap)
        {
            base.CopyFrom(source, remap);
            text = ((GUIText)source).text;
        }
    }

    public class GUILayer : Behaviour
    {
        // The enabled GUIElement on an active object under the point; the nearest to the viewer (highest z) wins.
        public GUIElement HitTest(Vector3 screenPosition)
        {
            GUIElement best = null;
            foreach (GUIElement element in Runner.FindAll<GUIElement>())
            {
                if (!element.isEnabled || !element.owner.activeSelf) continue;
                if (!element.ScreenRect.Contains(screenPosition)) continue;
                if (best == null || element.transform.position.z >= best.transform.position.z)
                    best = element;
            }
            return best;
        }
    }
}
