// Stand-in for the Unity engine, not Unity itself: objects, components, transforms and behaviours,
// with only the members that the game's scripts, Play/ and the DOTween stand-in call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = ReferenceEquals(a, null) || a.destroyed;
            bool bGone = ReferenceEquals(b, null) || b.destroyed;
            return (aGone && bGone) || ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            return Engine.Clone(original, parent, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, null, position);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        /// <summary>
        /// A Component target fails the cast and throws here, while Unity also accepts a component
        /// and keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return Engine.SceneComponents<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        internal bool asset;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Prefabs are assets: never active, so they get no messages and no search finds them.
        /// </summary>
        public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.Awaken(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Activate(this, value);
        }

        /// <summary>
        /// A tag that was never defined gives an empty array in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Inactive objects are searched too, unlike Unity, whose default GetComponentInChildren
        /// skips them.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null) found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;
        Transform parentTransform;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// World position: children move with their parent.
        /// </summary>
        public Vector3 position
        {
            // Only parent positions add up: parent scale and rotation are ignored, unlike Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake;
        internal bool started;
        internal readonly List<Routine> routines = new List<Routine>();

        /// <summary>
        /// Runs the routine to its first yield now; the engine resumes it once per frame when due.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine running = new Routine { body = routine };
            routines.Add(running);
            Resume(running);
        }

        internal void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = Time.frameCount + 1;
            // Any other yielded value, such as a nested IEnumerator, waits just one frame here,
            // while Unity waits for it to finish.
            routine.at = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        internal void TickRoutines()
        {
            foreach (Routine routine in routines.ToList())
            {
                if (routines.Contains(routine) && Time.frameCount >= routine.frame && Time.time >= routine.at)
                {
                    Resume(routine);
                }
            }
        }
    }

    internal class Routine
    {
        public IEnumerator body;
        public int frame;
        public float at;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
