// Stand-in for the Unity engine (UnityEngine, UnityEngine.AI, UnityEngine.SceneManagement), the
// host that runs the game's scripts. It is not a rebuild: it holds only the members the scripts
// call, and Engine, its own host part, plays frames as Unity does (Awake, Start, physics, Update,
// coroutines, LateUpdate). Colliders are spheres, agents walk straight, nothing is rendered, and
// what a person would see or hear is printed as one line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => ((Vector3)this).magnitude;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static float Angle(Vector2 a, Vector2 b) => Vector3.Angle(a, b);
        public static Vector2 ClampMagnitude(Vector2 v, float max) => Vector3.ClampMagnitude(v, max);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (Vector3)a == (Vector3)b;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object o) => o is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 Num => new N.Vector3(x, y, z);
        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => Num.Length();
        public float sqrMagnitude => Num.LengthSquared();
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a.Num, b.Num);
        public static float Angle(Vector3 a, Vector3 b) {
            float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
            return d < 1e-15f ? 0 : MathF.Acos(Math.Clamp(N.Vector3.Dot(a.Num, b.Num) / d, -1, 1)) * Mathf.Rad2Deg;
        }
        public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.Num + b.Num);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.Num - b.Num);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.Num * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.Num / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => Num.GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        internal N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        // Unity's order, z then x then y, is System.Numerics' roll, pitch, yaw.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion LookRotation(Vector3 f) => f == Vector3.zero ? identity
            : Euler(-MathF.Asin(f.normalized.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        internal static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.Num, r.q));
        public Vector3 eulerAngles {
            get {
                Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
                static float Deg(float rad) => (rad * Mathf.Rad2Deg % 360 + 360) % 360;
                return new Vector3(Deg(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Deg(MathF.Atan2(f.x, f.z)), Deg(MathF.Atan2(r.y, u.y)));
            }
        }
    }

    public static class Mathf {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI, Infinity = float.PositiveInfinity;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Screen {
        /// <summary>
        /// A fixed 1920 by 1080, unlike Unity, where Screen reports the current display size.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class Application {
        /// <summary>
        /// Only prints and sets Engine.HasQuit, which ends Game.Main's loop; Unity closes the
        /// player.
        /// </summary>
        public static void Quit() { Engine.Print("Application quits"); Engine.HasQuit = true; }
        /// <summary>
        /// Only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("Opens " + url);
    }

    public class Object {
        public string name;
    }

    public class GameObject : Object {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Engine.Objects.Add(this); }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is called as in Unity, and a newly active
        /// object's scripts get Awake at the next Engine.Frame.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component, new() {
            // The new component is only listed; Awake and Start wait for Engine.Frame, whereas
            // Unity calls Awake at once on an active object.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
        /// <summary>
        /// Engine.Send ignores whether the object is active, so this reaches inactive objects,
        /// which Unity's SendMessage does not.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            if (!Engine.Send(this, methodName, value)) Engine.Print($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 position {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Transform parent {
            get => parentTransform;
            set {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
        public Transform GetChild(int index) => children[index];
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int phase, frame;
        internal float resumeAt;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started;
        public Coroutine StartCoroutine(IEnumerator routine) {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.Step(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null) {
            MethodInfo m = GetType().GetMethod(methodName, Engine.Methods);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForFixedUpdate { }
    public class WaitForEndOfFrame { }

    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }
    public class HideInInspector : Attribute { }

    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.GetValueOrDefault(property);
    }

    public static class RenderSettings {
        public static Material skybox;
    }

    public class Renderer : Component {
        public Material material = new Material("Material");
    }

    public class Camera : Behaviour {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Collider : Component {
        bool on = true;
        public bool isTrigger;
        public float radius = 0.5f;
        // As in Unity, a disabled collider leaves its contacts, so enabling it again enters anew.
        public bool enabled { get => on; set { on = value; if (!on) Engine.Forget(this); } }
        internal bool Live => enabled && gameObject.activeInHierarchy;
        internal bool Touches(Vector3 center, float r) => Vector3.Distance(transform.position, center) <= radius + r;
    }
    public class SphereCollider : Collider { }
    public class BoxCollider : Collider { }
    public class CapsuleCollider : Collider { }

    /// <summary>
    /// No gravity and no collision response: Engine.Frame only moves a non-kinematic body by its
    /// velocity, whereas a default Rigidbody in Unity falls.
    /// </summary>
    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics {
        static IEnumerable<Collider> InMask(int mask) =>
            Engine.Components<Collider>().Where(c => c.Live && (mask & 1 << c.gameObject.layer) != 0);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            InMask(layerMask).Where(c => c.Touches(position, radius)).ToArray();
        // A ray that starts inside a sphere does not hit it, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            InMask(layerMask).Any(c => {
                Vector3 d = direction.normalized, to = c.transform.position - origin;
                float along = N.Vector3.Dot(to.Num, d.Num), miss = to.sqrMagnitude - along * along;
                float hit = along - MathF.Sqrt(c.radius * c.radius - miss);
                return miss <= c.radius * c.radius && hit >= 0 && hit <= maxDistance;
            });
    }

    public class Animator : Behaviour {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        // The state each layer plays; with no controller nothing changes it but the host.
        public readonly string[] states = { "", "" };
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// The id is stored under its decimal text, a key apart from the name, unlike Unity, where
        /// the id is the name's hash and both set the same parameter.
        /// </summary>
        public void SetBool(int id, bool value) => parameters[id.ToString()] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetFloat(int id, float value) => parameters[id.ToString()] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays true until ResetTrigger, as no transition consumes it the way one
        /// would in Unity.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(states[layerIndex]);
    }

    public struct AnimatorStateInfo {
        readonly string name;
        internal AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string name) => this.name == name;
    }

    public class AudioClip : Object {
        /// <summary>
        /// Every clip lasts 1 second here, which sets how long isPlaying stays true; Unity uses the
        /// clip's real length.
        /// </summary>
        public float length = 1;
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour {
        public float volume = 1;
        float playingUntil = -1;
        public bool isPlaying => Time.time < playingUntil;
        public void PlayOneShot(AudioClip clip) {
            if (AudioListener.pause) return;
            playingUntil = Math.Max(playingUntil, Time.time + clip.length);
            Engine.Print($"{gameObject.name} plays {clip.name}");
        }
    }

    public static class AudioListener {
        public static bool pause;
    }

    /// <summary>
    /// The host's side of the stand-in, not Unity's API: the objects of the loaded scene, the
    /// scene builders, and the frame step.
    /// </summary>
    public static class Engine {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool HasQuit;
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static string sceneToLoad;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frame, phase = 3;

        public static void Print(string line) => Console.WriteLine(line);

        internal static IEnumerable<GameObject> Active() => Objects.Where(g => g.activeInHierarchy);
        internal static List<T> Components<T>() => Objects.SelectMany(g => g.components).OfType<T>().ToList();

        public static void Load(string scene) {
            Objects.Clear();
            coroutines.Clear();
            touching.Clear();
            Scenes[scene]();
        }

        /// <summary>Plays one frame of the given real seconds, scaled by Time.timeScale.</summary>
        public static void Frame(float seconds) {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            phase = 0;
            foreach (var b in Components<MonoBehaviour>().Where(b => !b.awoken && b.gameObject.activeInHierarchy)) {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in Components<MonoBehaviour>().Where(b => b.awoken && !b.started && Runs(b))) {
                b.started = true;
                Call(b, "Start");
            }
            // Physics moves once per frame by that frame's deltaTime and no FixedUpdate is called,
            // unlike Unity's fixed-timestep steps.
            foreach (var body in Components<Rigidbody>().Where(r => !r.isKinematic && r.gameObject.activeInHierarchy))
                body.transform.position += body.velocity * Time.deltaTime;
            foreach (var agent in Components<AI.NavMeshAgent>().Where(Runs))
                agent.Walk(Time.deltaTime);
            Triggers();
            Resume();
            foreach (var name in new[] { "Update", "LateUpdate" }) {
                phase++;
                foreach (var b in Components<MonoBehaviour>().Where(b => b.started)) if (Runs(b)) Call(b, name);
                Resume();
            }
            phase = 3;
            if (sceneToLoad != null) {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        static bool Runs(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Call(MonoBehaviour b, string name) {
            MethodInfo m = b.GetType().GetMethod(name, Methods, Type.EmptyTypes);
            if (m != null) Invoke(() => m.Invoke(b, null));
        }

        static void Invoke(Action call) {
            try {
                call();
            } catch (Exception e) {
                e = e is TargetInvocationException t ? t.InnerException : e;
                Print($"{e.GetType().Name}: {e.Message}");
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of the object; false when none has it.</summary>
        internal static bool Send(GameObject target, string name, object value) {
            bool found = false;
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) {
                MethodInfo m = b.GetType().GetMethods(Methods).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (m == null) continue;
                found = true;
                Invoke(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }));
            }
            return found;
        }

        static void Triggers() {
            var colliders = Components<Collider>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed for trigger messages here, unlike Unity, which sends
                    // them only when one of the pair has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Touches(b.transform.position, b.radius))
                        now.Add((a, b));
                }
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p))) Meet("OnTriggerEnter", a, b);
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live)) Meet("OnTriggerExit", a, b);
        }

        internal static void Forget(Collider c) => touching.RemoveWhere(p => p.Item1 == c || p.Item2 == c);

        static void Meet(string message, Collider a, Collider b) {
            Send(a.gameObject, message, b);
            Send(b.gameObject, message, a);
        }

        // Resumes each coroutine whose wait ends in this phase of this frame.
        static void Resume() {
            foreach (var c in coroutines.ToList())
                if (c.phase == phase && c.frame <= frame && Time.time >= c.resumeAt) {
                    coroutines.Remove(c);
                    if (c.owner.gameObject.activeInHierarchy) Step(c);
                }
        }

        internal static void Step(Coroutine c) {
            bool more = false;
            Invoke(() => more = c.routine.MoveNext());
            if (!more) return;
            object wait = c.routine.Current;
            c.phase = wait is WaitForFixedUpdate ? 0 : wait is WaitForEndOfFrame ? 2 : 1;
            c.frame = c.phase > phase ? frame : frame + 1;
            c.resumeAt = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
            coroutines.Add(c);
        }
    }
}

namespace UnityEngine.AI {

    public class NavMeshAgent : Behaviour {
        public float speed, stoppingDistance;
        public bool isStopped;
        Vector3? destination;
        /// <summary>
        /// Always succeeds and takes effect at once, where Unity returns false when the destination
        /// cannot be set.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public bool Warp(Vector3 position) { transform.position = position; return true; }

        // Walks straight toward the destination, facing the way it goes, and halts within stoppingDistance.
        internal void Walk(float seconds) {
            if (isStopped || destination == null) return;
            Vector3 way = destination.Value - transform.position;
            float step = Math.Min(speed * seconds, way.magnitude - stoppingDistance);
            if (step <= 0) return;
            transform.position += way.normalized * step;
            transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        }
    }

    public struct NavMeshHit {
        public Vector3 position;
    }

    public static class NavMesh {
        // No mesh: every point is on it.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
        public static int GetAreaFromName(string areaName) => areaName == "Walkable" ? 0 : -1;
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        public static void LoadScene(string sceneName) {
            Engine.Print("Loads scene " + sceneName);
            Engine.sceneToLoad = sceneName;
        }
    }
}
