// Stand-in for the Unity engine's objects (Object, GameObject, Component, MonoBehaviour, Transform):
// a plain replacement, not the engine, with the members that the game's scripts and the start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // False when null or destroyed; a component goes with its object.
        public static implicit operator bool(Object o) => o != null && !(o is Component c ? c.gameObject : o).destroyed;

        // Copies the object with its children and components, points the copy's references to the
        // original's own parts at their copies, places it, wakes it and returns the part of the same kind.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? ((Component)original).gameObject, null, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            var scripts = map.Values.OfType<MonoBehaviour>().ToList();
            foreach (var script in scripts)
                for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(script) is Object part && map.TryGetValue(part, out var own))
                            field.SetValue(script, own);
            foreach (var script in scripts)
                Host.Call(script, "Awake");
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.parentTransform = parent;
            parent?.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components)
            {
                var part = (Component)component.MemberwiseClone();
                part.gameObject = copy;
                if (part is MonoBehaviour script)
                    script.started = false;
                copy.components.Add(part);
                map[component] = part;
            }
            foreach (var child in source.transform.children)
                Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        // Takes effect at the end of the frame, or after t seconds of game time; children go with it.
        // The scripts destroy only GameObjects.
        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            if (obj is GameObject gameObject)
                Host.dying.Add((gameObject, Time.time + t));
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly bool prefab;
        internal readonly List<Component> components = new List<Component>();

        // A prefab stays outside the scene: never updated, found, hit or touched.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { gameObject = this };
            if (!prefab)
                Host.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public Camera camera => (Camera)GetComponent(typeof(Camera));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (!prefab)
                Host.Call(component, "Awake");
            return component;
        }

        public static GameObject FindWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public Animation animation => (Animation)GetComponent(typeof(Animation));

        public Camera camera => gameObject.camera;

        public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        // Calls the method of that name, whatever its visibility, on each script of the object.
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.Send(gameObject, methodName, value);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs to the first yield at once; a WaitForSeconds resumes it after that much game time.
        public void StartCoroutine(IEnumerator routine) => Host.Resume(new Host.Routine { owner = this, steps = routine });
    }

    // Keeps its pose relative to its parent, so children follow their parent's moves and turns.
    public sealed class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        // Setting it keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var worldPosition = position;
                var worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }
}
