// Stand-in for Unity's engine API: objects, components and transforms in one live scene, and the
// host's side of it (the frame loop that sends the behaviours their messages, and its input).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        /// <summary>
        /// Removes the object at once; Unity destroys it only after the current frame's update
        /// loop.
        /// </summary>
        public static void Destroy(Object obj) { obj.Remove(); }

        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        // The copy sits at the root, at the given place.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform copyTransform = copy is GameObject copyObject ? copyObject.transform : (copy as Component).transform;
            copyTransform.position = position;
            copyTransform.rotation = rotation;
            return copy;
        }

        internal virtual void Remove() { destroyed = true; }
        internal virtual Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponent(typeof(Transform));
            Host.objects.Add(this);
        }

        public Transform transform { get; }

        public Component AddComponent(Type componentType)
        {
            // Neither Awake nor OnEnable is ever sent here; Unity calls them as the component is
            // added.
            Component component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        /// <summary>
        /// includeInactive is not read, since objects here have no active state; Unity leaves out
        /// inactive children when it is false.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component =>
            components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag).ToArray();

        internal override void Remove()
        {
            base.Remove();
            Host.objects.Remove(this);
            transform.parent?.children.Remove(transform);
            components.ForEach(component => component.destroyed = true);
            transform.children.ToList().ForEach(child => child.gameObject.Remove());
        }

        /// <summary>
        /// The copy takes the original's local position and rotation as its world ones; Unity's
        /// Instantiate gives a root copy the original's world position and rotation.
        /// </summary>
        internal override Object Copy() => Duplicate(name + "(Clone)", null);

        GameObject Duplicate(string copyName, Transform copyParent)
        {
            GameObject copy = new GameObject(copyName) { tag = tag };
            copy.transform.parent = copyParent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Where(c => !(c is Transform)))
                copy.components.Add(component.CopyTo(copy));
            foreach (Transform child in transform.children)
                child.gameObject.Duplicate(child.name, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal override void Remove()
        {
            base.Remove();
            gameObject.components.Remove(this);
        }

        // Copies the whole object and hands back the copy's matching component.
        internal override Object Copy() => ((GameObject)gameObject.Copy()).components[gameObject.components.IndexOf(this)];

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
                behaviour.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // A new parent keeps the world position and rotation.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                // localScale is left as it was, whereas Unity also adjusts it to keep the world
                // scale.
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 point) => localToWorldMatrix.MultiplyPoint3x4(point);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        // Finds a descendant by a path of names such as "a/b/c".
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                found = found?.children.Find(child => child.name == part);
            return found;
        }
    }

    /// <summary>
    /// The host's side: the scene's live objects, the frame loop, and input for the next frame.
    /// </summary>
    public static class Host
    {
        public static readonly List<GameObject> objects = new List<GameObject>();

        static readonly string[] frameMessages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDrawGizmos" };

        // A behaviour added during a frame gets its Start at the next frame, before any other call.
        public static void RunFrame(float deltaTime = 0.02f)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (string message in frameMessages)
                foreach (MonoBehaviour behaviour in LiveBehaviours().Where(b => b.started))
                    Send(behaviour, message);
            Time.time += deltaTime;
            Input.keys.Clear();
            Input.mouseButtons.Clear();
        }

        public static void PressKey(KeyCode key) { Input.keys.Add(key); }
        public static void PressMouseButton(int button) { Input.mouseButtons.Add(button); }
        public static void ClearScene() { objects.ToList().ForEach(o => o.Remove()); }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList().Where(b => !b.destroyed);

        static void Send(MonoBehaviour behaviour, string message) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
}
