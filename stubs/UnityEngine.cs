// Stand-in for the Unity engine (UnityEngine and its core modules), which cannot be had here: objects,
// components and their messages, transforms, simple rigidbody motion, scenes, resources, player prefs,
// Animator and Social. Only the members the game calls, plus Engine: the host's entry that runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class MultilineAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { Type = type; }
        public Type Type { get; }
    }

    public enum RuntimeInitializeLoadType { BeforeSplashScreen }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        /// <summary>
        /// The load type is ignored, and such methods run only when the host calls
        /// Engine.RunInitializeOnLoadMethods, not on their own at startup as in Unity.
        /// </summary>
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { }
    }

    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            var aNull = (object)a == null || a.Destroyed;
            var bNull = (object)b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object CloneMembers() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Engine.DestroyLater(obj);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>
        /// Marks the owning object even when it has a parent; Unity keeps only root objects this
        /// way and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Engine.OwnerOf(target).SceneName = Engine.DontDestroyOnLoadScene;

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal string SceneName;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            SceneName = SceneManager.GetActiveScene().name;
            Engine.Objects.Add(this);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public bool activeInHierarchy => !Destroyed && ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            var wasActive = activeInHierarchy;
            ActiveSelf = value;
            if (wasActive != activeInHierarchy) {
                Engine.Activate(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds required components first, then calls Reset as the editor does, then Awake and OnEnable.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if (GetComponent(required.Type) == null) {
                    AddComponent(required.Type);
                }
            }
            // Reset is sent below on every run in this stub; Unity sends it only in the editor.
            var component = (Component)Activator.CreateInstance(type, true);
            Engine.CreateSerializedEvents(component);
            Attach(component);
            Engine.Send(component, "Reset");
            Engine.Wake(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        public T GetComponent<T>() => Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c));
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            activeInHierarchy ? transform.Subtree(true).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray() : Array.Empty<T>();
        internal IEnumerable<T> GetComponents<T>() => Components.Where(c => !c.Destroyed).OfType<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Calls the method of that name, private ones too, on every component of this object.</summary>
        public void SendMessage(string methodName)
        {
            // A name that no component has gives no error here; Unity's default SendMessage
            // requires a receiver and logs an error when there is none.
            foreach (var component in Components.ToArray()) {
                Engine.Send(component, methodName);
            }
        }
    }

    public class Component : Object
    {
        internal bool Awoken;
        internal bool Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable in this stub, unlike Unity; the engine loop
        /// only skips disabled behaviours.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // Sends no Awake or OnEnable, unlike Unity's CreateInstance, which calls both on the
            // new asset.
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = type.Name;
            return instance;
        }
    }

    /// <summary>World values follow the parents' positions and rotations; scale is kept but not applied.</summary>
    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => _children.Count;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Transform GetChild(int index) => _children[index];
        /// <summary>
        /// A root gives 0 here; Unity gives a root its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t != null; t = t._parent) {
                if (t == other) {
                    return true;
                }
            }
            return false;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = newParent;
            _parent?._children.Add(this);
            if (worldPositionStays) {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>This transform and all below it, parents first; with activeOnly, inactive branches are left out.</summary>
        internal IEnumerable<Transform> Subtree(bool activeOnly)
        {
            yield return this;
            foreach (var child in _children.Where(c => !activeOnly || c.gameObject.ActiveSelf).ToArray()) {
                foreach (var t in child.Subtree(activeOnly)) {
                    yield return t;
                }
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Min(float a, float b) => Math.Min(a, b);
    }

    /// <summary>Named by the game's using aliases; no member is called.</summary>
    public static class Random { }

    public static class Time
    {
        /// <summary>
        /// Always the frame's scaled delta here; Unity returns fixedDeltaTime when it is read
        /// inside FixedUpdate.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Read-only here; in Unity it can be set, with 0.02 as its default.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context is ignored; Unity uses it to point at the object in the editor.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) => Log(string.Format(format, args));
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// These are fixed values here; Unity reports the platform the game actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => false;

        /// <summary>The device's connection; the host switches it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Input
    {
        /// <summary>
        /// Always zero in this stub; Unity reads the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration => Vector3.zero;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out var v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => _values[key] = value;
        /// <summary>
        /// Writes nothing; Unity writes the prefs to disk so they outlast the run.
        /// </summary>
        public static void Save() { }
        public static void DeleteAll() => _values.Clear();
    }

    /// <summary>Reads Resources/&lt;path&gt;.json beside the program into a new ScriptableObject's serialized fields.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Any type that is not a ScriptableObject gives null in this stub; Unity also loads
            // prefabs, textures and other assets.
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file)) {
                return null;
            }
            // A new instance on every call; Unity returns the already loaded asset for the same
            // path.
            var asset = ScriptableObject.CreateInstance(typeof(T));
            JsonConvert.PopulateObject(File.ReadAllText(file), asset, new JsonSerializerSettings { ContractResolver = new SerializedFields() });
            return (T)(Object)asset;
        }

        private class SerializedFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null; t = t.BaseType) {
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    public static class Physics
    {
        /// <summary>No collision detection here (the host sends the contacts), so layer pairs change nothing.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    /// <summary>Each fixed step moves a non-kinematic body by its velocity; there is no gravity or collision.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Stored but never applied in this stub, so bodies do not rotate; Unity's physics turns
        /// the body by it.
        /// </summary>
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        /// <summary>
        /// Stored but not applied by the motion in Engine.Step; Unity's physics honours the frozen
        /// axes.
        /// </summary>
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) {
                force /= mass;
            }
            // Changes velocity at once in this stub; Unity applies added forces during its next
            // physics step.
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
        }

        /// <summary>
        /// Moves the body at once in this stub; Unity applies the move during its next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => this.position = position;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public struct ContactPoint
    {
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        internal Collision(Collider self, Collider other)
        {
            collider = other;
            contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other } };
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public void SetTextureOffset(string name, Vector2 value) => _offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material[] materials { get; set; } = { new Material() };
    }

    public class Sprite : Object { }

    /// <summary>Keeps the state played and the parameters set, so that they can be read.</summary>
    public class Animator : Behaviour
    {
        public string CurrentState { get; private set; }
        public SortedDictionary<string, object> Parameters { get; } = new SortedDictionary<string, object>();

        public void Play(string stateName) => CurrentState = stateName;
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;
    }

    public static class Social
    {
        /// <summary>
        /// Null until something sets it, so the members below throw before then; Unity supplies a
        /// default platform when none was set.
        /// </summary>
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) => Active.LoadUsers(userIDs, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }

    /// <summary>
    /// Not Unity's: the host's side of the engine. It puts scenes together, runs frames (input,
    /// Start, Update, LateUpdate, FixedUpdate at the fixed step), sends contacts and quits.
    /// </summary>
    public static class Engine
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(int Frame, Action Action)> _later = new List<(int, Action)>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static List<Component> _loading;
        private static float _fixedTime;
        private static int _frame;

        /// <summary>Drops every object and the services' state, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects) {
                gameObject.Destroyed = true;
                gameObject.Components.ForEach(c => c.Destroyed = true);
            }
            Objects.Clear();
            _later.Clear();
            _toDestroy.Clear();
            _fixedTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            SceneManager.Reset();
            Social.Active = null;
            Rewired.ReInput.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            Analytics.Analytics.Events.Clear();
            AdvertManager.Reset();
        }

        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            var methods = assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
            foreach (var method in methods) {
                Invoke(method, null, Array.Empty<object>());
            }
        }

        /// <summary>Builds objects as a scene load does: Awake and OnEnable only once all are there.</summary>
        public static void Load(Action build)
        {
            _loading = new List<Component>();
            try {
                build();
            } finally {
                var loaded = _loading;
                _loading = null;
                loaded.ForEach(Wake);
            }
        }

        public static void Step(float seconds = 1f / 60)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            SceneManager.LoadPending();
            var due = _later.Where(l => l.Frame <= ++_frame).ToArray();
            _later.RemoveAll(due.Contains);
            foreach (var (_, action) in due) {
                action();
            }
            ForEachLive(false, c => {
                c.Started = true;
                Send(c, "Start");
            });
            Rewired.ReInput.Update();
            ForEachLive(true, c => Send(c, "Update"));
            ForEachLive(true, c => Send(c, "LateUpdate"));
            // Here the fixed steps run after Update and LateUpdate; Unity runs its FixedUpdate
            // steps before Update within each frame.
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime; _fixedTime -= Time.fixedDeltaTime) {
                ForEachLive(true, c => Send(c, "FixedUpdate"));
                foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic)) {
                    body.position += body.velocity * Time.fixedDeltaTime;
                }
            }
            var doomed = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (var obj in doomed) {
                DestroyNow(obj);
            }
        }

        /// <summary>A contact found by physics: OnTriggerEnter to both when either is a trigger, else OnCollisionStay.</summary>
        public static void Contact(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger) {
                SendToObject(a.gameObject, "OnTriggerEnter", b);
                SendToObject(b.gameObject, "OnTriggerEnter", a);
            } else {
                SendToObject(a.gameObject, "OnCollisionStay", new Collision(a, b));
                SendToObject(b.gameObject, "OnCollisionStay", new Collision(b, a));
            }
        }

        public static void Quit()
        {
            ForEachLive(false, c => Send(c, "OnApplicationQuit"), true);
            foreach (var root in Objects.Where(o => o.transform.parent == null).Reverse().ToArray()) {
                DestroyNow(root);
            }
        }

        /// <summary>Runs the action at the start of a later frame, the next one by default.</summary>
        internal static void Later(Action action, int frames = 1) => _later.Add((_frame + frames, action));

        internal static void DestroyLater(Object obj) => _toDestroy.Add(obj);

        internal static GameObject OwnerOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        internal static void Wake(Component component)
        {
            if (_loading != null) {
                if (!_loading.Contains(component)) {
                    _loading.Add(component);
                }
                return;
            }
            if (component.Destroyed || !component.gameObject.activeInHierarchy) {
                return;
            }
            if (!component.Awoken) {
                component.Awoken = true;
                Send(component, "Awake");
            }
            if (IsLive(component)) {
                Send(component, "OnEnable");
            }
        }

        internal static void Activate(GameObject gameObject, bool active)
        {
            foreach (var t in gameObject.transform.Subtree(true).ToArray()) {
                foreach (var component in t.gameObject.Components.ToArray()) {
                    if (active) {
                        Wake(component);
                    } else if (component.Awoken && IsEnabled(component)) {
                        Send(component, "OnDisable");
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) {
                return;
            }
            if (obj is Component component && !(obj is Transform)) {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.Components.Remove(component);
                return;
            }
            var root = OwnerOf(obj);
            var doomed = root.transform.Subtree(false).Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToArray();
            root.transform.SetParent(null);
            foreach (var (gameObject, wasActive) in doomed) {
                foreach (var c in gameObject.Components.ToArray()) {
                    DestroyComponent(c, wasActive);
                }
                gameObject.Destroyed = true;
                Objects.Remove(gameObject);
            }
        }

        private static void DestroyComponent(Component component, bool wasActive)
        {
            if (component.Awoken && wasActive && IsEnabled(component)) {
                Send(component, "OnDisable");
            }
            if (component.Awoken) {
                Send(component, "OnDestroy");
            }
            component.Destroyed = true;
        }

        /// <summary>Clones a hierarchy with its components; references inside it point at the clones.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(OwnerOf(original), parent, map);
            root.name += "(Clone)";
            var components = map.Values.OfType<Component>().Where(c => !(c is Transform)).ToArray();
            foreach (var component in components) {
                foreach (var field in FieldsOf(component)) {
                    var value = field.GetValue(component);
                    if (value is Object reference && map.TryGetValue(reference, out var clone)) {
                        field.SetValue(component, clone);
                    } else if (value is UnityEventBase unityEvent) {
                        field.SetValue(component, unityEvent.Copy());
                    }
                }
            }
            foreach (var component in components) {
                Wake(component);
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var gameObject = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            gameObject.ActiveSelf = source.ActiveSelf;
            gameObject.transform.SetParent(parent, false);
            gameObject.transform.localPosition = source.transform.localPosition;
            gameObject.transform.localRotation = source.transform.localRotation;
            gameObject.transform.localScale = source.transform.localScale;
            map[source] = gameObject;
            map[source.transform] = gameObject.transform;
            foreach (var component in source.Components.Where(c => !(c is Transform))) {
                var clone = (Component)component.CloneMembers();
                clone.Awoken = clone.Started = false;
                gameObject.Attach(clone);
                map[component] = clone;
            }
            for (var i = 0; i < source.transform.childCount; i++) {
                CloneTree(source.transform.GetChild(i).gameObject, gameObject.transform, map);
            }
            return gameObject;
        }

        /// <summary>As Unity's serializer does, a new component's serialized events are never null.</summary>
        internal static void CreateSerializedEvents(Component component)
        {
            foreach (var field in FieldsOf(component)) {
                if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField)))) {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        /// <summary>The instance fields of a component's own classes, below Component.</summary>
        private static IEnumerable<FieldInfo> FieldsOf(Component component)
        {
            for (var type = component.GetType(); type != typeof(Component); type = type.BaseType) {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    yield return field;
                }
            }
        }

        internal static void Send(Component component, string methodName, params object[] args)
        {
            if (!_messages.TryGetValue((component.GetType(), methodName), out var method)) {
                for (var type = component.GetType(); type != null && method == null; type = type.BaseType) {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                }
                _messages[(component.GetType(), methodName)] = method;
            }
            if (method != null) {
                Invoke(method, component, args);
            }
        }

        private static void Invoke(MethodInfo method, object target, object[] args)
        {
            try {
                method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static void SendToObject(GameObject gameObject, string methodName, object arg)
        {
            foreach (var component in gameObject.Components.Where(IsLive).ToArray()) {
                Send(component, methodName, arg);
            }
        }

        private static bool IsEnabled(Component component) => !(component is Behaviour behaviour) || behaviour.enabled;

        private static bool IsLive(Component component) => !component.Destroyed && component.Awoken && component.gameObject.activeInHierarchy && IsEnabled(component);

        /// <summary>Calls the action on each live component, in creation order: started ones, or those not started yet.</summary>
        private static void ForEachLive(bool started, Action<Component> action, bool all = false)
        {
            foreach (var gameObject in Objects.ToArray()) {
                foreach (var component in gameObject.Components.ToArray()) {
                    if (IsLive(component) && (all || component.Started == started)) {
                        action(component);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        protected List<Delegate> Listeners = new List<Delegate>();

        /// <summary>A copy with the same listeners, as an instantiated object gets.</summary>
        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.Listeners = new List<Delegate>(Listeners);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners.ToArray()) {
                listener();
            }
        }
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Listeners.Add(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> listener in Listeners.ToArray()) {
                listener(arg0, arg1);
            }
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    /// <summary>A scene loads at the start of the next frame; the host builds its objects on sceneLoaded.</summary>
    public static class SceneManager
    {
        private static Scene _activeScene;
        private static string _pending;

        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _activeScene;

        public static void LoadScene(string sceneName) => _pending = sceneName;

        internal static void LoadPending()
        {
            if (_pending == null) {
                return;
            }
            var previous = _activeScene;
            _activeScene = new Scene { name = _pending };
            _pending = null;
            foreach (var root in Engine.Objects.Where(o => o.transform.parent == null && o.SceneName != Engine.DontDestroyOnLoadScene).Reverse().ToArray()) {
                Engine.DestroyNow(root);
            }
            activeSceneChanged?.Invoke(previous, _activeScene);
            sceneLoaded?.Invoke(_activeScene, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            _activeScene = default;
            _pending = null;
            activeSceneChanged = null;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void ShowLeaderboardUI();
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; set; }
        int rank { get; }
    }
}
