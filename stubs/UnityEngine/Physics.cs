// Stand-in of the Unity engine's physics (no engine runs here): every collider is a box in its object's space;
// rays, overlaps, the character controller, rigid bodies, triggers and what a camera sees.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// Always the collider's transform, throwing on a hit with no collider; Unity gives the
        /// attached Rigidbody's transform if there is one, and null when there is no collider.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector3 Center => default;
        internal virtual Vector3 Size => default;

        internal (Vector3 min, Vector3 max) Bounds(Vector3 offset = default) =>
            Physics.Box(corner => transform.TransformPoint(Center + Vector3.Scale(Size / 2, corner)) + offset);

        // Where the ray enters the box, in the box's own space; a ray from inside or leaving it enters nothing.
        internal bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal) {
            var o = transform.InverseTransformPoint(origin);
            var d = transform.InverseTransformPoint(origin + direction) - o;
            var (min, max) = (Center - Size / 2, Center + Size / 2);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            var axis = -1;
            normal = default;
            distance = 0;
            for (var i = 0; i < 3; i++) {
                if (MathF.Abs(d[i]) < 1e-9f) {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                var (t1, t2) = ((min[i] - o[i]) / d[i], (max[i] - o[i]) / d[i]);
                if (MathF.Min(t1, t2) > near) (near, axis) = (MathF.Min(t1, t2), i);
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            if (axis < 0 || near < 0 || near > far) return false;
            var n = Vector3.zero;
            n[axis] = -MathF.Sign(d[axis]);
            (distance, normal) = (near, (transform.rotation * n).normalized);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Vector3 Center => center;
        internal override Vector3 Size => new Vector3(2 * radius, height, 2 * radius);

        // Axis by axis; a step that would end inside a solid collider it was not in already is left out.
        public void Move(Vector3 motion) {
            if (!Live) return;
            for (var i = 0; i < 3; i++) {
                var step = Vector3.zero;
                step[i] = motion[i];
                if (step[i] == 0) continue;
                var (from, to) = (Bounds(), Bounds(step));
                if (!Engine.Active<Collider>().Any(c => !c.isTrigger && c.gameObject != gameObject && Physics.Overlap(to, c.Bounds()) && !Physics.Overlap(from, c.Bounds())))
                    transform.position += step;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Renderer : Behaviour
    {
        public Material material;
        /// <summary>
        /// Only the object's position is tested against a cone of half the camera's field of view,
        /// unlike Unity, which culls the renderer's bounds against each camera's frustum.
        /// </summary>
        public bool isVisible => Live && Engine.Active<Camera>().Any(c =>
            Vector3.Dot(c.transform.forward, (transform.position - c.transform.position).normalized) >= MathF.Cos(c.fieldOfView / 2 * Mathf.Deg2Rad));
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new();

        static IEnumerable<Collider> In(int layerMask) => Engine.Active<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var c in In(layerMask))
                if (c.Raycast(origin, direction, out var t, out var n) && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + direction * t, normal = n, distance = t, collider = c };
            return hitInfo.collider != null;
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => In(layerMask).Any(c => {
            var p = c.transform.InverseTransformPoint(position);
            for (var i = 0; i < 3; i++) p[i] = Mathf.Clamp(p[i], c.Center[i] - c.Size[i] / 2, c.Center[i] + c.Size[i] / 2);
            return Vector3.Distance(c.transform.TransformPoint(p), position) <= radius;
        });

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layermask, QueryTriggerInteraction queryTriggerInteraction) {
            // The rotated query box and each collider are compared only by their axis-aligned
            // world bounds, so rotated boxes can overlap here where Unity's exact test finds no
            // overlap.
            var box = Box(corner => center + orientation * Vector3.Scale(halfExtents, corner));
            return In(layermask).Any(c => (queryTriggerInteraction != QueryTriggerInteraction.Ignore || !c.isTrigger) && Overlap(box, c.Bounds()));
        }

        // The world bounds of a box given by its corners (each corner's axes -1 or 1).
        internal static (Vector3, Vector3) Box(Func<Vector3, Vector3> corner) {
            var points = Enumerable.Range(0, 8).Select(i => corner(new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))).ToList();
            return (points.Aggregate(Vector3.Min), points.Aggregate(Vector3.Max));
        }

        // Faces that only touch do not overlap.
        internal static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            Enumerable.Range(0, 3).All(i => a.min[i] < b.max[i] - 1e-4f && b.min[i] < a.max[i] - 1e-4f);

        // The host's physics step: rigid bodies move, then triggers report who came and went.
        internal static void Step() {
            // Bodies move by their velocity alone, with no gravity, drag or collision response,
            // unlike Unity, where a Rigidbody falls under gravity by default.
            foreach (var body in Engine.Active<Rigidbody>()) if (!body.isKinematic) body.transform.position += body.velocity * Time.deltaTime;
            var colliders = Engine.Active<Collider>();
            var now = new HashSet<(Collider, Collider)>(from t in colliders where t.isTrigger
                from c in colliders where c.gameObject != t.gameObject && (IsBody(t) || IsBody(c)) && Overlap(t.Bounds(), c.Bounds()) select (t, c));
            foreach (var (t, c) in now.Except(touching)) Tell("OnTriggerEnter", t, c);
            foreach (var (t, c) in touching.Except(now)) if (t != null && c != null) Tell("OnTriggerExit", t, c);
            touching = now;
        }

        static bool IsBody(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;

        static void Tell(string message, Collider trigger, Collider other) {
            trigger.gameObject.SendMessage(message, other);
            other.gameObject.SendMessage(message, trigger);
        }
    }
}
