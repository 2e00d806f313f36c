// Stand-in for the Unity engine, not the engine: objects, components, 2D transforms, math, time, input and log,
// as far as the scripts of src/ and the example host call them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps game objects, their components and 2D transforms in memory for Host to run: a game
    /// object's first component is always its Transform, and Destroy only queues an object for Host
    /// to remove at the end of the frame.
    /// </summary>
    public class Object
    {
        internal static int count;
        internal int id = ++count;
        internal bool destroyed;
        string objectName = "New Game Object";
        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Copies a game object (a prefab or one of the scene) into the scene at position and rotation.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only game objects can be copied here: passing a component fails the cast, unlike
            // Unity, which copies the component's game object and returns the copied component.
            var copy = ((GameObject)original).Clone();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>Takes the object away at the end of the frame; a game object goes with its children.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Host.destroying.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;

        public static T FindObjectOfType<T>() where T : Object => Host.Live().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, activeSelf = true;
        public string tag = "Untagged";

        public GameObject()
        {
            Add(new Transform());
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Add(Component component)
        {
            component.gameObject = this;
            // A RectTransform takes the place of the plain Transform, as UI objects have.
            if (component is Transform t && components.Count > 0) { t.Take(transform); components[0] = t; }
            else components.Add(component);
            return component;
        }

        internal GameObject Clone()
        {
            var copy = new GameObject { name = name, tag = tag, activeSelf = activeSelf };
            copy.transform.Take(transform, false);
            foreach (var c in components.Skip(1)) copy.Add(c.Copy());
            foreach (var child in transform.children) child.gameObject.Clone().transform.SetParent(copy.transform, false);
            return copy;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// An undefined tag gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        /// <summary>
        /// Includes components on inactive children, unlike Unity's default, which skips inactive
        /// objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

        internal Component Copy()
        {
            var copy = (Component)MemberwiseClone();
            copy.id = ++count;
            if (copy is MonoBehaviour b) b.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so adding a script does not add it, unlike Unity.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public enum Space { World, Self }

    /// <summary>A 2D transform: position, a turn about z in degrees, and scale, each relative to the parent.</summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal float angle;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        float worldAngle => angle + (parent?.worldAngle ?? 0);
        internal Vector3 lossyScale => parent == null ? localScale : Scale(parent.lossyScale, localScale, false);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turn(Scale(localPosition, parent.lossyScale, false), parent.worldAngle);
            set => localPosition = parent == null ? value : Scale(Turn(value + parent.position * -1, -parent.worldAngle), parent.lossyScale, true);
        }

        public Quaternion rotation
        {
            get => new Quaternion { z = worldAngle };
            set => angle = value.z - (parent?.worldAngle ?? 0);
        }

        public Vector3 up => Turn(new Vector3(0, 1), worldAngle);

        public void SetParent(Transform p) => SetParent(p, true);

        internal void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 at = position, scale = lossyScale;
            float turn = worldAngle;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = at;
            angle = turn - (p?.worldAngle ?? 0);
            localScale = p == null ? scale : Scale(scale, p.lossyScale, true);
        }

        public void Translate(Vector3 translation) => position += Turn(translation, worldAngle);

        public void Translate(float x, float y, float z, Space relativeTo)
        {
            if (relativeTo == Space.World) position += new Vector3(x, y, z);
            else Translate(new Vector3(x, y, z));
        }

        /// <summary>
        /// Only the z angle is used here; turns about x and y are dropped, unlike Unity's 3D
        /// rotation.
        /// </summary>
        public void Rotate(Vector3 eulers) => angle += eulers.z;

        public void RotateAround(Vector3 point, Vector3 axis, float degrees)
        {
            degrees *= Math.Sign(axis.z);
            position = point + Turn(position + point * -1, degrees);
            angle += degrees;
        }

        internal IEnumerable<Transform> Tree() => children.ToList().SelectMany(c => c.Tree()).Prepend(this);

        /// <summary>Takes the place of other: its local values and, unless only copying, its parent and children.</summary>
        internal void Take(Transform other, bool place = true)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            angle = other.angle;
            if (!place) return;
            parent = other.parent;
            if (parent != null) parent.children[parent.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (var c in children) c.parent = this;
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        static Vector3 Scale(Vector3 a, Vector3 b, bool divide) =>
            divide ? new Vector3(a.x / b.x, a.y / b.y, a.z / b.z) : new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    public class RectTransform : Transform { }

    public struct Quaternion
    {
        internal float z;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// The float range never reaches max here, whereas Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, unlike Unity, which measures the real time
        /// between frames.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float timeSinceLevelLoad => (Host.frame - Host.levelFrame) / 60f;
    }

    public enum KeyCode { Escape, R }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }
}
