// Stand-in for the Unity engine, written from what src/ calls: box colliders, ray casts and rigid bodies.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public BoxCollider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public enum ForceMode { Force, Acceleration, Impulse }

    public class BoxCollider : Component
    {
        // In the object's own space, turned with its rotation; scale is not used.
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// How far along the ray the box is, or null when the ray misses it or starts inside it.
        /// </summary>
        internal float? Cast(Vector3 origin, Vector3 direction)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (origin - transform.position) - center, d = inverse * direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2f;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half) return null;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0f ? near : (float?)null;
        }

        /// <summary>
        /// The world-axis box around the turned box, as its lowest and highest corners.
        /// </summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = Vector3.one * float.PositiveInfinity, max = Vector3.one * float.NegativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2) - 0.5f) * size.z);
                corner = transform.position + transform.rotation * corner;
                min = Vector3.Min(min, corner);
                max = Vector3.Max(max, corner);
            }
            return (min, max);
        }
    }

    public static class Physics
    {
        internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest active box on a layer in layerMask within maxDistance.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            // The default mask of ~0 takes every layer, whereas Unity's default leaves out the
            // Ignore Raycast layer.
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (BoxCollider box in PlayerLoop.Live<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float? distance = box.Cast(origin, direction);
                if (distance <= nearest)
                {
                    nearest = distance.Value;
                    hitInfo = new RaycastHit { point = origin + direction * nearest, collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag;
        public float maxAngularVelocity = 7f;
        public bool freezeRotation;
        public bool useGravity = true;
        Vector3 velocityChange, angularVelocityChange;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocityChange += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // Torque becomes spin as if the inertia were 1 on every axis, whereas Unity divides by
            // the body's inertia tensor.
            angularVelocityChange += transform.rotation * Change(torque, mode);
        }

        // A mass and inertia of 1: Force and Acceleration act over the step, Impulse at once.
        static Vector3 Change(Vector3 value, ForceMode mode) => mode == ForceMode.Impulse ? value : value * Time.deltaTime;

        /// <summary>
        /// Gravity, forces, drag, then the move; a fall stops on a collider below this body's own.
        /// </summary>
        internal void Step(float dt)
        {
            velocity += velocityChange + (useGravity ? Physics.gravity * dt : Vector3.zero);
            velocityChange = Vector3.zero;
            velocity = velocity * (1f / (1f + drag * dt));
            Vector3 next = transform.position + velocity * dt;

            BoxCollider own = GetComponent<BoxCollider>();
            // Only a downward move is checked, and only against boxes below this one: sideways and
            // upward moves pass through colliders here, whereas Unity's physics stops them.
            if (own != null && velocity.y < 0f)
            {
                (Vector3 min, Vector3 max) = own.Bounds();
                float floor = float.NegativeInfinity;
                foreach (BoxCollider box in PlayerLoop.Live<BoxCollider>())
                {
                    (Vector3 low, Vector3 high) = box.Bounds();
                    if (box != own && low.x < max.x && high.x > min.x && low.z < max.z && high.z > min.z && high.y <= min.y + 0.01f)
                    {
                        floor = Math.Max(floor, high.y);
                    }
                }
                if (next.y - transform.position.y <= floor - min.y)
                {
                    next.y = transform.position.y + floor - min.y;
                    velocity.y = 0f;
                }
            }
            transform.position = next;

            angularVelocity += angularVelocityChange;
            angularVelocityChange = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (!freezeRotation && angularVelocity.magnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }
}
