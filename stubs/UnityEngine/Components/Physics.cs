// Stand-in for the Unity engine's physics step: moves Rigidbodies, rests them on the flat water and sends trigger and collision messages between sphere colliders.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    internal static class Physics
    {
        const float Gravity = -9.81f;
        // The engine's default angular drag: a spin dies away slowly.
        const float AngularDrag = 0.05f;

        struct Shape
        {
            public Collider Collider;
            public Rigidbody Body;
            public Vector3 Centre;
            public double Radius;
        }

        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Rigidbody2D> bodies2D = new List<Rigidbody2D>();
        static readonly List<Collider> colliders = new List<Collider>();
        // The static, solid water discs that hold bodies up.
        static readonly List<MeshCollider> grounds = new List<MeshCollider>();
        static readonly List<Shape> shapes = new List<Shape>();
        static readonly List<(Collider, Collider)> enters = new List<(Collider, Collider)>();
        // Pairs overlapping at this step and at the step before.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touched = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// One fixed step: integrates the bodies of active objects, then sends OnTriggerEnter or
        /// OnCollisionEnter for each pair that has begun to overlap.
        /// </summary>
        internal static void Step(float dt)
        {
            bodies.Clear();
            bodies2D.Clear();
            colliders.Clear();
            grounds.Clear();
            foreach (GameObject go in Engine.Live)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c.destroyed)
                    {
                        continue;
                    }
                    if (c is Rigidbody body)
                    {
                        bodies.Add(body);
                    }
                    else if (c is MeshCollider ground)
                    {
                        if (!ground.isTrigger && !ground.GetComponentInParent<Rigidbody>())
                        {
                            grounds.Add(ground);
                        }
                    }
                    else if (c is Collider collider)
                    {
                        colliders.Add(collider);
                    }
                    else if (c is Rigidbody2D body2D)
                    {
                        bodies2D.Add(body2D);
                    }
                }
            }
            foreach (Rigidbody body in bodies)
            {
                Move(body, dt);
            }
            foreach (Rigidbody2D body in bodies2D)
            {
                // In this stub a Rigidbody2D only falls, with no gravity scale and no 2D contacts,
                // unlike Unity's 2D physics.
                body.fallSpeed += Gravity * dt;
                body.transform.position += new Vector3(0, body.fallSpeed * dt, 0);
            }
            Contacts();
        }

        static void Move(Rigidbody body, float dt)
        {
            Vector3 force = body.force;
            Vector3 torque = body.torque;
            body.force = body.torque = Vector3.zero;
            if (body.isKinematic)
            {
                body.velocity = body.angularVelocity = Vector3.zero;
                return;
            }
            Transform t = body.transform;
            Quaternion rotation = t.rotation;
            ConstantForce constant = body.GetComponent<ConstantForce>();
            if (constant && constant.enabled)
            {
                force += rotation * constant.relativeForce;
            }
            // No linear drag is applied in this stub, unlike Unity, which damps velocity by
            // Rigidbody.drag.
            Vector3 velocity = body.velocity + force * (dt / body.mass);
            if (body.useGravity)
            {
                velocity.y += Gravity * dt;
            }
            Vector3 position = t.position + velocity * dt;
            Collider own = body.GetComponent<Collider>();
            if (velocity.y < 0 && own && !own.isTrigger)
            {
                // Here a solid MeshCollider without a body acts as a flat disc of radius 10 times
                // its x and z scale. Unity instead collides with the mesh itself.
                foreach (MeshCollider ground in grounds)
                {
                    // The body's centre, over the disc, comes down through its level: it rests there.
                    Vector3 centre = ground.transform.position, scale = ground.transform.lossyScale;
                    float x = (position.x - centre.x) / (10 * scale.x), z = (position.z - centre.z) / (10 * scale.z);
                    if (x * x + z * z < 1 && t.position.y >= centre.y && position.y < centre.y)
                    {
                        position.y = centre.y;
                        velocity.y = 0;
                    }
                }
            }
            body.velocity = velocity;
            t.position = position;

            Vector3 spin = body.angularVelocity;
            if (torque != Vector3.zero)
            {
                // A solid sphere's inertia, 0.4·m·r², with the body's own collider (or r = 1).
                double r = own ? Radius(own) : 1;
                spin += torque * (float)(dt / (0.4 * body.mass * r * r));
            }
            if ((body.constraints & RigidbodyConstraints.FreezeRotationX) != 0)
            {
                spin.x = 0;
            }
            if ((body.constraints & RigidbodyConstraints.FreezeRotationZ) != 0)
            {
                spin.z = 0;
            }
            spin = body.angularVelocity = spin / (1 + AngularDrag * dt);
            float speed = spin.magnitude;
            if (speed > 0)
            {
                Quaternion q = Quaternion.AngleAxis(speed * dt * (float)(180 / Math.PI), spin) * rotation;
                float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                t.rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
            }
        }

        // The sphere's radius: the collider's radius times the largest of the object's scales.
        static double Radius(Collider collider)
        {
            // Only spheres and capsules get a radius here, and every other collider counts as a
            // point, unlike Unity, which uses each collider's real shape.
            float radius = collider is SphereCollider sphere ? sphere.radius : collider is CapsuleCollider capsule ? capsule.radius : 0;
            Vector3 s = collider.transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        static void Contacts()
        {
            shapes.Clear();
            foreach (Collider collider in colliders)
            {
                shapes.Add(new Shape
                {
                    Collider = collider,
                    Body = collider.GetComponentInParent<Rigidbody>(),
                    Centre = collider.transform.position,
                    Radius = Radius(collider)
                });
            }
            (touched, touching) = (touching, touched);
            touching.Clear();
            enters.Clear();
            Span<Shape> all = CollectionsMarshal.AsSpan(shapes);
            for (int i = 0; i < all.Length; i++)
            {
                ref Shape a = ref all[i];
                for (int j = i + 1; j < all.Length; j++)
                {
                    ref Shape b = ref all[j];
                    // Neither has a body, or both belong to the same one.
                    if (ReferenceEquals(a.Body, b.Body))
                    {
                        continue;
                    }
                    // In double, so a very large sphere (the water) keeps a precise surface.
                    double dx = (double)a.Centre.x - b.Centre.x;
                    double dy = (double)a.Centre.y - b.Centre.y;
                    double dz = (double)a.Centre.z - b.Centre.z;
                    double reach = a.Radius + b.Radius;
                    // Written so that a position not a number overlaps nothing.
                    if (!(dx * dx + dy * dy + dz * dz < reach * reach))
                    {
                        continue;
                    }
                    touching.Add((a.Collider, b.Collider));
                    if (!touched.Contains((a.Collider, b.Collider)) && !touched.Contains((b.Collider, a.Collider)))
                    {
                        enters.Add((a.Collider, b.Collider));
                    }
                }
            }
            // This stub sends only the Enter messages and never pushes overlapping bodies apart,
            // unlike Unity, which also sends Stay and Exit messages and resolves collisions.
            foreach ((Collider a, Collider b) in enters)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.SendMessage(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                    Engine.SendMessage(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
                }
            }
        }
    }
}
