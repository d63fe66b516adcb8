// Plain stand-in for the Unity engine: objects, components, the transform hierarchy and scripts.
// Nothing is drawn; Engine (Engine.cs) runs the scripts' lifecycle, coroutines and frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Copies the object with its children and components; references into the original's
        /// hierarchy point at the matching copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Copy(original);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool live = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Transform newTransform = new Transform();
            newTransform.owner = this;
            components.Add(newTransform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Runs Awake (first time), OnEnable and queues Start on activation in the hierarchy, or
        /// OnDisable and the end of coroutines on deactivation, for this object and its children.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            Engine.ActivityChanged(this);
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                {
                    return (T)(object)components[i];
                }
            }
            return default(T);
        }

        /// <summary>
        /// This object first, then its children depth first; inactive ones are searched too.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            for (int i = 0; i < transform.children.Count; i++)
            {
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// UI components turn the object's Transform into a RectTransform, as the engine does.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type.Namespace == "UnityEngine.UI")
            {
                if (!(transform is RectTransform))
                {
                    RectTransform rectTransform = new RectTransform();
                    rectTransform.owner = this;
                    transform.MoveTo(rectTransform);
                    components[0] = rectTransform;
                }
                if (type == typeof(RectTransform))
                {
                    return transform;
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Engine.Register(component);
            MonoBehaviour script = component as MonoBehaviour;
            if (script != null && activeInHierarchy)
            {
                Engine.Enable(script);
            }
            return component;
        }

        public static GameObject FindWithTag(string tag)
        {
            for (int i = 0; i < Engine.objects.Count; i++)
            {
                if (Engine.objects[i].tag == tag && Engine.objects[i].activeInHierarchy)
                {
                    return Engine.objects[i];
                }
            }
            return null;
        }

        /// <summary>
        /// By name, or by a "Parent/Child" path that starts at an object of the first name. Inactive
        /// objects are found too, so that the host can look at hidden windows.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            for (int i = 0; i < Engine.objects.Count; i++)
            {
                Transform found = Engine.objects[i].name == path[0] ? Engine.objects[i].transform : null;
                for (int j = 1; j < path.Length && found != null; j++)
                {
                    Transform parent = found;
                    found = null;
                    for (int k = 0; k < parent.children.Count; k++)
                    {
                        if (parent.children[k].gameObject.name == path[j])
                        {
                            found = parent.children[k];
                            break;
                        }
                    }
                }
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i] is T)
                {
                    found.Add((T)(object)components[i]);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the named method, public or private, on every script of this active object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            Component[] current = components.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                MonoBehaviour script = current[i] as MonoBehaviour;
                if (script != null && !script.destroyed)
                {
                    Engine.Call(script, methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    /// <summary>
    /// Position and z rotation in the hierarchy; scale is always one. Euler angles are kept in
    /// [0, 360), as the engine reports them.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 local;
        private Vector3 euler;
        private Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return local; }
            set { local = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + Turn(local, parentTransform.Angle); }
            set { local = parentTransform == null ? value : Turn(value - parentTransform.position, -parentTransform.Angle); }
        }

        public Vector3 localEulerAngles
        {
            get { return euler; }
            set { euler = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Vector3 up
        {
            get { return Turn(Vector3.up, Angle); }
        }

        private float Angle
        {
            get { return (parentTransform == null ? 0f : parentTransform.Angle) + euler.z; }
        }

        /// <summary>
        /// Keeps the world position and rotation, and wakes or disables the object where its
        /// activity in the hierarchy changes.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            float angle = Angle;
            Attach(newParent);
            position = world;
            euler.z = Wrap(angle - (newParent == null ? 0f : newParent.Angle));
            Engine.ActivityChanged(gameObject);
        }

        internal void Attach(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        internal void CopyPlace(Transform from)
        {
            local = from.local;
            euler = from.euler;
        }

        internal void MoveTo(Transform other)
        {
            other.CopyPlace(this);
            other.parentTransform = parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            other.children = children;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].parentTransform = other;
            }
        }

        private static Vector3 Turn(Vector3 v, float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        private static float Wrap(float degrees)
        {
            degrees = degrees % 360f;
            if (degrees < 0f)
            {
                degrees += 360f;
            }
            return degrees > 359.9999f ? 0f : degrees;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool startPending;

        /// <summary>
        /// Runs the named method's body at once up to its first yield; StopCoroutine with the
        /// same name ends it.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, null, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutine(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool stopped;
        internal int waitKind;
        internal double resumeAt;
    }

    /// <summary>
    /// Waits in game time, which stands still while Time.timeScale is 0.
    /// </summary>
    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
