// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, MonoBehaviour
// messages, coroutines, Invoke, PlayerPrefs, Time, Input and the other members this game calls,
// written from its callers. There is no renderer, no sound output and no physics engine: the host
// (Host.cs) runs the frames and delivers the collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's rule: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null)) return ReferenceEquals(a, null) || a.destroyed;
            if (ReferenceEquals(a, null)) return b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Host.Clone(original, null);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return copy;
        }
        public static GameObject Instantiate(GameObject original, Transform parent) { return Host.Clone(original, parent); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f) Host.dying.Add(new Host.Timer { target = obj, at = Host.time + t });
            else Host.Kill(obj);
        }
        public static void DestroyImmediate(Object obj) { Host.Kill(obj); }
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene) Host.roots.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Host.Wake(this);
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)components.FirstOrDefault(c => c is T && !c.destroyed);
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed).ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            if (!Host.building) Host.Wake(this);
            return component;
        }

        public static GameObject Find(string name) { return Host.Objects().FirstOrDefault(go => go.name == name); }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) Host.Send(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Host.Routine r = new Host.Routine { owner = this, routine = routine };
            Host.routines.Add(r);
            Host.Step(r);
        }
        public void StopCoroutine(IEnumerator routine) { Host.routines.RemoveAll(r => r.routine == routine); }
        public void Invoke(string methodName, float time) { Host.calls.Add(new Host.Timer { target = this, method = methodName, at = Host.time + time }); }
        public static void print(object message) { Debug.Log(message); }
    }

    // Rotation is carried, and the host turns it about z only: forward and right are the world axes.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 forward { get { return Vector3.forward; } }
        public Vector3 right { get { return Vector3.right; } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        internal Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 scale = parentTransform.lossyScale, d = value - parentTransform.position;
                localPosition = new Vector3(d.x / scale.x, d.y / scale.y, d.z / scale.z);
            }
        }

        // As in Unity, setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set { Vector3 world = position; SetParent(value); position = world; }
        }

        internal void SetParent(Transform value)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Host.roots.Remove(gameObject);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            else Host.roots.Add(gameObject);
        }

        public Transform FindChild(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == part);
                if (found == null) return null;
            }
            return found;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
        public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
    }

    public static class Mathf
    {
        public static float Log(float f, float p) { return (float)Math.Log(f, p); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public enum KeyCode { Escape }

    // A key pressed by the host is down, and released, during the one frame that follows.
    public static class Input
    {
        public static bool GetKeyDown(string name) { return Host.keys.Contains(name); }
        public static bool GetKeyUp(KeyCode key) { return Host.keys.Contains(key.ToString().ToLowerInvariant()); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    // The host sets platform and internetReachability.
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void Quit() { Host.quit = true; }
    }

    // The host sets the screen size.
    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetString(string key, string value) { values[key] = value; }

        // The device's store: one plain text file, a line a key (int or string, the key, the value,
        // tab-separated). With no file named the values are kept in memory only.
        internal static string file;
        internal static void Load(string path)
        {
            file = path;
            if (!File.Exists(path)) return;
            foreach (string[] line in File.ReadAllLines(path).Select(l => l.Split('\t', 3)))
            {
                values[line[1]] = line[0] == "int" ? int.Parse(line[2], CultureInfo.InvariantCulture) : line[2];
            }
        }
        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.Select(v => string.Join("\t", v.Value is int ? "int" : "string", v.Key, Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
        }
    }

    // Missing art is a blank placeholder: a texture named by its path.
    public static class Resources
    {
        public static Object Load(string path) { return new Texture { name = path }; }
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        // No renderer reads shader values here.
        public void SetFloat(string name, float value) { }
    }

    // One material slot, shared by material and sharedMaterial (no per-renderer copy).
    public class Renderer : Component
    {
        public Material sharedMaterial;
        public Material material
        {
            get { return sharedMaterial ?? (sharedMaterial = new Material()); }
            set { sharedMaterial = value; }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // No sound output.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    // Velocity and spin are moved by the host's physics; a force or torque is one 0.02 s physics
    // step on a 1 kg body of unit inertia.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public void AddForce(Vector3 force) { velocity = velocity + force * 0.02f; }
        public void AddTorque(Vector3 torque) { angularVelocity = angularVelocity + torque * 0.02f; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        readonly Collider other;
        public Collision(Collider other) { this.other = other; }
        public GameObject gameObject { get { return other.gameObject; } }
        public Transform transform { get { return other.transform; } }
    }

    // A perspective camera looking along +z with Unity's default 60 degree field of view. Tags are
    // not modelled: the main camera is the active one named "Main Camera", Unity's default name for it.
    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;
        public static Camera main
        {
            get { return Host.Objects().Where(go => go.name == "Main Camera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 d = point - transform.position;
            float pixels = Screen.height / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector3(Screen.width / 2f + d.x / d.z * pixels, Screen.height / 2f + d.y / d.z * pixels, d.z);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // As in Unity, a scene asked for is loaded at the next frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.pending = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = Host.scene }; }
    }
}
