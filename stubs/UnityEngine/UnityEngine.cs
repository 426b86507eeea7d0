// Stand-in for the Unity engine: only the members that src/, example/ and tests/ call, on one
// in-memory scene. Nothing is rendered, simulated or heard; PlayerPrefs are kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every GameObject in one static scene list shared by all loads, tests and runs; Destroy
    /// drops an object from it at once, and Instantiate copies each component member by member and
    /// rebuilds the children under the clone.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // Angles in degrees, turned about z, then x, then y, as in Unity
        public static Quaternion Euler(float x, float y, float z) {
            double half = Math.PI / 360;
            float cx = (float)Math.Cos(x * half), sx = (float)Math.Sin(x * half);
            float cy = (float)Math.Cos(y * half), sy = (float)Math.Sin(y * half);
            float cz = (float)Math.Cos(z * half), sz = (float)Math.Sin(z * half);
            return new Quaternion(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz,
                cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        // max is excluded
        public static int Range(int min, int max) {
            return random.Next(min, max);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) {
            ints[key] = value;
        }

        public static int GetInt(string key, int defaultValue) {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void DeleteAll() {
            ints.Clear();
        }
    }

    public class Object
    {
        public string name;
        private bool destroyed;

        // A destroyed object is gone from the scene and compares equal to null
        public static bool operator ==(Object a, Object b) {
            bool a_null = (object)a == null || a.destroyed;
            bool b_null = (object)b == null || b.destroyed;
            return a_null || b_null ? a_null && b_null : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject clone = original.clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        public static void Destroy(Object obj) {
            if (obj == null) {
                return;
            }
            // Destroy takes effect at once here, whereas Unity defers it to the end of the frame;
            // a destroyed Component is only flagged and stays in its object's component list,
            // where Unity would remove it.
            obj.destroyed = true;
            if (obj is GameObject gameObject) {
                GameObject.scene.Remove(gameObject);
                foreach (Transform child in gameObject.transform.children) {
                    Destroy(child.gameObject);
                }
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            return GameObject.scene.SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }

        internal Component clone(GameObject owner) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() {
            // isPlaying stays true after this; in Unity it turns false when the clip ends or Stop
            // is called.
            isPlaying = clip != null;
        }
    }

    // Positions are world positions; moving an object moves its children with it
    public class Transform
    {
        public GameObject gameObject { get; }
        internal List<Transform> children = new List<Transform>();
        private Transform parent_transform;
        private Vector3 world_position;
        /// <summary>
        /// Rotation here is a plain value that leaves children untouched, whereas in Unity turning
        /// a parent also turns and moves its children.
        /// </summary>
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        internal Transform(GameObject gameObject) {
            this.gameObject = gameObject;
        }

        public Vector3 position {
            get { return world_position; }
            set {
                Vector3 moved = value - world_position;
                world_position = value;
                foreach (Transform child in children) {
                    child.position = child.position + moved;
                }
            }
        }

        public Transform parent {
            get { return parent_transform; }
            set {
                parent_transform?.children.Remove(this);
                parent_transform = value;
                value?.children.Add(this);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) {
            this.name = name;
            transform = new Transform(this);
            scene.Add(this);
        }

        public static GameObject Find(string name) {
            return scene.Find(g => g.name == name);
        }

        public T AddComponent<T>() where T : Component, new() {
            // Unlike Unity, no Awake or OnEnable runs when a component is added here.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        // The object itself first, then its children
        public T GetComponentInChildren<T>() where T : Component {
            return GetComponent<T>() ?? transform.children
                .Select(child => child.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        // Calls the named method, private ones too, on every MonoBehaviour of this object
        public void SendMessage(string methodName) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                MethodInfo method = behaviour.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A missing method is skipped silently here, whereas Unity's default SendMessage
                // logs an error when no receiver is found.
                method?.Invoke(behaviour, null);
            }
        }

        internal GameObject clone(Transform parent) {
            GameObject copy = new GameObject(name);
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.parent = parent;
            copy.components = components.Select(c => c.clone(copy)).ToList();
            foreach (Transform child in transform.children) {
                child.gameObject.clone(copy.transform);
            }
            return copy;
        }
    }
}
