// Stands in for Unity's engine: objects, components and the scripts' base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class Object {
        public string name;

        public static Object Instantiate(Object original) {
            return Engine.Clone((GameObject)original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject copy = (GameObject)Instantiate(original);
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Only marks the object: the frame takes it out of the scene, with its children, at its end.
        /// </summary>
        public static void Destroy(Object obj) {
            ((GameObject)obj).marked = true;
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal bool marked;

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; private set; }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        internal bool live { get { return inScene && !marked; } }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component) {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
        }
    }

    public class Component : Object {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public AudioSource audio { get { return gameObject.audio; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy() {
            Component copy = (Component)MemberwiseClone();
            copy.awoken = false;
            copy.started = false;
            return copy;
        }
    }

    public class MonoBehaviour : Component {
        public Coroutine StartCoroutine(IEnumerator routine) {
            return Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Holds the world position; moving a transform moves its children along.
    /// </summary>
    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 worldPosition;
        private Transform parentTransform;

        public Vector3 position {
            get { return worldPosition; }
            set { Move(value - worldPosition); }
        }

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add(this);
                }
            }
        }

        public IEnumerator GetEnumerator() {
            return children.GetEnumerator();
        }

        private void Move(Vector3 shift) {
            worldPosition = worldPosition + shift;
            foreach (Transform child in children) {
                child.Move(shift);
            }
        }
    }

    public class Camera : Component {
        public Color backgroundColor;

        public static Camera main { get { return Engine.Live<Camera>().FirstOrDefault(); } }
    }

    public class AudioSource : Component {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() {
            if (clip != null) {
                isPlaying = true;
            }
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class AudioClip : Object {
    }

    public class Font : Object {
    }

    public class HideInInspectorAttribute : Attribute {
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal float since;
    }
}
