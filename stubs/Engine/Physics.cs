// Stand-in for the engine's physics: rigidbodies moved by velocity and drag and stopped by walls, colliders tested as world-space boxes for triggers and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionY = 4,
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0
    }

    public class Rigidbody : Component
    {
        private Vector3 pendingForce;

        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        /// <summary>
        /// Only FreezePositionY has an effect in this stub: bodies never rotate, so the rotation
        /// flags change nothing.
        /// </summary>
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 velocity { get; set; }

        // The force acts over the next physics step.
        public void AddForce(Vector3 force)
        {
            pendingForce = pendingForce + force;
        }

        internal void Step(float dt, List<(Vector3 min, Vector3 max)> walls)
        {
            if (isKinematic)
            {
                pendingForce = Vector3.zero;
                return;
            }
            // No gravity is added in this stub, unlike Unity, where a rigidbody with useGravity,
            // which is on by default, falls.
            Vector3 v = velocity + pendingForce * (dt / mass);
            pendingForce = Vector3.zero;
            v = v * (1f / (1f + drag * dt));
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if (v.x == 0f && v.y == 0f && v.z == 0f)
            {
                velocity = v;
                return;
            }
            // Axis by axis, a move that takes one of the body's solid colliders deeper into a wall is not made.
            var own = new List<(Vector3 min, Vector3 max)>();
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                if (c.enabled && !c.isTrigger && c.Body() == this)
                {
                    c.WorldBox(out Vector3 min, out Vector3 max);
                    own.Add((min, max));
                }
            }
            Vector3 moved = Vector3.zero;
            Vector3[] steps = { new Vector3(v.x * dt, 0f, 0f), new Vector3(0f, v.y * dt, 0f), new Vector3(0f, 0f, v.z * dt) };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Physics.Blocked(own, moved, steps[axis], axis, walls))
                    v = new Vector3(axis == 0 ? 0f : v.x, axis == 1 ? 0f : v.y, axis == 2 ? 0f : v.z);
                else
                    moved = moved + steps[axis];
            }
            velocity = v;
            transform.position = transform.position + moved;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min, max;
            WorldBox(out min, out max);
            return new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
        }

        // The shape's centre and half size in local space; the base collider is a point.
        internal virtual void LocalShape(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = Vector3.zero;
            halfSize = Vector3.zero;
        }

        // A local box turned into the axis-aligned world box that holds it.
        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 center, half;
            LocalShape(out center, out half);
            Vector3 s = transform.lossyScale;
            half = new Vector3(half.x * Math.Abs(s.x), half.y * Math.Abs(s.y), half.z * Math.Abs(s.z));
            Vector3 r = transform.right, u = transform.up, f = transform.forward;
            Vector3 e = new Vector3(
                Math.Abs(r.x) * half.x + Math.Abs(u.x) * half.y + Math.Abs(f.x) * half.z,
                Math.Abs(r.y) * half.x + Math.Abs(u.y) * half.y + Math.Abs(f.y) * half.z,
                Math.Abs(r.z) * half.x + Math.Abs(u.z) * half.y + Math.Abs(f.z) * half.z);
            Vector3 c = transform.TransformPoint(center);
            min = c - e;
            max = c + e;
        }

        // The body the collider moves with: the nearest Rigidbody or CharacterController on it or above it.
        internal Component Body()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Rigidbody body = t.GetComponent<Rigidbody>();
                if (body != null) return body;
                CharacterController controller = t.GetComponent<CharacterController>();
                if (controller != null) return controller;
            }
            return null;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void LocalShape(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            halfSize = size * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void LocalShape(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            // Raycasts and trigger tests use the box around this sphere in this stub, unlike
            // Unity, which tests the sphere itself, so hits can land in the box's corners.
            halfSize = new Vector3(radius, radius, radius);
        }
    }

    // Upright capsule (along local Y), boxed.
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override void LocalShape(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            halfSize = new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // Moves by motion; there are no solid contacts to stop it.
        public CollisionFlags Move(Vector3 motion)
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                transform.position = transform.position + motion;
            }
            // This stub always returns None, unlike Unity, where Move reports Sides, Above or
            // Below when it touches something.
            return CollisionFlags.None;
        }

        internal override void LocalShape(out Vector3 localCenter, out Vector3 halfSize)
        {
            localCenter = center;
            halfSize = new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        private static int nextLayer = 8;

        // A fixed layer per name, the first unknown names taking the user layers 8..31.
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
            {
                // Unknown names get a new layer here, unlike Unity, which returns -1 for a name
                // not set up as a layer; here -1 comes only once 8..31 are used up.
                if (nextLayer > 31) return -1;
                layer = nextLayer++;
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    public struct SortingLayer
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int> { { "Default", 0 } };

        public static int NameToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id))
            {
                id = ids.Count;
                ids[name] = id;
            }
            return id;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float t;
                Vector3 normal;
                if (RayBox(origin, dir, min, max, out t, out normal) && t <= nearest)
                {
                    nearest = t;
                    found = true;
                    hitInfo.point = origin + dir * t;
                    hitInfo.normal = normal;
                    hitInfo.collider = c;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // Slab test; a ray that starts inside a box does not hit it.
        private static bool RayBox(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tNear, out Vector3 normal)
        {
            tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (ds[i] == 0f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i];
                float t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tNear)
                {
                    tNear = t1;
                    float n = ds[i] > 0f ? -1f : 1f;
                    normal = new Vector3(i == 0 ? n : 0f, i == 1 ? n : 0f, i == 2 ? n : 0f);
                }
                tFar = Math.Min(tFar, t2);
            }
            return tNear >= 0f && tNear <= tFar;
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled) list.Add(c);
                }
            }
            return list;
        }

        // Whether moving boxes already shifted by moved a step further along axis (0 x, 1 y, 2 z) takes one deeper into a wall.
        internal static bool Blocked(List<(Vector3 min, Vector3 max)> boxes, Vector3 moved, Vector3 step, int axis, List<(Vector3 min, Vector3 max)> walls)
        {
            foreach (var box in boxes)
            {
                foreach (var wall in walls)
                {
                    Vector3 min = box.min + moved + step, max = box.max + moved + step;
                    if (Depth(min, max, wall, 0) > 0f && Depth(min, max, wall, 1) > 0f && Depth(min, max, wall, 2) > 0f && Depth(min, max, wall, axis) > Depth(box.min + moved, box.max + moved, wall, axis) + 1e-4f)
                        return true;
                }
            }
            return false;
        }

        // How far a box overlaps a wall along one axis; below 0 when they are apart.
        private static float Depth(Vector3 min, Vector3 max, (Vector3 min, Vector3 max) wall, int axis)
        {
            Func<Vector3, float> at = v => axis == 0 ? v.x : axis == 1 ? v.y : v.z;
            return Math.Min(at(max), at(wall.max)) - Math.Max(at(min), at(wall.min));
        }

        // Called by the frame loop before the behaviours' Update: moves the rigidbodies, which solid colliders with no body
        // (walls) stop, then sends OnTriggerEnter for new overlaps.
        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody>());
            }
            List<Collider> colliders = LiveColliders();
            var walls = new List<(Vector3 min, Vector3 max)>();
            foreach (Collider c in colliders)
            {
                // Only solid colliders with no body are walls, so rigidbodies pass through one
                // another, unlike Unity, where they collide.
                if (!c.isTrigger && c.Body() == null)
                {
                    c.WorldBox(out Vector3 min, out Vector3 max);
                    walls.Add((min, max));
                }
            }
            foreach (Rigidbody body in bodies)
            {
                body.Step(dt, walls);
            }

            int n = colliders.Count;
            Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
            Component[] owners = new Component[n];
            for (int i = 0; i < n; i++)
            {
                colliders[i].WorldBox(out mins[i], out maxs[i]);
                owners[i] = colliders[i].Body();
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (!colliders[i].isTrigger && !colliders[j].isTrigger) continue;
                    if (owners[i] == null && owners[j] == null) continue;
                    if ((object)owners[i] == owners[j]) continue;
                    if (mins[i].x > maxs[j].x || mins[j].x > maxs[i].x || mins[i].y > maxs[j].y || mins[j].y > maxs[i].y || mins[i].z > maxs[j].z || mins[j].z > maxs[i].z) continue;
                    (Collider, Collider) pair = colliders[i].GetInstanceID() < colliders[j].GetInstanceID() ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]);
                    now.Add(pair);
                    if (!overlaps.Contains(pair)) entered.Add(pair);
                }
            }
            overlaps = now;

            // Only OnTriggerEnter is sent; this stub sends no OnTriggerStay, OnTriggerExit or
            // OnCollision messages, which Unity also sends.
            foreach ((Collider a, Collider b) in entered)
            {
                if (a != null && b != null) a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                if (a != null && b != null) b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
