// Stand-in for the Unity engine's objects and components: only what the scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool IsDestroyed => destroyed;

        /// <summary>
        /// A destroyed object tests false, as a missing one does.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.IsDestroyed;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
            {
                Engine.Later(t, () => Destroy(obj));
            }
            else if (obj)
            {
                // Marked destroyed at once, whereas Unity's Destroy waits until after the current
                // Update loop.
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Copies only the name, tag, position and rotation, whereas Unity's Instantiate also
        /// clones every component and child.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Destroying a parent destroys its children too.
        /// </summary>
        internal override bool IsDestroyed => destroyed || (transform.parent != null && !transform.parent);

        public GameObject gameObject => this;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o && o.activeSelf && o.name == name);

        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();

        /// <summary>
        /// Adds the component and runs its Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            // Awake runs here even on an inactive object, whereas Unity waits until the object is
            // first activated.
            Engine.Call(component, "Awake");
            return component;
        }

        /// <summary>
        /// A missing method raises no error here, whereas Unity's default SendMessage logs one.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal override bool IsDestroyed => destroyed || !gameObject;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field, so moving a parent doesn't move its children as it does in Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;

        /// <summary>
        /// A world direction in this transform's own space.
        /// </summary>
        public Vector3 InverseTransformDirection(Vector3 direction) => new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * direction;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the coroutine to its first yield now; the frame loop goes on with it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);

        public void Invoke(string methodName, float time) => Engine.Later(time, () => Engine.Call(this, methodName));
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints
    {
        None,
        FreezeRotation
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The state last played.
        /// </summary>
        public string state;
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public void Play(string stateName) => state = stateName;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.GetValueOrDefault(name);
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
