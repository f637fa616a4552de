// A plain stand-in for the Unity engine, not Unity itself: what src/ calls and the host (example/) needs.
// Colliders are boxes at their object's position, sized by its localScale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        /// <summary>
        /// Prints only x and y with two decimals; Unity's Vector3 prints all three parts.
        /// </summary>
        public override string ToString() => $"{x:0.00},{y:0.00}";
    }

    public struct Quaternion { }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run gives the same sequence; Unity seeds its Random differently
        /// on each run.
        /// </summary>
        static readonly System.Random random = new System.Random(1);
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    /// <summary>
    /// Fixed at 0.02 per frame here; in Unity deltaTime is measured anew each frame.
    /// </summary>
    public static class Time { public static float deltaTime = 0.02f; }

    public static class Input
    {
        public static float horizontal;
        public static float GetAxis(string axis) => axis == "Horizontal" ? horizontal : 0;
    }

    public static class Application
    {
        public static bool quit;
        public static void Quit() => quit = true;
    }

    public class Object
    {
        /// <summary>
        /// Only a null check here; in Unity a destroyed object also converts to false, while here
        /// it stays true.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            // Copies only the components, each one shallowly, and no children; Unity's Instantiate
            // copies the whole hierarchy.
            foreach (var part in original.components) {
                var clone = (Component)part.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        /// <summary>
        /// Takes the object out of play at once; Unity destroys it at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => GameObject.inPlay.Remove(obj);
    }

    public class GameObject : Object
    {
        public static readonly List<GameObject> inPlay = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string name, tag;
        public bool activeSelf = true;

        // A prefab (inPlay false) is only copied: never updated, found or hit.
        public GameObject(string name, bool inPlay = true)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (inPlay) GameObject.inPlay.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            components.Add(new T { gameObject = this });
            return (T)components.Last();
        }

        public static GameObject Find(string name) => inPlay.Find(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => inPlay.Find(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;
        public Transform parent;

        public Transform Find(string name) => GameObject.inPlay.Find(g => g.transform.parent == this && g.name == name)?.transform;
        // Every rotation in the scene is the identity.
        public Vector3 TransformDirection(Vector3 direction) => direction;
    }

    public class MonoBehaviour : Component
    {
        bool started;

        // Active objects in play, in the order made: Start once, then Update; new ones start next frame.
        public static void RunFrame()
        {
            foreach (var obj in GameObject.inPlay.ToArray())
                foreach (var script in obj.components.OfType<MonoBehaviour>())
                    if (GameObject.inPlay.Contains(obj) && obj.activeInHierarchy) {
                        if (!script.started) script.Send("Start");
                        script.started = true;
                        script.Send("Update");
                    }
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Takes the first camera in play, whatever its tag, and throws if there is none; Unity's
        /// Camera.main looks for a camera tagged MainCamera and gives null if there is none.
        /// </summary>
        public static Camera main => GameObject.inPlay.Select(g => g.GetComponent<Camera>()).First(camera => camera);
    }

    public class Collider : Component { public bool isTrigger; }

    public class ControllerColliderHit { public GameObject gameObject; }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        // Stops on the top of a solid box that it crosses moving down; then meets the triggers it overlaps.
        public void Move(Vector3 motion)
        {
            float half = transform.localScale.y / 2, bottom = transform.position.y - half, top = 0;
            transform.position += motion;
            Collider ground = null;
            foreach (var c in GameObject.inPlay.Select(g => g.GetComponent<Collider>()))
                if (c && c != this && !c.isTrigger && Overlaps(c.transform, false)) {
                    float cTop = c.transform.position.y + c.transform.localScale.y / 2;
                    if (bottom >= cTop && transform.position.y - half < cTop && (!ground || cTop > top)) { ground = c; top = cTop; }
                }
            isGrounded = ground;
            if (isGrounded) {
                transform.position = new Vector3(transform.position.x, top + half, transform.position.z);
                foreach (var part in gameObject.components.ToArray()) part.Send("OnControllerColliderHit", new ControllerColliderHit { gameObject = ground.gameObject });
            }
            foreach (var g in GameObject.inPlay.ToArray())
                if (g.GetComponent<Collider>() is { isTrigger: true } && Overlaps(g.transform, true))
                    foreach (var part in g.components.ToArray()) part.Send("OnTriggerEnter", this);
        }

        bool Overlaps(Transform other, bool inY) =>
            Math.Abs(transform.position.x - other.position.x) < (transform.localScale.x + other.localScale.x) / 2
            && (!inY || Math.Abs(transform.position.y - other.position.y) < (transform.localScale.y + other.localScale.y) / 2);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }

    public static class SceneManager
    {
        public static Action<int> builder; // the host's scene builder
        public static Scene GetActiveScene() => new Scene();
        /// <summary>
        /// Clears and rebuilds at once; Unity's LoadScene finishes the load later, in a following
        /// frame.
        /// </summary>
        public static void LoadScene(int buildIndex)
        {
            GameObject.inPlay.Clear();
            builder(buildIndex);
        }
    }
}
