// Stand-in for the Unity engine: colliders, rigidbodies, raycasts against collider bounds, trigger overlap, and cameras.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CameraClearFlags { Skybox = 1 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Collider : Component
    {
        bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody r) return r; return null; }
        }
        protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        protected virtual Vector3 LocalSize { get { return Vector3.one; } }
        public Bounds bounds { get { return Physics.WorldBounds(transform, LocalCenter, LocalSize); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Vector3 LocalCenter { get { return center; } }
        protected override Vector3 LocalSize { get { return size; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public float mass { get; set; } = 1f;
        public RigidbodyInterpolation interpolation { get; set; }
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // The force changes velocity at once. ForceMode.Acceleration falls into the Force
            // branch, so it is divided by mass here, whereas Unity ignores mass for Acceleration.
            if (!isKinematic) velocity += mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass here; Unity scales angular change by the body's inertia
            // tensor, not its mass.
            if (!isKinematic) angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque * Time.fixedDeltaTime / mass;
        }
        public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
        /// <summary>
        /// The position is ignored, so no torque results; Unity also adds the torque from the
        /// point's offset to the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 h = size * 0.5f;
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }

        static IEnumerable<Collider> Active()
        {
            return World.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            float best = distance;
            bool found = false;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // Hits are tested against each collider's world-aligned bounds, not its shape, so
                // a rotated box is hit anywhere inside its enclosing box; Unity tests the
                // collider's actual shape.
                if (c.bounds.IntersectRay(ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hit = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return found;
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            var capsule = new Bounds((start + end) * 0.5f, Vector3.zero);
            capsule.Encapsulate(start);
            capsule.Encapsulate(end);
            capsule.Expand(radius * 2f);
            // Only the axis-aligned box around the capsule is tested against collider bounds, so
            // corners count as overlap; Unity tests the true capsule shape.
            return Active().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(capsule));
        }

        // Sends OnTriggerEnter/OnTriggerExit to both objects when a trigger starts or stops overlapping another collider
        // (one of the two must belong to a rigidbody, and not both to the same one), and to the object of the rigidbody
        // a collider belongs to when that is a parent.
        internal static void Step()
        {
            // A body that is not kinematic moves with its velocity and falls under gravity; nothing stops it.
            foreach (Rigidbody body in World.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>().Where(r => !r.isKinematic && !r.destroyed).ToList())
            {
                if (body.useGravity) body.velocity += gravity * Time.fixedDeltaTime;
                // Only position is integrated here; angularVelocity never rotates the body, while
                // Unity turns it each physics step.
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            List<Collider> all = Active().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (ra != null || rb != null) && ra != rb
                        && a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Notify(pair, "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Notify(pair, "OnTriggerExit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) pair, string message)
        {
            if (pair.a.destroyed || pair.b.destroyed) return;
            World.Send(Receivers(pair.a), message, pair.b, SendMessageOptions.DontRequireReceiver);
            if (!pair.b.destroyed && !pair.a.destroyed) World.Send(Receivers(pair.b), message, pair.a, SendMessageOptions.DontRequireReceiver);
        }

        static GameObject[] Receivers(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            return body == null || body.gameObject == c.gameObject ? new[] { c.gameObject } : new[] { c.gameObject, body.gameObject };
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { return pixelWidth / pixelHeight; } }

        public static Camera main
        {
            get { return World.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; orthographic = other.orthographic; orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; rect = other.rect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfView()
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfView();
            float scale = orthographic ? 1f : v.z;
            Rect r = pixelRect;
            return new Vector3(r.x + (v.x / (half.x * scale) + 1f) * 0.5f * r.width, r.y + (v.y / (half.y * scale) + 1f) * 0.5f * r.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Rect r = pixelRect;
            Vector2 half = HalfView();
            float nx = (s.x - r.x) / r.width * 2f - 1f, ny = (s.y - r.y) / r.height * 2f - 1f;
            float scale = orthographic ? 1f : s.z;
            return transform.position + transform.rotation * new Vector3(nx * half.x * scale, ny * half.y * scale, s.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position);
        }
    }
}
