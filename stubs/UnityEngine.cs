// A plain stand-in for the Unity engine: only the members that src/ and example/ call, with
// simulated time, unit blocks on a grid seen face on, and sounds written to standard output.
global using Vector3 = System.Numerics.Vector3;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public struct LayerMask { }
    public struct Quaternion { public static Quaternion identity; }
    public record struct Ray(Vector3 origin);
    public struct RaycastHit { public Collider collider; }
    public class Material { public string name; }
    public class Transform { public Vector3 position; }
    public enum KeyCode { R, Alpha1, Alpha2, Alpha3, Escape }
    public static class Mathf { public const float Infinity = float.PositiveInfinity; }

    public record WaitForSeconds(float seconds);

    public class GameObject
    {
        public string tag;
        public Transform transform = new();
        public List<Component> components = new();
        public GameObject gameObject => this;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        internal T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject { tag = original.tag };
            copy.transform.position = position;
            foreach (var component in original.components)
                copy.Add((Component)component.MemberwiseClone());
            Engine.scene.Add(copy);
            return copy;
        }

        /// <summary>
        /// Destroy removes the object at once, unlike Unity, which destroys it after the current
        /// Update loop.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.scene.Remove(obj);
    }

    public class MonoBehaviour : Component { public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine); }
    public class Collider : Component { }
    public class MeshRenderer : Component { public Material material; }
    public class AudioSource : Component { public string name; public void Play() => Console.WriteLine("sound: " + name); }
    /// <summary>
    /// The ray starts at the screen point itself, unlike Unity, which projects the point through
    /// the camera.
    /// </summary>
    public class Camera { public static Camera main = new(); public Ray ScreenPointToRay(Vector3 point) => new(point); }

    public static class Physics
    {
        /// <summary>
        /// Ignores the distance and layer mask and hits the first collider within half a unit of
        /// the origin in X and Y, unlike Unity, which casts along a direction with those filters.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, LayerMask layerMask)
        {
            hit.collider = Engine.scene.Select(o => o.GetComponent<Collider>()).FirstOrDefault(c => c != null
                && Vector3.Abs(c.transform.position - ray.origin) is { X: <= .5f, Y: <= .5f });
            return hit.collider != null;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool buttonDown;
        public static KeyCode? key;
        public static bool GetMouseButtonDown(int button) => button == 0 && buttonDown;
        public static bool GetKey(KeyCode code) => key == code;
        public static bool GetKey(string name) => key?.ToString().ToLower() == name;
    }

    public static class Application { public static bool quit; public static void Quit() => quit = true; }

    // The host's side: the scene, simulated time and the frame loop.
    public static class Engine
    {
        public const float FrameTime = .05f;
        public static List<GameObject> scene = new();
        static double time;
        static HashSet<MonoBehaviour> started = new();
        static List<(MonoBehaviour owner, IEnumerator routine, double at)> waiting = new();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        static void Call(MonoBehaviour script, string message) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(script, null);

        public static void Frame()
        {
            time += FrameTime;
            var scripts = scene.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts.Where(started.Add))
                Call(script, "Start");
            foreach (var script in scripts)
                if (scene.Contains(script.gameObject)) Call(script, "Update");
            var due = waiting.FindAll(w => w.at <= time);
            waiting.RemoveAll(due.Contains);
            foreach (var (owner, routine, _) in due)
                if (scene.Contains(owner.gameObject)) Resume(owner, routine);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name, int buildIndex);

    public static class SceneManager
    {
        static readonly string[] levels = { "LevelOne", "LevelTwo", "LevelThree" };
        static Scene active;
        public static Action<Scene> sceneLoaded; // the host builds the level
        public static Scene GetActiveScene() => active;
        public static void LoadScene(int buildIndex) => LoadScene(levels[buildIndex]);

        /// <summary>
        /// Clears and rebuilds the level within the call, unlike Unity, which finishes loading in
        /// the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            Engine.scene.Clear();
            active = new Scene(name, Array.IndexOf(levels, name));
            sceneLoaded(active);
        }
    }
}
