// Stand-in for the Unity engine: the scene's objects, their components and transforms, as the scripts use them.
// A transform keeps its rotation but doesn't turn positions by it: nothing is drawn, and the scripts turn only
// their riders, which walk by world position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        static bool gone(Object obj) => obj is null || obj.destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || gone(a) && gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.scene.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }

        // Copies the prefab with its components and children into the scene, then wakes the copy's scripts.
        public static GameObject Instantiate(GameObject original)
        {
            GameObject clone = copy(original);
            foreach (MonoBehaviour script in clone.tree().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                script.send("Awake");
            return clone;
        }

        static GameObject copy(GameObject original)
        {
            GameObject clone = new GameObject();
            clone.transform.position = original.transform.position;
            clone.transform.eulerAngles = original.transform.eulerAngles;
            foreach (Component component in original.components)
                clone.add((Component)component.MemberwiseClone());
            foreach (Transform child in original.transform.children)
                copy(child.gameObject).transform.parent = clone.transform;
            return clone;
        }

        // Takes the object and its children out of the scene; their coroutines end with them.
        public static void Destroy(GameObject obj)
        {
            obj.transform.parent = null;
            foreach (GameObject g in obj.tree().ToArray())
            {
                GameObject.scene.Remove(g);
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();

        public Transform transform { get; }

        // With inScene false it is a prefab: an asset kept out of the running scene, for Instantiate to copy.
        public GameObject(bool inScene = true)
        {
            transform = new Transform { gameObject = this };
            if (inScene)
                scene.Add(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)add(new T());
        }

        internal Component add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> tree()
        {
            return transform.children.SelectMany(c => c.gameObject.tree()).Prepend(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            return gameObject.tree().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Transform : Component
    {
        Vector3 localPosition;
        Transform up;
        internal List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles;

        public Vector3 position
        {
            get { return up is null ? localPosition : up.position + localPosition; }
            set { localPosition = up is null ? value : value - up.position; }
        }

        // A child moves with its parent; setting the parent keeps the world position.
        public Transform parent
        {
            get { return up; }
            set
            {
                Vector3 world = position;
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
                position = world;
            }
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

        public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
    }
}
