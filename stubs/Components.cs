// Stand-in for the Unity engine's built-in components: physics (plain boxes, no dynamics),
// rendering (remembered, never drawn), animation, sound and the camera.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine {
    public class Rigidbody : Component {
        /// <summary>
        /// Kinematic and without gravity by default in this stub, where Unity starts a Rigidbody
        /// dynamic with gravity on.
        /// </summary>
        public bool isKinematic = true;
        public bool useGravity;
        /// <summary>
        /// Does nothing in this stub; Unity adds the force to the body in the simulation.
        /// </summary>
        public void AddForce (Vector3 force) { }
        public void MovePosition (Vector3 position) { transform.position = position; }
        public void MoveRotation (Quaternion rotation) { transform.rotation = rotation; }
    }

    public class Collider : Component {
        public bool isTrigger;
        internal virtual (Vector3 min, Vector3 max) Bounds () => (transform.position, transform.position);
    }

    public class BoxCollider : Collider {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // The eight corners through the transform, taken as an axis-aligned box.
        internal override (Vector3 min, Vector3 max) Bounds () => Physics.Box(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size) / 2, transform.rotation);
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public static class Physics {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

        internal static (Vector3 min, Vector3 max) Box (Vector3 center, Vector3 half, Quaternion rotation) {
            Vector3 min = center, max = center;
            for (int i = 0; i < 8; i++) {
                Vector3 c = center + rotation * new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
                max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
            }
            return (min, max);
        }

        static bool Overlap ((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        static IEnumerable<Collider> Active (int layerMask) =>
            Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0).SelectMany(o => o.components.OfType<Collider>());

        public static bool Raycast (Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast (Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            Vector3 d = direction.normalized;
            foreach (Collider c in Active(layerMask)) {
                var (min, max) = c.Bounds();
                // A box that contains the origin gives near 0 and counts as a hit at distance 0,
                // whereas Unity's raycasts do not detect colliders the ray starts inside.
                float near = 0, far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
                for (int i = 0; i < 3 && near <= far; i++) {
                    if (Math.Abs(dir[i]) < 1e-6f) {
                        if (o[i] < lo[i] || o[i] > hi[i]) {
                            far = -1;
                        }
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < hitInfo.distance) {
                    hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool CheckBox (Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask, QueryTriggerInteraction queryTriggerInteraction) {
            var box = Box(center, halfExtents, orientation);
            return Active(layermask).Any(c => !(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) && Overlap(box, c.Bounds()));
        }

        static Transform Root (Transform t) => t.parent == null ? t : Root(t.parent);

        // After FixedUpdate: trigger messages for every pair under different roots, one a trigger.
        internal static void Step () {
            // No Rigidbody is required here, unlike Unity, which sends trigger messages only when
            // at least one of the pair has a Rigidbody.
            var colliders = Active(~0).Select(c => (c, box: c.Bounds(), root: Root(c.transform))).ToList();
            var now = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++) {
                for (int j = i + 1; j < colliders.Count; j++) {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.root != b.root && (a.c.isTrigger || b.c.isTrigger) && Overlap(a.box, b.box)) {
                        now[(Math.Min(a.c.id, b.c.id), Math.Max(a.c.id, b.c.id))] = (a.c, b.c);
                    }
                }
            }
            var before = new Dictionary<(int, int), (Collider, Collider)>(touching);
            touching.Clear();
            foreach (var pair in now) {
                touching[pair.Key] = pair.Value;
            }
            foreach (var pair in now) {
                Trigger(before.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value);
            }
            foreach (var pair in before.Where(p => !now.ContainsKey(p.Key))) {
                Trigger("OnTriggerExit", pair.Value);
            }
        }

        static void Trigger (string message, (Collider a, Collider b) pair) {
            Engine.SendAll(pair.a.gameObject, message, pair.b);
            Engine.SendAll(pair.b.gameObject, message, pair.a);
        }

        internal static void Clear () => touching.Clear();
    }

    public class Renderer : Component {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer {
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class TextMesh : Component {
        public string text = "";
    }

    public class AnimationState {
        public string name;
        public float length = 0.5f;
        public float speed = 1;
        public float time;
        // A method called on the object's scripts when the clip ends.
        public string eventName;
        internal AnimationState Copy () => (AnimationState)MemberwiseClone();
    }

    public class Animation : Component {
        public string clip;
        public bool playAutomatically;
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        internal AnimationState current;
        public string lastPlayed { get; private set; }

        public AnimationState this[string name] {
            get {
                // An unknown name makes and returns a new 0.5 s state, so Play with any name
                // succeeds; Unity's indexer returns null and Play returns false for a clip the
                // Animation lacks.
                if (!states.TryGetValue(name, out AnimationState state)) {
                    state = states[name] = new AnimationState { name = name };
                }
                return state;
            }
        }

        public bool isPlaying => current != null;

        public AnimationState AddClip (string name, float length, string eventName = null) {
            AnimationState state = this[name];
            state.length = length;
            state.eventName = eventName;
            clip ??= name;
            return state;
        }

        public bool Play () => Play(clip);
        public bool Play (string animation) {
            if (animation == null || !gameObject.activeInHierarchy) {
                return false;
            }
            current = this[animation];
            current.time = 0;
            lastPlayed = animation;
            return true;
        }

        internal void Advance (float deltaTime) {
            if (current == null) {
                return;
            }
            current.time += deltaTime;
            if (current.time >= current.length / Math.Abs(current.speed)) {
                AnimationState ended = current;
                current = null;
                if (ended.eventName != null) {
                    Engine.SendAll(gameObject, ended.eventName);
                }
            }
        }

        internal override void CopiedFrom (Component original) {
            states = ((Animation)original).states.ToDictionary(s => s.Key, s => s.Value.Copy());
        }
    }

    public struct AnimatorStateInfo {
        public float normalizedTime;
    }

    public class Animator : Component {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        double started;
        public string state { get; private set; }

        public void SetFloat (string name, float value) { floats[name] = value; }
        public void Play (string stateName) {
            state = stateName;
            started = Time.time;
        }
        /// <summary>
        /// normalizedTime here is seconds since Play, ignoring the layer and clip length, while
        /// Unity gives the fraction of the state's length played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) => new AnimatorStateInfo { normalizedTime = (float)(Time.time - started) };
    }

    public class AudioClip : Object {
        public AudioClip (string name) { this.name = name; }
    }

    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, which nothing here clears, so isPlaying stays true past the clip's
        /// length, unlike Unity.
        /// </summary>
        public void Play () { isPlaying = true; }
    }

    public static class AudioListener {
        public static float volume = 1;
    }

    public class Camera : Component {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        // The screen is 100 px a world unit, its centre on the camera, rays along its forward.
        public Ray ScreenPointToRay (Vector3 pos) => new Ray(transform.position
            + transform.right * ((pos.x - Screen.width / 2) / 100f) + transform.up * ((pos.y - Screen.height / 2) / 100f), transform.forward);

        public Vector3 WorldToScreenPoint (Vector3 position) {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2 + Vector3.Dot(d, transform.right) * 100, Screen.height / 2 + Vector3.Dot(d, transform.up) * 100, Vector3.Dot(d, transform.forward));
        }
    }
}
