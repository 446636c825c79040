// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform and
// MonoBehaviour. Run-time work (messages, coroutines, destroys) is handed to StandIn.Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine {
    /// <summary>
    /// No == operator or bool conversion is defined, so a destroyed object still compares unequal
    /// to null. In Unity a destroyed object equals null.
    /// </summary>
    public class Object {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static GameObject Instantiate (GameObject original) =>
            Engine.Clone(original, original.transform.position, original.transform.rotation);
        public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) =>
            Engine.Clone(original, position, rotation);

        public static void Destroy (Object obj) {
            if (obj != null) {
                Engine.destroyQueue.Add(obj);
            }
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject () : this("New Game Object") { }
        public GameObject (string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public T GetComponent<T> () where T : class => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T> () where T : class => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T> () where T : class {
            List<T> found = new List<T>();
            if (activeInHierarchy) {
                Collect(transform, found);
            }
            return found.ToArray();
        }

        static void Collect<T> (Transform t, List<T> found) where T : class {
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children.Where(c => c.gameObject.activeSelf)) {
                Collect(child, found);
            }
        }

        public T AddComponent<T> () where T : Component => (T)Engine.AddComponent(this, typeof(T));

        public void SetActive (bool value) {
            if (activeSelf != value) {
                activeSelf = value;
                Engine.Refresh(this);
            }
        }

        public static GameObject FindGameObjectWithTag (string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub. Unity throws an exception
        /// for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag (string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T> () where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T> () where T : class => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T> () where T : class => gameObject.GetComponentsInChildren<T>();

        // Called on a copy made by Instantiate, after its public fields are set.
        internal virtual void CopiedFrom (Component original) { }
    }

    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild (int index) => children[index];

        public Vector3 position {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint (Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint (Vector3 p) {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        // Keeps the world position, rotation and scale, as Unity does.
        public void SetParent (Transform newParent) {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(newParent);
            position = pos;
            rotation = rot;
            Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            Engine.Refresh(gameObject);
        }

        internal void Attach (Transform newParent) {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public void Translate (Vector3 translation) { position += rotation * translation; }
        public void Rotate (Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers); }
        public void LookAt (Vector3 worldPosition) {
            if (worldPosition != position) {
                rotation = Quaternion.LookRotation(worldPosition - position);
            }
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started, live;

        /// <summary>
        /// These return nothing here. Unity's StartCoroutine returns a Coroutine that can be
        /// yielded or passed to StopCoroutine.
        /// </summary>
        public void StartCoroutine (IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        public void StartCoroutine (string methodName) => StartCoroutine(methodName, null);
        public void StartCoroutine (string methodName, object value) {
            object[] args = value == null ? new object[0] : new[] { value };
            Engine.StartRoutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, args), methodName);
        }
        public void StopCoroutine (string methodName) => Engine.StopRoutines(this, methodName);
        public void Invoke (string methodName, float time) => Engine.Later(this, methodName, time);
    }
}
