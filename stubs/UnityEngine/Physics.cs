// Stand-in for the game engine's physics: Rigidbody, box colliders, collisions and a plain physics step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's rigid-body physics. Each Step moves every body under gravity, friction
    /// and its added force and torque, then pushes its BoxCollider out of the other boxes. The
    /// OnCollisionEnter and OnTriggerEnter messages are queued and sent only after all bodies have
    /// moved. ForceMode here has only Force and Impulse, unlike Unity, which also has Acceleration
    /// and VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>
    /// Only the rotation freezes exist here, unlike Unity, which also has FreezePosition flags.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    /// <summary>
    /// An axis-aligned box at the object's position; the object's rotation is ignored.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class Collision
    {
        internal Collision(GameObject gameObject, Vector3 impulse)
        {
            this.gameObject = gameObject;
            this.impulse = impulse;
        }

        /// <summary>
        /// The other object of the contact.
        /// </summary>
        public GameObject gameObject { get; }

        public Vector3 impulse { get; }
    }

    /// <summary>
    /// Every body falls under gravity. Its box (a BoxCollider on its object) is pushed out of the
    /// other boxes along the axis of least overlap, losing its velocity into the surface.
    /// </summary>
    public class Rigidbody : Component
    {
        private const float GRAVITY = -9.81f;
        // Horizontal deceleration while resting on a surface below, in units per second squared
        private const float FRICTION = 5f;
        // Boxes this close still touch, so a resting body keeps one contact
        private const float CONTACT_TOLERANCE = 0.01f;
        private const float RAD2DEG = (float)(180.0 / Math.PI);

        [NonSerialized] private Vector3 m_force;
        [NonSerialized] private Vector3 m_torque;
        [NonSerialized] private HashSet<Collider> m_contacts = new HashSet<Collider>();
        [NonSerialized] private HashSet<Collider> m_triggers = new HashSet<Collider>();
        [NonSerialized] private bool m_grounded;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float mass { get; set; } = 1f;

        /// <summary>
        /// Setting position moves the transform at once here, unlike Unity, where the transform
        /// follows only after the next physics simulation step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// A force acts at the next physics step (force x step time / mass); an impulse at once.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                m_force += force;
            }
        }

        public void AddTorque(float x, float y, float z)
        {
            m_torque += new Vector3(x, y, z);
        }

        /// <summary>
        /// The frame's physics step: move every active body, then send the contact messages.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            List<BoxCollider> boxes = EngineHost.FindAll<BoxCollider>();
            List<(GameObject, string, object)> messages = new List<(GameObject, string, object)>();
            foreach (Rigidbody body in EngineHost.FindAll<Rigidbody>())
            {
                body.Move(deltaTime);
                body.Collide(boxes, messages);
            }
            foreach ((GameObject target, string message, object arg) in messages)
            {
                EngineHost.SendToObject(target, message, arg);
            }
        }

        private void Move(float deltaTime)
        {
            velocity += (new Vector3(0f, GRAVITY, 0f) + m_force / mass) * deltaTime;
            // Torque is divided by mass here, unlike Unity, which scales it by the body's inertia
            // tensor; there is also no default angular drag.
            Vector3 spin = angularVelocity + m_torque / mass * deltaTime;
            m_force = Vector3.zero;
            m_torque = Vector3.zero;
            if (m_grounded)
            {
                float speed = new Vector3(velocity.x, 0f, velocity.z).magnitude;
                float scale = speed > 0f ? Math.Max(0f, speed - FRICTION * deltaTime) / speed : 0f;
                velocity = new Vector3(velocity.x * scale, velocity.y, velocity.z * scale);
            }
            position += velocity * deltaTime;
            for (int axis = 0; axis < 3; axis++)
            {
                if (((int)constraints & ((int)RigidbodyConstraints.FreezeRotationX << axis)) != 0)
                {
                    spin[axis] = 0f;
                }
            }
            angularVelocity = spin;
            if (spin.magnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(spin.magnitude * deltaTime * RAD2DEG, spin) * transform.rotation;
            }
        }

        private void Collide(List<BoxCollider> boxes, List<(GameObject, string, object)> messages)
        {
            HashSet<Collider> contacts = new HashSet<Collider>();
            HashSet<Collider> triggers = new HashSet<Collider>();
            bool grounded = false;
            BoxCollider own = GetComponent<BoxCollider>();
            if (own == null || !own.enabled || own.isTrigger)
            {
                boxes = new List<BoxCollider>();
            }
            foreach (BoxCollider other in boxes)
            {
                if (!other.enabled || IsMine(other))
                {
                    continue;
                }
                Vector3 a = position + own.center;
                Vector3 b = other.transform.position + other.center;
                Vector3 overlap = (own.size + other.size) * 0.5f;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    overlap[i] -= Math.Abs(a[i] - b[i]);
                    axis = overlap[i] < overlap[axis] ? i : axis;
                }
                if (other.isTrigger)
                {
                    if (overlap[axis] > 0f && triggers.Add(other) && !m_triggers.Contains(other))
                    {
                        messages.Add((gameObject, "OnTriggerEnter", other));
                        messages.Add((other.gameObject, "OnTriggerEnter", own));
                    }
                    continue;
                }
                if (overlap[axis] <= -CONTACT_TOLERANCE)
                {
                    continue;
                }
                contacts.Add(other);
                float normal = a[axis] >= b[axis] ? 1f : -1f;
                Vector3 pushed = position;
                pushed[axis] += normal * Math.Max(0f, overlap[axis]);
                position = pushed;
                Vector3 before = velocity;
                Vector3 after = before;
                after[axis] = after[axis] * normal < 0f ? 0f : after[axis];
                velocity = after;
                grounded |= axis == 1 && normal > 0f;
                if (!m_contacts.Contains(other))
                {
                    Vector3 impulse = (after - before) * mass;
                    messages.Add((gameObject, "OnCollisionEnter", new Collision(other.gameObject, impulse)));
                    // Another body sends its own side from its own step
                    if (other.GetComponent<Rigidbody>() == null)
                    {
                        messages.Add((other.gameObject, "OnCollisionEnter", new Collision(gameObject, impulse)));
                    }
                }
            }
            m_contacts = contacts;
            m_triggers = triggers;
            m_grounded = grounded;
        }

        private bool IsMine(Collider other)
        {
            for (Transform t = other.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
