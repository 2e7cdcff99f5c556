// Stands in for Unity's engine: boxes of size 1, rigid bodies, gravity, triggers and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum RigidbodyConstraints {
        None = 0,
        FreezeAll = 126
    }

    public enum ForceMode {
        VelocityChange = 2
    }

    public class Collider : Component {
        public bool isTrigger;
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void AddRelativeForce(Vector3 force, ForceMode mode) {
            velocity = velocity + force;
        }
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public static class Gizmos {
        /// <summary>
        /// Editor drawing: does nothing here.
        /// </summary>
        public static void DrawRay(Ray r) {
        }
    }

    public static class Physics {
        public static Vector3 gravity = new Vector3(0, -9.81F, 0);
        internal static readonly Dictionary<Rigidbody, List<Collider>> inside = new Dictionary<Rigidbody, List<Collider>>();

        /// <summary>
        /// True when the ray meets a live collider within the distance; one that holds the origin
        /// does not count.
        /// </summary>
        public static bool Raycast(Ray ray, float maxDistance) {
            return Engine.Live<Collider>().Any(collider => Distance(ray, collider.transform.position) <= maxDistance);
        }

        /// <summary>
        /// Moves each body along x, then along y, putting it back against the solid boxes it would
        /// enter, then sends OnTriggerEnter for the triggers it has just entered.
        /// </summary>
        internal static void Step() {
            foreach (Rigidbody body in Engine.Live<Rigidbody>()) {
                if (body.constraints == RigidbodyConstraints.FreezeAll) {
                    body.velocity = Vector3.zero;
                    continue;
                }
                Vector3 velocity = body.velocity + gravity * Engine.step;
                if (Slide(body, new Vector3(velocity.x * Engine.step, 0, 0))) {
                    velocity.x = 0;
                }
                if (Slide(body, new Vector3(0, velocity.y * Engine.step, 0))) {
                    velocity.y = 0;
                }
                body.velocity = velocity;
                List<Collider> before;
                inside.TryGetValue(body, out before);
                List<Collider> triggers = Touching(body).Where(collider => collider.isTrigger).ToList();
                inside[body] = triggers;
                foreach (Collider trigger in triggers.Where(trigger => before == null || !before.Contains(trigger))) {
                    foreach (MonoBehaviour script in body.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                        Engine.Send(script, "OnTriggerEnter", trigger);
                    }
                    foreach (MonoBehaviour script in trigger.gameObject.components.OfType<MonoBehaviour>().ToList()) {
                        Engine.Send(script, "OnTriggerEnter", body.GetComponent<Collider>());
                    }
                }
            }
        }

        private static bool Slide(Rigidbody body, Vector3 shift) {
            body.transform.position = body.transform.position + shift;
            Vector3 position = body.transform.position;
            bool hit = false;
            foreach (Collider wall in Touching(body).Where(collider => !collider.isTrigger)) {
                Vector3 other = wall.transform.position;
                hit = true;
                if (shift.x != 0) {
                    position.x = shift.x > 0 ? Math.Min(position.x, other.x - 1) : Math.Max(position.x, other.x + 1);
                }
                if (shift.y != 0) {
                    position.y = shift.y > 0 ? Math.Min(position.y, other.y - 1) : Math.Max(position.y, other.y + 1);
                }
            }
            body.transform.position = position;
            return hit;
        }

        /// <summary>
        /// The live colliders of other objects whose box the body's box enters: touching faces do not.
        /// </summary>
        private static IEnumerable<Collider> Touching(Rigidbody body) {
            Vector3 at = body.transform.position;
            return Engine.Live<Collider>().Where(collider => collider.gameObject != body.gameObject
                && Math.Abs(collider.transform.position.x - at.x) < 1
                && Math.Abs(collider.transform.position.y - at.y) < 1
                && Math.Abs(collider.transform.position.z - at.z) < 1);
        }

        /// <summary>
        /// How far along the ray its box of size 1 around the centre lies, or infinity.
        /// </summary>
        private static float Distance(Ray ray, Vector3 centre) {
            float[] origin = { ray.origin.x - centre.x, ray.origin.y - centre.y, ray.origin.z - centre.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            if (origin.All(offset => Math.Abs(offset) < 0.5F)) {
                return float.PositiveInfinity;
            }
            float near = 0;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++) {
                if (direction[axis] == 0) {
                    if (Math.Abs(origin[axis]) > 0.5F) {
                        return float.PositiveInfinity;
                    }
                } else {
                    float enter = (-0.5F - origin[axis]) / direction[axis];
                    float leave = (0.5F - origin[axis]) / direction[axis];
                    near = Math.Max(near, Math.Min(enter, leave));
                    far = Math.Min(far, Math.Max(enter, leave));
                }
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }
}
